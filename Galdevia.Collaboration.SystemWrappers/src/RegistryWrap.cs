/*
 * Each property read builds a fresh non-owning wrapper over the static hive, so disposing it in a
 * using block never closes the hive.
 */
using Microsoft.Win32;

namespace Galdevia.Collaboration.SystemWrappers
{
    /// <summary>
    /// The machine's own registry.
    /// </summary>
    public class RegistryWrap : IRegistry
    {
        public IRegistryKey CurrentUser
        {
            get { return new RegistryKeyWrap(Registry.CurrentUser, false); }
        }

        public IRegistryKey LocalMachine
        {
            get { return new RegistryKeyWrap(Registry.LocalMachine, false); }
        }
    }
}
