/*
 * Disabled aliases Deactivated, so both equal 0, the default; the other options run from 1 to 5.
 */
namespace Extension.Elvotix.Model.Energy
{
    public enum MonitoringOption
    {
        Deactivated,
        GeneralThresholdMonitoring,
        MaximumThresholdMonitoring,
        OperationMonitoring,
        StandbyMonitoring,
        OnOffStatusMonitoring,
        Disabled = Deactivated
    }
}
