/*
 * Device-service function codes sent as the second payload byte after service byte 0x02. Reads use
 * CreateReadDeviceService and actions use ExecuteDeviceService. The control-page refresh reads
 * 0x01, 0x06, 0x0A, 0x0E and 0x12 and tags each reply with the same code.
 */
namespace Extension.Lorvivia.Model.Services
{
    public enum DeviceService
    {
        GetTempLimit = 0x00,
        GetTempLimitState = 0x01,
        GetSilentEnabledInEts = 0x02,
        GetSwingEnabledInEts = 0x03,
        GetScenesEnabledInEts = 0x04,
        GetForceOperationEnabledInEts = 0x05,
        GetForceOperationState = 0x06,
        ActivateForceOperation = 0x07,
        DeactivateForceOperation = 0x08,
        GetWindowContactEnabledInEts = 0x09,
        GetWindowContactState = 0x0A,
        ActivateWindowContact = 0x0B,
        DeactivateWindowContact = 0x0C,
        GetPresenceEnabledInEts = 0x0D,
        GetPresenceState = 0x0E,
        ActivatePresenceDetection = 0x0F,
        DeactivatePresenceDetection = 0x10,
        GetDelaySwitchOffEnabledInEts = 0x11,
        GetComObjectValueFromDelaySwitchOff = 0x12,
        GetAplicationVersionFromSlave = 0x13,
        GetApplicationBuildNumberFromSlave = 0x14,
        GetApplicationNumberFromSlave = 0x15,
        GetFanStageControl = 0x16,
        GetLanleLorAccessMode = 0x18
    }
}
