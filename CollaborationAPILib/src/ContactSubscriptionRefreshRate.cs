/*
 * Chooses how often Subscribe asks for contact updates.
 */
namespace CollaborationAPILib
{
    public enum ContactSubscriptionRefreshRate
    {
        ucSubscriptionFreshnessHigh = 2,
        ucSubscriptionFreshnessLow = 1,
        /// <summary>
        /// None is 0, the value an uninitialized field of this enum holds.
        /// </summary>
        ucSubscriptionFreshnessNone = 0
    }
}
