/*
 * Output is 0, so an unset grouping equals Output.
 */
namespace Extension.Elvotix.ViewModels.Energy
{
    public enum EnergyGroupingType
    {
        Output,
        Group
    }
}
