using System;
using System.Runtime.InteropServices;

namespace VALTETIA.Common
{
    /// <summary>
    /// Registers a class that an executable serves to COM clients out of process.
    /// </summary>
    public static class COMHelper
    {
        private const string ClassesKey = @"Software\Classes\";

        /// <summary>
        /// Writes the class (CLSID with its LocalServer32 and ProgID), its ProgID and its AppID,
        /// each named after the application.
        /// </summary>
        public static void RegasmRegisterLocalServer(Type type, Guid appId, string name, string exePath)
        {
            var clsid = type.GUID.ToString("B");
            var progId = Marshal.GenerateProgIdForType(type);
            var classes = Microsoft.Win32.Registry.LocalMachine;

            using (var key = classes.CreateSubKey(ClassesKey + @"CLSID\" + clsid))
            {
                key.SetValue(string.Empty, name);
                key.SetValue("AppID", appId.ToString("B"));
                using (var server = key.CreateSubKey("LocalServer32"))
                {
                    server.SetValue(string.Empty, exePath);
                }

                using (var progIdKey = key.CreateSubKey("ProgID"))
                {
                    progIdKey.SetValue(string.Empty, progId);
                }
            }

            using (var key = classes.CreateSubKey(ClassesKey + progId))
            {
                key.SetValue(string.Empty, name);
                using (var clsidKey = key.CreateSubKey("CLSID"))
                {
                    clsidKey.SetValue(string.Empty, clsid);
                }
            }

            using (var key = classes.CreateSubKey(ClassesKey + @"AppID\" + appId.ToString("B")))
            {
                key.SetValue(string.Empty, name);
            }
        }

        /// <summary>
        /// Removes what <see cref="RegasmRegisterLocalServer"/> wrote; missing keys are skipped.
        /// </summary>
        public static void RegasmUnregisterLocalServer(Type type, Guid appId)
        {
            var classes = Microsoft.Win32.Registry.LocalMachine;
            classes.DeleteSubKeyTree(ClassesKey + @"CLSID\" + type.GUID.ToString("B"), false);
            classes.DeleteSubKeyTree(ClassesKey + Marshal.GenerateProgIdForType(type), false);
            classes.DeleteSubKeyTree(ClassesKey + @"AppID\" + appId.ToString("B"), false);
        }
    }
}
