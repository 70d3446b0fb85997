/*
 * An indexer that XAML bindings can call with a view model name; it returns null until a Resolver
 * is set.
 */
using System.Windows.Markup;

namespace dorlanix.ViewModel
{
    public class ViewModelLocator
    {
        public IViewModelResolver Resolver { get; set; }

        public object this[string viewModelName]
        {
            get
            {
                if (Resolver == null)
                {
                    return null;
                }

                return Resolver.Resolve(viewModelName);
            }
        }
    }
}
