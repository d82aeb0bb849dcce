// Stand-in for Prism 4 (Microsoft.Practices.Prism.Events), which is not served.
namespace Microsoft.Practices.Prism.Events
{
    /* Names one subscription, for Unsubscribe. */
    public class SubscriptionToken
    {
    }
}
