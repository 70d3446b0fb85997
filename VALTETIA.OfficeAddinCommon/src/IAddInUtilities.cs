/*
 * Exposes to COM clients, through a dual interface with a fixed GUID, one lookup returning
 * CalledParty data by name.
 */
using System.Runtime.InteropServices;

namespace VALTETIA.OfficeAddinCommon
{
    [ComVisible(true)]
    [Guid("2B82E641-A675-4734-8D86-B2745062E3CD")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IAddInUtilities
    {
        CalledParty GetCalledPartyData(string name);
    }
}
