namespace lanleLor.Talmevio.Devices
{
    /// <summary>
    /// Index object numbers
    /// </summary>
    public enum TalmevioObjects : int
    {
        /// <summary>
        /// Associated KNX-Objekt for the state of the channel 1
        /// </summary>
        StairControl = 6,

        /// <summary>
        /// 1 Switch/alle ein/aus
        /// 2 Priority: -1-127 => Cancellation signalling within the grouping network
        /// </summary>
        SlaveControl = 7,

        /// <summary>
        /// 1 Switch/alle ein/aus
        /// </summary>
        LightControl = 8,

        /// <summary>
        /// 9 All 7-digit
        /// </summary>
        LightCalibration,

        /// <summary>
        /// 9 All 7-digit
        /// </summary>
        DayLightCalibration = LightCalibration,

        /// <summary>
        /// 9 All 7-digit
        /// </summary>
        ArtificialLightCalibration = LightCalibration,

        /// <summary>
        /// 1 Switch/alle ein/aus / 9 alle 7-stellig
        /// </summary>
        SetPoint = LightCalibration,

        /// <summary>
        /// 9 All 7-digit
        /// </summary>
        DayLightCompensationFactor = LightCalibration,

        /// <summary>
        /// 6 werte 2 stellig
        /// </summary>
        RelativeDimming = StairControl,
    }
}
