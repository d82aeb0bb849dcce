/*
 * Adds to the analog device filter a method that schedules one scene assignment read for a channel
 * through a given builder.
 */
namespace lanleLor.Aax.Interfaces
{
    using AnalogDevice.Interfaces;
    using global::lanleLor.Communication.PropertiesGenerator;

    /// <summary>
    /// Defines methods to manipulate analog device properties.
    /// </summary>
    public interface IAaxPropertiesFilter : IAnalogDevicePropertiesFilter
    {
        void ScheduleReadSceneAssignmentOperation(IBuilder builder, byte channelIndex, byte assignmentIndex);
    }
}
