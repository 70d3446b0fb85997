/*
 * Adapts a Win32 RegistryKey to IRegistryKey by forwarding every read, write and delete straight
 * to the wrapped key. Any sub-key it opens or creates comes back as a new wrapper, and the ownsKey
 * flag decides whether Dispose closes the wrapped handle.
 */
using Microsoft.Win32;

namespace Galdevia.Collaboration.SystemWrappers
{
    /// <summary>
    /// Wraps a Microsoft.Win32 key. A hive root is not owned, so disposing its wrapper leaves the
    /// hive usable; sub-keys are closed on dispose.
    /// </summary>
    public class RegistryKeyWrap : IRegistryKey
    {
        private readonly RegistryKey key;
        /// <summary>
        /// False for the hive roots that RegistryWrap hands out and true for every key made by
        /// Wrap, so Dispose closes only handles this class opened itself.
        /// </summary>
        private readonly bool ownsKey;

        public RegistryKeyWrap(RegistryKey key, bool ownsKey)
        {
            this.key = key;
            this.ownsKey = ownsKey;
        }

        private static IRegistryKey Wrap(RegistryKey subKey)
        {
            // A missing sub-key comes back from Win32 as null and stays null, not as a wrapper
            // around null, so callers must test the result before using it.
            return subKey == null ? null : new RegistryKeyWrap(subKey, true);
        }

        public IRegistryKey CreateSubKey(string subKey)
        {
            // Returns the existing sub-key when there is one; either way the new wrapper owns the
            // handle, so the caller must dispose it.
            return Wrap(key.CreateSubKey(subKey));
        }

        public IRegistryKey OpenSubKey(string subKey)
        {
            return Wrap(key.OpenSubKey(subKey));
        }

        public IRegistryKey OpenSubKey(string subKey, bool writable)
        {
            return Wrap(key.OpenSubKey(subKey, writable));
        }

        public object GetValue(string name)
        {
            return key.GetValue(name);
        }

        public object GetValue(string name, object defaultValue)
        {
            return key.GetValue(name, defaultValue);
        }

        public void SetValue(string name, object value)
        {
            key.SetValue(name, value);
        }

        public void SetValue(string name, object value, RegistryValueKind valueKind)
        {
            key.SetValue(name, value, valueKind);
        }

        public void DeleteValue(string name, bool throwOnMissingValue)
        {
            key.DeleteValue(name, throwOnMissingValue);
        }

        public void DeleteSubKeyTree(string subKey)
        {
            key.DeleteSubKeyTree(subKey);
        }

        public void Dispose()
        {
            // On a non-owned wrapper this does nothing, so the shared hive handle stays open for
            // later wrappers.
            if (ownsKey)
            {
                key.Dispose();
            }
        }
    }
}
