// Stand-in for Prism 4 (Microsoft.Practices.Prism.Events), which is not served.
namespace Microsoft.Practices.Prism.Events
{
    /* The thread a subscriber is called on. */
    public enum ThreadOption
    {
        PublisherThread,
        UIThread,
        BackgroundThread
    }
}
