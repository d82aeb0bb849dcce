// Stand-in for Prism 4 (Microsoft.Practices.Prism.Events), which is not served.
namespace Microsoft.Practices.Prism.Events
{
    /* Hands out one shared event instance per event type. */
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }
}
