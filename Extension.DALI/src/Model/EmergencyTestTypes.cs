/*
 * Emergency test requests as numeric codes 0 to 4. Each Description string differs from its member
 * name (for example FunctionalTest has "FunctionTest"), so code that reads the Description gets
 * that text, not the member name.
 */
using System.ComponentModel;

namespace Extension.DALI.Model
{
    public enum EmergencyTestTypes
    {
        [Description("Stop")]
        Stop = 0x0000,

        [Description("FunctionTest")]
        FunctionalTest = 0x0001,

        [Description("PartialDurationTest")]
        PartialEnduranceTest = 0x0002,

        [Description("DurationTest")]
        EnduranceTest = 0x0003,

        [Description("BatteryTest")]
        BatteryRequest = 0x0004,
        NoTest = Stop,
        FunctionTestAsync = FunctionalTest,
        PartialDurationTestAsync = PartialEnduranceTest,
        DurationTestAsync = EnduranceTest,
        BatteryDurationTestAsync = BatteryRequest,
        Functional = FunctionalTest,
        Partial = PartialEnduranceTest,
        Duration = EnduranceTest,
        ForcedFailure = BatteryRequest
    }
}
