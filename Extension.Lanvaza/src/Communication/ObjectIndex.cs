/*
 * Object indices that go with a LanvazaOperation in channel-specific operations. Several names
 * share one value: MoveUp, MoveDown and VentilationFlapsControl are all 10; StepUp, StepDown and
 * Stop are 11; CallScene and StoreScene are 20. A value therefore cannot be told apart or turned
 * back into one particular name.
 */
namespace lanleLor.Lanvaza.Communication
{
    public enum ObjectIndex : ushort
    {
        MoveUp = 10,
        MoveDown = 10,
        StepUp = 11,
        StepDown = 11,
        Stop = 11,
        ToggleLimitedTravelRange = 12,
        ForcedOperation = 32,
        Block = 31,
        MoveToHeight = 13,
        MoveToSlat = 14,
        StartReferenceDriveOrTravelTimeMeasurement = 19,
        CallPosition1Or2 = 15,
        CallPosition3Or4 = 16,
        SetPosition1Or2 = 17,
        SetPosition3Or4 = 18,
        CallScene = 20,
        StoreScene = 20,
        AutomaticMode = 21,
        Sun = 22,
        PositionHeightForSun = 23,
        PositionSlatForSun = 24,
        Presence = 25,
        Heating = 26,
        Cooling = 27,
        SetRoomTemperature = 28,
        VentilationFlapsControl = 10
    }
}
