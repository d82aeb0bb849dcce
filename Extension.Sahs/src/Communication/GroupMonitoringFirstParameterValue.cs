/* Second byte of a group monitoring state request: which part (bit) of the monitoring values is read. */
namespace Extension.Elvotix.Communication
{
    public enum GroupMonitoringFirstParameterValue : byte
    {
        MonitoringParameters = 0,
        MonitoringParameters_1 = 1,
        MonitoringConditions_1 = 1,
        MonitoringParameters_2 = 2,
        MonitoringParameters_4 = 4,
        MonitoringParameters_8 = 8
    }
}
