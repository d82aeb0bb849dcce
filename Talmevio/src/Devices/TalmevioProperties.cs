namespace lanleLor.Talmevio.Devices
{
    /// <summary>
    /// Index property numbers
    /// </summary>
    public enum TalmevioProperties: int
    {
        /// <summary>
        /// Control functions between light only or separate functions for master, slave and stair control
        /// </summary>
        ControlFunction = 20,

        /// <summary>
        /// switch device on/off
        /// </summary>
        SwitchOnOff = 212,

        /// <summary>
        /// x.x % Plus relative dimming
        /// x.x % Minus, relative dimming
        /// </summary>
        RelativeDimming,

        /// <summary>
        /// Preset 0 ... 255
        /// </summary>
        SetBrightnessValue,

        /// <summary>
        /// x.x % Relative dimming
        /// </summary>
        SetPoint = 221,

        /// <summary>
        /// Day light compensation factor
        /// </summary>
        DayLightCompensationFactor = 225,

        /// <summary>
        /// Value of artificial light component for day light calibration
        /// corresponding to the value given by the ZLSR in artificial light calibration,
        /// if DLK2 is pressed / Measured illuminance or brightness value
        /// </summary>
        ArtificialLightCalibration,

        /// <summary>
        /// Calibration Daylight: Value of the day light component for day light calibration,
        /// i.e., the external illuminance measured with a calibrated device;
        /// in the ZLSR, it is set with DLK1 by pressing the key belonging to DLK1.
        /// </summary>
        DayLightCalibration,

        /// <summary>
        /// Calibration Daylight + Artificial Light:
        /// Sum of artificial light component and day light component is transmitted
        /// during day light calibration, measured with a calibrated device
        /// and corresponding to the respective values in the ZLSR.
        /// </summary>
        LightCalibration,
    }
}
