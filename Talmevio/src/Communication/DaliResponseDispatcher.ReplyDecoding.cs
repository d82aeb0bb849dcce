/*
 * Decodes raw lighting-gateway responses and pushes the decoded values to the receiver lists built
 * in the constructor, the channel menu, the device tab, the output tabs and the configuration
 * store. Values arrive on two paths: parameterless handlers read them from the shared Read
 * dictionary by property name, and CommandHandler methods take the response bytes directly. Frames
 * generally hold the command in byte 0 and the channel in byte 1. In newer frames, byte 2 holds a
 * group flag in bit 7 and a 7-bit start index, and the payload begins at byte 3. For devices that
 * are not new generation, several byte-array handlers only pick a key and then re-read the Read
 * dictionary. Every fan-out skips null receivers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Extension.DALI;
using Extension.DALI.Attributes;
using Extension.DALI.Communication;
using Extension.DALI.Interfaces;
using Extension.DALI.Localization;
using Extension.DALI.Model;
using Extension.DALI.Model.Configuration;
using lanleLor.Base;
using Status = Extension.DALI.Model.Status;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Talmevio.ViewModels.All;
using lanleLor.Talmevio.ViewModels.Dali.AddressesAndGroups;
using lanleLor.Talmevio.ViewModels.Dali.DeviceTab;
using lanleLor.Talmevio.ViewModels.LightController;
using lanleLor.Talmevio.ViewModels.Navigation;
using lanleLor.Utils;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Talmevio.Communication
{
    public class DaliResponseDispatcher
    {
        #region Dependency injection

        /// <summary>
        /// Supplies the generation flag and the DaliParams switch that choose between the decoding
        /// paths below.
        /// </summary>
        private readonly LightDeviceDescription _deviceDescription;
        private readonly LightNavigationChannelsViewModel _channels;
        /// <summary>
        /// Indexed directly by channel number, so a channel outside the list throws. Several
        /// old-generation paths use only entry 0.
        /// </summary>
        private readonly List<DaliAddressesAndGroupsViewModel> _outputTabs;
        /// <summary>
        /// Indexed by the channel nibble decoded in OnControlStatus.
        /// </summary>
        private readonly List<TalmevioViewModel> _lightControllerTabs;
        private readonly IEmergencyViewModel _emergencyTab;
        private readonly IAllViewModel _allTab;
        private readonly IDaliDeviceViewModel _deviceTab;
        private readonly IEventAggregator _eventAggregator;
        private readonly IDaliItemsDataManager _daliItemsDataManager;
        private readonly IConfigurationProvider _configurationProvider;
        private readonly IApplicationErrorManager _applicationErrorManager;

        /// <summary>
        /// The four receiver lists are filled once in the constructor. List order is notification
        /// order, and pages added to the page factory later are never notified.
        /// </summary>
        private readonly List<ILevelsReceiver> _levelsReceivers;
        private readonly List<IItemNamesRecevier> _namesReceviers;
        private readonly List<IStatusReceiver> _statuesReceivers;
        private readonly List<IEmergencyReceiver> _emergencyReceivers;

        /// <summary>
        /// A caller supplies only these three values for each device. The remaining constructor
        /// dependencies are not part of the delegate and must be provided by whoever builds it.
        /// </summary>
        public delegate DaliResponseDispatcher Factory(LightDeviceDescription deviceDescription,
            LightNavigationChannelsViewModel channels, IDictionary<string, object> read);

        public DaliResponseDispatcher(IEventAggregator eventAggregator, LightDeviceDescription deviceDescription,
            LightNavigationChannelsViewModel channels, IDictionary<string, object> read,
            IDaliItemsDataManager daliItemsDataManager, IConfigurationProvider configurationProvider,
            IApplicationErrorManager applicationErrorManager)
        {
            // The lists are created before anything is added to them, so every handler can iterate
            // them safely even when a receiver is null.
            _levelsReceivers = new List<ILevelsReceiver>();
            _namesReceviers = new List<IItemNamesRecevier>();
            _statuesReceivers = new List<IStatusReceiver>();
            _emergencyReceivers = new List<IEmergencyReceiver>();
            _eventAggregator = eventAggregator;
            _deviceDescription = deviceDescription;
            _channels = channels;
            _outputTabs = channels.PageFactory.AddressesAndGroups;
            _deviceTab = channels.PageFactory.Device;
            _emergencyTab = _channels.PageFactory.Emergency;
            _allTab = _channels.PageFactory.All;
            _lightControllerTabs = channels.PageFactory.LightControllerTabs;
            _daliItemsDataManager = daliItemsDataManager;
            _configurationProvider = configurationProvider;
            _applicationErrorManager = applicationErrorManager;
            Read = read;

            _levelsReceivers.AddRange(new ILevelsReceiver[]
            {
                _allTab,
                channels.PageFactory.DeviceDetailsPages,
                daliItemsDataManager
            });

            _namesReceviers.AddRange(new IItemNamesRecevier[]
            {
                _allTab,
                _daliItemsDataManager,
                channels.PageFactory.DeviceDetailsPages,
                _emergencyTab,
                channels.PageFactory.MultipleDaliAddressesAndGroups,
                _configurationProvider
            });

            // The page factory itself receives statuses, and so does every page view model that
            // implements IStatusReceiver. A view model that is also one of the cached tabs reaches
            // the list once for each way it qualifies.
            _statuesReceivers.Add(channels.PageFactory);
            _statuesReceivers.AddRange(
                _channels.PageFactory.Select(vm => vm.ViewModel).OfType<IStatusReceiver>());

            _emergencyReceivers.AddRange(new IEmergencyReceiver[]
            {
                _allTab,
                _channels.PageFactory.MultipleDaliAddressesAndGroups,
                channels.PageFactory.DeviceDetailsPages,
                _emergencyTab,
                daliItemsDataManager
            });

            // As with statuses, any page view model that implements IEmergencyReceiver is appended
            // after the explicitly listed receivers. A view model found both ways is called twice.
            _emergencyReceivers.AddRange(
                _channels.PageFactory.Select(vm => vm.ViewModel).OfType<IEmergencyReceiver>());
        }

        #endregion

        #region Local properties

        /// <summary>
        /// Raw values keyed by command or property name. Direct indexing throws
        /// KeyNotFoundException for an absent key. GetUsedDevices and GetUsedDeviceIds check
        /// ContainsKey first and return null instead.
        /// </summary>
        private IDictionary<string, object> Read { get; }

        #endregion

        #region Handlers

        public void OnReadMemory()
        {
            // Only a 10-byte memory read is decoded. Any other length or a null array leaves the
            // firmware version unchanged.
            var byteArray = DaliTools.GetByteArray(Read[$"{nameof(Command.ReadMemory)}"]);
            if (byteArray == null || byteArray.Length != 10)
            {
                return;
            }

            // BitConverter reads bytes 6–9 in machine byte order, which is little-endian on x86.
            // For example, 0C 00 00 00 gives 12, which is published as "1.12" and set as Version
            // 1.12.
            var firmwareByte = BitConverter.ToUInt32(byteArray, 6);
            var firmwareVersion = $"1.{firmwareByte}";

            _eventAggregator.GetEvent<ShowDeviceDataAdditionalDataEvent>()
                .Publish(new DeviceAdditionalData((string)LocalizableStrings.Messages["DaliFirmware"], firmwareVersion));
            _channels.SetFirmwareVersion(new System.Version(1, (int) firmwareByte));
        }

        public void OnControlStatus(string propertyName)
        {
            // The array must have exactly 10 entries, and only bytes 1 and 9 are used.
            var byteArray = DaliTools.GetIntArray(Read[propertyName]);
            if (byteArray == null || byteArray.Length != 10)
            {
                return;
            }

            var byteWithSlaveOffset = byteArray[9];
            // The channel comes from the high nibble of byte 1, whereas the KNX group handlers
            // take their channel from the low nibble.
            var channel = byteArray[1] >> 4 & 0b00001111;
            // Byte 9 layout: bit 2 is enabled, bits 3–6 are the size and bit 7 is the sign. For
            // example, 0x9C (1001 1100) gives enabled 1, size 3 and sign 1.
            var offsetEnabled = byteWithSlaveOffset >> 2 & 0b00000001;
            var offsetSize = byteWithSlaveOffset >> 3 & 0b00001111;
            var offsetSign = byteWithSlaveOffset >> 7 & 0b00000001;

            _lightControllerTabs[channel].Offset.SetSlaveOffset(offsetEnabled == 1, offsetSize, offsetSign);
        }

        /// <summary>
        /// Pairs each configuration byte with the status byte at the same position, so status must
        /// be at least as long as configurations. The item number is the position 0–7 within the
        /// block; the block offset travels separately to OnGroupStatus.
        /// </summary>
        private static List<KNXGroupResponse> GetConfigurationList(byte channel, IList<int> configurations,
            IList<int> status)
        {
            var result = new List<KNXGroupResponse>();

            Enumerable.Range(0, configurations.Count)
                .ToList()
                .ForEach(i =>
                {
                    // Status byte layout: bits 0–1 occupancy, bits 2–3 emergency, bit 5 forced
                    // operation, bit 6 burn-in and bit 7 on/off; bit 4 is not read. For example,
                    // 0x86 gives occupancy 2, emergency 1, forced 0, burn-in 0 and on/off 1.
                    var occupancyState = status[i] & 0b00000011;
                    var emergencyState = (status[i] >> 2) & 0b00000011;
                    var forcedOperation = (status[i] >> 5) & 1;
                    var burnin = (status[i] >> 6) & 1;
                    var onOff = (status[i] >> 7) & 1;

                    // The configuration byte is split into bits 0–1, bit 2 and the value shifted
                    // right by 3, and these are passed to KNXGroupResponse in that order.
                    result.Add(new KNXGroupResponse(channel, Convert.ToByte(i),
                        configurations[i] & 0b00000011,
                        (configurations[i] >> 2) & 0b00000001,
                        configurations[i] >> 3,
                        occupancyState,
                        emergencyState)
                    {
                        ForcedOperationStatus = forcedOperation,
                        BurnInStatus = burnin,
                        OnOff = onOff
                    });
                });

            return result;
        }

        public void OnKNXGroupLevel(bool hasOffset)
        {
            // The flag selects which block of eight groups was read. The levels in bytes 2–9
            // belong to groups starting at 8 when it is set and at 0 otherwise.
            var levelArray = DaliTools.GetIntArray(Read[$"{(hasOffset ? "KNXGroupLevel8" : "KNXGroupLevel0")}"]);

            if (!ResponseIsCorrect(levelArray))
            {
                return;
            }


            // The channel is the low nibble of byte 1, so a byte of 0x83 gives channel 3.
            var channel = (byte)(levelArray[1] & 0b00001111);
            _levelsReceivers
                .ForEach(lr => lr?.SetGroupLevels(channel, levelArray.Skip(2), hasOffset ? 8 : 0));
        }

        public void OnKnxGroupStatus(bool hasOffset)
        {
            var configArray = DaliTools.GetIntArray(Read[$"{(hasOffset ? "KNXGroupConfig8" : "KNXGroupConfig0")}"]);
            var statusArray = DaliTools.GetIntArray(Read[$"{(hasOffset ? "KNXGroupStatus8" : "KNXGroupStatus0")}"]);

            // Both the configuration and status reads must be exactly 10 entries. If either fails,
            // nothing is stored or published.
            if (!ResponseIsCorrect(configArray) || !ResponseIsCorrect(statusArray))
            {
                return;
            }

            // Configurations reach the configuration store before the status receivers are
            // notified.
            DistributeKnxGroupsConfigurations(configArray);

            var channel = (byte) (configArray[1] & 0b00001111);
            var knxGroupResponses = GetConfigurationList(channel,
                configArray.Skip(2).ToList(), statusArray.Skip(2).ToList());
            _statuesReceivers.ForEach(sr => sr?.OnGroupStatus(channel, knxGroupResponses, hasOffset ? (byte) 8 : (byte) 0));
        }

        private void DistributeKnxGroupsConfigurations(int[] configArray)
        {
            var channel = (byte) (configArray[1] & 0b00001111);
            // The high nibble of byte 1 is stored as the offset for every one of the eight
            // configuration bytes. For example, 0x83 gives channel 3 and offset 8.
            var offset = (byte) ((configArray[1] & 0b11110000) >> 4);
            foreach (var confByte in configArray.Skip(2).ToArray())
            {
                var configuration = new GroupConfiguration(channel, offset, (byte) confByte);
                _configurationProvider.AddKnxGroupConfiguration(configuration);
            }
        }

        private static bool ResponseIsCorrect(IEnumerable<int> array)
        {
            // Accepts only exactly 10 entries. Count() enumerates the sequence to get the length.
            return array != null && array.Count() == 10;
        }

        public void OnDeviceConfiguration()
        {
            // Convert.ToByte throws if the read value is missing, not convertible, or greater than
            // 255.
            var status = Convert.ToByte(Read["DeviceConfiguration"]);

            // The two device-property definitions place the auto-assignment flag at different
            // bits. Only the non-flagged layout also carries test-button and failure bits.
            if (!_deviceDescription.DaliParams.IsDGS1161DevicePropertiesDefinition)
            {
                // Bit layout: bit 0 auto-assign to last group, bit 2 test button locked, bit 3
                // test mode active, bit 4 auxiliary voltage failure, bit 5 DALI voltage failure
                // and bit 6 more than 64 devices. Bit 1 is not read. For example, 0x21 sets
                // auto-assign and a DALI voltage failure, so SetDaliFault receives true.
                var autoAssignmentToLastGroup = GetBitValue(status, 0);
                _deviceTab.DeviceProperties.AutoAssignmentToLastGroup = autoAssignmentToLastGroup;
                _deviceTab.DeviceProperties.TestButtonOperationLocked = GetBitValue(status, 2);

                // The device status is written only to the first output tab, but auto-assignment
                // is copied to every tab.
                var daliDeviceStatus = _outputTabs[0].Buttons.DeviceStatus;
                daliDeviceStatus.TestModeOperationActive = GetBitValue(status, 3);
                daliDeviceStatus.AuxVoltageFail = GetBitValue(status, 4);
                daliDeviceStatus.DaliVoltageFail = GetBitValue(status, 5);
                _deviceTab.SetDaliFault(daliDeviceStatus.AuxVoltageFail.Value ||
                                        daliDeviceStatus.DaliVoltageFail.Value);
                daliDeviceStatus.MoreThan64DevicesDetected = GetBitValue(status, 6);

                _outputTabs.ForEach(i => { i.AutoAssignmentToLastGroup = autoAssignmentToLastGroup; });
            }
            else
            {
                // In this layout, auto-assignment is bit 4, and no other bits are decoded.
                var autoAssignmentToLastGroup = GetBitValue(status, 4);
                _deviceTab.DeviceProperties.AutoAssignmentToLastGroup = autoAssignmentToLastGroup;

                _outputTabs.ForEach(i => { i.AutoAssignmentToLastGroup = autoAssignmentToLastGroup; });
            }
        }

        public void OnAutomaticAddressing()
        {
            // Bit 0 of the byte read under "AutomaticAddressing" decides the value.
            var automaticAddressing = GetBitValue(Convert.ToByte(Read["AutomaticAddressing"]), 0);
            _deviceTab.DeviceProperties.AutomaticAddressing = automaticAddressing;
            _outputTabs.ForEach(i =>
            {
                // Keeps the two addressing buttons mutually exclusive: automatic addressing
                // enables one and disables the other.
                i.Buttons.IsNewAddressingOrResettingEnabled = !automaticAddressing;
                i.Buttons.IsAutomaticAddressingEnabled = automaticAddressing;
            });
        }

        public void OnEmergencyCapable()
        {
            // This and the parameterless wrappers below obtain a byte array through DaliTools and
            // pass it to the CommandHandler overload, so both paths share one decoder.
            OnEmergencyCapable(DaliTools.GetByteArray(Read[DlrsConsts.EmergencyCapable]));
        }

        public void OnSlaveConflict()
        {
            // Old-generation path: both lookups use the plain property names, and a missing key
            // gives null, which makes HandleSlaveConflicts return early.
            var addressesWithConflict = GetUsedDeviceIds(DlrsConsts.SlaveConflict);
            var usedAddresses = GetUsedDeviceIds(DlrsConsts.UsedAddress);

            HandleSlaveConflicts(addressesWithConflict, usedAddresses);
        }

        private void HandleSlaveConflicts(Response addressesWithConflict, Response usedAddresses)
        {
            if (addressesWithConflict == null || usedAddresses == null)
            {
                return;
            }

            // A conflict counts only when at least one conflicting id is also a used address. For
            // example, conflicts {3,7} with used {1,7} give true, and with used {1,2} give false.
            var hasSlaveConflict = usedAddresses.UsedDeviceIds.Any(i => addressesWithConflict.UsedDeviceIds.Contains(i));

            // Receivers get the full conflict response even when no conflicting address is in use.
            _statuesReceivers.ForEach(sr => sr?.OnSlaveConflict(addressesWithConflict, hasSlaveConflict));

            _channels.ManageSlaveConflictsOnChannelsMenu(hasSlaveConflict);
            _deviceTab.SetConflicts(addressesWithConflict.Channel, hasSlaveConflict);
            // The decoded channel indexes the output tabs, so it must be within their range.
            _outputTabs[addressesWithConflict.Channel].Buttons.HasConflict = hasSlaveConflict;
        }

        /// <summary>
        /// A null response gives an empty sequence. A non-null array shorter than 3 bytes throws
        /// when bytes 1 and 2 are indexed.
        /// </summary>
        private IEnumerable<Status> GetStatuses(byte[] rawValue)
        {
            if (rawValue == null)
            {
                return Enumerable.Empty<Status>();
            }

            // Here the channel is the whole of byte 1, not a nibble.
            var channel = rawValue[1];
            var groupOrDevice = (rawValue[2] & 0b10000000) >> 7;
            var offset = rawValue[2] & 0b01111111;

            // Each payload byte's item index is the start index plus its position. For example,
            // byte 2 = 0x88 means groups from 8, so the third payload byte is group 10. ToList
            // fixes the result so every receiver sees the same items.
            return rawValue.Skip(3)
                .Select((rawByte, iterator) =>
                {
                    return Status.CreateStatusForNewDaliDevice(channel, (byte) (offset + iterator), (GroupOrDevice) groupOrDevice, rawByte);
                })
                .ToList();
        }

        public void OnSlaveCompare()
        {
            OnSlaveCompare(DaliTools.GetByteArray(Read[DlrsConsts.SlaveCompare]));
        }

        public void OnLampFailures()
        {
            OnLampFailures(DaliTools.GetByteArray(Read[DlrsConsts.LampFailures]));
        }

        public void OnSlaveFailures()
        {
            OnSlaveFailures(DaliTools.GetByteArray(Read[DlrsConsts.SlaveFailures]));
        }

        public void OnSlavesOnOff()
        {
            OnSlavesOnOff(DaliTools.GetByteArray(Read[DlrsConsts.SlaveOnOff]));
        }

        public void OnGroupName(string propertyName, int group)
        {
            OnGroupNameForOldDaliDevices(propertyName, group);
        }

        private void OnGroupNameForOldDaliDevices(string propertyName, int group)
        {
            // Absent keys throw here, because Read is indexed without a ContainsKey check.
            var byteArray = DaliTools.GetByteArray(Read[propertyName]);

            // Encoding.Default is the system ANSI code page. NUL padding is removed and whitespace
            // is trimmed, and a null read puts the error text in place of the name.
            var name = byteArray != null
                ? Encoding.Default.GetString(byteArray).Replace("\0", "").Trim()
                : $@"Error when reading group {group}";


            // This path always writes to channel 0, both on the first output tab and on the all
            // tab.
            _outputTabs[0].SetGroupName(group, name);

            (_allTab as IItemNamesRecevier)?.SetGroupName(0, group, name);
        }

        public void OnUsedAddresses()
        {
            // All three entries must be present in Read. Any one missing stops the update before
            // anything is published.
            var lampFailures = GetUsedDevices(nameof(Command.LampFailures));
            if (lampFailures == null)
            {
                return;
            }

            var slaveFailures = GetUsedDevices(DlrsConsts.SlaveFailures);
            if (slaveFailures == null)
            {
                return;
            }

            var usedAddresses = GetUsedDevices(DlrsConsts.UsedAddress);
            if (usedAddresses == null)
            {
                return;
            }

            // Enabled slaves are updated before the channel check below, so this update still
            // happens when the three responses disagree on channel.
            _daliItemsDataManager.UpdateEnabledSlaves(usedAddresses.Channel, usedAddresses.UsedDevices);

            // The responses are published only when all three report the same channel.
            if (lampFailures.Channel != slaveFailures.Channel || slaveFailures.Channel != usedAddresses.Channel)
            {
                return;
            }

            _statuesReceivers.ForEach(sr => sr?.OnUsedAddresses(usedAddresses, lampFailures, slaveFailures));

            // The compare result is sent only after the used-address notification, and only if its
            // entry exists.
            var slaveCompare = GetUsedDevices(DlrsConsts.SlaveCompare);
            if (slaveCompare == null)
            {
                return;
            }

            _statuesReceivers.ForEach(sr => sr?.OnSlaveCompare(slaveCompare));
        }

        /// <summary>
        /// Returns null when the key is absent; otherwise it decodes per-device flags through
        /// Response.GetUsedDevices.
        /// </summary>
        private Response GetUsedDevices(string property)
        {
            if (!Read.ContainsKey(property))
            {
                return null;
            }

            var byteArray = DaliTools.GetByteArray(Read[property]);
            return Response.GetUsedDevices(byteArray);
        }

        /// <summary>
        /// Same lookup as GetUsedDevices, but it decodes the list of set device ids instead of
        /// per-device flags.
        /// </summary>
        private Response GetUsedDeviceIds(string property)
        {
            if (!Read.ContainsKey(property)) return null;
            var byteArray = DaliTools.GetByteArray(Read[property]);
            return Response.GetUsedDeviceIds(byteArray);
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Shifts the chosen bit down to position 0 and tests it. For example, value 0x24 with
        /// offset 2 gives (0x24 &gt;&gt; 2) &amp; 1 = 1, which is true.
        /// </summary>
        public static bool GetBitValue(byte value, byte offset)
        {
            return ((value >> offset) & 0b00000001) == 1;
        }

        #endregion

        #region Dali New Generation

        public void OnEcuVersion()
        {
            // Needs at least four bytes; bytes beyond the fourth are ignored.
            var byteArray = DaliTools.GetByteArray(Read[$"{Command.EcuVersion.ToString()}"]);

            if (byteArray == null || byteArray.Length < 4)
            {
                return;
            }

            // Bytes 0–1 and 2–3 are combined big-endian into two 16-bit words.
            var minorVersion = byteArray[0] << 8 | byteArray[1];
            var majorVersion = byteArray[2] << 8 | byteArray[3];

            if (majorVersion < 0 || minorVersion < 0)
            {
                return;
            }

            // The word in majorVersion gives the two numbers after "ECU", and the word in
            // minorVersion gives the numbers after "v". For example, bytes 01 02 03 04 produce
            // "ECU3.4 v1.2".
            var ecuMinor1 = (majorVersion >> 8) & 0xFF;
            var ecuMinor2 = majorVersion & 0xFF;

            var ecuMajor1 = (minorVersion >> 8) & 0xFF;
            var ecuMajor2 = minorVersion & 0xFF;

            var firmwareVersion = $"ECU{ecuMinor1}.{ecuMinor2} v{ecuMajor1}.{ecuMajor2}";

            _eventAggregator.GetEvent<ShowDeviceDataAdditionalDataEvent>()
                .Publish(new DeviceAdditionalData("ECU Version", firmwareVersion, 1));
        }

        /// <summary>
        /// Returns false only for a null frame or a first byte of 129, and both cases are reported
        /// as communication errors. A command mismatch is only written to the console and the frame
        /// is still accepted. An empty array throws on the first-byte read.
        /// </summary>
        private bool CheckIfResponseIsValid(byte[] rawValue, Command expectedCommand)
        {
            const byte commandByteOffset = 0;
            if (rawValue == null)
            {
                // A null frame is reported with an empty message.
                _applicationErrorManager.ReportError(ApplicationErrorSource.Comms, "", null);
                return false;
            }

            if (rawValue[commandByteOffset] == 129)
            {
                // The rejected frame is included in the report as comma-separated two-digit hex
                // bytes, for example "0x81,0x02".
                _applicationErrorManager.ReportError(ApplicationErrorSource.Comms,
                    "DG/SX.64.1.1: Received unknown response [" +
                    string.Join(",", rawValue.Select(b => "0x" + b.ToString("X2"))) +
                    "]", null);
                return false;
            }

            if (rawValue[commandByteOffset] != (byte) expectedCommand)
            {
                Console.WriteLine($"ERROR: Expected command {expectedCommand} ({(byte) expectedCommand}), received");
            }

            return true;
        }


        [CommandHandler(Command.DeviceFailures)]
        public void OnSlaveFailures(byte[] rawValue)
        {
            var usedDeviceIds = Response.GetUsedDeviceIds(rawValue);
            if (usedDeviceIds == null)
            {
                return;
            }

            // The channel menu shows a failure marker whenever the decoded id list is non-empty.
            var hasSlaveFailures = usedDeviceIds.UsedDeviceIds.Any();

            _channels.ManageSlaveFailuresOnChannelsMenu(usedDeviceIds.Channel, hasSlaveFailures);

            _statuesReceivers.ForEach(sr =>
                sr?.OnSlaveFailures(usedDeviceIds.Channel, usedDeviceIds.UsedDeviceIds));
        }

        [CommandHandler(Command.ItemStatus)]
        public void OnStatuses(byte[] rawValue)
        {
            // New-generation frames are decoded from the bytes. Otherwise the high nibble of byte
            // 1 only selects the 0 or 8 block, and the values are re-read from Read.
            if (_deviceDescription.IsDaliNewGeneration)
            {
                var statuses = GetStatuses(rawValue);
                _statuesReceivers.ForEach(sr => sr?.OnStatuses(statuses));
            }
            else
            {
                var type = (byte)((rawValue[1] >> 4) & 0b00001111);
                OnKnxGroupStatus(type == 8);
            }
        }

        [CommandHandler(Command.DeviceTimers)]
        public void OnSlaveTimer(byte[] slaveTimersBytes)
        {
            if (!CheckIfResponseIsValid(slaveTimersBytes, Command.DeviceTimers))
                return;

            // Layout: byte 1 channel, byte 2 slave index, bytes 3–6 operating hours as Int32 and
            // bytes 7–8 burn-in time as Int16. Frames shorter than 9 bytes make BitConverter
            // throw.
            var channel = slaveTimersBytes[1];
            var slaveIndex = slaveTimersBytes[2];
            var operatingHours = BitConverter.ToInt32(slaveTimersBytes, 3);
            var burnInTime = BitConverter.ToInt16(slaveTimersBytes, 7);

            _statuesReceivers.ForEach(
                sr => { sr.OnSlaveTimers(channel, slaveIndex, operatingHours, burnInTime); });
        }

        [CommandHandler(Command.FramingErrors)]
        public void OnFramingErrors(byte[] framingErrorsData)
        {
            if (!CheckIfResponseIsValid(framingErrorsData, Command.FramingErrors))
                return;

            var channel = framingErrorsData[1];

            _statuesReceivers.ForEach(sr =>
            {
                // Everything from byte 2 onward is handed to CollectionUtils.ConvertToBitMap for
                // each receiver.
                sr?.OnFramingErrors(channel, CollectionUtils.ConvertToBitMap(framingErrorsData.Skip(2)));
            });
        }

        [CommandHandler(Command.ItemLevel)]
        public void OnLevels(byte[] rawData)
        {
            // The frame is validated before the generation check, so old-generation level reads
            // also need a valid first byte.
            if (!CheckIfResponseIsValid(rawData, Command.ItemLevel))
                return;

            if (!_deviceDescription.IsDaliNewGeneration)
            {
                var type = (byte) ((rawData[1] >> 4) & 0b00001111);
                OnKNXGroupLevel(type == 8);
            }
            else
            {
                // Byte 2 is split into the group flag in bit 7 and the start index in bits 0–6.
                // For example, 0x10 means device levels starting at device 16, and 0x88 means
                // group levels starting at group 8.
                var offset = (byte) (rawData[2] & 0b01111111);
                var channel = rawData[1];
                var isGroup = (rawData[2] & 0b10000000) >> 7;
                if (isGroup == 0)
                    _levelsReceivers.ForEach(lr =>
                        lr?.SetSlavesLevels(channel, rawData.Skip(3).Select(b => (int) b), offset));

                if (isGroup == 1)
                    _levelsReceivers.ForEach(lr =>
                        lr?.SetGroupLevels(channel, rawData.Skip(3).Select(b => (int) b), offset));
            }
        }

        [CommandHandler(Command.EnabledSlaves)]
        public void OnEnabledSlaves(byte[] rawValue)
        {
            if (!CheckIfResponseIsValid(rawValue, Command.EnabledSlaves))
                return;

            // Set flags are inverted before storage, so a set bit means the device is disabled.
            // The device index is the flag's position, starting at 0.
            var decodedResponse = Response.GetUsedDevices(rawValue);

            var channel = rawValue[1];
            var devIterator = 0;

            foreach (var isDeviceEnabled in decodedResponse.UsedDevices)
            {
                // For each device, the configuration store is updated before the receivers. The
                // index captured by the lambda is current because ForEach runs immediately.
                _configurationProvider.SetSlaveEnabled(channel, (byte) devIterator, !isDeviceEnabled);
                _statuesReceivers.ForEach(sr => sr?.OnSlaveEnabled(channel, (byte) devIterator, !isDeviceEnabled));
                ++devIterator;
            }
        }

        [CommandHandler(Command.ChannelStatus)]
        public void OnChannelStatus(byte[] rawValue)
        {
            if (!CheckIfResponseIsValid(rawValue, Command.ChannelStatus))
                return;

            // Only bytes 1 and 2 are used to build the channel status.
            var channelStatus = new ChannelStatus(rawValue[1], rawValue[2]);
            _statuesReceivers.ForEach(sr => sr?.OnChannelStatus(channelStatus));
        }

        [CommandHandler(Command.EmergencyCapable)]
        public void OnEmergencyCapable(byte[] rawValue)
        {
            var decodedResponse = Response.GetUsedDeviceIds(rawValue);
            if (decodedResponse == null)
            {
                return;
            }

            // The capable ids are stored before receivers are notified. Old-generation devices
            // also rebuild the emergency tab items.
            _configurationProvider.SetEmergencyCapable(decodedResponse.Channel, decodedResponse.UsedDeviceIds);
            _emergencyReceivers.ForEach(er => er?.OnEmergencyCapable(decodedResponse));

            if (!_deviceDescription.IsDaliNewGeneration)
            {
                _emergencyTab?.ManageItems(decodedResponse.Channel, decodedResponse.UsedDeviceIds);
            }
        }

        [CommandHandler(Command.ItemConfig)]
        public void OnConfiguration(byte[] configurationBytes)
        {
            if (!CheckIfResponseIsValid(configurationBytes, Command.ItemConfig))
                return;

            var channel = configurationBytes[1];
            var offset = (byte) (configurationBytes[2] & 0b01111111);
            // Bit 7 of byte 2 selects group or device, and bits 0–6 give the index of the first
            // payload byte.
            var isGroup = (configurationBytes[2] & 0b10000000) == 128 ? 1 : 0;

            if (isGroup == 0)
            {
                foreach (var configuration in configurationBytes.Skip(3)
                    .Select((confByte, iterator) =>
                        new SlaveConfiguration(channel, (byte) (iterator + offset), confByte)))
                {
                    // Device configurations with an index of 64 or more are dropped; group
                    // configurations are stored without a limit. For example, offset 60 with seven
                    // payload bytes gives indices 60–66, of which only 60–63 are kept.
                    if (configuration.Index < 64)
                    {
                        _configurationProvider.AddSlaveConfiguration(configuration);
                    }
                }
            }
            else
            {
                foreach (var configuration in configurationBytes.Skip(3)
                    .Select((confByte, iterator) =>
                        new GroupConfiguration(channel, (byte) (iterator + offset), confByte)))
                {
                    _configurationProvider.AddKnxGroupConfiguration(configuration);
                }
            }
        }

        [CommandHandler(Command.EmergencyScheduleTimings)]
        public void OnEmergencyScheduleTimmings(byte[] rawValue)
        {
            if (!CheckIfResponseIsValid(rawValue, Command.EmergencyScheduleTimings))
            {
                return;
            }
            // The whole frame, including the command and channel bytes, goes to
            // EmergencyScheduleTimmings.
            var emergencyScheduleTimmings = new EmergencyScheduleTimmings(rawValue);

            _emergencyReceivers.ForEach(er => er?.OnEmergencyScheduleTimmings(emergencyScheduleTimmings));
        }

        [CommandHandler(Command.RequestItemName)]
        public void OnItemName(byte[] bytesWithName)
        {
            if (!CheckIfResponseIsValid(bytesWithName, Command.RequestItemName))
                return;

            var channel = bytesWithName[1];
            // The name starts at byte 3 and is decoded with the system ANSI code page.
            byte[] nameBytes = bytesWithName.Skip(3).ToArray();
            var name = System.Text.Encoding.Default.GetString(nameBytes);

            int index = name.IndexOfAny(new char[] { '\0' });
            // Cuts the name at the first NUL. Trimming applies only when no NUL is present; a name
            // followed by a NUL keeps its spaces.
            name = index >= 0 ? name.Substring(0, index) : name.Replace("\0", "").Trim();
                
            var groupOrDevice = (GroupOrDevice)((bytesWithName[2] & 0b10000000) >> 7);
            var itemNumber = (byte)(bytesWithName[2] & 0b01111111);
            // The configuration store is updated before the name receivers, which are called per
            // item type using the flag in bit 7 of byte 2.
            _configurationProvider.UpdateNameOfItem(name, channel, itemNumber, groupOrDevice);

            if (groupOrDevice == GroupOrDevice.Group)
            {
                _namesReceviers.ForEach(nr => nr?.SetGroupName(channel, itemNumber, name));
            }
            else
            {
                _namesReceviers.ForEach(nr => nr?.SetSlaveName(channel, itemNumber, name));
            }
        }

        [CommandHandler(Command.SlavesOnOff)]
        public void OnSlavesOnOff(byte[] rawValue)
        {
            var usedDevices = Response.GetUsedDevices(rawValue);
            if (usedDevices == null)
            {
                return;
            }
            _statuesReceivers.ForEach(sr => sr?.OnSlavesOnOff(usedDevices));
        }


        [CommandHandler(Command.UsedAddresses)]
        public void OnUsedAddresses(byte[] rawValue)
        {
            #region Old generation DALI handling


            // Old-generation devices ignore the bytes and rebuild from Read under the plain
            // property names.
            if (!_deviceDescription.IsDaliNewGeneration)
            {
                OnUsedAddresses();
                return;
            }

            #endregion



            var usedAddresses = Response.GetUsedDevices(rawValue);

            if (usedAddresses == null)
            {
                return;
            }

            // Failure responses are looked up under property names specific to the used-address
            // channel.
            var lampFailures = GetUsedDevices(Command.LampFailures.CreatePropertyName(usedAddresses.Channel));

            var deviceFailures = GetUsedDevices(Command.DeviceFailures.CreatePropertyName(usedAddresses.Channel));

            // A missing failure entry is replaced by an empty response with 64 false flags, so
            // receivers always get three non-null responses for the same channel.
            if (lampFailures == null)
            {
                lampFailures = new Response
                {
                    Channel = usedAddresses.Channel,
                    UsedDeviceIds = new List<int>(),
                    UsedDevices = Enumerable.Repeat(false, 64).ToList()
                };
            }

            if (deviceFailures == null)
            {
                deviceFailures = new Response
                {
                    Channel = usedAddresses.Channel,
                    UsedDeviceIds = new List<int>(),
                    UsedDevices = Enumerable.Repeat(false, 64).ToList()
                };
            }

            // Enabled slaves are updated before the receivers are notified.
            _daliItemsDataManager.UpdateEnabledSlaves(usedAddresses.Channel, usedAddresses.UsedDevices);

            _statuesReceivers.ForEach(sr =>
                sr?.OnUsedAddresses(usedAddresses, lampFailures, deviceFailures));
        }

        [CommandHandler(Command.LampFailures)]
        public void OnLampFailures(byte[] rawValue)
        {
            var lampFailures = Response.GetUsedDeviceIds(rawValue);
            if (lampFailures == null)
            {
                return;
            }


            // The channel menu shows a lamp failure marker whenever any failing device id is
            // reported.
            _channels.ManageLampFailuresOnChannelsMenu(lampFailures.Channel, lampFailures.UsedDeviceIds.Any());
            _statuesReceivers.ForEach(sr =>
                sr?.OnLampFailures(lampFailures.Channel, lampFailures.UsedDeviceIds));
        }

        [CommandHandler(Command.SlaveCompareResponse)]
        public void OnSlaveCompare(byte[] rawValue)
        {
            var slaveCompare = Response.GetUsedDeviceIds(rawValue);
            if (slaveCompare == null)
            {
                return;
            }

            _statuesReceivers.ForEach(sr => sr?.OnSlaveCompare(slaveCompare.Channel, slaveCompare.UsedDeviceIds));
        }

        [CommandHandler(Command.SlaveConflicts)]
        public void OnSlaveConflict(byte[] rawValue)
        {
            if (!_deviceDescription.IsDaliNewGeneration)
            {
                OnSlaveConflict();
                return;
            }

            // New-generation devices decode conflicts from the frame but take used addresses from
            // Read under a channel-specific name. If that entry is missing, nothing is published.
            var addressesWithConflict = Response.GetUsedDeviceIds(rawValue);
            if (addressesWithConflict == null)
            {
                return;
            }

            var usedAddresses = GetUsedDeviceIds(Command.UsedAddresses.CreatePropertyName(addressesWithConflict.Channel));

            HandleSlaveConflicts(addressesWithConflict, usedAddresses);
        }

        [CommandHandler(Command.SlavesInGroup)]
        public void OnSlavesInGroup(byte[] rawResponse)
        {
            var decodedResponse = Response.GetUsedDeviceIds(rawResponse);
            if (decodedResponse == null)
            {
                return;
            }

            // The group id is the high nibble of byte 1, so it ranges from 0 to 15. For example,
            // 0x52 gives group 5.
            var groupId = (rawResponse[1] & 0b11110000) >> 4;
            _statuesReceivers.ForEach(sr => sr?.OnSlavesInGroup(decodedResponse, groupId));

            // The data manager is updated only when ids were decoded; the configuration store
            // receives the list either way.
            if (decodedResponse.UsedDeviceIds != null)
            {
                _daliItemsDataManager.UpdateSlavesInGroup(decodedResponse.Channel, (byte) groupId,
                    decodedResponse.UsedDeviceIds.Select(i => (byte) i));
            }

            _configurationProvider.SetSlavesInGroup(decodedResponse.Channel, (byte) groupId,
                decodedResponse.UsedDeviceIds);
        }

        [CommandHandler(Command.EmergencyLevel)]
        public void OnEmergencyLevel(byte[] byteArray)
        {
            // Only 10-byte frames are accepted. Byte 2 is the first device and bytes 3–6 are four
            // consecutive levels; for example, byte 2 = 12 covers devices 12–15.
            if (byteArray == null || byteArray.Length != 10)
            {
                return;
            }

            var deviceOffset = byteArray[2];
            var channel = byteArray[1];
            _emergencyTab.SetEmergencyLevel(channel, deviceOffset, byteArray[3]);
            _emergencyTab.SetEmergencyLevel(channel, deviceOffset + 1, byteArray[4]);
            _emergencyTab.SetEmergencyLevel(channel, deviceOffset + 2, byteArray[5]);
            _emergencyTab.SetEmergencyLevel(channel, deviceOffset + 3, byteArray[6]);

            var offset = byteArray[2];
            // Receivers get every byte from 3 onward, which is seven values, with the same start
            // index.
            _emergencyReceivers.ForEach(er =>
                er?.OnEmergencyLevels(channel, offset, byteArray.Skip(3).Select(i => i).ToArray()));
        }

        [CommandHandler(Command.EmergencyTestStatus)]
        public void OnEmergencyTestStatus(byte[] byteArray)
        {
            if (byteArray == null || byteArray.Length != 10)
            {
                return;
            }

            var channel = byteArray[1];
            var offset = byteArray[2];

            // Bytes 3–6 are decoded separately, one per device, starting at the index in byte 2.
            for (byte i = 0; i < 4; ++i)
            {
                _emergencyTab.SetEmergencyTestStatus(channel, offset + i,
                    new EmergencyTestStatusOverview(byteArray[3 + i]));
            }
        }

        [CommandHandler(Command.EmergencyCapabilities)]
        public void OnEmergencyCapabilities(byte[] byteArray)
        {
            if (byteArray == null || byteArray.Length != 10)
            {
                return;
            }

            var channel = byteArray[1];
            var deviceOffset = byteArray[2];
            // Capability is bit 3 of each of bytes 3–6. For example, 0x08 gives true and 0x07
            // gives false.
            _emergencyTab.SetEmergencyCapabilities(channel, deviceOffset, (byteArray[3] >> 3 & 1) == 1);
            _emergencyTab.SetEmergencyCapabilities(channel, deviceOffset + 1, (byteArray[4] >> 3 & 1) == 1);
            _emergencyTab.SetEmergencyCapabilities(channel, deviceOffset + 2, (byteArray[5] >> 3 & 1) == 1);
            _emergencyTab.SetEmergencyCapabilities(channel, deviceOffset + 3, (byteArray[6] >> 3 & 1) == 1);
        }

        [CommandHandler(Command.EmergencyTestResult)]
        public void OnEmergencyTestResult(byte[] byteArray)
        {
            if (byteArray == null || byteArray.Length != 10)
            {
                return;
            }

            var channel = byteArray[1];

            // The device index is taken from byte 3, not byte 2, and byte 3 also opens the four
            // bytes passed to the overview.
            _emergencyTab.SetEmergencyTestResult(channel, byteArray[3],
                new EmergencyTestResultOverview(byteArray[3], byteArray[4], byteArray[5], byteArray[6]));
        }

        [CommandHandler(Command.ConvertersEnabled)]
        public void OnConvertersEnabled(byte[] response)
        {
            if (!CheckIfResponseIsValid(response, Command.ConvertersEnabled))
                return;

            // Decoded as per-device flags rather than an id list, and passed on without a null
            // check.
            var decodedResponse = Response.GetUsedDevices(response);
            _emergencyReceivers.ForEach(er => er?.OnConvertersEnabled(decodedResponse));
        }
        #endregion
    }
}
