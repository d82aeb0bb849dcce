/*
 * One step of the update state machine: PerformAction does the step and returns the state to run
 * next, which may be itself, until IsFinalState is true.
 */
namespace lanleLor.Wzs.FirmwareUpdate.States
{
    /// <summary>
    /// Defines interface that is used by firmware updater state
    /// </summary>
    public interface IFirrmwareUpdaterState
    {
        IFirrmwareUpdaterState PerformAction(Firmware.Firmware firmware, IFirmwareUpdateLogger logger);

        bool IsFinalState { get;}
    }
}
