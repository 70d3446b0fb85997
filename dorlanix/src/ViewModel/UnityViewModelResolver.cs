/*
 * Resolves a view model from the Unity container by the simple name of a type in this assembly;
 * the first type with that name is used, and an unknown name gives null.
 */
using System.Linq;

using Unity;

namespace dorlanix.ViewModel
{
    public class UnityViewModelResolver : IViewModelResolver
    {
        private readonly IUnityContainer container;

        public UnityViewModelResolver(IUnityContainer container)
        {
            this.container = container;
        }

        public object Resolve(string viewModelNameName)
        {
            var viewType = GetType().Assembly.GetTypes().FirstOrDefault(type => type.Name == viewModelNameName);
            return viewType != null
                        ? container.Resolve(viewType)
                        : null;
        }
    }
}
