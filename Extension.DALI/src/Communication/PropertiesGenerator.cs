/*
 * Builds IOperation objects that talk to a DALI gateway through one interface-object property.
 * Each method packs a request or execute frame into a byte array and writes it to
 * CommunicationProperty of CommunicationObject through OperationBasedBuilder. Depending on the
 * method, the write is then followed by a read-back of the same property, by polling until
 * CheckIfNotWorkInProgress passes, or by nothing. Most reads are checked by GetDataVerificator
 * against an expected header byte. Each operation is named through CreatePropertyName, and the
 * enumerating methods yield batches of reads at offsets 0, 7, 14 and so on whose names match the
 * batch name lists.
 */
using Extension.DALI.Communication;
using Extension.DALI.Model;
using lanleLor.Base.Interfaces.Communication;
using System;
using System.Collections.Generic;
using System.Linq;
using lanleLor.Base.Logger;
using lanleLor.Communication.PropertiesGenerator;
using Knx.Bus.Common;

namespace Extension.DALI.Communication
{
    /// <summary>
    /// After construction an instance holds only the object and property indexes and the old-model
    /// flag, none of which change, so one instance can build any number of operations.
    /// </summary>
    public class PropertiesGenerator
    {
        /// <summary>
        /// Leading byte of a request frame; the methods that write it follow the write with a read
        /// of the same property.
        /// </summary>
        private const byte RequestCommand = 0x07;
        /// <summary>
        /// Leading byte of a single execute frame, followed by the command code and its arguments.
        /// </summary>
        private const byte ExecuteCommand = 0x08;
        /// <summary>
        /// Leading byte of a frame carrying two commands back to back, used only by
        /// CreateDoubleGatewayCommand.
        /// </summary>
        private const byte ExecuteDoubleCommand = 0x09;
        /// <summary>
        /// Exact length GetDataVerificator accepts. It is also the minlength of most reads and the
        /// length passed to every Pooling call except the old-model remove path.
        /// </summary>
        private const byte ResponseLength = 10;

        /// <summary>
        /// Read only by CreateRemoveFromGroupOperation, where it selects the two-property write
        /// sequence.
        /// </summary>
        private readonly bool _isOldCommunicationModel;

        /// <summary>
        /// Derives the object index from the generation flag (0x07 when true, 0x05 when false) and
        /// always uses property 0xC9.
        /// </summary>
        [Obsolete]
        public PropertiesGenerator(bool isNewDaliGeneration, bool isOldCommunicationModel)
        {
            CommunicationObject = isNewDaliGeneration ? (byte)0x07 : (byte)0x05;
            // 0xC9 is the same index that the old-model branch of CreateRemoveFromGroupOperation
            // writes to directly, without going through this property.
            CommunicationProperty = 0xC9;
            _isOldCommunicationModel = isOldCommunicationModel;
        }

        /// <summary>
        /// Delegates to the obsolete constructor. A null DaliParams is treated as the new
        /// communication model.
        /// </summary>
        public PropertiesGenerator(LightDeviceDescription lightDeviceDescription)
            : this(lightDeviceDescription.IsDaliNewGeneration, lightDeviceDescription.DaliParams?.IsOldCommunicationModel ?? false)
        {
        }

        /// <summary>
        /// Lets the caller set both indexes directly instead of deriving the object index from the
        /// device generation.
        /// </summary>
        public PropertiesGenerator(bool isOldCommunicationModel, byte commuicationObjectIdx, byte communicationPropertyIdx)
        {
            CommunicationObject = commuicationObjectIdx;
            CommunicationProperty = communicationPropertyIdx;
            _isOldCommunicationModel = isOldCommunicationModel;
        }

        public byte CommunicationObject { get; }
        public byte CommunicationProperty { get; }

        /// <summary>
        /// Returns a predicate for BuildOperation. It accepts only a response of exactly
        /// ResponseLength bytes whose first byte equals the command's byte value. For example, a
        /// 10-byte array starting with that value passes. A 9-byte array fails and logs its first
        /// byte, and an empty array logs 00 because FirstOrDefault returns 0.
        /// </summary>
        private Func<byte[], bool> GetDataVerificator(Command expectedResponseHeader)
        {
            return bytes =>
            {
                var expected = (byte)expectedResponseHeader;
                var result = (bytes.Length == ResponseLength) && (bytes[0] == expected);
                if (!result)
                    Logger.GetLogger().LogWarning($"Expected response header: {expected:X2}, current: {bytes.FirstOrDefault():X2}");
                return result;
            };
        }

        /// <summary>
        /// Poll condition that returns false for null or empty data and for a first byte from 0 to
        /// 126. It returns true for 127 to 255; for example, 0x80 passes and 0x10 does not.
        /// </summary>
        private Func<byte[], bool> CheckIfNotWorkInProgress() => b => b != null && b.Length != 0 && b[0] > 126;

        /// <summary>
        /// Frame {ExecuteCommand, reset code, channel, ballast, 0x01}, then polling with the same
        /// Pooling settings the other execute commands use.
        /// </summary>
        public IOperation CreateResetBallastCommand(byte channel, byte ballast)
        {
            byte clear = 0x01;
            byte[] bytecommand = { ExecuteCommand, (byte)ExecutedCommand.ResetReggulablePhysicalMinLevel, channel, ballast, clear };
            return new OperationBasedBuilder().WriteProperty(CommunicationProperty, CommunicationObject, bytecommand, PropertyDataType.PropTypeUnsignedByte)
                                                    .Pooling(CommunicationProperty, CommunicationObject, ResponseLength, PropertyDataType.PropTypeUnsignedByte, 1, CheckIfNotWorkInProgress(), 10, 500)
                                                    .BuildOperation($"ResetBallast{ballast}");
        }

        public IOperation CreateSwitchAddressOperation(byte channel, byte devA, byte devB)
        {
            // This frame starts with the command code and has no ExecuteCommand byte in front,
            // unlike the reset frame.
            byte[] bytecommand = { (byte)ExecutedCommand.SwitchAllDevicesWithAddressAToAddressB, channel, devA, devB, };
            return new OperationBasedBuilder().WriteProperty(CommunicationProperty, CommunicationObject, bytecommand, PropertyDataType.PropTypeUnsignedByte)
                                                    .Pooling(CommunicationProperty, CommunicationObject, ResponseLength, PropertyDataType.PropTypeUnsignedByte, 1, CheckIfNotWorkInProgress(), 10, 500)
                                                    .BuildOperation($"SwitchAddress{devA}To{devB}");
        }

        public IOperation CreateAddGroupOperation(byte channel, byte dev, byte group)
        {
            // The third byte 0b1000_0000 is the value 128 that the old-model remove path labels
            // DeviceMarkerBit. The device and group numbers follow it unchanged.
            byte[] bytecommand = { (byte)ExecutedCommand.AddDeviceToGroup, channel, 0b1000_0000, dev, group };
            return new OperationBasedBuilder().WriteProperty(CommunicationProperty, CommunicationObject, bytecommand, PropertyDataType.PropTypeUnsignedByte)
                                                    .Pooling(CommunicationProperty, CommunicationObject, ResponseLength, PropertyDataType.PropTypeUnsignedByte, 1, CheckIfNotWorkInProgress(), 10, 500)
                                                    .BuildOperation($"AddDevice{dev}ToGroup{group}");
        }

        /// <summary>
        /// Chooses between two frame layouts by _isOldCommunicationModel. Both layouts give the
        /// operation the same name.
        /// </summary>
        public IOperation CreateRemoveFromGroupOperation(byte channel, byte dev, byte group)
        {
            IBuilder builder = new OperationBasedBuilder();

            // Old model: the arguments go first to property 0xCA as a 9-byte block. The command
            // code alone then goes to 0xC9, and the poll watches 0xC9 with a length of 1 instead
            // of ResponseLength. These indexes are fixed and ignore CommunicationProperty.
            if (_isOldCommunicationModel)
            {
                return builder.WriteProperty(0xCA, CommunicationObject, new byte[] {channel, /*DeviceMarkerBit*/ 128, dev, group, 0, 0, 0, 0, 0}, PropertyDataType.PropTypeUnsignedByte)
                    .WriteProperty(0xC9, CommunicationObject, new byte[] {(int) ExecutedCommand.RemoveFromGroup}, PropertyDataType.PropTypeUnsignedByte)
                    .Pooling(0xC9, CommunicationObject, 1, PropertyDataType.PropTypeUnsignedByte, 1, CheckIfNotWorkInProgress(), 10, 1000)
                    .BuildOperation($"Ch{channel}.Remove{dev}.FromGroup{group}");
            }

            // New model: a single 10-byte frame with the command code first, then channel, marker,
            // device, group and five zero bytes.
            byte[] bytecommand = { (byte)ExecutedCommand.RemoveFromGroup, channel, 0b1000_0000, dev, group, 0, 0, 0, 0, 0 };
            return builder.WriteProperty(CommunicationProperty, CommunicationObject, bytecommand, PropertyDataType.PropTypeUnsignedByte)
                .Pooling(CommunicationProperty, CommunicationObject, ResponseLength, PropertyDataType.PropTypeUnsignedByte, 1, CheckIfNotWorkInProgress(), 10, 500)
                .BuildOperation($"Ch{channel}.Remove{dev}.FromGroup{group}");
        }

        /// <summary>
        /// Writes one request and then issues five reads of the same property. The reads differ
        /// only in numofbytes (default, 11, 21, 31, 41), and the last one accepts a minlength of 3.
        /// The whole result is verified against the GetGroupName header.
        /// </summary>
        public IOperation CreateReadItemNameOperation(GroupOrDevice groupOrSlave, int index, byte channel, Action<IEnumerable<byte>> resultHandler = null)
        {
            // The index is truncated to a byte. For a group the top bit is set, so group 5 is sent
            // as 0x85 and device 5 as 0x05.
            byte itemByte = (byte)index;

            if (groupOrSlave == GroupOrDevice.Group)
                itemByte |= 0b1000_0000;

            // Both branches use Command.GetGroupName and differ only in the GroupOrDevice argument
            // passed to the name.
            var name = groupOrSlave == GroupOrDevice.Group ? Command.GetGroupName.CreatePropertyName(channel, (byte)index, GroupOrDevice.Group) : Command.GetGroupName.CreatePropertyName(channel, (byte)index, GroupOrDevice.Device);

            // Request frame {RequestCommand, channel, GetGroupName code, itemByte}. The
            // resultHandler goes to BuildOperation rather than to any single read.
            return new OperationBasedBuilder().WriteProperty(CommunicationProperty, CommunicationObject, new[] { RequestCommand, channel, (byte)Command.GetGroupName, itemByte }, PropertyDataType.PropTypeUnsignedByte)
                                                    .ReadProperty(CommunicationProperty, CommunicationObject, minlength: ResponseLength)
                                                    .ReadProperty(CommunicationProperty, CommunicationObject, minlength: ResponseLength, numofbytes: 11)
                                                    .ReadProperty(CommunicationProperty, CommunicationObject, minlength: ResponseLength, numofbytes: 21)
                                                    .ReadProperty(CommunicationProperty, CommunicationObject, minlength: ResponseLength, numofbytes: 31)
                                                    .ReadProperty(CommunicationProperty, CommunicationObject, minlength: 3, numofbytes: 41)
                                                    .BuildOperation(name, GetDataVerificator(Command.GetGroupName), resultHandler);
        }

        /// <summary>
        /// Three-byte request frame with no item byte. The single read passes resultHandler, and
        /// the response header must match GetConvertersInETSSubnetwork.
        /// </summary>
        public IOperation CreateReadConvertersEnabledInEts(byte channel, Action<IEnumerable<byte>> resultHandler = null)
        {
            var result = new OperationBasedBuilder().WriteProperty(CommunicationProperty, CommunicationObject, new[] { RequestCommand, channel, (byte)Command.GetConvertersInETSSubnetwork }, PropertyDataType.PropTypeUnsignedByte)
                               .ReadProperty(CommunicationProperty, CommunicationObject, minlength: ResponseLength, handler: resultHandler, numofbytes: 1)
                               .BuildOperation(Command.GetConvertersInETSSubnetwork.CreatePropertyName(channel), GetDataVerificator(Command.GetConvertersInETSSubnetwork));

            // UserFriendlyName is set on the built operation, formatted from the localized
            // template with the channel as its only argument.
            result.UserFriendlyName = string.Format(Localization.LocalizableStrings.Messages["ReadingEnabledConverters"].ToString(), channel);

            return result;
        }

        public IOperation CreateRequestSlaveCompare(byte channel, Action<IEnumerable<byte>> resultHandler = null)
        {
            // The frame is the command code followed by the channel, with no RequestCommand byte.
            // The verifier expects the GetSlaveCompareResponse header, not the code that was
            // written.
            var result = new OperationBasedBuilder().WriteProperty(CommunicationProperty, CommunicationObject, new[] { (byte)Command.SlavesCompare, channel }, PropertyDataType.PropTypeUnsignedByte)
                    .ReadProperty(CommunicationProperty, CommunicationObject, minlength: ResponseLength, handler: resultHandler, numofbytes: 1)
                    .BuildOperation(Command.SlavesCompare.CreatePropertyName(channel), GetDataVerificator(Command.GetSlaveCompareResponse));

            result.UserFriendlyName = string.Format(Localization.LocalizableStrings.Messages["ReadSlaveCompare"].ToString(), channel);

            return result;
        }
        public IOperation CreateRequestLampFailures(byte channel, Action<IEnumerable<byte>> resultHandler = null)
        {
            // Written with the literal leading byte 0x03 and the channel. The response must carry
            // the ReaLampFailureResponse header.
            var result = new OperationBasedBuilder().WriteProperty(CommunicationProperty, CommunicationObject, new byte[] { 0x03, channel }, PropertyDataType.PropTypeUnsignedByte)
                    .ReadProperty(CommunicationProperty, CommunicationObject, minlength: ResponseLength, handler: resultHandler, numofbytes: 1)
                    .BuildOperation(Command.ReaLampFailureResponse.CreatePropertyName(channel), GetDataVerificator(Command.ReaLampFailureResponse));

            result.UserFriendlyName = string.Format(Localization.LocalizableStrings.Messages["ReadLampFailures"].ToString(), channel);

            return result;
        }
        public IOperation CreateReadUsedAddresses(byte channel, Action<IEnumerable<byte>> resultHandler = null)
        {
            // Same shape as the lamp-failure read, but the leading byte is 0x02 and the header
            // checked is ReadUsedAddressesResponse.
            var result = new OperationBasedBuilder().WriteProperty(CommunicationProperty, CommunicationObject, new byte[] { 0x02, channel }, PropertyDataType.PropTypeUnsignedByte)
                    .ReadProperty(CommunicationProperty, CommunicationObject, minlength: ResponseLength, handler: resultHandler, numofbytes: 1)
                    .BuildOperation(Command.ReadUsedAddressesResponse.CreatePropertyName(channel), GetDataVerificator(Command.ReadUsedAddressesResponse));

            result.UserFriendlyName = string.Format(Localization.LocalizableStrings.Messages["ReadingUsedAddresses"].ToString(), channel);

            return result;
        }
        /// <summary>
        /// Leading byte 0x04, verified against ReadSlaveFailureResponse. Unlike the reads above, no
        /// UserFriendlyName is set.
        /// </summary>
        public IOperation CreateRequestSlaveFailures(byte channel, Action<IEnumerable<byte>> resultHanlder = null)
        {
            return new OperationBasedBuilder().WriteProperty(CommunicationProperty, CommunicationObject, new byte[] { 0x04, channel }, PropertyDataType.PropTypeUnsignedByte)
                    .ReadProperty(CommunicationProperty, CommunicationObject, minlength: ResponseLength, handler: resultHanlder, numofbytes: 1)
                    .BuildOperation(Command.ReadSlaveFailureResponse.CreatePropertyName(channel), GetDataVerificator(Command.ReadSlaveFailureResponse));
        }

        /// <summary>
        /// Leading byte 0x06, verified against ReadSlaveOnOffResponse, with no UserFriendlyName.
        /// </summary>
        public IOperation CreateReadSlaveOnOffProperty(byte channel, Action<IEnumerable<byte>> resultHandler = null)
        {
            return new OperationBasedBuilder().WriteProperty(CommunicationProperty, CommunicationObject, new byte[] { 0x06, channel }, PropertyDataType.PropTypeUnsignedByte)
                    .ReadProperty(CommunicationProperty, CommunicationObject, minlength: ResponseLength, handler: resultHandler, numofbytes: 1)
                    .BuildOperation(Command.ReadSlaveOnOffResponse.CreatePropertyName(channel), GetDataVerificator(Command.ReadSlaveOnOffResponse));
        }

        /// <summary>
        /// Three-byte request frame; the header written and the header expected are both
        /// ReadChannelStatus.
        /// </summary>
        public IOperation CreateRequestChannelStatus(byte channel, Action<IEnumerable<byte>> resultHandler = null)
        {
            return new OperationBasedBuilder().WriteProperty(CommunicationProperty, CommunicationObject, new[] { RequestCommand, channel, (byte)Command.ReadChannelStatus }, PropertyDataType.PropTypeUnsignedByte)
                    .ReadProperty(CommunicationProperty, CommunicationObject, minlength: ResponseLength, handler: resultHandler, numofbytes: 1)
                    .BuildOperation(Command.ReadChannelStatus.CreatePropertyName(channel), GetDataVerificator(Command.ReadChannelStatus));
        }

        /// <summary>
        /// Same three-byte request pattern, using ReadEmergencyModeCapable for both the frame and
        /// the verifier.
        /// </summary>
        public IOperation CreateRequestEmergencyCapable(byte channel, Action<IEnumerable<byte>> resultHandler = null)
        {
            return new OperationBasedBuilder().WriteProperty(CommunicationProperty, CommunicationObject, new[] { RequestCommand, channel, (byte)Command.ReadEmergencyModeCapable }, PropertyDataType.PropTypeUnsignedByte)
                   .ReadProperty(CommunicationProperty, CommunicationObject, minlength: ResponseLength, handler: resultHandler, numofbytes: 1)
                   .BuildOperation(Command.ReadEmergencyModeCapable.CreatePropertyName(channel), GetDataVerificator(Command.ReadEmergencyModeCapable));
        }

        /// <summary>
        /// Same three-byte request pattern, using ReadSlaveConflicts for both the frame and the
        /// verifier.
        /// </summary>
        public IOperation CreateRequestSlaveConflictsProperty(byte channel, Action<IEnumerable<byte>> resultHandler = null)
        {
            return new OperationBasedBuilder().WriteProperty(CommunicationProperty, CommunicationObject, new[] { RequestCommand, channel, (byte)Command.ReadSlaveConflicts }, PropertyDataType.PropTypeUnsignedByte)
                    .ReadProperty(CommunicationProperty, CommunicationObject, minlength: ResponseLength, handler: resultHandler, numofbytes: 1)
                    .BuildOperation(Command.ReadSlaveConflicts.CreatePropertyName(channel), GetDataVerificator(Command.ReadSlaveConflicts));
        }

        /// <summary>
        /// Write-only operation with no read or poll. The frame is six bytes and ends with the mode
        /// cast to a byte. The name uses the raw index and groupOrSlave, not the marked itemByte.
        /// </summary>
        public IOperation CreateSetLevelOrSwitch(GroupOrDevice groupOrSlave, int index, byte channel, byte level, SetLevelOrSwitchMode setLevelOrSwitchMode)
        {
            byte itemByte = (byte)index;

            if (groupOrSlave == GroupOrDevice.Group)
                itemByte |= 0b1000_0000;

            return new OperationBasedBuilder()
                .WriteProperty(CommunicationProperty, CommunicationObject, new[] { ExecuteCommand, (byte)ExecutedCommand.SetLevelOrSwitch, channel, itemByte, level, (byte)setLevelOrSwitchMode }, PropertyDataType.PropTypeUnsignedByte)
                .BuildOperation(ExecutedCommand.SetLevelOrSwitch.CreatePropertyName(channel, (byte)index, groupOrSlave));
        }

        /// <summary>
        /// Generic request helper with a caller-supplied name. itemNumber is sent unchanged, so any
        /// group marker must already be in it. The response header must equal infoCommand.
        /// </summary>
        private IOperation CreateOperation(byte itemNumber, byte channel, Command infoCommand, string name, Action<IEnumerable<byte>> resultHandler = null)
        {
            return new OperationBasedBuilder().WriteProperty(CommunicationProperty, CommunicationObject, new[] { RequestCommand, channel, (byte)infoCommand, itemNumber }, PropertyDataType.PropTypeUnsignedByte)
                                                    .ReadProperty(CommunicationProperty, CommunicationObject, minlength: ResponseLength, handler: resultHandler, numofbytes: 1)
                                                    .BuildOperation(name, GetDataVerificator(infoCommand));
        }

        /// <summary>
        /// Puts the group/device flag into the top bit of the item byte; &lt;&lt; binds tighter
        /// than |, so the shift happens first. If the enum's numeric value is 1, item 3 becomes
        /// 0x83; if it is 0, the item stays 0x03.
        /// </summary>
        private IOperation CreateOperation(byte itemNumber, byte channel, Command infoCommand, GroupOrDevice groupOrSlave, Action<IEnumerable<byte>> resultHandler = null)
        {
            byte[] bytecommand = { RequestCommand, channel, (byte)infoCommand, (byte)(itemNumber | (byte)groupOrSlave << 7) };
            return new OperationBasedBuilder().WriteProperty(CommunicationProperty, CommunicationObject, bytecommand, PropertyDataType.PropTypeUnsignedByte)
                                                    .ReadProperty(CommunicationProperty, CommunicationObject, minlength: ResponseLength, handler: resultHandler, numofbytes: 1)
                                                    .BuildOperation(infoCommand.CreatePropertyName(channel, itemNumber, groupOrSlave), GetDataVerificator(infoCommand));
        }

        /// <summary>
        /// Marks a group with an explicit top-bit check instead of the shift helper. No verifier is
        /// passed to BuildOperation, and the name uses the unmarked offset.
        /// </summary>
        public IOperation CreateReadStatus(byte channel, byte offset, GroupOrDevice groupOrSlave, Action<IEnumerable<byte>> resultHandler = null)
        {
            var op = new OperationBasedBuilder();

            byte offsetByte = offset;
            if (groupOrSlave == GroupOrDevice.Group)
                offsetByte |= 0b1000_0000;

            return op.WriteProperty(CommunicationProperty, CommunicationObject, new[] { RequestCommand, channel, (byte)Command.ReadStatus, offsetByte }, PropertyDataType.PropTypeUnsignedByte)
                    .ReadProperty(CommunicationProperty, CommunicationObject, minlength: ResponseLength, handler: resultHandler, numofbytes: 1)
                    .BuildOperation(Command.ReadStatus.CreatePropertyName(channel, offset, groupOrSlave));
        }

        public IOperation CreateSearchSlavesProperty(byte channel, bool setOrClearMonitoringFlag)
        {
            // The frame bytes come entirely from DaliRequestCreator. The operation only writes and
            // does not read.
            return new OperationBasedBuilder().WriteProperty(CommunicationProperty, CommunicationObject, new DaliRequestCreator().CreateSearchSlavesRequest(channel, setOrClearMonitoringFlag), PropertyDataType.PropTypeUnsignedByte)
                .BuildOperation(Command.SearchSlaves.CreatePropertyName(channel));
        }

        public IOperation CreateTriggerEmergencyTest(byte channel, byte device, EmergencyTestTypes emergencyTestType)
        {
            // The cast between the two emergency test enums carries the numeric value across, so
            // their members must line up by value.
            return new OperationBasedBuilder().WriteProperty(CommunicationProperty, CommunicationObject, new DaliRequestCreator().CreateTriggerEmergencyTestRequest(channel, device, (EmergencyTestType)emergencyTestType), PropertyDataType.PropTypeUnsignedByte)
                .BuildOperation(Command.TriggerEmergencyTest.CreatePropertyName(channel, device));
        }

        /// <summary>
        /// Starts the new addressing; the new generation is polled until the gateway is done.
        /// </summary>
        public IOperation CreateStartNewDaliAddressing(byte channel, bool isDaliNewGeneration)
        {
            var builder = new OperationBasedBuilder().WriteProperty(CommunicationProperty, CommunicationObject, new DaliRequestCreator().CreateStartNewAddressingRequest(channel), PropertyDataType.PropTypeUnsignedByte);
            // Pooling returns a builder that is assigned back, so the poll is appended only for
            // the new generation. The old generation gets the write alone.
            if (isDaliNewGeneration)
                builder = builder.Pooling(CommunicationProperty, CommunicationObject, ResponseLength, PropertyDataType.PropTypeUnsignedByte, 1, CheckIfNotWorkInProgress(), 10, 500);
            return builder.BuildOperation(Command.StartNewAddressing.CreatePropertyName(channel));
        }

        public IOperation CreateSolveConflicts(byte channel, SolutionMode solutionMode)
        {
            // Execute frame {ExecuteCommand, SolveAddressConflicts code, channel, 0x00, mode}.
            // Pooling omits its last argument, unlike the calls that pass 500, so the builder's
            // default applies.
            return new OperationBasedBuilder().WriteProperty(CommunicationProperty, CommunicationObject, new byte[] { ExecuteCommand, (byte)Command.SolveAddressConflicts, channel, 0x00, (byte)solutionMode }, PropertyDataType.PropTypeUnsignedByte)
                          .Pooling(CommunicationProperty, CommunicationObject, ResponseLength, PropertyDataType.PropTypeUnsignedByte, 1, CheckIfNotWorkInProgress(), 10)
                          .BuildOperation(Command.SolveAddressConflicts.CreatePropertyName(channel));
        }

        /// <summary>
        /// Frame = ExecuteCommand, command code, then value as given; for example, command code c
        /// with value {1, 2} yields {0x08, c, 1, 2}. A null value makes AddRange throw
        /// ArgumentNullException. The operation is write-only.
        /// </summary>
        public IOperation CreateNormalGatewayCommand(Command command, byte[] value, string commandName)
        {
            var bytecommand = new System.Collections.Generic.List<byte>() { ExecuteCommand };
            bytecommand.Add((byte)command);
            bytecommand.AddRange(value);
            return new OperationBasedBuilder().WriteProperty(CommunicationProperty, CommunicationObject, bytecommand.ToArray(), PropertyDataType.PropTypeUnsignedByte)
             .BuildOperation(commandName);
        }

        /// <summary>
        /// Frame = ExecuteDoubleCommand, commandA, cmdA bytes, commandB, cmdB bytes, with no length
        /// or separator bytes between the two parts. The operation is write-only.
        /// </summary>
        public IOperation CreateDoubleGatewayCommand(Command commandA, byte[] cmdA, Command commandB, byte[] cmdB, string commandName)
        {
            var bytecommand = new System.Collections.Generic.List<byte>() { ExecuteDoubleCommand };
            bytecommand.Add((byte)commandA);
            bytecommand.AddRange(cmdA);

            bytecommand.Add((byte)commandB);
            bytecommand.AddRange(cmdB);

            return new OperationBasedBuilder().WriteProperty(CommunicationProperty, CommunicationObject, bytecommand.ToArray(), PropertyDataType.PropTypeUnsignedByte)
                .BuildOperation(commandName);
        }

        /// <summary>
        /// Yields ten names for device offsets 0, 7, …, 63. These are the same names
        /// CreateReadAllSlavesConfigProperties gives its operations, so results can be matched by
        /// name.
        /// </summary>
        public System.Collections.Generic.IEnumerable<string> CreateReadAllSlavesConfigPropertiesNames(byte channel)
        {
            for (int i = 0; i < 10; i++)
            {
                var offset = i * 7;
                yield return Command.ReadSlaveConfig.CreatePropertyName(channel, (byte)offset, GroupOrDevice.Device);
            }
        }

        /// <summary>
        /// Group names for offsets 0, 7 and 14, matching the operations of
        /// CreateReadAllGroupsConfigProperties.
        /// </summary>
        public System.Collections.Generic.IEnumerable<string> CreateReadAllGroupsConfigPropertiesNames(byte channel)
        {
            yield return Command.ReadSlaveConfig.CreatePropertyName(channel, 0, GroupOrDevice.Group);
            yield return Command.ReadSlaveConfig.CreatePropertyName(channel, 7, GroupOrDevice.Group);
            yield return Command.ReadSlaveConfig.CreatePropertyName(channel, 14, GroupOrDevice.Group);
        }

        /// <summary>
        /// Iterator, so each operation is built only when enumerated, and every enumeration builds
        /// new instances. Offsets step by 7 from 0 to 63.
        /// </summary>
        public System.Collections.Generic.IEnumerable<IOperation> CreateReadAllSlavesConfigProperties(byte channel)
        {
            for (int i = 0; i < 10; i++)
            {
                var offset = i * 7;
                yield return CreateReadSlaveConfigProperty((byte)offset, channel);
            }
        }

        /// <summary>
        /// Four device reads in a fixed order: level, test status, test result, capabilities. None
        /// of them has a result handler.
        /// </summary>
        public System.Collections.Generic.IEnumerable<IOperation> CreateReadAllEmergencyDeviceDataOperations(byte channel, byte deviceId)
        {
            yield return CreateReadEmergencyLevelOperation(deviceId, channel);
            yield return CreateReadEmergencyTestStatus(deviceId, channel);
            yield return CreateReadEmergencyTestResult(deviceId, channel);
            yield return CreateReadEmergencyCapabilities(deviceId, channel);
        }

        /// <summary>
        /// Lazy Range over groups 0 to numberOfGroups − 1. A value of 0 yields nothing.
        /// </summary>
        public System.Collections.Generic.IEnumerable<IOperation> CreateReadAllGroupMembershipProperties(byte channel, byte numberOfGroups) => System.Linq.Enumerable.Range(0, numberOfGroups).Select(group => CreateReadGroupMembershipOperation(channel, (byte)group));

        /// <summary>
        /// The three offsets here are the ones the usage message of CreateReadGroupConfigOperation
        /// names.
        /// </summary>
        public System.Collections.Generic.IEnumerable<IOperation> CreateReadAllGroupsConfigProperties(byte channel)
        {
            yield return CreateReadGroupConfigOperation(0, channel);
            yield return CreateReadGroupConfigOperation(7, channel);
            yield return CreateReadGroupConfigOperation(14, channel);
        }

        /// <summary>
        /// Sent with item byte 0 and a channel-only name.
        /// </summary>
        public IOperation CreateReadFramingErrors(byte channel, Action<IEnumerable<byte>> resultHandler = null) => CreateOperation(0, channel, Command.ReadFramingErrors, Command.ReadFramingErrors.CreatePropertyName(channel), resultHandler);

        /// <summary>
        /// The offset is sent unchanged as the item byte for a device. The friendly name is
        /// formatted with the offset first and the channel second.
        /// </summary>
        public IOperation CreateReadSlaveConfigProperty(byte slaveOffset, byte channel, Action<IEnumerable<byte>> resultHandler = null)
        {
            var result = CreateOperation(slaveOffset, channel, Command.ReadSlaveConfig, Command.ReadSlaveConfig.CreatePropertyName(channel, slaveOffset, GroupOrDevice.Device), resultHandler);
            result.UserFriendlyName = string.Format(Localization.LocalizableStrings.Messages["ReadingSlaveConfiguration"].ToString(), slaveOffset, channel);
            return result;
        }

        public IOperation CreateReadGroupConfigOperation(byte offset, byte channel, Action<IEnumerable<byte>> resultHandler = null)
        {
            // Any multiple of 7 passes this check (for example 21), while 8 throws before any
            // frame is built.
            if (offset % 7 != 0)
                throw new InvalidOperationException("Group offset can be set only to value 0,7,14.");

            // OR-ing 0x80 marks a group, so offset 14 is sent as 0x8E.
            var result = new OperationBasedBuilder().WriteProperty(CommunicationProperty, CommunicationObject, new[] { RequestCommand, channel, (byte)Command.ReadSlaveConfig, (byte)(offset | 0b1000_0000) }, PropertyDataType.PropTypeUnsignedByte)
                                .ReadProperty(CommunicationProperty, CommunicationObject, minlength: ResponseLength, handler: resultHandler, numofbytes: 1)
                                .BuildOperation(Command.ReadSlaveConfig.CreatePropertyName(channel, offset, GroupOrDevice.Group), GetDataVerificator(Command.ReadSlaveConfig));

            result.UserFriendlyName = string.Format(Localization.LocalizableStrings.Messages["ReadingGroupsConfiguration"].ToString(), offset, channel);

            return result;
        }

        public IOperation CreateReadGroupMembershipOperation(byte channel, byte group, Action<IEnumerable<byte>> resultHandler = null)
        {
            // Five-byte frame with a 0 item byte before the group number. The group number carries
            // no top-bit marker.
            var result = new OperationBasedBuilder().WriteProperty(CommunicationProperty, CommunicationObject, new[] { RequestCommand, channel, (byte)Command.ReadSlaveMembership, (byte)0, group }, PropertyDataType.PropTypeUnsignedByte)
                               .ReadProperty(CommunicationProperty, CommunicationObject, minlength: ResponseLength, handler: resultHandler, numofbytes: 1)
                               .BuildOperation(Command.ReadSlaveMembership.CreatePropertyName(channel, group), GetDataVerificator(Command.ReadSlaveMembership));

            result.UserFriendlyName = string.Format(Localization.LocalizableStrings.Messages["ReadingGroupMembership"].ToString(), group, channel);

            return result;
        }

        /// <summary>
        /// Goes through the shift helper with the group flag, so the name comes from
        /// CreatePropertyName with GroupOrDevice.Group.
        /// </summary>
        public IOperation CreateReadGroupStatusOperation(byte offset, byte channel, Action<IEnumerable<byte>> resultHandler = null) => CreateOperation(offset, channel, Command.ReadStatus, GroupOrDevice.Group, resultHandler);

        /// <summary>
        /// Same helper with the device flag; slaveIndex is sent in the low bits.
        /// </summary>
        public IOperation CreateReadDeviceStatusOperation(byte slaveIndex, byte channel, Action<IEnumerable<byte>> resultHandler = null) => CreateOperation(slaveIndex, channel, Command.ReadStatus, GroupOrDevice.Device, resultHandler);

        /// <summary>
        /// The caller chooses group or device, and the helper encodes the choice into the top bit.
        /// </summary>
        public IOperation CreateReadLevelOperation(byte offset, byte channel, GroupOrDevice groupOrDevice, Action<IEnumerable<byte>> resultHandler = null) => CreateOperation(offset, channel, Command.ReadLevel, groupOrDevice, resultHandler);

        /// <summary>
        /// Named-helper device read. The slave index is sent unchanged, with no group bit.
        /// </summary>
        public IOperation CreateReadSlaveTimersOperation(byte slaveIndex, byte channel, Action<IEnumerable<byte>> resultHandler = null) => CreateOperation(slaveIndex, channel, Command.ReadSlaveTimers, Command.ReadSlaveTimers.CreatePropertyName(channel, slaveIndex, GroupOrDevice.Device), resultHandler);

        public IOperation CreateReadEmergencyLevelOperation(byte slaveOffset, byte channel, Action<IEnumerable<byte>> resultHandler = null) => CreateOperation(slaveOffset, channel, Command.ReadEmergencyLevel, Command.ReadEmergencyLevel.CreatePropertyName(channel, slaveOffset, GroupOrDevice.Device), resultHandler);

        /// <summary>
        /// Unlike its neighbours, this one takes no result handler, so the read has none.
        /// </summary>
        public IOperation CreateReadEmergencyScheduleTimings(byte device, byte channel) => CreateOperation(device, channel, Command.ReadEmergencyScheduleTimings, Command.ReadEmergencyScheduleTimings.CreatePropertyName(channel, device, GroupOrDevice.Device));

        public IOperation CreateReadEmergencyTestResult(byte device, byte channel, Action<IEnumerable<byte>> resultHandler = null) => CreateOperation(device, channel, Command.ReadEmergencyTestResult, Command.ReadEmergencyTestResult.CreatePropertyName(channel, device, GroupOrDevice.Device), resultHandler);

        public IOperation CreateReadEmergencyTestStatus(byte device, byte channel, Action<IEnumerable<byte>> resultHandler = null) => CreateOperation(device, channel, Command.ReadEmergencyTestStatus, Command.ReadEmergencyTestStatus.CreatePropertyName(channel, device, GroupOrDevice.Device), resultHandler);

        public IOperation CreateReadEmergencyCapabilities(byte device, byte channel, Action<IEnumerable<byte>> resultHandler = null) => CreateOperation(device, channel, Command.ReadEmergencyCapabilities, Command.ReadEmergencyCapabilities.CreatePropertyName(channel, device, GroupOrDevice.Device), resultHandler);

        public IOperation CreateReadEmergencyConvertersFailures(byte channel, Action<IEnumerable<byte>> resultHandler = null)
        {
            // Three-byte request frame. No verifier is passed to BuildOperation, so the response
            // header is not checked here.
            return new OperationBasedBuilder().WriteProperty(CommunicationProperty, CommunicationObject, new byte[] { RequestCommand, channel, (byte)Command.ReadEmergencyConvertersFailures }, PropertyDataType.PropTypeUnsignedByte)
                .ReadProperty(CommunicationProperty, CommunicationObject, minlength: ResponseLength, numofbytes:1, handler: resultHandler)
                .BuildOperation(Command.ReadEmergencyConvertersFailures.CreatePropertyName(channel));
        }

        public IOperation CreateReadEnabledSlavesOperation(byte channel, Action<IEnumerable<byte>> resultHandler = null)
        {
            // Item byte 0, channel-only name. A localized friendly name is added afterwards,
            // formatted with the channel.
            var result = CreateOperation(0, channel, Command.ReadEnabledSlaves, Command.ReadEnabledSlaves.CreatePropertyName(channel), resultHandler);

            result.UserFriendlyName = string.Format(Localization.LocalizableStrings.Messages["EnabledSlaves"].ToString(), channel);

            return result;
        }
    }
}
