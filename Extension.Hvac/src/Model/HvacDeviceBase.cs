using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Base.Logger;
using lanleLor.Communication.PropertiesGenerator;
using lanleLor.GUI.Annotations;
using Knx.Bus.Common;
using Extension.Hvac.Interfaces;
using Extension.Hvac.Model.Enums;

namespace Extension.Hvac.Model
{
    /// <summary>
    /// T is the configuration type the constructor creates with new(), so the configuration holds
    /// an empty instance from construction until the read operations fill it.
    /// </summary>
    public abstract class HvacDeviceBase<T> : IHvacDevice, INotifyPropertyChanged
        where T : IHvacDeviceConfiguration, new()
    {
        #region Constants/private fields

        /// <summary>
        /// The parameter property used for the configuration read and the state property used by
        /// every command and monitor share this object index.
        /// </summary>
        public const byte HvacParamObjectIdx = 7;
        public const byte HvacStateObjectIdx = 7;

        public const byte HvacParamPropertyIdx = 204;
        public const byte HvacStatePropertyIdx = 201;

        /// <summary>
        /// Backing field for CurrentMode; it changes only through the setter so that the setpoint
        /// configuration and PropertyChanged stay in step.
        /// </summary>
        private HeatingOrCoolingMode _heatingOrCoolingMode;
        private SetpointConfiguration _setpointConfiguration;
        /// <summary>
        /// Prefix of the configuration part names; with three parts the second is named
        /// "Read.DeviceConfiguration.Part2.Of3".
        /// </summary>
        public const string ReadDeviceConfigurationPropertyName = "Read.DeviceConfiguration";

        #endregion

        public event EventHandler<RtcSetpointAndModeInfo> RtcSetpointAndModeInfoReceived;
        public event EventHandler<ControllerComponents> ControllerComponentsValuesReceived;
        public event EventHandler<CyclicalMonitoringState> CyclicalMonitoringStateReceived;
        public event EventHandler<FanStatus> FanStatusReceived;
        public event EventHandler<SwitchStatus> SwitchStatusReceived;
        public event EventHandler<ValveStatus> ValveStatusReceived;
        public event EventHandler<InputStatus> InputStatusReceived;

        public event EventHandler<ControllerOverwrittenValues> ControllerOverwrittenValuesReceived;
        public event EventHandler<ActuatingValues> ActuatingValuesReceived;
        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// All operations of this class and its subclasses are built through this one builder: each
        /// chain starts with a read or invoke call and ends with BuildOperation.
        /// </summary>
        protected readonly IBuilder Builder = new OperationBasedBuilder();

        // In default every device contains fans. If its not true - set this property.
        public bool HasFans { get; protected set; } = true;

        /// <summary>
        /// Any mode other than Heating or Cooling keeps the previous setpoint configuration. The
        /// setter has no equality check, so each RTC reply raises PropertyChanged again.
        /// </summary>
        public HeatingOrCoolingMode CurrentMode
        {
            get { return _heatingOrCoolingMode; }
            private set
            {
                _heatingOrCoolingMode = value;

                if (value == HeatingOrCoolingMode.Cooling)
                    CurrentSetpointConfiguration = DeviceConfiguration.CoolingSetPointsConfiguration;
                else if (value == HeatingOrCoolingMode.Heating)
                    CurrentSetpointConfiguration = DeviceConfiguration.HeatingSetPointsConfiguration;

                OnPropertyChanged(nameof(CurrentMode));
            }
        }

        /// <summary>
        /// For PropertyAccess.Read, FunctionId.Fan, channel 2, device 1 and "FanStatus" this gives
        /// "Read.Fan.Ch2.Dev1.FanStatus"; the enum members appear by name.
        /// </summary>
        public static string CreateOperationName(PropertyAccess pac, FunctionId fid, byte channel, byte deviceIndex,
            string taskName) => $"{pac}.{fid}.Ch{channel}.Dev{deviceIndex}.{taskName}";

        public event EventHandler<PumpValueReceivedEventArgs> PumpValueReceived;
        public event EventHandler<PumpStatusReceivedEventArgs> PumpStatusReceived;

        /// <summary>
        /// Remains null until a Heating or Cooling mode has been received.
        /// </summary>
        public SetpointConfiguration CurrentSetpointConfiguration
        {
            get { return _setpointConfiguration; }
            private set
            {
                _setpointConfiguration = value;
                OnPropertyChanged(nameof(CurrentSetpointConfiguration));
            }
        }

        /// <summary>
        /// DeviceConfiguration is created here, before any read, so the CurrentMode setter and the
        /// monitors can dereference it right away.
        /// </summary>
        protected HvacDeviceBase(ICommunicationController communicationController)
        {
            CommunicationController = communicationController;
            DeviceConfiguration = new T();
        }

        public IHvacDeviceConfiguration DeviceConfiguration { get; protected set; }
        protected ICommunicationController CommunicationController { get; }
        public byte CurrentlySelectedChannelForRefresh { get; set; }

        #region Public methods

        /// <summary>
        /// Subclasses override this to add their own operations before or after the base parameter
        /// read.
        /// </summary>
        public virtual IEnumerable<IOperation> CreateReadConfigurationOperations()
        {
            return CreateReadDeviceParamsOperation();
        }

        /// <summary>
        /// Because this is an iterator, every enumeration starts a new byte buffer, and all part
        /// callbacks of that run share it. The parts must complete in the order they were yielded,
        /// each once, because bytes are appended in callback order and decoded only when the last
        /// part replies.
        /// </summary>
        protected virtual IEnumerable<IOperation> CreateReadDeviceParamsOperation()
        {
            var parameterLenght = DeviceConfiguration.Size;
            // Each part returns up to nine bytes. A Size of 20 gives 20 / 9.0 = 2.22, rounded up
            // to 3 parts. A Size of 0 gives no parts, so only the changeset read runs and
            // Initialize is never called.
            var numberOfRequiredRequests = (int)Math.Ceiling(parameterLenght / 9.0D);
            var receivedConfigurationBytes = new List<byte>();

            // The changeset reply, two short-typed elements, is only written to the log as hex
            // bytes; nothing else uses it.
            yield return Builder
                .ReadProperty((byte)BaseUnitPropertyIdentifier.Changeset, (byte)BaseUnitCbo.BaseUnit, 0x01,
                    (PropertyDataType)BaseUnitPropertyDataType.Short, data => {
                        if (data != null)
                            Logger.GetLogger().LogInfo($"Changeset.Number:{string.Join(",", (data)?.Select(b => "0x" + b.ToString("X2")))}");
                    }, 2)
                .BuildOperation("Read.ChangesetNumber", treatDataAsValid: null);

            // The loop counter is also the single payload byte that tells the device which part to
            // return.
            for (byte requestIterator = 0; requestIterator < numberOfRequiredRequests; requestIterator++)
            {
                // The lambda needs a per-iteration copy. The for variable is shared across
                // iterations, so without the copy every callback would see its final value and
                // none would match the last-part check.
                var localIterator = requestIterator;
                var readPropertyName = $"{ReadDeviceConfigurationPropertyName}.Part{localIterator + 1}.Of{numberOfRequiredRequests}";

                yield return Builder
                    .InvokeFunctionProperty(HvacParamPropertyIdx, HvacParamObjectIdx, new[] { requestIterator }, 
                        partialData =>
                        {
                            // A missing part adds nothing. If it is the last part, the
                            // configuration is never decoded; if it is an earlier part, the
                            // decoder gets fewer bytes.
                            if (partialData == null)
                                return;

                            receivedConfigurationBytes.AddRange(partialData);
                    
                            // Only the last part decodes the buffer. Initialize reads the whole
                            // accumulated buffer starting at offset 0 and advances the offset
                            // through the ref argument.
                            if (localIterator == numberOfRequiredRequests - 1)
                            {
                                int iterator = 0;
                                DeviceConfiguration.Initialize(this, receivedConfigurationBytes.ToArray(), ref iterator);
                            }
                        })
                    .BuildOperation(readPropertyName, treatDataAsValid: null);
            }
        }

        /// <summary>
        /// Builds a state-property call whose payload is 0x00, a byte with pac in the high nibble
        /// and fid in the low nibble, then deviceInstance, channel, the task byte and the extra
        /// payload. Note that the device comes before the channel in the payload, although the
        /// parameters are in the opposite order.
        /// </summary>
        public IOperation CreateOperation(PropertyAccess pac, FunctionId fid, byte channel,
            byte deviceInstance, TaskId functionTaskId,
            Action<byte[]> resultHandler,
            string nameOfTask, params byte[] payload)
        {
            // With pac value 2 and fid value 3 this gives 0x23; the layout holds only while both
            // values fit in four bits.
            var accessAndFunction = (byte)((byte)fid | ((byte)pac << 4));

            // Only the numeric value of the TaskId reaches the device, so the member names are
            // used as plain task numbers across all functions.
            var operationPayload = new List<byte> { 0x00, accessAndFunction, deviceInstance, channel, (byte)functionTaskId };
            operationPayload.AddRange(payload);

            var nameOfOperation = CreateOperationName(pac, fid, channel, deviceInstance, nameOfTask);
            // Payload bytes are appended to the name in hex; SetFanStage(1, 0, 3) is named
            // "Set.Fan.Ch1.Dev0.FanStage.03".
            if (payload.Any())
                nameOfOperation += "." + string.Join(".", payload.Select(b => b.ToString("X2")));

            return
                Builder
                    .InvokeFunctionProperty(HvacStatePropertyIdx, HvacStateObjectIdx, operationPayload,
                        receviedData =>
                        {
                            // The raw reply goes to the caller unchanged, possibly null; a null
                            // handler makes the reply be dropped.
                            resultHandler?.Invoke(receviedData);
                        })
                    .BuildOperation(nameOfOperation, treatDataAsValid: null);
        }

        /// <summary>
        /// Used for fire-and-forget commands: no reply handler is passed, so the device's answer is
        /// never inspected.
        /// </summary>
        private void ScheduleForImmediateExecution(PropertyAccess pac, FunctionId fid, byte channel,
            byte deviceIndex, TaskId tid, string taskName, params byte[] payload)
        {
            var operation = CreateOperation(pac, fid, channel, deviceIndex, tid, null, taskName, payload);
            CommunicationController.ScheduleOperationForImmediateExecution(operation);
        }

        #region Writing values

        /// <summary>
        /// The relay state is sent as one byte, 0x01 for on and 0x00 for off.
        /// </summary>
        public void SwitchOutput(byte channel, byte outputIndex, bool state)
        {
            ScheduleForImmediateExecution(PropertyAccess.Set, FunctionId.Relay, channel, outputIndex,
                TaskId.Irrelevant, string.Empty, state ? (byte)0x01 : (byte)0x00);
        }

        /// <summary>
        /// Reset access with no payload for the same relay address.
        /// </summary>
        public void ResetOutput(byte channel, byte outputIndex)
        {
            ScheduleForImmediateExecution(PropertyAccess.Reset, FunctionId.Relay, channel, outputIndex,
                TaskId.Irrelevant, string.Empty);
        }

        /// <summary>
        /// Fan stage and fan speed share FunctionId.Fan and differ only in the task byte:
        /// Irrelevant for the stage and FanSpeed for the speed.
        /// </summary>
        public void SetFanStage(byte channel, byte fanIndex, byte stage)
        {
            ScheduleForImmediateExecution(PropertyAccess.Set, FunctionId.Fan, channel, fanIndex, TaskId.Irrelevant, "FanStage", stage);
        }

        public void ResetFanStage(byte channel, byte fanIndex)
        {
            ScheduleForImmediateExecution(PropertyAccess.Reset, FunctionId.Fan, channel, fanIndex, TaskId.Irrelevant, "FanStage");
        }

        public void SetFanSpeed(byte channel, byte fanIndex, byte speed)
        {
            ScheduleForImmediateExecution(PropertyAccess.Set, FunctionId.Fan, channel, fanIndex, TaskId.FanSpeed,
                "FanSpeed", speed);
        }

        public void ResetFanSpeed(byte channel, byte fanIndex)
        {
            ScheduleForImmediateExecution(PropertyAccess.Reset, FunctionId.Fan, channel, fanIndex, TaskId.FanSpeed, "FanSpeed");
        }

        /// <summary>
        /// Passing an explicit array is the same as passing the single byte through params.
        /// </summary>
        public void SetValveActuatingValue(byte channel, byte valveIndex, byte actuatingValue)
        {
            ScheduleForImmediateExecution(PropertyAccess.Set, FunctionId.Valve, channel, valveIndex, TaskId.Irrelevant,
                "ValveActuatingValue", new[] { actuatingValue });
        }

        public void ResetValve(byte channel, byte valveIndex)
        {
            ScheduleForImmediateExecution(PropertyAccess.Reset, FunctionId.Valve, channel, valveIndex, TaskId.Irrelevant,
                "ValveActuatingValue");
        }

        /// <summary>
        /// Valve fault reset and purge are Set calls with no payload, told apart from the actuating
        /// value only by the task number.
        /// </summary>
        public void ResetValveFault(byte channel, byte valveIndex)
        {
            ScheduleForImmediateExecution(PropertyAccess.Set, FunctionId.Valve, channel, valveIndex, TaskId.FanMode,
                "ValveResetFault");
        }

        public void TriggerValvePurge(byte channel, byte valveIndex)
        {
            ScheduleForImmediateExecution(PropertyAccess.Set, FunctionId.Valve, channel, valveIndex, TaskId.FanSpeed,
                "ValvePurge");
        }

        /// <summary>
        /// Controller commands always address device index 0, and the operating mode goes out as
        /// its one-byte enum value.
        /// </summary>
        public void SetOperatingMode(byte channel, OperatingMode operatingMode)
        {
            ScheduleForImmediateExecution(PropertyAccess.Set, FunctionId.Ctrl, channel, 0, TaskId.FanStep,
                "RpfSetOpMode", (byte)operatingMode);
        }

        public void ResetOperatingMode(byte channel)
        {
            ScheduleForImmediateExecution(PropertyAccess.Reset, FunctionId.Ctrl, channel, 0, TaskId.FanStep,
                "RpfSetOpMode");
        }

        /// <summary>
        /// BitConverter uses the machine byte order, little-endian on .NET Framework on x86 and
        /// x64, so 2150 (0x0866) is sent as 0x66, 0x08 and the name ends ".66.08".
        /// </summary>
        public void SetSetPoint(byte channel, short setPoint)
        {
            ScheduleForImmediateExecution(PropertyAccess.Set, FunctionId.Ctrl, channel, 0, TaskId.Irrelevant,
                "RpfSetSetPoint", BitConverter.GetBytes(setPoint));
        }

        public void ClearSetPoint(byte channel)
        {
            ScheduleForImmediateExecution(PropertyAccess.Reset, FunctionId.Ctrl, channel, 0, TaskId.Irrelevant,
                "RpfSetSetPoint");
        }

        /// <summary>
        /// The target component follows CurrentMode as last reported by an RTC monitor. Any value
        /// other than Cooling, including the initial default before any reply, addresses the
        /// heating component.
        /// </summary>
        public void SetPComponentValue(byte channel, short value)
        {
            TaskId id;
            string name;

            if (CurrentMode == HeatingOrCoolingMode.Cooling)
            {
                id = TaskId.FanLimit;
                name = "RpfSetPComponentCooling";
            }
            else
            {
                id = TaskId.FanSpeed;
                name = "RpfSetPComponentHeating";
            }

            var payload = BitConverter.GetBytes(value);


            ScheduleForImmediateExecution(PropertyAccess.Set, FunctionId.Ctrl, channel, 0, id, name, payload);
        }

        /// <summary>
        /// The cleared component is chosen by the mode at the time of the clear, so a mode change
        /// between set and clear releases the other component.
        /// </summary>
        public void ClearPComponentValue(byte channel)
        {
            TaskId id;
            string name;

            if (CurrentMode == HeatingOrCoolingMode.Cooling)
            {
                id = TaskId.FanLimit;
                name = "RpfSetPComponentCooling";
            }
            else
            {
                id = TaskId.FanSpeed;
                name = "RpfSetPComponentHeating";
            }

            ScheduleForImmediateExecution(PropertyAccess.Reset, FunctionId.Ctrl, channel, 0, id, name);
        }

        /// <summary>
        /// Same scheme as the P component, with FanStatus as the cooling task number and FanMode as
        /// the heating task number.
        /// </summary>
        public void SetIComponentValue(byte channel, short value)
        {
            TaskId id;
            string name;

            if (CurrentMode == HeatingOrCoolingMode.Cooling)
            {
                id = TaskId.FanStatus;
                name = "RpfSetIComponentCooling";
            }
            else
            {
                id = TaskId.FanMode;
                name = "RpfSetIComponentHeating";
            }

            var payload = BitConverter.GetBytes(value);
            ScheduleForImmediateExecution(PropertyAccess.Set, FunctionId.Ctrl, channel, 0, id, name, payload);
        }

        public void ClearIComponentValue(byte channel)
        {
            TaskId id;
            string name;

            if (CurrentMode == HeatingOrCoolingMode.Cooling)
            {
                id = TaskId.FanStatus;
                name = "RpfSetIComponentCooling";
            }
            else
            {
                id = TaskId.FanMode;
                name = "RpfSetIComponentHeating";
            }

            ScheduleForImmediateExecution(PropertyAccess.Reset, FunctionId.Ctrl, channel, 0, id, name);
        }

        /// <summary>
        /// Input overrides carry four payload bytes, three zeros followed by the value;
        /// SwitchOnInput and SwitchOffInput differ only in the default of that value.
        /// </summary>
        public void SwitchOnInput(byte channel, byte inputIndex, byte rawValue = 0x01)
        {
            ScheduleForImmediateExecution(PropertyAccess.Set, FunctionId.Input, channel, inputIndex,
                TaskId.Irrelevant, string.Empty, 0x00, 0x00, 0x00, rawValue);
        }

        public void SwitchOffInput(byte channel, byte inputIndex, byte rawValue = 0x0)
        {
            ScheduleForImmediateExecution(PropertyAccess.Set, FunctionId.Input, channel, inputIndex,
                TaskId.Irrelevant, string.Empty, 0x00, 0x00, 0x00, rawValue);
        }

        public void ResetInput(byte channel, byte inputIndex)
        {
            ScheduleForImmediateExecution(PropertyAccess.Reset, FunctionId.Input, channel, inputIndex,
                TaskId.Irrelevant, string.Empty);
        }

        #endregion

        #region Reading

        /// <summary>
        /// The repeating operations scheduled by the monitor methods have no other stop here; after
        /// this, each monitor has to be started again.
        /// </summary>
        public void StopMonitoring()
        {
            CommunicationController.Clear(false);
        }

        /// <summary>
        /// The poll repeats until monitoring is stopped. The first reply byte is dropped before
        /// FanStatus parses the rest.
        /// </summary>
        public void StartMonitoringFan(byte channel, byte outputIndex)
        {
            var getFanStatusOperation = CreateOperation(PropertyAccess.Read, FunctionId.Fan,
                channel, outputIndex, TaskId.FanStatus,
                result =>
                {
                    if (result == null) return;
                    FanStatusReceived?.Invoke(this, new FanStatus(channel, outputIndex, result.Skip(1).ToArray()));
                },
                "FanStatus");

            CommunicationController.Schedule(getFanStatusOperation, Priority.Normal, ExecutionMode.Infinitive);
        }

        /// <summary>
        /// Valve information is read with FanStep as the task number.
        /// </summary>
        public void StartMonitoringValve(byte channel, byte valveIndex)
        {

            var getValveStatusOperation = CreateOperation(PropertyAccess.Read, FunctionId.Valve,
                channel, valveIndex, TaskId.FanStep,
                data =>
                {
                    if (data == null) return;
                    ValveStatusReceived?.Invoke(this, new ValveStatus(channel, valveIndex, data.Skip(1).ToArray()));
                },
                "ValveInformation");

            CommunicationController.Schedule(getValveStatusOperation, Priority.Normal, ExecutionMode.Infinitive);
        }

        /// <summary>
        /// Both parameter sets are polled, for channel 0 and device 0, whatever the current mode
        /// is, so switching CurrentMode finds values already read. The null-conditional skips a
        /// configuration that lacks one of them.
        /// </summary>
        public void StartMonitoringSepointsConfiguration(byte channel)
        {
            var readHeatingSetpoint = CreateOperation(PropertyAccess.Read, FunctionId.Ctrl, 0x0, 0x0, TaskId.RpfGetHeatSetpointParams,
                data => DeviceConfiguration.HeatingSetPointsConfiguration?.Initialize(data), "RpfGetHeatSetpointParams");
            var readCoolingSetpoint = CreateOperation(PropertyAccess.Read, FunctionId.Ctrl, 0x0, 0x0, TaskId.RpfGetCoolSetpointParams,
                data => DeviceConfiguration.CoolingSetPointsConfiguration?.Initialize(data), "RpfGetCoolSetpointParams");

            CommunicationController.Schedule(readHeatingSetpoint, Priority.Normal, ExecutionMode.Infinitive);
            CommunicationController.Schedule(readCoolingSetpoint, Priority.Normal, ExecutionMode.Infinitive);
        }

        /// <summary>
        /// The whole reply is passed on, not trimmed like the fan reply. It must be exactly three
        /// bytes; other lengths are logged and dropped.
        /// </summary>
        public void StartMonitoringSwitchOutput(byte channel, byte outputIndex)
        {
            var getSwitchStatusOperation = CreateOperation(PropertyAccess.Read, FunctionId.Relay,
                channel, outputIndex, TaskId.Irrelevant,
                result =>
                {
                    if (result == null)
                    {
                        Logger.GetLogger().LogError("Null response when monitoring switch output.");
                    }
                    else
                    {
                        var rawData = result.ToArray();

                        if (rawData.Length != 3)
                        {
                            Logger.GetLogger().LogError(
                                "Response for switch output (" + string.Join(",", rawData.Select(b => b.ToString("X2"))) + ") is incorrect.");
                            return;
                        }
                        SwitchStatusReceived?.Invoke(this, new SwitchStatus(channel, outputIndex, rawData));
                    }

                }, string.Empty);

            CommunicationController.Schedule(getSwitchStatusOperation, Priority.Normal, ExecutionMode.Infinitive);
        }

        /// <summary>
        /// The event is raised before CurrentMode is updated, so handlers still see the previous
        /// mode and setpoint configuration.
        /// </summary>
        public void StartMonitoringRtcSetPointAndMode(byte channel)
        {
            var getRtcSetpointAndModeOperation = CreateOperation(PropertyAccess.Read, FunctionId.Ctrl,
                channel, 0, TaskId.RpfGetTempMode,
                data =>
                {
                    if (data == null) return;
                    var info = new RtcSetpointAndModeInfo(channel, 0, data.ToArray());
                    OnRtcSetPointAndModeReceived(channel, info);
                    CurrentMode = info.HeatingCoolingMode;
                }, "RpfGetTempMode");

            CommunicationController.Schedule(getRtcSetpointAndModeOperation, Priority.Normal, ExecutionMode.Infinitive);
        }

        /// <summary>
        /// The reply is decoded into the configuration's own ControllerComponents, and that same
        /// instance is the event argument, so every poll overwrites the object that handlers
        /// received earlier.
        /// </summary>
        public void StartMonitoringControlValues(byte channel)
        {
            var getControllerComponentsOperation = CreateOperation(PropertyAccess.Read, FunctionId.Ctrl,
                0, 0, TaskId.RpfGetPiComponents,
                data =>
                {
                    if (data == null) return;

                    DeviceConfiguration.ControllerComponents?.Initialize(data.ToArray());
                    ControllerComponentsValuesReceived?.Invoke(this, DeviceConfiguration.ControllerComponents);
                },
                "RpfGetPiComponents");

            CommunicationController.Schedule(getControllerComponentsOperation, Priority.Normal, ExecutionMode.Infinitive);
        }

        /// <summary>
        /// The configuration must already have been read: ElementAt throws when the channel or
        /// input index lies beyond the decoded channels or inputs.
        /// </summary>
        public void StartMonitoringInput(byte channel, byte inputIndex)
        {
            IOperation operation = null;

            if (DeviceConfiguration.ChannelsConfigurations.ElementAt(channel).InputConfigurations.ElementAt(inputIndex).InputType ==
                InputType.TemperatureFromExternalSource)
            {
                // An input with an external temperature source is polled as a controller RTC read
                // with the input index as device index, and, like the RTC monitor, it raises the
                // RTC event and updates CurrentMode.
                operation = CreateOperation(PropertyAccess.Read, FunctionId.Ctrl,
                    channel, inputIndex, TaskId.RpfGetTempMode, data =>
                    {
                        if (data == null) return;
                        var info = new RtcSetpointAndModeInfo(channel, inputIndex, data.ToArray());
                        OnRtcSetPointAndModeReceived(channel, info);
                        CurrentMode = info.HeatingCoolingMode;
                    },
                    "RpfGetTempMode");
            }
            else
            {
                // Any other input type is read as a plain input, and the first reply byte is
                // dropped before InputStatus parses the rest.
                operation = CreateOperation(PropertyAccess.Read, FunctionId.Input,
                    channel, inputIndex, TaskId.Irrelevant,
                    result =>
                    {
                        if (result == null) return;
                        InputStatusReceived?.Invoke(this, new InputStatus(channel, inputIndex, result.Skip(1).ToArray()));
                    },
                    string.Empty);
            }

            CommunicationController.Schedule(operation, Priority.Normal, ExecutionMode.Infinitive);
        }

        /// <summary>
        /// The complete reply goes to CyclicalMonitoringState without trimming.
        /// </summary>
        public void StartMonitoringCyclialMonitoringStatus(byte channel)
        {
            var getCyclicalMonitoringStateOperation = CreateOperation(PropertyAccess.Read, FunctionId.Cym,
                channel, 0, TaskId.Irrelevant,
                data =>
                {
                    if (data == null) return;
                    CyclicalMonitoringStateReceived?.Invoke(this, new CyclicalMonitoringState(channel, data.ToArray()));
                },
                "Cym");

            CommunicationController.Schedule(getCyclicalMonitoringStateOperation, Priority.Normal, ExecutionMode.Infinitive);
        }

        /// <summary>
        /// Parsing happens in the virtual handler below, so subclasses can read these replies
        /// differently.
        /// </summary>
        public void StartMonitoringControllerOverwrittenValues(byte channel)
        {
            var getControllerOverwrittenValuesOperation = CreateOperation(PropertyAccess.Read, FunctionId.Ctrl,
                channel, 0, TaskId.RpfGetValuesOverwritten,
                data => OnControllerOverwrittenValuesReceived(channel, data), "RpfGetValuesOverwritten");

            CommunicationController.Schedule(getControllerOverwrittenValuesOperation, Priority.Normal, ExecutionMode.Infinitive);
        }

        public void StartMonitoringActuatingValues(byte channel, byte deviceIndex)
        {
            // A null reply is passed on as null data rather than being dropped.
            var getActuatingValuesOperation = CreateOperation(PropertyAccess.Read, FunctionId.Ctrl,
                channel, deviceIndex, TaskId.RpfGetActuatingValues,
                data => ActuatingValuesReceived?.Invoke(this, new ActuatingValues(channel, deviceIndex, data?.ToArray())),
                "RpfGetActuatingValues");

            CommunicationController.Schedule(getActuatingValuesOperation, Priority.Normal, ExecutionMode.Infinitive);
        }

        /// <summary>
        /// Polls the application's state property, one byte-typed element, on the same repeating
        /// schedule as the monitors.
        /// </summary>
        public void StartEtsStateMonitoring()
        {
            var operation =
                Builder.ReadProperty((byte)ApplicationProperty.State, (byte)ApplicationCbo.Application, 0x1, (PropertyDataType)BaseUnitPropertyDataType.Byte,
                    data =>
                    {
                        if (data == null || data.Length < 1) return;
                    }, 1)
                    .BuildOperation("Read.ApplicationState");

            CommunicationController.Schedule(operation, Priority.Normal, ExecutionMode.Infinitive);
        }

        #endregion

        /// <summary>
        /// Virtual so that subclasses can act on RTC replies before or instead of raising the
        /// event.
        /// </summary>
        protected internal virtual void OnRtcSetPointAndModeReceived(byte channel, RtcSetpointAndModeInfo rtcSetpointAndModeInfo)
        {
            RtcSetpointAndModeInfoReceived?.Invoke(this, rtcSetpointAndModeInfo);
        }

        /// <summary>
        /// Replies shorter than two bytes are dropped; from {0x00, 0x05} the event carries 0x05 for
        /// the channel.
        /// </summary>
        protected internal virtual void OnControllerOverwrittenValuesReceived(byte channel, byte[] data)
        {
            if (data == null || data.Length < 2)
                return;

            ControllerOverwrittenValuesReceived?.Invoke(
                this,
                new ControllerOverwrittenValues(channel, data.ElementAt(1)));
        }

        /// <summary>
        /// Pump replies are passed on raw, including null, and the event arguments do the parsing.
        /// </summary>
        protected internal void OnPumpValueReceived(byte channel, byte pumpIndex, byte[] data)
        {
            PumpValueReceived?.Invoke(this, new PumpValueReceivedEventArgs(channel, pumpIndex, data));
        }

        protected internal void OnPumpStatusReceived(byte channel, byte pumpIndex, byte[] data)
        {
            PumpStatusReceived?.Invoke(this, new PumpStatusReceivedEventArgs(channel, pumpIndex, data));
        }

        #endregion

        #region INotifyPropertyChanged

        /// <summary>
        /// CallerMemberName fills in the name when a property setter calls this without arguments.
        /// </summary>
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        /// <summary>
        /// Pump value and pump status use the same address and differ only in the task number:
        /// Irrelevant for the value and FanStep for the status.
        /// </summary>
        public void SchedulePumpValueRefresh(byte channel, byte pumpIndex)
        {
            var op = CreateOperation(PropertyAccess.Read, FunctionId.Pump,
                channel, pumpIndex, TaskId.Irrelevant,
                data => OnPumpValueReceived(channel, pumpIndex, data), "PumpValue");

            CommunicationController.Schedule(op, Priority.Normal, ExecutionMode.Infinitive);
        }

        public void SchedulePumpStatusRefresh(byte channel, byte pumpIndex)
        {
            var op = CreateOperation(PropertyAccess.Read, FunctionId.Pump,
                channel, pumpIndex, TaskId.FanStep,
                data => OnPumpStatusReceived(channel, pumpIndex, data), "PumpStatus");

            CommunicationController.Schedule(op, Priority.Normal, ExecutionMode.Infinitive);
        }

        /// <summary>
        /// Same effect as ScheduleForImmediateExecution, with an empty reply handler; switching
        /// pump 1 of channel 0 on is named "Set.Pump.Ch0.Dev1.PumpValue.01".
        /// </summary>
        public void SwitchPump(byte channel, byte pumpIndex, bool onOff)
        {
            var pumpValue = (byte)(onOff ? 0x1 : 0x0);

            var op = CreateOperation(PropertyAccess.Set, FunctionId.Pump,
                channel, pumpIndex, TaskId.Irrelevant,
                data =>
                {
                },
                "PumpValue", pumpValue);

            CommunicationController.ScheduleOperationForImmediateExecution(op);
        }



        /// <summary>
        /// Reset access with no payload for the same pump value, queued for immediate execution
        /// with its reply ignored.
        /// </summary>
        public void ResetPump(byte channel, byte pumpIndex)
        {
            var op = CreateOperation(PropertyAccess.Reset, FunctionId.Pump,
                channel, pumpIndex, TaskId.Irrelevant,
                data =>
                {
                },
                "PumpValue");

            CommunicationController.ScheduleOperationForImmediateExecution(op);
        }
    }
}
