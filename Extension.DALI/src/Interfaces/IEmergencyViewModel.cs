/*
 * Combines the emergency callbacks and name updates with setters keyed by channel and device id.
 * ManageItems receives a channel's used device ids.
 */
using Extension.DALI.Model;
using System.Collections.Generic;

namespace Extension.DALI.Interfaces
{
    public interface IEmergencyViewModel : IEmergencyReceiver, IItemNamesRecevier
    {
        void ManageItems(byte channel, IList<int> usedDeviceIds);
        void SetEmergencyCapabilities(byte channel, int id, bool autoTest);
        void SetEmergencyTestStatus(byte channel, int id, EmergencyTestStatusOverview emergencyTestStatusOverview);
        void SetEmergencyTestResult(byte channel, int id, EmergencyTestResultOverview emergencyTestResultOverview);
        void SetEmergencyLevel(byte channel, int id, int value);
    }
}
