/*
 * Gives the kinds of entity a contact can represent.
 */
namespace CollaborationAPILib
{
    public enum ContactType
    {
        ucContactPresentityAutoAttendant = 3,
        ucContactPresentityAutomatedBot = 4,
        ucContactPresentityHuntgroup = 2,
        ucContactPresentityPerson = 1,
        /// <summary>
        /// Unknown is 0, the default of an uninitialized field.
        /// </summary>
        ucContactPresentityUnknown = 0
    }
}
