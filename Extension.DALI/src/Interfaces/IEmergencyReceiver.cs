/*
 * Callbacks for decoded emergency data: the capable and converter-enabled responses, level bytes
 * for a channel starting at an offset, and schedule timings.
 */
using Extension.DALI.Model;

namespace Extension.DALI.Interfaces
{
    public interface IEmergencyReceiver
    {
        void OnEmergencyCapable(Response emergencyCapableResponse);
        void OnConvertersEnabled(Response converterEnabledResponse);
        void OnEmergencyLevels(byte channel, byte offset, byte[] levels);
        void OnEmergencyScheduleTimmings(EmergencyScheduleTimmings emergencyScheduleTimmings);
    }
}
