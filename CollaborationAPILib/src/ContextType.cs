/*
 * Gives the kinds of contextual data attached to a conversation.
 */
namespace CollaborationAPILib
{
    public enum ContextType
    {
        ucContextualConversationApplicationData = 1,
        /// <summary>
        /// ApplicationId is 0, so it is the default value of this enum.
        /// </summary>
        ucContextualConversationApplicationId = 0,
        ucContextualConversationHyperLink = 2
    }
}
