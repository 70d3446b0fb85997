using Galdevia.Collaboration.SystemWrappers;

namespace VALTETIA.Common
{
    public static class RegistryIO
    {
        /// <summary>
        /// Writes a value under root\keyPath, creating the key when absent; an empty name writes
        /// the key's default value.
        /// </summary>
        public static void WriteValue(string valueName, IRegistryKey root, string keyPath, object value)
        {
            using (var key = root.CreateSubKey(keyPath))
            {
                key.SetValue(valueName, value);
            }
        }

        /// <summary>
        /// Removes a value; a missing key or value is nothing to remove.
        /// </summary>
        public static void DeleteValue(string valueName, IRegistryKey root, string keyPath)
        {
            using (var key = root.OpenSubKey(keyPath, true))
            {
                if (key != null)
                {
                    key.DeleteValue(valueName, false);
                }
            }
        }
    }
}
