/*
 * Abstract base for window view models that adds nothing to ViewModelBase.
 */
using System.Windows;
using Galdevia.UCA.SparkManager;

namespace dorlanix.ViewModel
{
    public abstract class WindowViewModel:ViewModelBase
    {
        protected WindowViewModel()
        {
        }
    }
}
