/*
 * Gives the numeric codes the COM library uses for the kind of store a contact comes from.
 */
namespace CollaborationAPILib
{
    public enum ContactSourceTypes
    {
        ucContactSourceExchangeService = 4,
        ucContactSourceGlobalAddressList = 1,
        /// <summary>
        /// Unknown is 0, so an uninitialized field of this enum reads as unknown.
        /// </summary>
        ucContactSourceUnknown = 0,
        ucContactSourceWindowsAddressBook = 2
    }
}
