/*
 * Turns lighting-gateway actions into writes for the current channel. Each public method either
 * builds an operation through PropertiesGenerator and hands it to the communication controller,
 * when the device description marks a new-generation gateway, or builds a fixed 10-byte frame,
 * stores it in the shared write dictionary under a property name and runs the write command with
 * that name. CurrentChannel and the old-model flag set by StartDaliCommunication and ChangeChannel
 * go into every configuration frame, so those commands must go out before the others. The static
 * RequestCounter counts every write across all instances.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Communication.Operations;
using lanleLor.Talmevio.Communication.Events;
using Extension.DALI;
using Extension.DALI.Communication;
using Extension.DALI.ExtensionMethods;
using Extension.DALI.Interfaces;
using Extension.DALI.Model;
using Microsoft.Practices.Prism.Events;
using lanleLor.Base.Interfaces.Communication;
using ExecutionMode = lanleLor.Base.ExecutionMode;
using lanleLor.Communication.Commands;

namespace lanleLor.Talmevio.Communication
{
    public class DaliCommandsManager : ICommandsManager
    {
        /// <summary>
        /// Matches the constructor minus the event aggregator, which the container supplies; the
        /// caller passes everything else.
        /// </summary>
        public delegate DaliCommandsManager Factory(IDictionary<string, object> write, ICommand writeCommand,
            IEnumerable<IGroupListener> groupListeners, ICommunicationControllerService communicationControllerService, LightDeviceDescription deviceDescription);

        private readonly ICommunicationControllerService _communicationControllerService;
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Owned by the caller and shared: payloads are stored here under a property name before
        /// the write command is run for that name; entries are added or overwritten, never removed.
        /// </summary>
        private readonly IDictionary<string, object> _write;
        private readonly ICommand _writeCommand;
        private readonly IEnumerable<IGroupListener> _groupListeners;
        private readonly LightDeviceDescription _lightDeviceDescription;
        /// <summary>
        /// Zero until StartDaliCommunication runs; copied into byte 2 of every ConfigurationCommand
        /// frame.
        /// </summary>
        private byte _isOldCommunicationModel;

        /// <summary>
        /// Codes placed in the leading bytes of old-generation frames or cast to Command for
        /// PropertiesGenerator; a NormalGatewayCommand frame carries one sub-command, a
        /// DoubleGatewayCommand frame carries two (see NonDgs11SelectAddress).
        /// </summary>
        private const byte NormalGatewayCommand = 8;
        private const byte DoubleGatewayCommand = 9;
        private const byte RequestInformation = 7;
        private const byte SwitchAddressCommand = 1;
        private const byte SetDimmingModeCommand = 13;
        private const byte ResetBallastCommand = 240;
        private const byte SetDeviceValueCommand = 133;
        private const byte SetGroupValueCommand = 153;
        private const byte SetChannelValueCommand = 173;
        private const byte KNXGroupFunctionActivateCommand = 180;
        private const byte KNXGroupStaircaseActivateCommand = 181;
        private const byte SetKNXGroupLevelCommand = 190;
        private const byte SearchSlavesValueCommand = 218;
        private const byte SetCentralValueCommand = 203;
        private const byte SetEmergencyLevelCommand = 230;
        private const byte EmergencyTestCommand = 232;
        private const byte EmergencyTestResultCommand = 224;
        private const byte EmergencyTestStatusCommand = 223;
        private const byte ControlSlaveOffsetActivateCommand = 182;
        private const byte SetControlSlaveOffsetCommand = 184;
        private const byte SolveConflictCommand = 219;

        /// <summary>
        /// Read each time a frame or operation is built, so changing it affects only later calls.
        /// </summary>
        public byte CurrentChannel { get; set; }
        /// <summary>
        /// Levels sent to the rest of the channel and to the selected device or group when a
        /// selection is highlighted.
        /// </summary>
        public byte BrightnessUnselected { get; set; }
        public byte BrightnessSelected { get; set; }
        private bool _brightnessChanged;
        /// <summary>
        /// Read-once flag: reading returns the stored value and clears it, so a second read returns
        /// false until it is set again.
        /// </summary>
        public bool BrightnessChanged
        {
            get
            {
                var result = _brightnessChanged;
                _brightnessChanged = false;
                return result;
            }
            set 
            { 
                _brightnessChanged = value; 
            }
        }
        /// <summary>
        /// Static, so shared by every instance; raised once per Execute call and reset to zero by
        /// ResetRequestCounter and by every new instance.
        /// </summary>
        public static int RequestCounter { get; private set; }

        public static void ResetRequestCounter()
        {
            RequestCounter = 0;
        }

        public DaliCommandsManager(IEventAggregator eventAggregator, IDictionary<string, object> write, ICommand writeCommand,
            IEnumerable<IGroupListener> groupListeners, ICommunicationControllerService communicationControllerService, LightDeviceDescription deviceDescription)
        {
            _eventAggregator = eventAggregator;
            _write = write;
            _writeCommand = writeCommand;
            _lightDeviceDescription = deviceDescription;
            _groupListeners = groupListeners;
            _communicationControllerService = communicationControllerService;
            RequestCounter = 0;
            BrightnessChanged = false;
        }

        /// <summary>
        /// New-generation gateways get a group operation scheduled for immediate execution; older
        /// ones get a frame with leading byte 10. Listeners are told in both cases right after
        /// sending, not after the device confirms.
        /// </summary>
        public void AddGroup(byte dev, byte grp)
        {
            if (_lightDeviceDescription.IsDaliNewGeneration)
            {
                var operation = new PropertiesGenerator(_lightDeviceDescription).CreateAddGroupOperation(CurrentChannel, dev, grp);
                _communicationControllerService.ControllerInstance.ScheduleOperationForImmediateExecution(new OperationRequest(operation));
            }
            else
            {
                Execute("AddGroup", new byte[] { 10, CurrentChannel, 128,
                                            dev, grp, 0, 0, 0, 0, 0 });
            }

            foreach (var listener in _groupListeners)
            {
                listener.OnAddedToGroup(CurrentChannel, dev, grp);
            }
        }

        /// <summary>
        /// Mirrors AddGroup, with leading byte 11 on the old path and OnRemovedFromGroup for
        /// listeners.
        /// </summary>
        public void RemoveGroup(byte dev, byte group)
        {
            if (_lightDeviceDescription.IsDaliNewGeneration)
            {
                var operation = new PropertiesGenerator(_lightDeviceDescription)
                                    .CreateRemoveFromGroupOperation(CurrentChannel, dev, group);
                _communicationControllerService.ControllerInstance.ScheduleOperationForImmediateExecution(new OperationRequest(operation));
            }
            else
            {
                Execute("RemoveGroup", new byte[] { 11,
                                            CurrentChannel, 128, dev, group, 0, 0, 0, 0, 0 });
            }

            foreach (var listener in _groupListeners)
            {
                listener.OnRemovedFromGroup(CurrentChannel, dev, group);
            }
        }

        /// <summary>
        /// Acts only on new-generation gateways; on older ones the call sends nothing. The label
        /// uses CurrentChannel while the payload uses the channel argument.
        /// </summary>
        public void DeselectChannel(byte channel)
        {
            if (_lightDeviceDescription.IsDaliNewGeneration)
            {
                var operation = new PropertiesGenerator(_lightDeviceDescription).CreateNormalGatewayCommand(
                            (Command)SetChannelValueCommand, new[] { channel, (byte)0, BrightnessUnselected }, 
                            string.Format("Ch{0}DeselectChannel", CurrentChannel));
                _communicationControllerService.ControllerInstance.ScheduleOperationForImmediateExecution(new OperationRequest(operation));
            }
        }

        public void SelectAddress(byte device, bool isDgs11)
        {
            // Publishes a predicate matching the SelectGroup and SelectAddress write names before
            // the new selection is queued.
            _eventAggregator.GetEvent<FilterWriteQueueEvent<string>>().Publish(i => i == "SelectGroup" || i == "SelectAddress");

            if (isDgs11)
            {
                Dgs11SelectAddress(device);
            }
            else
            {
                NonDgs11SelectAddress(device);
            }
        }

        /// <summary>
        /// Example: CurrentChannel 2, device 5, BrightnessUnselected 10, BrightnessSelected 200
        /// gives the old-path frame {9, 173, 2, 0, 10, 133, 2, 5, 200, 0}: the whole channel is set
        /// to 10, then device 5 to 200, in one double command.
        /// </summary>
        void NonDgs11SelectAddress(byte device)
        {
            if (_lightDeviceDescription.IsDaliNewGeneration)
            {
                var operation = new PropertiesGenerator(_lightDeviceDescription).CreateDoubleGatewayCommand(
                            (Command)SetChannelValueCommand, new[] { CurrentChannel, (byte)0, BrightnessUnselected }, 
                            (Command)SetDeviceValueCommand, new[] { CurrentChannel, device, BrightnessSelected }, 
                            string.Format("Ch{0}SelectAddress{1}", CurrentChannel, device));
                _communicationControllerService.ControllerInstance.ScheduleOperationForImmediateExecution(new OperationRequest(operation));
            }
            else
            {
                Execute("SelectAddress", new[] { DoubleGatewayCommand, SetChannelValueCommand, CurrentChannel,
                                            (byte) 0, BrightnessUnselected, SetDeviceValueCommand, CurrentChannel, device,
                                            BrightnessSelected, (byte) 0 });
            }
        }

        /// <summary>
        /// Sends the same two steps as two separate normal gateway frames under the same name,
        /// channel first and device second, so the device level is applied last; RequestCounter
        /// rises by two.
        /// </summary>
        void Dgs11SelectAddress(byte device)
        {
            Execute("SelectAddress", new byte[] { NormalGatewayCommand, SetChannelValueCommand, CurrentChannel,
                                            0, BrightnessUnselected, 0, 0, 0, 0, 0 });

            Execute("SelectAddress", new byte[] { NormalGatewayCommand, SetDeviceValueCommand, CurrentChannel, device,
                                            BrightnessSelected, 0, 0, 0, 0, 0 });
        }


        /// <summary>
        /// Same pattern as NonDgs11SelectAddress with SetGroupValueCommand and a group number; the
        /// new-generation group payload carries a trailing zero.
        /// </summary>
        public void SelectGroup(byte group)
        {
            if (_lightDeviceDescription.IsDaliNewGeneration)
            {
                var operation = new PropertiesGenerator(_lightDeviceDescription).CreateDoubleGatewayCommand(
                            (Command)SetChannelValueCommand, new[] { CurrentChannel, (byte)0, BrightnessUnselected }, 
                            (Command)SetGroupValueCommand, new[] { CurrentChannel, group, BrightnessSelected, (byte)0 }, 
                            string.Format("Ch{0}SelectGroup{1}", CurrentChannel, group));
                _communicationControllerService.ControllerInstance.ScheduleOperationForImmediateExecution(new OperationRequest(operation));
            }
            else
            {
                // The selection filter is published here only on the old-generation path.
                _eventAggregator.GetEvent<FilterWriteQueueEvent<string>>().Publish(i => i == "SelectGroup" || i == "SelectAddress");

                Execute("SelectGroup", new[] { DoubleGatewayCommand, SetChannelValueCommand, CurrentChannel,
                                            (byte)0, BrightnessUnselected, SetGroupValueCommand, CurrentChannel, group,
                                            BrightnessSelected, (byte)0 });
            }
        }

        public void SetDimmingMode(byte fadeTime, DimmingMode mode, byte flashingPeriod)
        {
            // Off forces a zero fade time before encoding, so fadeTime 5 with Off is encoded
            // exactly as fadeTime 0.
            if (mode == DimmingMode.Off)
            {
                fadeTime = 0;
            }
            byte command = DaliConverters.GetDimmingMode(fadeTime, mode, flashingPeriod);

            // This frame starts with SetDimmingModeCommand itself rather than
            // NormalGatewayCommand; the encoded byte from DaliConverters sits in byte 3 after the
            // two brightness levels.
            Execute("SetDimmingMode", new byte[] { SetDimmingModeCommand, BrightnessSelected, BrightnessUnselected, 
                                            command, 0, 0, 0, 0, 0, 0 });
        }

        public void ResetBallast(byte device)
        {
            if (_lightDeviceDescription.IsDaliNewGeneration)
            {
                var operation = new PropertiesGenerator(_lightDeviceDescription).CreateResetBallastCommand(CurrentChannel, device);
                // Scheduled at Priority.Last through ScheduleAndWAitUntilAllExecuted rather than
                // the immediate-execution call used by the other methods.
                _communicationControllerService.ControllerInstance.ScheduleAndWAitUntilAllExecuted(
                    new IOperationRequest[] { new OperationRequest(operation)}, Priority.Last);
            }
            else
            {
                Execute("ResetBallast", new byte[] { NormalGatewayCommand, ResetBallastCommand, CurrentChannel,
                                            device, 0x01, 0, 0, 0, 0, 0 });
            }
        }

        public void SwitchAddress(byte source, byte target)
        {
            // Equal addresses send nothing and leave RequestCounter unchanged.
            if (source == target)
            {
                return;
            }

            if (_lightDeviceDescription.IsDaliNewGeneration)
            {
                var operation = new PropertiesGenerator(_lightDeviceDescription).CreateSwitchAddressOperation(CurrentChannel, source, target);
                // Uses plain Schedule, not the immediate-execution call.
                _communicationControllerService.ControllerInstance.Schedule(operation);
            }
            else
            {
                Execute("SwitchAddress", new byte[] { SwitchAddressCommand, CurrentChannel, source, target, 0, 0, 0, 0, 0, 0 });
            }
        }

        /// <summary>
        /// This and the methods below through SolveConflict have no new-generation branch: they
        /// always send a 10-byte frame through Execute.
        /// </summary>
        public void SearchSlaves()
        {
            Execute("SearchSlaves", new byte[] { NormalGatewayCommand, SearchSlavesValueCommand, CurrentChannel,
                                            0, 1, 0, 0, 0, 0, 0 });
        }

        public void KnxGroupFunctionActivate(bool enable, byte group)
        {
            // enable becomes 1 or 0 in byte 4, after the channel and group.
            Execute("KNXGroupFunctionActivate", new byte[] { NormalGatewayCommand, KNXGroupFunctionActivateCommand,
                                                     CurrentChannel, group, (byte)(enable ? 1 : 0), 0, 0, 0, 0, 0 });
        }

        public void KnxGroupStaircaseActivate(bool enable, byte group)
        {
            Execute("KNXGroupStaircaseActivate", new byte[] { NormalGatewayCommand, 
                                                        KNXGroupStaircaseActivateCommand, CurrentChannel, 
                                                        group, (byte)(enable ? 1 : 0), 0, 0, 0, 0, 0 });
        }

        public void SetKnxGroupLevel(byte groupBrightness, byte group)
        {
            // Publishes a predicate matching only SetKNXGroupLevel writes before sending, as
            // SelectAddress does for selection writes.
            _eventAggregator.GetEvent<FilterWriteQueueEvent<string>>().Publish(i => i == "SetKNXGroupLevel");
            Execute("SetKNXGroupLevel", new byte[] { NormalGatewayCommand, SetKNXGroupLevelCommand, CurrentChannel, group, groupBrightness, 0, 0, 0, 0, 0 });
        }

        /// <summary>
        /// On new-generation gateways the flag is ignored and the central value is always sent; on
        /// older ones, when it is not supported, the current channel is set to BrightnessUnselected
        /// instead.
        /// </summary>
        public void SetCentralValue(bool isSetCentralValueSupported)
        {
            if (_lightDeviceDescription.IsDaliNewGeneration)
            {
                var operation = new PropertiesGenerator(_lightDeviceDescription).CreateNormalGatewayCommand(
                            (Command)SetCentralValueCommand, new byte[] { 0, 0, BrightnessUnselected, 0, 0, 0, 0, 0 }, "SetCentralValue");
                _communicationControllerService.ControllerInstance.ScheduleOperationForImmediateExecution(new OperationRequest(operation));
            }
            else
            {
                if (isSetCentralValueSupported)
                {
                    Execute("SetCentralValue", new byte[] { NormalGatewayCommand, SetCentralValueCommand,
                                            0, 0, BrightnessUnselected, 0, 0, 0, 0, 0 });
                }
                else
                {
                    Execute("SetChannelValue", new byte[] { NormalGatewayCommand, SetChannelValueCommand,
                                            CurrentChannel, 0, BrightnessUnselected, 0, 0, 0, 0, 0 });
                }
            }
        }

        public void SetEmergencyLevel(byte level, byte device)
        {
            Execute("SetEmergencyLevel", new byte[] { NormalGatewayCommand, SetEmergencyLevelCommand, CurrentChannel,
                                            device, level, 0, 0, 0, 0, 0 });
        }

        public void EmergencyTest(byte testType, byte device)
        {
            Execute("EmergencyTest", new byte[] { NormalGatewayCommand, EmergencyTestCommand, CurrentChannel,
                                            device, testType, 0, 0, 0, 0, 0 });
        }

        public void EmergencyTestResult(byte device)
        {
            // Request frames start with RequestInformation and put the channel before the request
            // code, unlike the gateway frames above.
            Execute("EmergencyTestResult", new byte[] { RequestInformation, CurrentChannel, EmergencyTestResultCommand,
                                            device, 0, 0, 0, 0, 0, 0 });
        }

        public void EmergencyTestStatus(byte device)
        {
            Execute("EmergencyTestStatus", new byte[] { RequestInformation, CurrentChannel, EmergencyTestStatusCommand,
                                            device, 0, 0, 0, 0, 0, 0 });
        }

        public void ControlSlaveOffsetActivate(byte group, byte enable)
        {
            Execute("ControlSlaveOffsetActivate", new byte[] { NormalGatewayCommand, ControlSlaveOffsetActivateCommand,
                                          CurrentChannel, group, enable, 0, 0, 0, 0, 0 });
        }

        public void SetControlSlaveOffset(byte group, byte offset)
        {
            Execute("SetControlSlaveOffset", new byte[] { NormalGatewayCommand, SetControlSlaveOffsetCommand,
                                          CurrentChannel, group, offset, 0, 0, 0, 0, 0 });
        }

        public void SolveConflict(byte mode)
        {
            // Bytes 2 and 3 stay zero, so no channel goes into this frame; the property name
            // SolveConflicts differs from the method name.
            Execute("SolveConflicts", new byte[] { NormalGatewayCommand, SolveConflictCommand,
                                            0, 0, mode, 0, 0, 0, 0, 0 });
        }

        /// <summary>
        /// Ensures the key exists, stores the payload and only then runs the write command, so
        /// anything reading the dictionary under that name during the write sees the new bytes; a
        /// repeated name overwrites the earlier payload.
        /// </summary>
        void Execute(string property, byte[] command)
        {
            if (!_write.ContainsKey(property))
            {
                _write.Add(property, null);
            }
            _write[property] = command;
            _writeCommand.Execute(property);
            RequestCounter++;
        }

        /// <summary>
        /// Writes a name without new payload: a new name is registered with null, an existing one
        /// keeps its last stored bytes.
        /// </summary>
        public virtual void Execute(string property)
        {
            if (!_write.ContainsKey(property))
            {
                _write.Add(property, null);
            }
            _writeCommand.Execute(property);
            RequestCounter++;
        }

        /// <summary>
        /// New-generation gateways have their reads scheduled here at Priority.Last and get an
        /// empty list back; older gateways have nothing scheduled and the caller receives the
        /// property names to read instead.
        /// </summary>
        public IEnumerable<string> RequestUpdateCommands(LightDeviceDescription description)
        {
            var properties = new List<string>();
            if (description.IsDaliNewGeneration)
            {
                var generator = new PropertiesGenerator(description);
                var controller = _communicationControllerService.ControllerInstance;
                
                var commands = new List<IOperation>
                                   {
                                       generator.CreateReadUsedAddresses(CurrentChannel),
                                       generator.CreateRequestSlaveFailures(CurrentChannel),
                                       generator.CreateRequestSlaveCompare(CurrentChannel),
                                       generator.CreateRequestLampFailures(CurrentChannel),
                                       generator.CreateRequestSlaveConflictsProperty(CurrentChannel)
                                   };
                // Group membership reads are created for a fixed 16 groups, while the old path
                // uses description.NumberOfGroups.
                commands.AddRange(generator.CreateReadAllGroupMembershipProperties(CurrentChannel, (byte)16));
                controller.Schedule(commands, Priority.Last);
            }
            else
            {
                properties.AddRange(new[] { "UsedAddress", "SlaveFailures", "SlaveCompare", "LampFailures" });

                // SlaveConflict is requested only when the gateway is not IsDgs11.
                if (!description.DaliParams.IsDgs11)
                {
                    properties.Add("SlaveConflict");
                }
                properties.AddRange(DlrsConsts.GetSlavesInGroup(description.NumberOfGroups));
            }
            return properties;
        }

        public void SetCurrentDevice(byte device)
        {
            // ConfigurationCommand frame: byte 1 is the channel, byte 2 the old-model flag, byte 3
            // the device.
            var value = new byte[10]
                            {
                                1, CurrentChannel, _isOldCommunicationModel, device, 0, 0, 0, 0, 0,
                                0
                            };
            Execute("ConfigurationCommand", value);
        }

        public void ChangeChannel(byte channel)
        {
            // Updated before the frame is built, so this frame and all later commands carry the
            // new channel; the device byte stays zero.
            CurrentChannel = channel;
            var value = new byte[10]
            {
                1, channel, _isOldCommunicationModel, 0, 0, 0, 0, 0, 0, 0
            };
            Execute("ConfigurationCommand", value);
        }

        /// <summary>
        /// Should run first so later configuration frames carry the right flag. The initializer
        /// reads the previous flag, but bytes 0 to 2 are overwritten afterwards, so the frame
        /// always carries the new flag on channel 0; true gives {1, 0, 1, 0, 0, 0, 0, 0, 0, 0}.
        /// </summary>
        public void StartDaliCommunication(bool isOldCommunicationModel)
        {
            var value = new byte[10]
                            {
                                1, 0x00, _isOldCommunicationModel, 0, 0, 0, 0, 0, 0, 0
                            };
            _isOldCommunicationModel = (byte)(isOldCommunicationModel ? 0x01 : 0x00);
            value[2] = _isOldCommunicationModel;
            value[0] = 1;
            value[1] = (byte)0x00;
            
            Execute("ConfigurationCommand", value);
        }
    }
}
