/*
 * Drives all gateway communication and turns the replies into channel and chip state.
 * CreateOperationsToReadInitially builds two resource-table reads whose callbacks assemble the
 * device-info buffer. ScheduleChannelRefresh queues periodic reads of the receive-indicator
 * bitmaps and of the signal-strength table. Set indicator bits and non-zero strengths both lead to
 * ScheduleReadChipIdOperations, which queues a one-shot read whose reply becomes the chip's ID.
 * ChannelsManager owns the 32 channels that every callback updates.
 */
using lanleLor.Base.Device;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Base.Logger;
using lanleLor.Base.ViewModels;
using lanleLor.Communication.PropertiesGenerator;
using lanleLor.EnOcean.Interfaces;
using lanleLor.EnOcean.ViewModels;
using Knx.Falcon;
using Knx.Bus.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace lanleLor.EnOcean.Model
{
    public class EgaDevice : NotifyPropertyChanged, IEgaDevice
    {
        private const int TelegramStrengthFieldObject = 5;
        private const int TelegramStrengthFieldProperty = 212;

        private readonly Base.Interfaces.ICommunicationController _communicationController;
        private readonly SynchronizationContext _synchronizationContext = SynchronizationContext.Current;
        /// <summary>
        /// Shared by every chained operation built in ScheduleChannelRefresh and
        /// ScheduleReadChipIdOperations.
        /// </summary>
        private readonly IBuilder _builder = new OperationBasedBuilder();

        /// <summary>
        /// Twelve bytes, matching the 9 + 3 bytes requested by the two initial reads;
        /// RawDeviceInfoData hands out this same array, not a copy.
        /// </summary>
        private byte[] _deviceInfo = new byte[12];
        /// <summary>
        /// Holds -1 until the offset-0 reply arrives; OnDeviceInfoRead then uses it as the start
        /// position for the second reply.
        /// </summary>
        private int _numberOfElementsInFirstPartOfDeviceInfo = -1;
        private readonly Logger _logger = Logger.GetLogger();

        public EgaDevice(Base.Interfaces.ICommunicationController communicationController, ISignalStrengthRenderer signalStrengthRenderer)
        {
            _communicationController = communicationController;
            ChannelsManager = new ChannelsManager(this, signalStrengthRenderer);
        }

        public byte[] RawDeviceInfoData { get { return _deviceInfo; } }

        private int CalculateIndexOfPropertyWithFieldStrength(int channelIndex, int chipIndex)
        {
            return (chipIndex * Consts.NumberOfChannels + channelIndex) / Consts.TelegramFieldStrengthTablePartSize;
        }

        public ChannelsManager ChannelsManager { get; }

        /// <summary>
        /// BitArray reads each indicator byte least significant bit first. The walk covers all 32
        /// channels for one slot index before moving to the next slot. The bottom part starts at
        /// channel 0, slot 0: its 80 bits cover slots 0 and 1 completely, plus slot 2 for channels
        /// 0 to 15. The top part starts at channel 16 (0x10), slot 2, so its 80 bits cover the
        /// rest, up to channel 31, slot 4.
        /// </summary>
        protected internal void OnChipsStateRead(ViewModels.PropertyWithChipsSegment propertyWithChipsSegment, IEnumerable<byte> rxIndicator)
        {
            if (rxIndicator == null) return;
            int channelIndex = 0;
            int chipIndex = 0;

            if (propertyWithChipsSegment == ViewModels.PropertyWithChipsSegment.Top)
            {
                channelIndex = 0x10;
                chipIndex = 0x2;
            }
            
            foreach (byte channelsRxStatus in rxIndicator)
            {
                BitArray channelsBitStatus = new BitArray(new byte[] { channelsRxStatus });
                for (int j = 0; j < channelsBitStatus.Length; j++)
                {
                    ChannelsManager.Channels[channelIndex].SetChipStatus(chipIndex, channelsBitStatus[j]);
                    // Every set bit queues a one-shot chip-ID read on each poll in which it is
                    // seen.
                    if (channelsBitStatus[j]) ScheduleReadChipIdOperations((byte)channelIndex, (byte)chipIndex);
                    // After channel 31 the walk wraps to channel 0 and advances the slot index.
                    if (channelIndex == 31)
                    {
                        channelIndex = 0;
                        chipIndex++;
                    }
                    else
                        channelIndex++;
                }
            }
        }

        public IEnumerable<Base.Interfaces.Communication.IOperation> CreateOperationsToReadInitially()
        {
            // The offset-0 reply has to be handled first, because it records the length that
            // places the second reply.
            yield return CreateReadDeviceInfoOperation(itemIndex: 0, offsetInItem: 0, amountOfBytesToRead: 9);
            yield return CreateReadDeviceInfoOperation(itemIndex: 0, offsetInItem: 1, amountOfBytesToRead: 3);
        }

        /// <summary>
        /// Chains three writes to properties 201, 202 and 203 on the common object, and then a read
        /// of property 205 whose reply goes to OnDeviceInfoRead. The second write carries a 10-byte
        /// address: table index 0, item, offset, byte count and zero padding. offsetInItem reaches
        /// the callback only as a zero or non-zero switch.
        /// </summary>
        private Base.Interfaces.Communication.IOperation CreateReadDeviceInfoOperation(byte itemIndex, byte offsetInItem, byte amountOfBytesToRead)
        {
            const int deviceInfoTableIndex = 0;
            const int resourceProperty = 205;
            const int indexOfIndexInTable = 1;

            byte[] resourceTableIndex = { deviceInfoTableIndex, itemIndex, offsetInItem, amountOfBytesToRead, 0, 0, 0, 0, 0, 0 };

            IBuilder builder = new OperationBasedBuilder();
            builder
                .WriteProperty(201, Consts.ReadResourceTableCommonObject, new byte[] { 0x23 }, PropertyDataType.UnsignedChar, 1)
                .WriteProperty(202, Consts.ReadResourceTableCommonObject, resourceTableIndex, PropertyDataType.Generic10, 1)
                .WriteProperty(203, Consts.ReadResourceTableCommonObject, new byte[] { 0x01 }, PropertyDataType.UnsignedChar, 1)
                .ReadProperty(resourceProperty, Consts.ReadResourceTableCommonObject, 1, PropertyDataType.Generic10,
                    result => OnDeviceInfoRead(result, offsetInItem), indexOfIndexInTable);


            // The name includes item and offset, giving "Read.DeviceInfo00" and
            // "Read.DeviceInfo01" for the two initial reads.
            return builder.BuildOperation(String.Format("Read.DeviceInfo{0}{1}", itemIndex, offsetInItem));
        }

        public void ClearCommunication()
        {
            _communicationController.Clear(false);
        }

        /// <summary>
        /// Queues 18 periodic high-priority reads. Two read 10 indicator elements each from
        /// property 211, starting at elements 1 and 11, and 16 read the strength table.
        /// </summary>
        public void ScheduleChannelRefresh()
        {
            IOperation readRxIndicatorPart0 = _builder
                .ReadProperty(211, TelegramStrengthFieldObject, 10, PropertyDataType.UnsignedChar,
                                data => OnChipsStateRead(ViewModels.PropertyWithChipsSegment.Bottom, data), 1)
                .BuildOperation("Read.RxIndicatorPart0");

            IOperation readRxIndicatorPart1 = _builder
                .ReadProperty(211, TelegramStrengthFieldObject, 10, PropertyDataType.UnsignedChar,
                                data => OnChipsStateRead(ViewModels.PropertyWithChipsSegment.Top, data), 11)
                .BuildOperation("Read.RxIndicatorPart1");

            _communicationController.Schedule(readRxIndicatorPart0, Base.Priority.High, Base.ExecutionMode.Periodic);
            _communicationController.Schedule(readRxIndicatorPart1, Base.Priority.High, Base.ExecutionMode.Periodic);

            // Read i fetches 10 elements starting at 1 + 10i and splits them: bytes 0 to 4 go to
            // channel 2i and bytes 5 to 9 to channel 2i+1. For i = 15 that is elements 151 to 160,
            // for channels 30 and 31.
            for (int i = 0; i < Consts.TelegramFieldStrengthTableSize / Consts.TelegramFieldStrengthTablePartSize; i++)
            {
                int readElementIndex = 1 + i * 10;
                // A for-loop variable is shared across iterations, so without this copy every
                // callback would see the final value 16.
                var capturedReadIt = i;
                var readFieldStrength = _builder
                .ReadProperty(TelegramStrengthFieldProperty, TelegramStrengthFieldObject, 10, PropertyDataType.UnsignedChar,
                                data => { OnChannelSignalStrengthRead((byte)(2 * capturedReadIt), data, 0); OnChannelSignalStrengthRead((byte)(2 * capturedReadIt + 1), data, 5); }, (byte)readElementIndex)
                .BuildOperation(String.Format("Read.Ch{0}_{1}.FieldStrength", i, i + 1));
                _communicationController.Schedule(readFieldStrength, Base.Priority.High, Base.ExecutionMode.Periodic);
            }

        }

        /// <summary>
        /// Byte 0 of each reply is the number of data bytes that follow it. The offset-0 reply is
        /// copied to the start of the buffer and its count recorded; any other reply is appended
        /// after it. For example, counts 9 then 3 fill indices 0 to 8 and then 9 to 11. If the
        /// other reply arrives first, the start position is still -1 and Array.Copy throws.
        /// </summary>
        protected internal void OnDeviceInfoRead(byte[] data, byte offsetInItem)
        {
            if (data == null) return;
            byte[] rawData = data.ToArray();
            if (offsetInItem == 0)
            {
                Array.Copy(rawData, 1, _deviceInfo, 0, rawData[0]);
                _numberOfElementsInFirstPartOfDeviceInfo = rawData[0];
            }
            else
                Array.Copy(rawData, 1, _deviceInfo, _numberOfElementsInFirstPartOfDeviceInfo, rawData[0]);
        }

        /// <summary>
        /// Only complete 10-byte parts are passed on; a shorter or longer reply is dropped, and
        /// ChannelsManager drops channel indices past 31.
        /// </summary>
        protected internal void OnChannelSignalStrengthRead(byte channelIndex, byte[] signalStrenghtRaw, byte offset)
        {
            if (signalStrenghtRaw == null)
                return;
            if (signalStrenghtRaw.Length != Consts.TelegramFieldStrengthTablePartSize)
                return;
            ChannelsManager.UpdateSignalStrength(channelIndex, signalStrenghtRaw, offset);
        }

        /// <summary>
        /// channel and chipIndex come from the closure in ScheduleReadChipIdOperations, so each
        /// reply reaches the slot that asked for it.
        /// </summary>
        protected internal void OnChipIdRead(byte channel, byte chipIndex, byte[] rawData)
        {
            if (rawData == null) return;
            ChannelsManager.Channels[(int)channel].Chips.ElementAt(chipIndex).SetChipId(rawData);

        }

        /// <summary>
        /// Addresses the four ID bytes of one slot inside resource table 9, whose data is split
        /// into 256-byte items. Channel 12, slot 4 gives (60 + 4) * 4 = 256, which is item 1,
        /// offset 0. Channel 31, slot 4 gives 636, which is item 2, offset 124.
        /// </summary>
        public void ScheduleReadChipIdOperations(byte channel, byte chipIndex)
        {
            int indexInPropertiesArray = (Consts.NumberOfChipsPerChannel * channel + chipIndex) * Consts.NumberOfBytesPerChipId;
            int localReadIndex = indexInPropertiesArray / Consts.ItemSize;
            int localReadOffset = indexInPropertiesArray % Consts.ItemSize;
            byte[] readArray = { Consts.ChipIdResourceTableIndex, (byte)localReadIndex, (byte)localReadOffset, Consts.NumberOfBytesPerChipId, 0, 0, 0, 0, 0, 0 };
            // This is the same write-write-write-read chain as the device-info read, using the
            // chip-ID table index. The operation name matches the simulated chip-ID keys.
            IOperation read_chip_id_operation = _builder
                        .WriteProperty(201, Consts.ReadResourceTableCommonObject, new byte[] { 0x23 }, PropertyDataType.UnsignedChar, 1)
                        .WriteProperty(202, Consts.ReadResourceTableCommonObject, readArray, PropertyDataType.Generic10, 1)
                        .WriteProperty(203, Consts.ReadResourceTableCommonObject, new byte[] { 0x01 }, PropertyDataType.UnsignedChar, 1)
                        .ReadProperty(205, Consts.ReadResourceTableCommonObject, 1, PropertyDataType.Generic10,
                            result => OnChipIdRead(channel, chipIndex, result), 1)
                        .BuildOperation(String.Format("Read.Ch{0}.Chip{1}.Id", channel, chipIndex));

            // Runs once, queued at medium priority, while the polling reads use high priority.
            _communicationController.ScheduleOperationForSingleExecution(read_chip_id_operation, Base.Priority.Medium);
        }
    }
}
