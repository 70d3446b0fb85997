/*
 * Lists the keys used to query a contact's settings through ContactSettingDictionary.
 */
namespace CollaborationAPILib
{
    public enum ContactSetting
    {
        /// <summary>
        /// These numeric values go to the COM object unchanged, so they must match the type
        /// library's numbering.
        /// </summary>
        ucContactAccessLevel = 0x30000001,
        ucContactDefaultContactEndpoint = 0x40000004,
        ucContactExchangeServiceEntryId = 2,
        ucContactSource = 0x30000003,
        ucContactTagged = 0x10000000
    }
}
