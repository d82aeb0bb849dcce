/*
 * Per-channel monitoring and recovery settings. They cover whether cyclical monitoring runs and
 * which conditions it watches (operating mode, heating/cooling, window contact, dew point, level
 * sensor). They also hold the 16-bit monitoring intervals and the user recovery setpoints for
 * heating and cooling, each a single byte. All are read-only and come from the inherited
 * Initialize.
 */
namespace Extension.Hvac.Interfaces
{
    public interface IHvacChannelDeviceConfiguration : IHvacConfigurationPart
    {
        bool CyclicalMonitoring { get; }

        byte SetpointUserRecoveryHeat { get; }

        byte SetpointUserRecoveryCool { get; }

        ushort MonitorTimeInterval { get; }

        bool OperatingModeMonitoringEnabled { get; }

        bool HeatingCoolingMonitoringEnabled { get; }

        bool WindowContactMonitoringEnabled { get; }

        bool DewPointMonitoringEnabled { get; }

        bool LevelSensorMonitoringEnabled { get; }

        ushort MonitorTimeIntervalHeatingCooling { get; }

        ushort MonitorTimeIntervalHeatingPump { get; }

        ushort MonitorTimeIntervalHeatingPumpFail { get; }

        ushort MonitorTimeIntervalHeatingRepairMode { get; }
    }
}
