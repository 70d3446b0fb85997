/*
 * Gives the possible outcomes of an offered conversation.
 */
namespace CollaborationAPILib
{
    public enum ConversationAcceptanceState
    {
        ucConversationAcceptanceAccepted = 1,
        ucConversationAcceptanceDeflected = 4,
        ucConversationAcceptanceMissed = 3,
        /// <summary>
        /// None is 0, so an uninitialized field reads as no outcome.
        /// </summary>
        ucConversationAcceptanceNone = 0,
        ucConversationAcceptanceRejected = 2
    }
}
