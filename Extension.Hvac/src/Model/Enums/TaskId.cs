/*
 * Groups of task numbers, each group starting again at 0, so names from different groups share
 * values. TaskId.FanStage == TaskId.PumpValue is true, and ToString on a shared value may give a
 * name from any group.
 */
namespace Extension.Hvac.Model.Enums
{
    public enum TaskId
    {
        /// <summary>
        /// Irrelevant is 0, the same value as each group's first task.
        /// </summary>
        Irrelevant = 00,

        FanStage = 00,
        FanStep = 01,
        FanSpeed = 02,
        FanMode = 03,
        FanLimit = 04,
        FanStatus = 05,

        ValveActuatingValue = 00,
        ValveInformation = 01,
        ValvePurge = 02,
        ValveResetFault = 03,

        RpfSetSetPoint = 00,
        RpfSetOpMode = 01,
        RpfSetPComponentHeating = 02,
        RpfSetIComponentHeating = 03,
        RpfSetPComponentCooling = 04,
        RpfSetIComponentCooling = 05,
        /// <summary>
        /// No member in this group has the value 6.
        /// </summary>
        RpfGetActuatingValues = 07,
        RpfGetTempMode = 08,
        RpfGetPiComponents = 09,
        RpfGetHeatSetpointParams = 10,
        RpfGetCoolSetpointParams = 11,
        RpfGetValuesOverwritten = 12,

        PumpValue = 00,
        PumpStatus = 01,

        GetExcitationInfo = 00,
        GetBooleanInformation = 01,
        SetExcitationValue = 02
    }
}
