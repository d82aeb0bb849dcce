/*
 * Function codes with fixed numeric values. Codes 0–6 cover fan control and fan reads, and codes
 * 14–17 cover measurement, relay and output functions.
 */
namespace Extension.Hvac.Model.Enums
{
    public enum HvacFunction
    {
        ControlFanStage = 0,
        FanStep = 1,
        ReadFanSpeed = 2,
        ReadFanStage = 3,
        ReadFanLimit = 4,
        ReadFanStatus = 5,
        ReadFanRelais = 6,
        ResistanceMeasurement = 14,
        Relay = 15,
        AnalogOut = 16,
        PwmOutput = 17,
    }
}
