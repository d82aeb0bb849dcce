/*
 * Outgoing commands to the gateway. Every call addresses one channel. Most calls target one item,
 * with GroupOrDevice or ItemType telling whether the number names a group or a single device;
 * SearchSlaves takes only a channel and a flag.
 */
using Extension.DALI.Model;

namespace Extension.DALI.Interfaces
{
    public interface ICommandSender
    {
        void Initialize(LightDeviceDescription lightDeviceDescription);
        void SwitchSlaveFunction(byte channel, byte number, GroupOrDevice groupOrDevice, bool value);
        void SwitchStaircase(byte channel, byte number, GroupOrDevice groupOrDevice, bool value);
        void SetBrightness(byte channel, byte itemNumber, byte brightness, ItemType itemType);
        void ActivateBurnIn(byte channel, byte itemNumber, GroupOrDevice groupOrDevice);
        void DeactivateBurnIn(byte channel, byte itemNumber, GroupOrDevice groupOrDevice);
        void SearchSlaves(byte channel, bool setOrClear);
        void TriggerEmergencyTest(byte channel, byte device, EmergencyTestTypes emergencyTestType);
    }
}
