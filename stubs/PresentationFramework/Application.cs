// Stand-in, for the tests under Mono only, for WPF's System.Windows.Application and
// ResourceDictionary (PresentationFramework): the client's code below the windows takes its strings
// from the running application's resources, and its log names from the application's assembly.
// A test creates the application (the client's App, whose constructor handles its dispatcher's
// exceptions) and puts in the resources its markup would merge.
using System.Collections;
using System.Reflection;

namespace System.Windows
{
    public class ResourceDictionary : Hashtable
    {
    }

    public partial class Application : System.Windows.Threading.DispatcherObject
    {
        public Application()
        {
            Current = this;
            Resources = new ResourceDictionary();
        }

        public static Application Current { get; private set; }

        public static Assembly ResourceAssembly { get; set; }

        public event System.Windows.Threading.DispatcherUnhandledExceptionEventHandler DispatcherUnhandledException;

        public ResourceDictionary Resources { get; set; }

        public object FindResource(object resourceKey)
        {
            object value = TryFindResource(resourceKey);
            if (value == null)
            {
                throw new ResourceReferenceKeyNotFoundException("'" + resourceKey + "' resource not found.", resourceKey);
            }
            return value;
        }

        public object TryFindResource(object resourceKey)
        {
            return Resources[resourceKey];
        }
    }
}
