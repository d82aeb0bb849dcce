/*
 * Progress target that the states write to: Progress as a percentage from 0 to 100,
 * ProgressRendered as its text and CurrentAction as a localized message.
 */
using System;

namespace lanleLor.Wzs.FirmwareUpdate
{
    public interface IFirmwareUpdateProgressLogger
    {
        double Progress { get; set; }
        string ProgressRendered { get; set; }
        TimeSpan ElapsedTime{ get;}
        TimeSpan EstimatedRemainingTime{ get;}
        string CurrentAction { get; set; }
    }
}
