using System;
using Microsoft.Win32;

namespace Galdevia.Collaboration.SystemWrappers
{
    /// <summary>
    /// One open registry key. Opening or creating a sub-key gives a new key that the caller
    /// disposes; a missing sub-key gives null.
    /// </summary>
    public interface IRegistryKey : IDisposable
    {
        IRegistryKey CreateSubKey(string subKey);

        IRegistryKey OpenSubKey(string subKey);

        IRegistryKey OpenSubKey(string subKey, bool writable);

        object GetValue(string name);

        object GetValue(string name, object defaultValue);

        void SetValue(string name, object value);

        void SetValue(string name, object value, RegistryValueKind valueKind);

        void DeleteValue(string name, bool throwOnMissingValue);

        void DeleteSubKeyTree(string subKey);
    }
}
