/*
 * Contract for talking to one HVAC controller. It builds the operations that read the controller's
 * configuration and sends single commands that force or reset outputs, fans, valves, inputs,
 * pumps, operating mode, setpoint and controller components. Every command addresses its target by
 * a channel byte and, where needed, an index byte. Monitoring is started per item with the
 * StartMonitoring methods and ended with StopMonitoring. Because these methods return nothing,
 * live values reach callers only through the Received events. CurrentlySelectedChannelForRefresh,
 * CurrentMode and CurrentSetpointConfiguration expose the device's current state.
 */
using System;
using System.Collections.Generic;
using Extension.Hvac.Model;
using Extension.Hvac.Model.Enums;
using lanleLor.Base.Interfaces.Communication;

namespace Extension.Hvac.Interfaces
{
    /// <summary>
    /// Hvac device interface, exposes all available methods to
    /// communicate with the selected hvac instance
    /// </summary>
    public interface IHvacDevice
    {
        event EventHandler<RtcSetpointAndModeInfo> RtcSetpointAndModeInfoReceived;

        event EventHandler<ControllerComponents> ControllerComponentsValuesReceived;

        event EventHandler<CyclicalMonitoringState> CyclicalMonitoringStateReceived;

        event EventHandler<FanStatus> FanStatusReceived;

        event EventHandler<SwitchStatus> SwitchStatusReceived;

        event EventHandler<ValveStatus> ValveStatusReceived;

        event EventHandler<InputStatus> InputStatusReceived;

        event EventHandler<ControllerOverwrittenValues> ControllerOverwrittenValuesReceived;

        event EventHandler<ActuatingValues> ActuatingValuesReceived;

        /// <summary>
        /// The pump events use dedicated EventArgs types; every other event passes its status
        /// object directly.
        /// </summary>
        event EventHandler<PumpValueReceivedEventArgs> PumpValueReceived;

        event EventHandler<PumpStatusReceivedEventArgs> PumpStatusReceived;

        /// <summary>
        /// Gets a value indicating whether this hvac instance has fans
        /// </summary>
        bool HasFans { get; }

        /// <summary>
        /// Gets or sets the current channel for refresh
        /// </summary>
        byte CurrentlySelectedChannelForRefresh { get; set; }

        /// <summary>
        /// Gets the current heating cooling mode
        /// </summary>
        HeatingOrCoolingMode CurrentMode { get; }

        /// <summary>
        /// Gets the current setpoint configuration
        /// </summary>
        SetpointConfiguration CurrentSetpointConfiguration { get; }

        /// <summary>
        /// Gets the device configuration
        /// </summary>
        IHvacDeviceConfiguration DeviceConfiguration { get; }

        /// <summary>
        /// Creates the operations to read the configuration of the hvac
        /// </summary>
        /// <returns>The operations</returns>
        IEnumerable<IOperation> CreateReadConfigurationOperations();

        /// <summary>
        /// Creates the hvac tool operation from the given parameters
        /// </summary>
        /// <param name="pac">mireren property access</param>
        /// <param name="fid">mireren function id</param>
        /// <param name="channel">current channel number</param>
        /// <param name="deviceInstance">controller device number</param>
        /// <param name="functionTaskId">mireren task id value</param>
        /// <param name="resultHandler">optional result handler for the operation</param>
        /// <param name="nameOfTask">optional name of the task</param>
        /// <param name="payload">payload from the task</param>
        /// <returns>The operation</returns>
        IOperation CreateOperation(
            PropertyAccess pac,
            FunctionId fid,
            byte channel,
            byte deviceInstance,
            TaskId functionTaskId,
            Action<byte[]> resultHandler,
            string nameOfTask,
            params byte[] payload);

        /// <summary>
        /// Paired with ResetOutput, which takes the same channel and output index but no state.
        /// </summary>
        void SwitchOutput(byte channel, byte outputIndex, bool state);

        void ResetOutput(byte channel, byte outputIndex);

        /// <summary>
        /// Stage and speed are separate single-byte commands, each with its own reset that takes
        /// only the channel and fan index.
        /// </summary>
        void SetFanStage(byte channel, byte fanIndex, byte stage);

        void ResetFanStage(byte channel, byte fanIndex);

        void SetFanSpeed(byte channel, byte fanIndex, byte speed);

        void ResetFanSpeed(byte channel, byte fanIndex);

        /// <summary>
        /// actuatingValue is a single byte, so 0 to 255; the signature itself puts no tighter limit
        /// on it.
        /// </summary>
        void SetValveActuatingValue(byte channel, byte valveIndex, byte actuatingValue);

        void ResetValve(byte channel, byte valveIndex);

        void ResetValveFault(byte channel, byte valveIndex);

        void TriggerValvePurge(byte channel, byte valveIndex);

        void SetOperatingMode(byte channel, OperatingMode operatingMode);

        void ResetOperatingMode(byte channel);

        /// <summary>
        /// setPoint is a signed 16-bit value, so negative values can be passed; ClearSetPoint takes
        /// only the channel.
        /// </summary>
        void SetSetPoint(byte channel, short setPoint);

        void ClearSetPoint(byte channel);

        /// <summary>
        /// Takes a signed 16-bit value like SetSetPoint; the matching Clear method takes only the
        /// channel.
        /// </summary>
        void SetPComponentValue(byte channel, short value);

        void ClearPComponentValue(byte channel);

        void SetIComponentValue(byte channel, short value);

        void ClearIComponentValue(byte channel);

        /// <summary>
        /// rawValue defaults to 0x01 here and to 0x0 in SwitchOffInput, so a plain on or off needs
        /// only the channel and index. Any other byte may be passed instead.
        /// </summary>
        void SwitchOnInput(byte channel, byte inputIndex, byte rawValue = 0x01);

        void SwitchOffInput(byte channel, byte inputIndex, byte rawValue = 0x0);

        void ResetInput(byte channel, byte inputIndex);

        /// <summary>
        /// Returns nothing, so a refreshed pump value or status can reach callers only through an
        /// event such as PumpValueReceived or PumpStatusReceived.
        /// </summary>
        void SchedulePumpValueRefresh(byte channel, byte pumpIndex);

        void SchedulePumpStatusRefresh(byte channel, byte pumpIndex);

        void SwitchPump(byte channel, byte pumpIndex, bool onOff);

        void ResetPump(byte channel, byte pumpIndex);

        /// <summary>
        /// Takes no channel or index, unlike every StartMonitoring method.
        /// </summary>
        void StopMonitoring();

        void StartMonitoringFan(byte channel, byte outputIndex);

        void StartMonitoringValve(byte channel, byte valveIndex);

        void StartMonitoringSepointsConfiguration(byte channel);

        void StartMonitoringSwitchOutput(byte channel, byte outputIndex);

        void StartMonitoringInput(byte channel, byte inputIndex);

        void StartMonitoringRtcSetPointAndMode(byte channel);

        void StartMonitoringControlValues(byte channel);

        void StartMonitoringCyclialMonitoringStatus(byte channel);

        void StartMonitoringControllerOverwrittenValues(byte channel);

        /// <summary>
        /// The only start method that takes a deviceIndex rather than an output, valve or input
        /// index.
        /// </summary>
        void StartMonitoringActuatingValues(byte channel, byte deviceIndex);

        /// <summary>
        /// The only start method without a channel argument.
        /// </summary>
        void StartEtsStateMonitoring();
    }
}
