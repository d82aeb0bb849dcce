/*
 * Wh is 0, so an unset unit equals Wh.
 */
namespace Extension.Elvotix.Model.Energy
{
    public enum EnergyUnit
    {
        Wh,
        kWh
    }
}
