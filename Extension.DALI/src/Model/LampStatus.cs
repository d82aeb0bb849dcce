/*
 * Lamp and device status values. There are 22 distinct members and no aliases, numbered from None
 * (0) to DeviceErrorOrUnknown (21).
 */
namespace Extension.DALI.Model
{
    public enum LampStatus
    {
        None,
        On,
        Off,
        LampFailure,
        SlaveFailure,
        OnAndSelected,
        SelectedAndLampOn,
        LostBallast,
        Error,
        Unknown,
        NotPresent,
        OffByBroadcast,
        BrokenOrOff,
        LampStatusErraticIllumination,
        EmergencyOperationModeInUse,
        ExtendedEmergencyOperationModeInUse,
        LampOn,
        LampExists,
        LampNotInstalled,
        LampArcPowerOn_True,
        LampPowerOn_True,
        DeviceErrorOrUnknown
    }
}
