namespace Extension.Hvac.Model.Enums
{
    /// <summary>
    /// Represents the fan limiting
    /// </summary>
    public enum FanLimitation
    {
        /// <summary>
        /// Limit bits not configured
        /// All levels are enabled
        /// </summary>
        [FanLimitiationMask(one: true, two: true, three: true, four: true)]
        LimitNoChange = 0x00,

        /// <summary>
        /// Only limit level0
        /// </summary>
        [FanLimitiationMask(one: true, two: false, three: false, four: false)]
        LimitOff = 0x01,

        /// <summary>
        /// Only limit level0, level1
        /// </summary>
        [FanLimitiationMask(one: true, two: true, three: false, four: false)]
        LimitOff1 = 0x02,

        /// <summary>
        /// Only limit level0, level1, level2
        /// </summary>
        [FanLimitiationMask(one: true, two: true, three: true, four: false)]
        LimitOff12 = 0x03,

        /// <summary>
        /// Only limit level0, level1, level2, level3
        /// </summary>
        [FanLimitiationMask(one: true, two: true, three: true, four: true)]
        LimitOff123 = 0x04,

        /// <summary>
        /// Only limit level1
        /// </summary>
        [FanLimitiationMask(one: false, two: true, three: false, four: false)]
        Limit1 = 0x05,

        /// <summary>
        /// Only limit level1, level2
        /// </summary>
        [FanLimitiationMask(one: false, two: true, three: true, four: false)]
        Limit12 = 0x06,

        /// <summary>
        /// Only limit level1, level2, level3
        /// </summary>
        [FanLimitiationMask(one: false, two: true, three: true, four: true)]
        Limit123 = 0x07,

        /// <summary>
        /// Only limit level2
        /// </summary>
        [FanLimitiationMask(one: false, two: false, three: true, four: false)]
        Limit2 = 0x08,

        /// <summary>
        /// Only limit level2, level3
        /// </summary>
        [FanLimitiationMask(one: false, two: false, three: true, four: true)]
        Limit23 = 0x09,

        /// <summary>
        /// Only limit level3
        /// </summary>
        [FanLimitiationMask(one: false, two: false, three: false, four: true)]
        Limit3 = 0x0A,
    }
}
