/*
 * Kinds of extra function. StaircaseLighting and StaircaseLight equal Staircase, and SlaveTimer
 * equals Slave.
 */
namespace Extension.DALI.Model
{
    public enum AdditionalFunction
    {
        None,
        Slave,
        Sequence,
        LightController,
        Staircase,
        BlockBroadcast,
        BlockScene,
        SpecifyBroadcastScene,
        ConversionMode,
        Undefined,
        Unknown,
        StaircaseLighting = Staircase,
        StaircaseLight = Staircase,
        SlaveTimer = Slave,
        /// <summary>
        /// Priority takes the value after SlaveTimer, which is 1, so Priority is 2 and equal to
        /// Sequence.
        /// </summary>
        Priority
    }
}
