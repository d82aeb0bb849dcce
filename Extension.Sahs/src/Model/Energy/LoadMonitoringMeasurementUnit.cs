/*
 * Current is 0, so an unset unit equals Current.
 */
namespace Extension.Elvotix.Model.Energy
{
    public enum LoadMonitoringMeasurementUnit
    {
        Current,
        Power
    }
}
