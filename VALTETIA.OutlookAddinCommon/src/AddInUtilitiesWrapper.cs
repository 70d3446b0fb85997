using System.Runtime.InteropServices;

namespace VALTETIA.OfficeAddinCommon
{
    /// <summary>
    /// The add-in's automation object as other programs reach it through COMAddIn.Object: COM
    /// visible, it hands each call to the implementation the add-in gives it.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class AddInUtilitiesWrapper : IAddInUtilities
    {
        public IAddInUtilities Implementation { get; set; }

        public CalledParty GetCalledPartyData(string name)
        {
            return this.Implementation != null ? this.Implementation.GetCalledPartyData(name) : null;
        }
    }
}
