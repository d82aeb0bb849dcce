/*
 * Reads the coupler. The initial reads take the device address (a coupler has device address 0, a
 * repeater any other) and the four line configuration bytes of the router object: properties 52
 * and 53 for individually addressed telegrams, 54 and 55 for group telegrams, main line first.
 * The filter table (property 23 of the router object) is read one main group at a time, 32 parts
 * of 256 bytes; bit n of a part (least significant bit first) stands for middle group n / 256 and
 * sub group n % 256. Each set bit is reported as a group address, each finished part as progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Knx.Bus.Common;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Calrono.Models;
using lanleLor.Communication.PropertiesGenerator;

namespace lanleLor.Calrono.Device
{
    public class CalronoDevice : ICalronoDevice
    {
        internal const byte DeviceObject = 0;
        internal const byte RouterObject = 1;
        internal const byte DeviceAddressProperty = 58;
        internal const byte MainLineConfigurationProperty = 52;
        internal const byte SubLineConfigurationProperty = 53;
        internal const byte MainLineGroupConfigurationProperty = 54;
        internal const byte SubLineGroupConfigurationProperty = 55;
        internal const byte FilterTableProperty = 23;
        internal const int NumberOfMainGroups = 32;
        internal const int GroupAddressesPerMainGroup = 2048;

        private readonly ICommunicationController _communicationController;
        private readonly IBuilder _builder = new OperationBasedBuilder();
        private readonly List<GroupAddressThreeLevel> _readGroupAddresses = new List<GroupAddressThreeLevel>();
        private int _filterTablePartsRead;

        public CalronoDevice(ICommunicationController communicationController)
        {
            _communicationController = communicationController;
        }

        public event EventHandler<GroupAddressThreeLevel> GroupAddressRead;

        public event EventHandler<int> FilterTableReadingProgressChanged;

        public CalronoMode CalronoMode { get; private set; }

        public CalronoLineConfiguration MainLineGroupCommunicationConfiguration { get; private set; } = new CalronoLineConfiguration(0);

        public CalronoLineConfiguration SubLineGroupCommunicationConfiguration { get; private set; } = new CalronoLineConfiguration(0);

        public CalronoLineConfiguration MainLineIndividuallyAddressedCommunicationConfiguration { get; private set; } = new CalronoLineConfiguration(0);

        public CalronoLineConfiguration SubLineIndividuallyAddressedCommunicationConfiguration { get; private set; } = new CalronoLineConfiguration(0);

        /// <summary>
        /// A copy, so a tab may rebuild from it while the read goes on.
        /// </summary>
        public IEnumerable<GroupAddressThreeLevel> ReadGroupAddresses
        {
            get
            {
                lock (_readGroupAddresses)
                    return _readGroupAddresses.ToList();
            }
        }

        public IEnumerable<IOperation> CreateOperationsToReadInitially()
        {
            yield return ReadByte(DeviceAddressProperty, DeviceObject, Operation.ReadDeviceAddress,
                value => CalronoMode = value == 0 ? CalronoMode.Coupler : CalronoMode.Repeater);
            yield return ReadByte(MainLineConfigurationProperty, RouterObject, Operation.ReadMainLineConfiguration,
                value => MainLineIndividuallyAddressedCommunicationConfiguration = new CalronoLineConfiguration(value));
            yield return ReadByte(SubLineConfigurationProperty, RouterObject, Operation.ReadSubLineConfiguration,
                value => SubLineIndividuallyAddressedCommunicationConfiguration = new CalronoLineConfiguration(value));
            yield return ReadByte(MainLineGroupConfigurationProperty, RouterObject, Operation.ReadMainLineGroupConfiguration,
                value => MainLineGroupCommunicationConfiguration = new CalronoLineConfiguration(value));
            yield return ReadByte(SubLineGroupConfigurationProperty, RouterObject, Operation.ReadSubLineGroupConfiguration,
                value => SubLineGroupCommunicationConfiguration = new CalronoLineConfiguration(value));
        }

        /// <summary>
        /// Forgets the addresses of an earlier read and queues the 32 parts once each.
        /// </summary>
        public void ScheduleFilterTableRead()
        {
            lock (_readGroupAddresses)
            {
                _readGroupAddresses.Clear();
                _filterTablePartsRead = 0;
            }

            for (int mainGroup = 0; mainGroup < NumberOfMainGroups; mainGroup++)
            {
                var capturedMainGroup = mainGroup;
                var operation = _builder
                    .ReadProperty(FilterTableProperty, RouterObject, 1, PropertyDataType.ARRAY_OF_BYTES,
                        data => OnFilterTablePartRead(capturedMainGroup, data), (byte)(mainGroup + 1))
                    .BuildOperation(Operation.ReadFilterTable.Render(mainGroup));
                _communicationController.Schedule(operation, Priority.Normal, ExecutionMode.OneTime);
            }
        }

        /// <summary>
        /// A missing or short part counts as read with no addresses beyond its end.
        /// </summary>
        protected internal void OnFilterTablePartRead(int mainGroup, byte[] data)
        {
            foreach (var groupAddress in DecodeFilterTablePart(mainGroup, data))
            {
                lock (_readGroupAddresses)
                    _readGroupAddresses.Add(groupAddress);
                GroupAddressRead?.Invoke(this, groupAddress);
            }

            int partsRead;
            lock (_readGroupAddresses)
                partsRead = ++_filterTablePartsRead;
            FilterTableReadingProgressChanged?.Invoke(this, partsRead * 100 / NumberOfMainGroups);
        }

        internal static IEnumerable<GroupAddressThreeLevel> DecodeFilterTablePart(int mainGroup, byte[] data)
        {
            if (data == null)
                yield break;

            int bits = Math.Min(data.Length * 8, GroupAddressesPerMainGroup);
            for (int bit = 0; bit < bits; bit++)
            {
                if ((data[bit / 8] & (1 << (bit % 8))) != 0)
                    yield return new GroupAddressThreeLevel(mainGroup, bit / 256, bit % 256);
            }
        }

        /// <summary>
        /// An empty reply leaves the value as it was.
        /// </summary>
        private IOperation ReadByte(byte property, byte objectIndex, Operation operation, Action<byte> onValue)
        {
            return _builder
                .ReadProperty(property, objectIndex, 1, PropertyDataType.UnsignedChar, data =>
                {
                    if (data != null && data.Length > 0)
                        onValue(data[0]);
                }, 1)
                .BuildOperation(operation.Render());
        }
    }
}
