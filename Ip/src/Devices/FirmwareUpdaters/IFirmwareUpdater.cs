/*
 * Updates the firmware of one device and reports each step, the progress and its messages.
 */
using System;
using System.Collections.Generic;
using lanleLor.Ip.Firmware.Firmwares;
using lanleLor.Ip.IPRS30;
using lanleLor.Ip.IPRS30.Types;
using lanleLor.Utils;

namespace lanleLor.Ip.Devices.FirmwareUpdaters
{
    public interface IFirmwareUpdater
    {
        event EventHandler<FirmwareUpdateEventArgs> FirmwareUpdateEvent;

        event EventHandler<DeviceCommunicationTimeoutEventArgs> DeviceCommunicationTimeout;

        event EventHandler ProgressChanged;

        FirmwareUpdaterState FirmwareUpdaterState { get; }

        /// <summary>
        /// Null while the percentage is unknown. The XML-RPC updater only sets it from a step with
        /// a positive total count.
        /// </summary>
        int? Progress { get; }

        IEnumerable<MessageWithLevel> Messages { get; }

        /// <summary>
        /// Blocks until the update has ended and returns its final state, the value
        /// FirmwareUpdaterState then holds.
        /// </summary>
        FirmwareUpdaterState Update(IUpdateableDevice device, IFirmware firmware);

        void Cancel();
    }
}
