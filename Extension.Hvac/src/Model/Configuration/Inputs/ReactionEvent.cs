/*
 * Input edge reactions coded 0x00 to 0x04, where 0x00 means no edge is evaluated.
 */
namespace Extension.Hvac.Model.Configuration.Inputs
{
    public enum ReactionEvent
    {
        NoEdgeEvaluation = 0x00,

        On = 0x01,

        Off = 0x02,

        Toggle = 0x03,

        Terminate = 0x04
    }
}
