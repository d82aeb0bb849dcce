namespace Extension.DALI.Model
{
    public class LightControllerDeviceParams
    {
        public LightControllerDeviceParams()
        {
            NumberOfSensors = 8;
            HasDifferentLightCalibrationLogic = false;
            HasOffsetGroups = false;
        }

        /// <summary>
        /// Determines number of sensors available in a light controller. Defaults to 8.
        /// </summary>
        public int NumberOfSensors { get; set; }

        /// <summary>
        /// Determines whether a light controller has different light calibration logic.
        /// </summary>
        public bool HasDifferentLightCalibrationLogic { get; set; }

        /// <summary>
        /// Determines whether a light controller has light controller groups counted from 0.
        /// </summary>
        public bool HasOffsetGroups { get; set; }
    }
}
