using System.ComponentModel;

namespace Extension.DALI.Model
{
    public enum EmergencyTestType
    {
        [Description("Stop")]
        Stop,
        [Description("FunctionTest")]
        FunctionalTest,
        [Description("PartialDurationTest")]
        PartialEnduranceTest,
        [Description("DurationTest")]
        EnduranceTest,
        [Description("BatteryTest")]
        BatteryRequest
    }
}
