namespace Extension.DALI.Model
{
    /// <summary>
    /// Determines the selected output control mode of the group.
    /// </summary>
    public enum SetLevelOrSwitchMode
    {
        /// <summary>
        /// Determines what value will give to Set Level control.
        /// </summary>
        SetLevel,

        /// <summary>
        /// Determines what happens when group is turned on/off
        /// </summary>
        SwitchOnOff,
        Set = SetLevel,
        Switch = SwitchOnOff,
        SetIntensity = SetLevel
    }
}
