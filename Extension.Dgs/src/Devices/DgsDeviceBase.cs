/*
 * Builds the DGS-specific DALI operations for this device family and schedules them on the
 * CommunicationController. Operations are composed from property writes, polls and reads on the
 * inherited Builder. Most of them follow one sequence: write a parameter block to property 202,
 * write a command byte to property 201, poll 201 with CheckIfNotWorkInProgress where the command
 * needs it, then read 202 back and pass the bytes to a handler. The handlers update state shared
 * with the DaliDevice base, such as Outputs, group configurations, EcuVersion, DaliFirmware and
 * DeviceConfiguration, or they raise the base read events. Scheduling methods either queue
 * operations for repeated low-priority execution or send them immediately.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Extension.DALI;
using Extension.DALI.Model.Configuration;
using Extension.DALI.ExtensionMethods;
using Extension.DALI.Communication;
using Extension.DALI.Devices;
using Extension.DALI.Interfaces;
using Extension.DALI.Model;
using Extension.Dgs.Model;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication;
using lanleLor.Communication.Operations;
using lanleLor.Communication.PropertiesGenerator;
using Knx.Falcon;
using Knx.Bus.Common;
using Microsoft.Practices.Prism.Events;

namespace Extension.Dgs.Devices
{
    /// <summary>
    /// Überschreibt z.B. "CreateToggleAdditionalOperation" für spezielle behandlung
    /// </summary>
    public abstract class DgsDeviceBase : DaliDevice
    {
        #region constructors

        /// <summary>
        /// These two values go to the base constructor together with the output and group counts.
        /// CommunicationPropertyConst has the same number, 201, as PropertyForCommand.
        /// </summary>
        internal const byte CommunicationObjectConst = 5;
        internal const byte CommunicationPropertyConst = 201;

        /// <summary>
        /// Every write below puts its arguments into the parameter property (202) and then a
        /// command byte into the command property (201). Replies are read back from the parameter
        /// property.
        /// </summary>
        private const byte PropertyForParameters = 202;
        private const byte PropertyForCommand = 201;

        /// <summary>
        /// PropertyWithWorkStatus has the same number as PropertyForCommand. Polling either name
        /// therefore queries the same property, so the reset operation and the group operations
        /// wait on the same value.
        /// </summary>
        private const byte PropertyWithWorkStatus = 201;
        private const byte PropertyWithResponse = 202;


        /// <summary>
        /// Number of addresses on a line
        /// </summary>
        internal const byte NumberOfBallastsPerOutputConst = 64;

        /// <summary>
        /// The ballasts per output are fixed at 64 for every DGS device, while derived classes
        /// choose the number of outputs and groups.
        /// </summary>
        protected DgsDeviceBase(IHelpDisplayer helpDisplayer, ICommunicationController communicationController,
            IEventAggregator eventAggregator,
            byte numberOfDaliOutputs,byte numberOfDaliGroups)
            : base(helpDisplayer, communicationController, eventAggregator,
                numberOfDaliOutputs,NumberOfBallastsPerOutputConst, numberOfDaliGroups,
                CommunicationObjectConst ,CommunicationPropertyConst)
        {
            // EcuVersion is filled in by CreateReadEcuOperation, which
            // GetOperationRequestsToBeExecutedAfterConnecting queues after connecting.
            Capabilities.HasEcuVersion = true;
            Capabilities.HasBallastMonitoring = true;

            Capabilities.DisplayStatusOfAdditionalFunction = true;
        }

        #endregion

        /// <summary>
        /// This and the next four request creators all delegate to CreateRequestOperation. They
        /// differ only in the command byte and in the base handler that receives the reply for the
        /// same channel.
        /// </summary>
        public override IOperation CreateReadUsedAddresses(byte channel)
        {
            return CreateRequestOperation(channel, Command.RequestUsedAddresses,
                r => OnUsedAddressesRead(channel, r));
        }
        public override IOperation CreateRequestLampFailures(byte channel)
        {
            return CreateRequestOperation(channel, Command.RequestLampFailures,
                r => OnLampFailuresRead(channel, r));
        }
        public override IOperation CreateRequestSlaveFailures(byte channel)
        {
            return CreateRequestOperation(channel, Command.RequestSlaveFailures,
                r => OnSlaveFailuresRead(channel, r));
        }
        public override IOperation CreateRequestSlaveCompare(byte channel)
        {
            return CreateRequestOperation(channel, Command.RequestSlaveCompare,
                r => OnSlaveCompareRead(channel, r));
        }
        public override IOperation CreateReadSlaveOnOff(byte channel)
        {
            return CreateRequestOperation(channel, Command.RequestOnOffSlaves,
                r => OnSlavesOnOffRead(channel, r));
        }
        /// <summary>
        /// Query groupmembership discrepancies (has to be 16 Groups)
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        public override IOperation CreateRequestSlaveConflicts(byte channel)
        {
            // The reply goes to OnSlaveConflictsRead. ScheduleCyclicRefreshOfGeneralData schedules
            // this request only when the device has groups.
            return CreateRequestOperation(channel, Command.RequestConflictSlaves,
                r => OnSlaveConflictsRead(channel, r));
        }
        #region Advanced features
        /// <summary>
        /// Create toggle operation (not send)
        /// </summary>
        public override IOperation CreateToggleAdditionalOperation(byte channel, byte itemIndex, GroupOrDevice groupOrDevice, bool onOrOff)
        {
            //hole das gruppen Object mit den Additional functions
            AdditionalFunction additionalFunction = GetGroup(channel, itemIndex).GroupConfiguration.AdditionalFunction;

            // These two functions have no toggle command. A BlankOperation is returned so that the
            // caller still gets an operation object, but nothing is written.
            if (additionalFunction == AdditionalFunction.None || additionalFunction == AdditionalFunction.SpecifyBroadcastScene)
                return new BlankOperation();

            //Bestimme Befehl nach der Additional functions
            Command command;
            // Only BlockScene maps to DgsDisableScene. BlockBroadcast and every other remaining
            // function send DgsSymbolDefine.
            switch (additionalFunction)
            {
                case AdditionalFunction.BlockBroadcast:
                    {
                        //block broadcast
                        command = Command.DgsSymbolDefine;
                        break;
                    };
                case AdditionalFunction.BlockScene:
                    {
                        command = Command.DgsDisableScene;
                        break;
                    };
                default: { command = Command.DgsSymbolDefine; break; };
            }
            // The flag is the fourth byte of the parameter block [command, channel, itemIndex,
            // flag]. Example: BlockScene, channel 1, item 3, on gives { (byte)DgsDisableScene, 1,
            // 3, 1 }, followed by command byte 0x08, with no polling step.
            byte onOffAsByte = (onOrOff) ? (byte)0x01 : (byte)0x00;

            //Wandle in Packete um und Schicke
            return Builder.WriteProperty(PropertyForParameters,
                                         CommunicationObject,
                                         new[] { (byte)command, channel, itemIndex, onOffAsByte },
                                         PropertyDataType.UnsignedChar
                                         , 1)
                .WriteProperty(PropertyForCommand, CommunicationObject, new byte[] { 0x08 }, PropertyDataType.UnsignedChar, 1)
                .BuildOperation(command.CreatePropertyName(channel, itemIndex, groupOrDevice), null);

        }
        /// <summary>
        /// The parameter block is 0xF0, channel, device, 0x01, and the command byte is 0x08. The
        /// operation then polls the work-status property until CheckIfNotWorkInProgress is
        /// satisfied, so it ends only after the device stops reporting work in progress.
        /// </summary>
        public override IOperation CreateResetBallastOperation(byte channel, byte device)
        {
            return Builder.WriteProperty(PropertyForParameters, CommunicationObject, new byte[] { 0xF0, channel, device, 0x01 }, PropertyDataType.UnsignedChar, 1)
                .WriteProperty(PropertyForCommand, CommunicationObject, new byte[] { 0x08 }, PropertyDataType.UnsignedChar, 1)
                .Pooling(PropertyWithWorkStatus, CommunicationObject, 1, PropertyDataType.UnsignedChar, 1, CheckIfNotWorkInProgress())
                .BuildOperation(Command.FactoryReset.CreatePropertyName(channel, device), null);
        }

        #endregion

        #region groups
        /// <summary>
        /// The block order here is channel, 128, dev, group, so the channel comes first, unlike the
        /// toggle block. The command is AddGroupDevice, and the command property is polled until
        /// the device is idle before the operation completes.
        /// </summary>
        public override IOperation CreateAddToGroupOperation(byte channel, byte dev, byte group)
        {
            return  Builder.WriteProperty(PropertyForParameters, CommunicationObject,
                                          new[] { channel, (byte)128, dev, group },
                                          PropertyDataType.UnsignedChar, 1)
                .WriteProperty(PropertyForCommand, CommunicationObject, new byte[] { (byte)Command.AddGroupDevice }, PropertyDataType.UnsignedChar, 1)
                .Pooling(PropertyForCommand, CommunicationObject, 1, PropertyDataType.UnsignedChar, 1, CheckIfNotWorkInProgress()).
                BuildOperation(Command.AddGroupDevice.CreatePropertyName(channel, dev, GroupOrDevice.Group), null);
        }
        /// <summary>
        /// This matches CreateAddToGroupOperation byte for byte except for the command,
        /// RemoveGroupDevice.
        /// </summary>
        public override IOperation CreateRemoveFromGroupOperation(byte channel, byte dev, byte group)
        {
            return  Builder.WriteProperty(PropertyForParameters, CommunicationObject,
                                          new[] { channel, (byte)128, dev, group },
                                          PropertyDataType.UnsignedChar, 1)
                .WriteProperty(PropertyForCommand, CommunicationObject, new byte[] { (byte)Command.RemoveGroupDevice }, PropertyDataType.UnsignedChar, 1)
                .Pooling(PropertyForCommand, CommunicationObject, 1, PropertyDataType.UnsignedChar, 1, CheckIfNotWorkInProgress())
                .BuildOperation(Command.RemoveGroupDevice.CreatePropertyName(channel, dev, GroupOrDevice.Group), null);
        }

        /// <summary>
        /// SelectGroup operation
        /// Select the group on the ballasts and deselect all others
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="group">Gruppen index</param>
        /// <returns></returns>
        public override IOperation CreateSelectGroupOperation(byte channel, byte group)
        {
            // One eight-byte write carries two four-byte packets. The first applies
            // BrightnessUnselected through SelectAddress with address byte 0x00. The second
            // applies BrightnessSelected through SelectGroup, so the group entry is the one that
            // comes last.
            var packets = new byte[]
                            {
                                (byte)Command.SelectAddress, channel, 0x00, BrightnessUnselected,
                                (byte) Command.SelectGroup, channel, group, BrightnessSelected
                            };

            // Both packets are sent with the single command byte 0x09, where single-packet writes
            // use other bytes. There is no polling. The name is interpolated, for example channel
            // 0, group 3 gives "Ch0.SelectGroup3".
            return Builder.WriteProperty(PropertyForParameters, CommunicationObject, packets, PropertyDataType.UnsignedChar, 1)
                .WriteProperty(PropertyForCommand, CommunicationObject, new byte[] { 0x09 }, PropertyDataType.UnsignedChar,1)
                .BuildOperation($"Ch{channel}.SelectGroup{group}");
        }
        /// <summary>
        /// CommandOperation Dgs
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="group"></param>
        /// <param name="level"></param>
        public override IOperation CreateSetGroupLevelOperation(byte channel, byte group, byte level)
        {
            //Packete in definition Reihenfolge schreiben
            var packets = new byte[] { (byte)Command.SetGroupLevel, channel, group, level, 0x00 };

            //Geschriebene Pakate mit dem Passenden command der ECU an die passende Communication object schicken
            return Builder
                .WriteProperty(PropertyForParameters, CommunicationObject, packets, PropertyDataType.UnsignedChar, 1)
                .WriteProperty(PropertyForCommand, CommunicationObject, new byte[] { 0x08 }, PropertyDataType.UnsignedChar, 1)
                .BuildOperation(Command.SetGroupLevel.CreatePropertyName(channel, group, GroupOrDevice.Group));
        }
        /// <summary>
        /// Read background service ballasts of a group
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="group"></param>
        /// <param name="resultHandler"></param>
        public override IOperation CreateReadGroupMembershipOperation(byte channel, byte group,
            Action<IEnumerable<byte>> resultHandler = null)
        {
            // In this block the command code is the second byte: channel, GroupAddressMembership,
            // 0x00, group. BufferIntegritProffing is written as the command, the command property
            // is polled, and the parameter property is read back. The raw bytes go to
            // resultHandler, which may be null.
            return Builder
                .WriteProperty(PropertyForParameters, CommunicationObject, new byte[] { channel, (byte)Command.GroupAddressMembership, 0x00, group }, PropertyDataType.UnsignedChar, 1)
                .WriteProperty(PropertyForCommand, CommunicationObject, new byte[] { (byte)Command.BufferIntegritProffing }, PropertyDataType.UnsignedChar, 1)
                .Pooling(PropertyForCommand, CommunicationObject, 1, PropertyDataType.UnsignedChar, 1, CheckIfNotWorkInProgress())
                .ReadProperty(PropertyForParameters, CommunicationObject, 0x09, PropertyDataType.UnsignedChar, 1)
                .BuildOperation(Command.GroupAddressMembership.CreatePropertyName(channel, group, GroupOrDevice.Group),
                    null, resultHandler);
        }
        #endregion

        #region communications and tools

        /// <summary>
        /// Create switch address of ballast operation
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="source">Source Address or 0xff for broadcast</param>
        /// <param name="target">Target Address</param>
        /// <returns></returns>
        public override IOperation CreateSwitchAddressOperation(byte channel, byte source, byte target)
        {
            // The block has only three bytes, channel, source, target. It is written with the
            // SetAddress command and has no polling step.
            return Builder.WriteProperty(PropertyForParameters, CommunicationObject, new[] { channel, source, target },
                                         PropertyDataType.UnsignedChar, 1).WriteProperty(PropertyForCommand, CommunicationObject,
                                         new byte[] { (byte)Command.SetAddress }, PropertyDataType.UnsignedChar, 1)
                                         .BuildOperation(Command.SetAddress.CreatePropertyName(channel, source, target));
        }
        public override IOperation CreateStartDaliAddressing(byte channel)
        {
            // The block is TriggerAddressing followed by eight zero bytes, and the channel appears
            // only in the operation name. This is the only poll here given the extra arguments 100
            // and 1000; the other polls omit them.
            return Builder.WriteProperty(PropertyForParameters, CommunicationObject,
                new byte[] { (byte)Command.TriggerAddressing, 0, 0, 0, 0, 0, 0, 0, 0 }, PropertyDataType.UnsignedChar, 1)
                .WriteProperty(PropertyForCommand, CommunicationObject, new byte[] { (byte)Command.ExecutePacket }, PropertyDataType.UnsignedChar, 1)
                .Pooling(PropertyForCommand, CommunicationObject, 1, PropertyDataType.UnsignedChar, 1, CheckIfNotWorkInProgress(), 100, 1000)
                .BuildOperation(Command.TriggerAddressing.CreatePropertyName(channel), null, null);
        }

        #endregion

        #region read Dgs Name
        public override IOperation CreateReadItemNameOperation(GroupOrDevice groupOrDevice, byte groupIndex, byte channel)
        {
            // groupOrDevice is not passed on. The reply goes to the OnNameRead override below,
            // which decodes the bytes to text and reports them as a group name.
            return OperationsHelper.CreateReadGroupNameReadOperation(channel, groupIndex, CommunicationObject, Builder,
                ( data) => OnNameRead(channel, groupIndex, data));
        }

        #endregion

        #region GroupsConfigurations
        /// <summary>
        /// Erstelle die Konfigurations Operationen je nach Gruppen level
        /// </summary>
        /// <param name="outputIndex"></param>
        /// <returns></returns>
        public override IEnumerable<IOperation> CreateGroupsConfigurationOperations(byte outputIndex)
        {
            //Wenn diesem Gerät kein Gruppen Möglich sind drüber
            if (this.NumberOfGroupsPerOutput == 0)
                return Enumerable.Empty<IOperation>();

            // With 8 groups, only the lower segment is read. With 16 groups, both segments are
            // read. Any other non-zero count falls through and returns the empty list.
            var requests = new List<IOperation>();

            //Bei 8 Gruppen
            if (this.NumberOfGroupsPerOutput == 8)
            {
                // read the group configuration
                requests.Add(CreateReadGroupConfigOperation(outputIndex, GroupsSegment.Lower));
            }
            //Bei 16 Gruppen
            else if (this.NumberOfGroupsPerOutput == 16)
            {
                requests.Add(CreateReadGroupConfigOperation(outputIndex, GroupsSegment.Lower));
                requests.Add(CreateReadGroupConfigOperation(outputIndex, GroupsSegment.Upper));
            }

            return requests;
        }

        public override IEnumerable<IOperationRequest> GetOperationRequestsToBeExecutedAfterConnecting()
        {
            // The base requests are copied first, and the ECU version read and the firmware read
            // are appended after them, in that order.
            return new List<IOperationRequest>(base.GetOperationRequestsToBeExecutedAfterConnecting())
            {
                new OperationRequest(CreateReadEcuOperation()),
                new OperationRequest(CreateReadMemoryOperation())
            };
        }

        /// <summary>
        /// Read Operation for group configtuions
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="groupsSegment"></param>
        /// <returns></returns>
        public virtual IOperation CreateReadGroupConfigOperation(byte channel, GroupsSegment groupsSegment)
        {
            // The block is channel, StatusOfAllGroupsLower, segment byte. After polling, the
            // parameter property is read and each reply byte is turned into a GroupConfiguration
            // for the matching group of that output.
            return Builder
                .WriteProperty(PropertyForParameters, CommunicationObject, new byte[] { channel, (byte)Command.StatusOfAllGroupsLower, (byte)groupsSegment }, PropertyDataType.UnsignedChar, 1)
                .WriteProperty(PropertyForCommand, CommunicationObject, new byte[] { (byte)Command.BufferIntegritProffing }, PropertyDataType.UnsignedChar, 1)
                .Pooling(PropertyForCommand, CommunicationObject, 1, PropertyDataType.UnsignedChar, 1, CheckIfNotWorkInProgress())
                .ReadProperty(PropertyForParameters, CommunicationObject, 0x09, PropertyDataType.UnsignedChar, data =>
                {
                    // The numeric value of the segment is the index of the first group in this
                    // reply.
                    var offset = (byte)groupsSegment;
                    // The first reply byte is skipped, and the remaining bytes are numbered from
                    // zero. With a segment value of k, reply byte 1 configures group k and reply
                    // byte 2 configures group k+1.
                    foreach (var configuration in data.Skip(1).Select((b, it) => new GroupConfiguration(channel, (byte)(it + offset), b)))
                    {
                        // Groups are looked up by position in Outputs and DaliGroups, so channel
                        // and index must be within those collections.
                        Outputs.ElementAt(channel).DaliGroups.ElementAt(configuration.Index).UpdateGroupConfiguration(configuration);
                    }
                }, 1)
                .BuildOperation(Command.StatusOfAllGroupsLower.CreatePropertyName(channel, (byte)groupsSegment, GroupOrDevice.Group));
        }

        #endregion

        #region DGS ECU Version
        /// <summary>
        /// read the automatic addressing flag
        /// </summary>
        /// <returns></returns>
        public virtual IOperation CreateReadAutomaticAddressingStatusOperation()
        {
            // Reads property 0xdc of the communication object. Only bit 0 of the first byte is
            // used: 0x03 gives true, 0x02 gives false.
            return Builder.ReadProperty(0xdc, CommunicationObject, 1, PropertyDataType.UnsignedChar, 1)
                .BuildOperation("Read.AutomaticAddressingStatus", null, data =>
                {
                    // If the reply is null or empty, the flag keeps its previous value.
                    if (data != null && data.Any())
                    {
                        // The result is always stored on the first output, whatever the number of
                        // outputs.
                        Outputs.ElementAt(0).AutomaticAddressingActive = (data.ElementAt(0) & 1) == 1;
                    }
                });
        }

        #endregion

        protected IOperation CreateReadEcuOperation()
        {
            // Reads property 0x09 of object 0 rather than of CommunicationObject. The first four
            // bytes hold two big-endian 16-bit values, boot version then flash version.
            return Builder
                .ReadProperty(0x09, 0, 0x09, PropertyDataType.UnsignedChar, rawData =>
                    {
                        if (rawData == null) return;
                        var data = rawData.ToArray();
                        // With fewer than four bytes, EcuVersion is left unchanged.
                        if (data.Length < 4) return;

                        // Example: the bytes {1, 2, 3, 4} give bootVersion 0x0102 and flashVersion
                        // 0x0304.
                        int bootVersion = (data[0] << 8) | data[1];
                        int flashVersion = (data[2] << 8) | data[3];

                        if (flashVersion < 0 || bootVersion < 0) return;

                        // Splitting recovers the original bytes, so {1, 2, 3, 4} becomes "ECU3.4
                        // v1.2": flash first, then boot.
                        var flashHigh = ((flashVersion >> 8) & 0xFF);
                        var flashLow = flashVersion & 0xFF;
                        var bootHigh = ((bootVersion >> 8) & 0xFF);
                        var bootLow = bootVersion & 0xFF;

                        EcuVersion = $"ECU{flashHigh}.{flashLow} v{bootHigh}.{bootLow}";
                    }, 1)
                .BuildOperation(Command.EcuVersion.CreatePropertyName());
        }
        protected IOperation CreateReadMemoryOperation()
        {
            // Writes 0x01 as the parameter and FlashChecksum as the command, polls until idle,
            // then reads the parameter property back.
            return Builder.WriteProperty(PropertyForParameters, CommunicationObject, new byte[] { 0x01 }, PropertyDataType.UnsignedChar, 1)
                .WriteProperty(PropertyForCommand, CommunicationObject, new byte[] { (byte)Command.FlashChecksum }, PropertyDataType.UnsignedChar, 1)
                .Pooling(PropertyForCommand, CommunicationObject, 1, PropertyDataType.UnsignedChar, 1, CheckIfNotWorkInProgress())
                    .ReadProperty(PropertyForParameters, CommunicationObject, 0x09, PropertyDataType.UnsignedChar, data =>
                    {
                        // Bytes 5 to 8 are read as a UInt32 in machine byte order, so the reply
                        // must hold at least nine bytes or BitConverter throws. Example on
                        // little-endian: 0x2A, 0, 0, 0 gives 42, shown as "1.42".
                        var firmware = BitConverter.ToUInt32(data.ToArray(), 5);
                        var firmwareAsString = $"1.{firmware}";

                        DaliFirmware = firmwareAsString;
                    }, 0x01)
                .BuildOperation(Command.FlashChecksum.CreatePropertyName());
        }
        /// <summary>
        /// This is the shared pattern for the per-channel status queries. The one-byte parameter is
        /// the channel, the command byte selects the query, the operation polls until idle, and the
        /// raw reply goes to resultHandler.
        /// </summary>
        private IOperation CreateRequestOperation(byte channel, Command command, Action<IEnumerable<byte>> resultHandler)
        {
            return Builder.WriteProperty(PropertyForParameters, CommunicationObject, new byte[] { channel }, PropertyDataType.UnsignedChar, 1)
                .WriteProperty(PropertyForCommand, CommunicationObject, new[] { (byte)command }, PropertyDataType.UnsignedChar, 1)
                .Pooling(PropertyForCommand, CommunicationObject, 1, PropertyDataType.UnsignedChar, 1, CheckIfNotWorkInProgress())
                .ReadProperty(PropertyForParameters, CommunicationObject, 0x09, PropertyDataType.UnsignedChar, 1)
                .BuildOperation(command.CreatePropertyName(channel), null, resultHandler);
        }

        #region Schedulers
        public override void ScheduleCyclicRefreshOfGeneralData()
        {
            // Queued low and lower priority work is removed first, so calling this again replaces
            // the repeating requests instead of adding to them.
            this.CommunicationController.RemoveAllWithSpecifiedOrSmallerPriority(Priority.Low);

            // Each output gets four repeating requests, or five when groups exist. Example: two
            // outputs with groups give ten requests. The on/off slave request is not scheduled
            // here.
            for (var channel = 0; channel < this.NumberOfDaliOutputs; channel++)
            {
                var byteChannel = (byte)channel;

                this.CommunicationController.Schedule(this.CreateReadUsedAddresses(byteChannel),
                    Priority.Low, ExecutionMode.Repeat);
                this.CommunicationController.Schedule(this.CreateRequestLampFailures(byteChannel),
                    Priority.Low, ExecutionMode.Repeat);
                this.CommunicationController.Schedule(this.CreateRequestSlaveFailures(byteChannel),
                    Priority.Low, ExecutionMode.Repeat);
                this.CommunicationController.Schedule(this.CreateRequestSlaveCompare(byteChannel),
                    Priority.Low, ExecutionMode.Repeat);
                if (this.NumberOfGroupsPerOutput != 0)
                {
                    this.CommunicationController.Schedule(this.CreateRequestSlaveConflicts(byteChannel),
                        Priority.Low, ExecutionMode.Repeat);
                }
            }
        }

        /// <summary>
        /// Overview_Schedule abhängig von GroupSize
        /// </summary>
        /// <param name="outputIndex"></param>
        public override void ScheduleCyclicRefreshOfOverviewData(byte outputIndex)
        {
            // The controller is cleared with Clear(false) before scheduling, so each call sets up
            // the overview reads for outputIndex again.
            this.CommunicationController.Clear(false);

            // With 16 groups, levels and statuses are read for both segments, four operations in
            // all. With 8 groups, only the lower segment is read, two operations. With any other
            // count, nothing is scheduled after the clear.
            if (NumberOfGroupsPerOutput == 16)
            {
                this.CommunicationController.Schedule(this.ReadGroupLevelsOperation(outputIndex, GroupsSegment.Lower),
                    Priority.Low, ExecutionMode.Repeat);
                this.CommunicationController.Schedule(this.ReadGroupLevelsOperation(outputIndex, GroupsSegment.Upper),
                    Priority.Low, ExecutionMode.Repeat);

                this.CommunicationController.Schedule(this.ReadGroupsStatusOperation(outputIndex, GroupsSegment.Upper),
                    Priority.Low, ExecutionMode.Repeat);
                this.CommunicationController.Schedule(this.ReadGroupsStatusOperation(outputIndex, GroupsSegment.Lower),
                    Priority.Low, ExecutionMode.Repeat);
            }
            else if (NumberOfGroupsPerOutput == 8)
            {
                this.CommunicationController.Schedule(this.ReadGroupLevelsOperation(outputIndex, GroupsSegment.Lower),
                    Priority.Low, ExecutionMode.Repeat);
                this.CommunicationController.Schedule(this.ReadGroupsStatusOperation(outputIndex, GroupsSegment.Lower),
                    Priority.Low, ExecutionMode.Repeat);
            }
        }

        /// <summary>
        /// The block is output, LevelsOfAllGroups, segment, with BufferIntegritProffing as the
        /// command. The read follows the command write with no polling step, and the reply goes to
        /// OnItemLevelRead for that output.
        /// </summary>
        private IOperation ReadGroupLevelsOperation(byte outputIndex, GroupsSegment groupsSegment)
        {
            return Builder
                .WriteProperty(PropertyForParameters, CommunicationObject, new byte[] { outputIndex, (byte)Command.LevelsOfAllGroups, (byte)groupsSegment }, PropertyDataType.UnsignedChar, 1)
                .WriteProperty(PropertyForCommand, CommunicationObject, new byte[] { (byte)Command.BufferIntegritProffing }, PropertyDataType.UnsignedChar, 1)
                .ReadProperty(PropertyForParameters, CommunicationObject, 0x09, PropertyDataType.UnsignedChar, data => OnItemLevelRead(outputIndex, data), 1)
                .BuildOperation(Command.LevelsOfAllGroups.CreatePropertyName(outputIndex, (byte)groupsSegment, GroupOrDevice.Group));
        }

        /// <summary>
        /// This is the same pattern as ReadGroupLevelsOperation, with GroupsStatus as the code and
        /// OnGroupStatusRead as the handler.
        /// </summary>
        private IOperation ReadGroupsStatusOperation(byte outputIndex, GroupsSegment groupSegment)
        {
            return Builder
                .WriteProperty(PropertyForParameters, CommunicationObject, new byte[] { outputIndex, (byte)Command.GroupsStatus, (byte)groupSegment }, PropertyDataType.UnsignedChar, 1)
                .WriteProperty(PropertyForCommand, CommunicationObject, new byte[] { (byte)Command.BufferIntegritProffing }, PropertyDataType.UnsignedChar, 1)
                .ReadProperty(PropertyForParameters, CommunicationObject, 0x09, PropertyDataType.UnsignedChar, data => OnGroupStatusRead(outputIndex, data), 1)
                .BuildOperation(Command.GroupsStatus.CreatePropertyName(outputIndex, (byte)groupSegment, GroupOrDevice.Group));
        }

        #endregion

        #region Set Dgs

        /// <summary>
        /// Set the Centralfading level to x
        ///
        /// </summary>
        /// <param name="value">Level</param>
        public override void SetCentralValue(byte value)
        {
            // The block is 0xCB, 0x00, 0x00, value, executed with ExecutePacket. The operation is
            // named after the value, for example "SetCentralValueTo128".
            IOperation operation = Builder.WriteProperty(PropertyForParameters, CommunicationObject, new byte[] { 0xCB, 0x00, 0x00, value }, PropertyDataType.UnsignedChar, 1)
                    .WriteProperty(PropertyForCommand, CommunicationObject, new[] { (byte)Command.ExecutePacket }, PropertyDataType.UnsignedChar, 1)
                    .BuildOperation($"SetCentralValueTo{value}");

            //Direct Execute it
            this.CommunicationController.ScheduleOperationForImmediateExecution(operation);
        }
        public override void SetDimmingMode(byte fadeTime, byte flashingPeriod, DimmingMode dimmingMode)
        {
            // In Direct mode any fade time passed in is dropped before encoding.
            if (dimmingMode == DimmingMode.Direct) fadeTime = 0;

            // The fade time, mode and flashing period are packed into one byte, which becomes the
            // third parameter byte after the two brightness values.
            var configBlockCommandValue = DaliConverters.GetDimmingMode(fadeTime, dimmingMode, flashingPeriod);

            IOperation operation = Builder.WriteProperty(PropertyForParameters, CommunicationObject, new byte[] {BrightnessSelected, BrightnessUnselected, configBlockCommandValue }, PropertyDataType.UnsignedChar, 1)
                    .WriteProperty(PropertyForCommand, CommunicationObject, new[] { (byte)Command.SetDimming }, PropertyDataType.UnsignedChar, 1)
                    .BuildOperation($"SetDimmingModeTo{configBlockCommandValue}");

            //Direct Execute it
            this.CommunicationController.ScheduleOperationForImmediateExecution(operation);
        }

        /// <summary>
        /// Suche Addressen am spezifizierten Kanal
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="setOrClearMonitoringFlag"></param>
        /// <param name="waitUntilCompleted"></param>
        public override void SearchSlaves(byte channel, bool setOrClearMonitoringFlag, bool waitUntilCompleted)
        {
            // The block is TriggerAddressScan, channel, 0x00, 0x01, executed with ExecutePacket.
            IOperation operation = Builder.WriteProperty(PropertyForParameters, CommunicationObject, new byte[] { (byte)Command.TriggerAddressScan, channel, 0x00, 0x01 }, PropertyDataType.UnsignedChar, 1)
                    .WriteProperty(PropertyForCommand, CommunicationObject, new[] { (byte)Command.ExecutePacket }, PropertyDataType.UnsignedChar, 1)
                    .BuildOperation(Command.TriggerAddressScan.CreatePropertyName(channel));

            //Wenn in die Aussendezeit muss
            if (waitUntilCompleted)
            {
                // This path queues the scan at low priority and blocks until the controller
                // reports everything executed. The other path sends it immediately and returns.
                CommunicationController.ScheduleAndWaitUntilAllExecuted(operation, Priority.Low);
            }
            else
            {
                //..ansonsten schicke sie direct
                CommunicationController.ScheduleOperationForImmediateExecution(operation);
            }
        }
        /// <summary>
        /// Adresse für das einzelne BAllast auswählen
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="device"></param>
        public override void SelectAddress(byte channel, byte device)
        {
            // Both packets go to the same parameter property, so each one is followed by its own
            // ExecutePacket write before the next write replaces it. This differs from
            // CreateSelectGroupOperation, which sends its two packets in one eight-byte write.
            IOperation operation = Builder.WriteProperty(PropertyForParameters, CommunicationObject, new byte[] { (byte)Command.SelectAddress, channel, 0x00, BrightnessUnselected }, PropertyDataType.UnsignedChar, 1)
                .WriteProperty(PropertyForCommand, CommunicationObject, new byte[] { (byte)Command.ExecutePacket }, PropertyDataType.UnsignedChar, 1)
                .WriteProperty(PropertyForParameters, CommunicationObject, new byte[] { (byte)Command.SelectLampAddress, channel, device, BrightnessSelected }, PropertyDataType.UnsignedChar, 1)
                .WriteProperty(PropertyForCommand, CommunicationObject, new byte[] { (byte)Command.ExecutePacket }, PropertyDataType.UnsignedChar, 1)
                .BuildOperation($"Ch{channel}.SelectAddress{device}");

            //Direct Execute it
            CommunicationController.ScheduleOperationForImmediateExecution(operation);
        }
	
		#endregion

        public override LevelsEventsArgs ParseLevels(byte[] rawData)
        {
            // Levels are parsed with the older DALI device format.
            return LevelsEventsArgs.CreateForOldDaliDevices(rawData);
        }
        public override StatusesEventArgs ParseStatuses(byte[] rawData)
        {
            // Statuses are also parsed with the older format, and this device is passed in
            // alongside the raw bytes.
            return new OldStatusesEventArgs(this, rawData);
        }

		#region Events
        internal void OnDeviceConfigurationRead(IEnumerable<byte> data)
        {
            // If the data is null or empty, DeviceConfiguration is left unchanged. Only the first
            // byte is stored, and any further bytes are ignored.
            if (data != null && data.Any())
            {
                DeviceConfiguration = data.First();
            }
        }

        protected override void OnNameRead(byte outputIndex, byte itemIndex, IEnumerable<byte> data)
        {
            // A null reply raises no event. An empty reply raises one with an empty name.
            if (data != null)
            {
                // Encoding.Default is the platform default code page. Every NUL character is
                // removed, not only trailing ones, and then whitespace is trimmed. Example:
                // "Hall\0\0\0" becomes "Hall". The event is always raised as a group name.
                var response = Encoding.Default.GetString(data.ToArray()).Replace("\0", string.Empty).Trim();
                OnNameRead(new NameReadEventArgs(outputIndex, itemIndex, GroupOrDevice.Group, response));
            }
        }

		#endregion
    }
}
