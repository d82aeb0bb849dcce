/*
 * Numbering starts at 1, so a default value of 0 matches no member.
 */
namespace Extension.Hvac.Model.Enums
{
    public enum OutputForHeatingOrCoolingStage
    {
        OutputA = 1,
        OutputB = 2,
        OutputGroupObject = 3
    }
}
