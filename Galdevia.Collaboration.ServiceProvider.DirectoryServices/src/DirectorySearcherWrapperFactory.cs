/*
 * Returns a new DirectorySearcherWrapper on each Create call; Create is virtual, so a subclass can
 * override it.
 */
namespace Galdevia.Collaboration.ServiceProvider.DirectoryServices
{
    using System.DirectoryServices;

    public class DirectorySearcherWrapperFactory
    {
        public virtual DirectorySearcherWrapper Create()
        {
            return new DirectorySearcherWrapper();
        }
    }
}
