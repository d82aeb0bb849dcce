/*
 * Reads live measurements from the device through the communication controller and republishes
 * each decoded value as a typed event. ScheduleGeneralDataRefresh clears the controller, then
 * schedules one property read per value group. Each read has a callback that checks the reply
 * length, decodes the reply and raises the matching event. A null reply or one of the wrong length
 * is dropped without raising any event. Is640Version, which only derived constructors set, decides
 * whether the two extra current reads are queued.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using lanleLor.Base;
using lanleLor.Base.Device;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.PropertiesGenerator;
using Knx.Bus.Common;

namespace lanleLor.Svs.Device
{
    public abstract class SvsDevice : ISvsDevice
    {
        protected ICommunicationController CommunicationController
        {
            get;
        }

        public event EventHandler<float> BusVoltageRead;
        public event EventHandler<float> BusCurrentRead;
        public event EventHandler<float> AuxiliaryCurrentRead;
        public event EventHandler<float> TotalCurrentRead;
        public event EventHandler<int> NumberOfStartupsRead;
        public event EventHandler<int> OperatingSecondsSinceLastStartupRead;
        public event EventHandler<int> OperatingSecondsRead;
        public event EventHandler<DeviceStatus> DeviceStatusRead;



        /// <summary>
        /// Each device instance has its own builder. Every read below is created through it and
        /// completed by BuildOperation, which gives the operation a name.
        /// </summary>
        protected IBuilder OperationBuilder = new OperationBasedBuilder();

        protected SvsDevice(ICommunicationController communicationController)
        {
            CommunicationController = communicationController;
        }

        /// <summary>
        /// Nothing is read up front; values are only requested through ScheduleGeneralDataRefresh.
        /// </summary>
        public IEnumerable<IOperation> CreateOperationsToReadInitially()
        {
            return Enumerable.Empty<IOperation>();
        }

        /// <summary>
        /// False unless a derived constructor sets it, as Svs30640Device does, so it already holds
        /// its final value before any method can run.
        /// </summary>
        public bool Is640Version { get; protected set; }

        public void ScheduleGeneralDataRefresh()
        {
            // The controller is cleared before any of this refresh's reads are scheduled, so the
            // clear cannot remove them.
            CommunicationController.Clear(false);
            CommunicationController.Schedule(
                OperationBuilder.ReadProperty(201, 5,
                    1, PropertyDataType.Generic04, bytes =>
                    {
                        var data = bytes?.ToArray();
                        if (data == null || data.Length != 4) return;
                        // The four reply bytes arrive most significant first. Reversing them gives
                        // the order BitConverter expects on a little-endian host: 42 C8 00 00
                        // becomes 00 00 C8 42, which decodes to 100.0.
                        BusVoltageRead?.Invoke(this, BitConverter.ToSingle(data.Reverse().ToArray(), 0));
                    }).BuildOperation("Read.BusVoltage"));

            CommunicationController.Schedule(
                OperationBuilder.ReadProperty(202, 5,
                    1, PropertyDataType.Generic04, bytes =>
                    {
                        var data = bytes?.ToArray();
                        if (data == null || data.Length != 4) return;
                        BusCurrentRead?.Invoke(this, BitConverter.ToSingle(data.Reverse().ToArray(), 0));
                    }).BuildOperation("Read.BusCurrent"));

            CommunicationController.Schedule(
                OperationBuilder.ReadProperty(208, 5,
                    2, PropertyDataType.UnsignedLong, bytes =>
                    {
                        var data = bytes?.ToArray();
                        // This reply holds two 32-bit values in eight bytes. The first four are
                        // the seconds since the last startup and the next four the total seconds,
                        // and each half is reversed the same way as the float reads.
                        if (data == null || data.Length != 8) return;
                        var operatingSecondsSinceLastStartup = BitConverter.ToInt32(data.Take(4).Reverse().ToArray(), 0);
                        var operatingSeconds = BitConverter.ToInt32(data.Skip(4).Take(4).Reverse().ToArray(), 0);
                        OperatingSecondsSinceLastStartupRead?.Invoke(this, operatingSecondsSinceLastStartup);
                        OperatingSecondsRead?.Invoke(this, operatingSeconds);
                    }).BuildOperation("Read.TimeVariables"));

            CommunicationController.Schedule(
                OperationBuilder.ReadProperty(209, 5,
                    1, PropertyDataType.UnsignedInt, bytes =>
                    {
                        var data = bytes?.ToArray();
                        if (data == null || data.Length != 2) return;
                        NumberOfStartupsRead?.Invoke(this, ParseNumberOfStartups(data));
                    }).BuildOperation("Read.OperationVariables"));

            CommunicationController.Schedule(
                OperationBuilder.ReadProperty(210, 5, 1, PropertyDataType.UnsignedChar, bytes =>
                {
                    var data = bytes?.ToArray();
                    if (data == null || data.Length != 1)
                    {
                        return;
                    }

                    // The single status byte is decoded by DeviceStatus before the event is
                    // raised.
                    DeviceStatusRead?.Invoke(this, new DeviceStatus(data[0]));
                }).BuildOperation("Read.Status"));

            // The auxiliary and total current reads are queued only for the 640 model; the 320
            // model never raises those two events.
            if (Is640Version)
            {
                CommunicationController.Schedule(
                    OperationBuilder.ReadProperty(203, 5,
                        1, PropertyDataType.Generic04, bytes =>
                        {
                            var data = bytes?.ToArray();
                            if (data == null || data.Length != 4) return;
                            AuxiliaryCurrentRead?.Invoke(this, BitConverter.ToSingle(data.Reverse().ToArray(), 0));
                        }).BuildOperation("Read.AuxiliaryCurrent"));

                CommunicationController.Schedule(
                    OperationBuilder.ReadProperty(204, 5,
                        1, PropertyDataType.Generic04, bytes =>
                        {
                            var data = bytes?.ToArray();
                            if (data == null || data.Length != 4) return;
                            TotalCurrentRead?.Invoke(this, BitConverter.ToSingle(data.Reverse().ToArray(), 0));
                        }).BuildOperation("Read.TotalCurrent"));

            }
        }

        /// <summary>
        /// Combines two bytes most significant first: 0x01, 0x2C gives 256 + 44 = 300. Returns 0
        /// for null or short input instead of throwing.
        /// </summary>
        private int ParseNumberOfStartups(byte[] rawData)
        {
            if (rawData == null || rawData.Length < 2)
            {
                return 0;
            }

            return (rawData[0] << 8) | rawData[1];
        }
    }
}
