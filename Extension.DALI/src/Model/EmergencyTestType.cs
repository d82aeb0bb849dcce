/*
 * Emergency test kinds. Each carries a Description text, and several names alias the same value.
 */
using System.ComponentModel;

namespace Extension.DALI.Model
{
    public enum EmergencyTestType
    {
        /// <summary>
        /// Every alias carries the same Description as the member it equals. A lookup of the
        /// attribute by value therefore gives the same text whichever equal-valued name is found.
        /// </summary>
        [Description("Stop")]
        Stop,
        [Description("FunctionTest")]
        FunctionalTest,
        [Description("PartialDurationTest")]
        PartialEnduranceTest,
        [Description("DurationTest")]
        EnduranceTest,
        [Description("BatteryTest")]
        BatteryRequest,
        [Description("Stop")]
        StopTest = Stop,
        [Description("Stop")]
        Cancel = Stop,
        [Description("FunctionTest")]
        FunctionTest = FunctionalTest,
        [Description("FunctionTest")]
        Function = FunctionalTest,
        [Description("PartialDurationTest")]
        PartialDurationTest = PartialEnduranceTest,
        [Description("PartialDurationTest")]
        Partial = PartialEnduranceTest,
        [Description("DurationTest")]
        DurationTest = EnduranceTest,
        [Description("DurationTest")]
        Duration = EnduranceTest,
        [Description("BatteryTest")]
        BatteryDurationTest = BatteryRequest,
        /// <summary>
        /// After the aliases, numbering continues from BatteryDurationTest (4), so
        /// DurationImmediate is 5, Physically22Hrs is 6 and CurrentDischargeCheck is 7. Their texts
        /// overlap, so one Description can belong to several values.
        /// </summary>
        [Description("DurationTest")]
        DurationImmediate,
        [Description("DurationTest")]
        Physically22Hrs,
        [Description("CurrentDischargeCheck")]
        CurrentDischargeCheck
    }
}
