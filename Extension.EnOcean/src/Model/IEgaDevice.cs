/*
 * The gateway as the view models and channels see it: the device-info buffer, the channels, the
 * initial reads, the periodic channel refresh and the one-shot chip-ID reads.
 */
using System.Collections.Generic;
using lanleLor.Base.Interfaces.Communication;

namespace lanleLor.EnOcean.Model
{
    public interface IEgaDevice
    {
        byte[] RawDeviceInfoData { get; }

        ChannelsManager ChannelsManager { get; }

        IEnumerable<IOperation> CreateOperationsToReadInitially();

        void ClearCommunication();

        void ScheduleChannelRefresh();

        void ScheduleReadChipIdOperations(byte channel, byte chipIndex);
    }
}
