using System;
using System.Runtime.InteropServices;

namespace VALTETIA.MsiUtilities
{
    /// <summary>
    /// Registers the COM classes of a type's assembly, with its code base, as regasm /codebase
    /// does.
    /// </summary>
    public static class RegAsmRegistration
    {
        public static void RegAsm(Type type)
        {
            new RegistrationServices().RegisterAssembly(type.Assembly, AssemblyRegistrationFlags.SetCodeBase);
        }

        public static void UnRegAsm(Type type)
        {
            new RegistrationServices().UnregisterAssembly(type.Assembly);
        }
    }
}
