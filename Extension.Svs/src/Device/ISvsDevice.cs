using lanleLor.Base;
using lanleLor.Base.Device;

namespace lanleLor.Svs.Device
{
    /// <summary>
    /// Describes a SVS device.
    /// </summary>
    public interface ISvsDevice : IDevice
    {
        /// <summary>
        /// Occurs when bus voltage was read.
        /// </summary>
        event System.EventHandler<float> BusVoltageRead;

        /// <summary>
        /// Occurs when bus current was read.
        /// </summary>
        event System.EventHandler<float> BusCurrentRead;

        /// <summary>
        /// Occurs when auxiliary current was read.
        /// </summary>
        event System.EventHandler<float> AuxiliaryCurrentRead;

        /// <summary>
        /// Occurs when total current was read.
        /// </summary>
        event System.EventHandler<float> TotalCurrentRead;

        /// <summary>
        /// Occurs when number of startups was read.
        /// </summary>
        event System.EventHandler<int> NumberOfStartupsRead;

        /// <summary>
        /// Occurs when operating seconds since last startup was read.
        /// </summary>
        event System.EventHandler<int> OperatingSecondsSinceLastStartupRead;

        /// <summary>
        /// Occurs when operating seconds was read.
        /// </summary>
        event System.EventHandler<int> OperatingSecondsRead;

        /// <summary>
        /// Occurs when device status was read.
        /// </summary>
        event System.EventHandler<DeviceStatus> DeviceStatusRead;

        /// <summary>
        /// Gets a value indicating whether device is a 640.
        /// </summary>
        bool Is640Version { get; }
        
        /// <summary>
        /// Schedules the refresh of general data.
        /// </summary>
        void ScheduleGeneralDataRefresh();
    }
}
