/*
 * Callback for a change of dimming, called with no data.
 */
namespace Extension.DALI.Interfaces
{
    public interface IDimmingReceiver
    {
        void OnDimmingChanged();
    }
}
