/*
 * Gives the actions that can be applied to a conversation.
 */
namespace CollaborationAPILib
{
    public enum ConversationAction
    {
        ucConversationActionAddParticipant = 2,
        /// <summary>
        /// Merge is 0, so a default-initialized field reads as Merge rather than as no action.
        /// </summary>
        ucConversationActionMerge = 0,
        ucConversationActionPark = 1,
        ucConversationActionRemoveParticipant = 3
    }
}
