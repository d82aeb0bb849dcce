/*
 * Base class for multi-output light devices. It turns per-output commands and status requests into
 * property read and write operations on the communication controller, and turns the replies back
 * into events. Reads are built with OperationBuilder and queued at low priority, while writes go
 * to the controller for immediate execution. Each reply reaches an On…Received method, which
 * ignores null data and raises the matching event with the bytes. The initial read fills each
 * Output's ControlFunction, and later function-status refreshes use it to choose which property
 * and object to read. Device elements are numbered from one, so output index 0 is addressed as
 * element 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Extension.DALI.Localization;
using Extension.DALI.Model;
using Extension.LightDevices.Events;
using Extension.LightDevices.Interfaces;
using Extension.LightDevices.Model;
using lanleLor.Base;
using lanleLor.Base.Device;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.PropertiesGenerator;
using lanleLor.Talmevio.Events;
using lanleLor.Utils;
using Knx.Falcon;
using Knx.Bus.Common;

namespace Extension.LightDevices.Devices
{
	public abstract class XLrsxDevice : Device, ITalmevioDevice
    {
	    public event EventHandler<byte[]> CurrentFunctionReceivedForAllChannels;
		public event EventHandler<byte[]> SwitchStatusesReceivedForAllChannels;
		public event EventHandler<byte[]> BrightnessValuesReceivedForAllChannels;
		public event EventHandler<byte[]> SensorsValuesReceivedForAllChannels;
		public event EventHandler<byte[]> StaircaseFunctionStatusReceivedForAllChannels;
		public event EventHandler<byte[]> SlaveFunctionStatusReceivedForAllChannels;
		public event EventHandler<byte[]> LightControlStatusReceivedForAllChannels;
		public event EventHandler<SetPointReadEventArgs> SetPointReceived;
		public event EventHandler<CurrentSetPointReadEventArgs> CurrentSetPointReceived;
		public event EventHandler<CurrentCalculatedSetPointReadEventArgs> CurrentCalculatedSetPointReceived;
		public event EventHandler<FunctionStatusReadEventArgs> FunctionStatusReceived;
		public event EventHandler<LightCalibrationStatusReadEventArgs> LightCalibrationStatusReceived;
		public event EventHandler<DayLightCompensationFactorReadEventArgs> DayLightCompensationFactorReceived;

		protected XLrsxDevice(
			ICommunicationController communicationController,
			byte numberOfChannels,
			byte numberOfLightSensors) : base(communicationController)
		{
			NumberOfOutputs = numberOfChannels;
			NumberOfLightSensors = numberOfLightSensors;
			// Outputs are numbered 0 to numberOfChannels-1 and start as JustDimmer, the enum's
			// zero value, until the initial read sets them; e.g. 4 channels give outputs 0, 1, 2
			// and 3.
			_outputs = Enumerable.Range(0, numberOfChannels).Select(it => new Output((byte)it)).ToList();
			Capabilities = new LightDeviceCapabilities();
		}

		/// <summary>
		/// Stores each byte as the control function of the output at the same position, then raises
		/// the event. The data must hold no more bytes than there are outputs, because each byte
		/// indexes _outputs; e.g. {0x00, 0x03} makes output 0 JustDimmer and output 1
		/// StairFunction.
		/// </summary>
		protected void OnCurrentFunctionsReceivedForAllChannels(IEnumerable<byte> data)
	    {
		    if (data == null) return;
			// Materialised once, so the loop and the event both work from a single enumeration of
			// the source.
			data = data.ToArray();
			int channel = 0;
		    foreach (var result in data) {
			    _outputs[channel].ControlFunction = (ControlFunction) result;
			    channel++;
		    }
		    CurrentFunctionReceivedForAllChannels?.Invoke(this, data.ToArray());
	    }

		/// <summary>
		/// The all-channel handlers below follow one pattern: null data raises nothing, and
		/// otherwise subscribers get the raw reply bytes as a new array.
		/// </summary>
		protected void OnStaircaseControlReceivedForAllChannels(IEnumerable<byte> data)
	    {
		    if (data == null) return;
		    StaircaseFunctionStatusReceivedForAllChannels?.Invoke(this, data.ToArray());
	    }

		protected void OnSlaveControlReceivedForAllChannels(IEnumerable<byte> data)
	    {
		    if (data == null) return;
		    SlaveFunctionStatusReceivedForAllChannels?.Invoke(this, data.ToArray());
	    }

		protected void OnLightControlReceivedForAllChannels(IEnumerable<byte> data)
	    {
		    if (data == null) return;
		    LightControlStatusReceivedForAllChannels?.Invoke(this, data.ToArray());
	    }

		protected void OnSwitchStatusesReceivedForAllChannes(IEnumerable<byte> data)
	    {
		    if (data == null) return;

		    SwitchStatusesReceivedForAllChannels?.Invoke(this, data.ToArray());
	    }

		protected void OnBrightnessValuesReceived(IEnumerable<byte> data)
	    {
		    if (data == null) return;

		    BrightnessValuesReceivedForAllChannels?.Invoke(this, data.ToArray());
	    }

		protected void OnSensorsValuesReceived(IEnumerable<byte> data)
	    {
		    if (data == null) return;

		    SensorsValuesReceivedForAllChannels?.Invoke(this, data.ToArray());
	    }

		/// <summary>
		/// Reduces the reply to a flag that is true when its first byte is nonzero; e.g. {0x01}
		/// gives true and {0x00} gives false. The reply needs at least one byte, because
		/// ElementAt(0) throws on an empty sequence.
		/// </summary>
		protected void OnFunctionStatusReceived(byte channel, ControlFunction controlFunction, IEnumerable<byte> data)
	    {
		    if (data == null) return;

		    FunctionStatusReceived?.Invoke(this, new FunctionStatusReadEventArgs(channel, controlFunction, data.ElementAt(0) != 0));
	    }

		/// <summary>
		/// The per-channel handlers pass the channel index they were bound to when scheduled,
		/// together with the raw reply bytes; null data raises nothing.
		/// </summary>
		protected void OnLightCalibrationReceived(byte channel, IEnumerable<byte> data)
	    {
		    if (data == null) return;
		    LightCalibrationStatusReceived?.Invoke(this, new LightCalibrationStatusReadEventArgs(channel, data.ToArray()));
	    }

		protected void OnSetPointReceived(byte channel, IEnumerable<byte> data)
	    {
		    if (data == null) return;
		    SetPointReceived?.Invoke(this, new SetPointReadEventArgs(channel, data.ToArray()));
	    }

		protected void OnCurrentCalculatedSetPointReceived(byte channel, IEnumerable<byte> data)
	    {
		    if (data == null) return;
		    CurrentCalculatedSetPointReceived?.Invoke(this, new CurrentCalculatedSetPointReadEventArgs(channel, data.ToArray()));
	    }

		protected void OnCurrentSetPointReceived(byte channel, IEnumerable<byte> data)
	    {
		    if (data == null) return;
		    CurrentSetPointReceived?.Invoke(this, new CurrentSetPointReadEventArgs(channel, data.ToArray()));
	    }

		protected void OnDayLightCompensationFactorReceived(byte channel, IEnumerable<byte> data)
	    {
		    if (data == null) return;
		    DayLightCompensationFactorReceived?.Invoke(this, new DayLightCompensationFactorReadEventArgs(channel, data.ToArray()));
	    }

		public LightDeviceCapabilities Capabilities { get; }

		public byte NumberOfOutputs { get; }

		public byte NumberOfLightSensors { get; }

		public IEnumerable<Output> Outputs => _outputs;

		/// <summary>
		/// A single builder per device, used for every read and write operation this class creates.
		/// </summary>
		protected readonly IBuilder OperationBuilder = new OperationBasedBuilder();

		/// <summary>
		/// At start, only the current function of all outputs is read. Its handler fills
		/// Output.ControlFunction, which ScheduleFunctionStatusRefresh needs before it can choose
		/// what to read.
		/// </summary>
		public override IEnumerable<IOperation> CreateOperationsToReadInitially()
        {
            yield return CreateOperationForAllChannels(
                TalmevioPropertyForFunction.CurrentFunction,
                TalmevioObjectForFunction.CurrentFunction,
                this.OnCurrentFunctionsReceivedForAllChannels,
				NumberOfOutputs);
		}

		public void ClearAllScheduledOperations()
		{
			CommunicationController.Clear(false);
		}

		/// <summary>
		/// Clears the controller's queue, then queues low-priority reads of switch state and
		/// brightness for all outputs and of all light sensors, followed by one function-status
		/// read per output.
		/// </summary>
		public virtual void ScheduleAllOutputsStatusRefresh()
		{
			ClearAllScheduledOperations();
			CommunicationController.Schedule(
				CreateOperationForAllChannels(
					TalmevioPropertyForFunction.OutputSwitch,
					TalmevioObjectForFunction.CurrentFunction,
					OnSwitchStatusesReceivedForAllChannes,
					NumberOfOutputs),
				Priority.Low, ExecutionMode.RandomFromPriorityList);

			CommunicationController.Schedule(
				CreateOperationForAllChannels(
					TalmevioPropertyForFunction.Brigntess,
					TalmevioObjectForFunction.CurrentFunction,
					OnBrightnessValuesReceived,
					NumberOfOutputs),
				Priority.Low, ExecutionMode.RandomFromPriorityList);

			// The sensor read covers NumberOfLightSensors elements, not the number of outputs.
			CommunicationController.Schedule(
				CreateOperationForAllChannels(
					TalmevioPropertyForFunction.Sensor,
					TalmevioObjectForFunction.CurrentFunction,
					OnSensorsValuesReceived,
					NumberOfLightSensors),
				Priority.Low, ExecutionMode.RandomFromPriorityList);

			// Outputs still in JustDimmer are skipped inside ScheduleFunctionStatusRefresh, so
			// this may queue fewer reads than there are outputs.
			for (byte index = 0; index < NumberOfOutputs; index++)
				ScheduleFunctionStatusRefresh(index);
		}

		/// <summary>
		/// Adds detail reads for one output on top of the full refresh: set point, current set
		/// point, calculated set point, daylight compensation factor and calibration status, all on
		/// the LightControl object.
		/// </summary>
		public void ScheduleOutputStatusRefresh(byte outputIndex)
		{
			ClearAllScheduledOperations();
			// This call clears the queue itself, so the per-output reads must be queued after it;
			// otherwise they would be removed.
			ScheduleAllOutputsStatusRefresh();
			// Set point and current set point are read as Generic02, matching WriteSetPoint, which
			// writes the two bytes {setPoint, 0} with that type. The other three reads use
			// UnsignedChar.
			CreateAndScheduleReadOperationForSpecificChannel(
				TalmevioPropertyForFunction.SetPoint,
				TalmevioObjectForFunction.LightControl,
				outputIndex,
				PropertyDataType.Generic02,
				data => this.OnSetPointReceived(outputIndex, data));

			CreateAndScheduleReadOperationForSpecificChannel(
				TalmevioPropertyForFunction.CurrentSetPoint,
				TalmevioObjectForFunction.LightControl,
				outputIndex,
				PropertyDataType.Generic02,
				data => this.OnCurrentSetPointReceived(outputIndex, data));

			CreateAndScheduleReadOperationForSpecificChannel(
				TalmevioPropertyForFunction.CurrentCalculatedSetPoint,
				TalmevioObjectForFunction.LightControl,
				outputIndex,
				data => this.OnCurrentCalculatedSetPointReceived(outputIndex, data));

			CreateAndScheduleReadOperationForSpecificChannel(
				TalmevioPropertyForFunction.DayLightCompensationFactor,
				TalmevioObjectForFunction.LightControl,
				outputIndex,
				data => this.OnDayLightCompensationFactorReceived(outputIndex, data));

			CreateAndScheduleReadOperationForSpecificChannel(
				TalmevioPropertyForFunction.LightCalibration,
				TalmevioObjectForFunction.LightControl,
				outputIndex,
				data => this.OnLightCalibrationReceived(outputIndex, data));
		}

		/// <summary>
		/// Switching writes On {0x01} or Off {0x00} to the OutputSwitch property. Writes skip the
		/// low-priority queue used by reads.
		/// </summary>
		public void SwitchOnOutput(byte channel)
		{
			CreateAndScheduleForImmediateExecution(TalmevioPropertyForFunction.OutputSwitch, TalmevioObjectForFunction.CurrentFunction, channel, On);
		}

		public void SwitchOffOutput(byte channel)
		{
			CreateAndScheduleForImmediateExecution(TalmevioPropertyForFunction.OutputSwitch, TalmevioObjectForFunction.CurrentFunction, channel, Off);
		}

		/// <summary>
		/// Property and object are derived from the function. JustDimmer or any unmapped value
		/// throws InvalidOperationException from GetProperty before anything is scheduled.
		/// </summary>
		public void ActivateFunction(ControlFunction controlFunction, byte channel)
		{
			CreateAndScheduleForImmediateExecution(GetProperty(controlFunction), GetObject(controlFunction), channel, On);
		}

		public void DeactivateFunction(ControlFunction controlFunction, byte channel)
		{
			CreateAndScheduleForImmediateExecution(GetProperty(controlFunction), GetObject(controlFunction), channel, Off);
		}

		public void ActivateStaircaseFunction(byte channel)
		{
			ActivateFunction(ControlFunction.StairFunction, channel);
		}

		public void DeactivateStaircaseFunction(byte channel)
		{
			DeactivateFunction(ControlFunction.StairFunction, channel);
		}

		public void StartCalibration(byte channel)
		{
			CreateAndScheduleForImmediateExecution(TalmevioPropertyForFunction.LightCalibration, TalmevioObjectForFunction.LightControl, channel, On);
		}

		/// <summary>
		/// Writes Off to the same LightCalibration property that StartCalibration sets On.
		/// </summary>
		public void StopCalibration(byte channel)
		{
			CreateAndScheduleForImmediateExecution(TalmevioPropertyForFunction.LightCalibration, TalmevioObjectForFunction.LightControl, channel, Off);
		}

		public void StartDaylightCalibration(byte channel)
		{
			CreateAndScheduleForImmediateExecution(TalmevioPropertyForFunction.DayLightCalibration, TalmevioObjectForFunction.LightControl, channel, On);
		}

		public void StartArtificialLightCalibration(byte channel)
		{
			CreateAndScheduleForImmediateExecution(TalmevioPropertyForFunction.ArtificialLightCalibration, TalmevioObjectForFunction.LightControl, channel, On);
		}

		public void SetBrightnes(byte channel, byte brightness)
		{
			CreateAndScheduleForImmediateExecution(TalmevioPropertyForFunction.Brigntess, TalmevioObjectForFunction.CurrentFunction, channel, new []{brightness});
		}

		public void StartRelativeDimming(byte channel, byte command)
		{
			CreateAndScheduleForImmediateExecution(TalmevioPropertyForFunction.RelativeDimming, TalmevioObjectForFunction.CurrentFunction, channel, new []{command});
		}

		/// <summary>
		/// The set point goes into the first of two bytes, followed by a zero, and is sent as
		/// Generic02; e.g. 120 is written as {120, 0}.
		/// </summary>
		public void WriteSetPoint(byte channel, byte setPoint)
		{
			CreateAndScheduleForImmediateExecution(TalmevioPropertyForFunction.SetPoint, TalmevioObjectForFunction.LightControl, channel, new [] {setPoint, (byte)0}, PropertyDataType.Generic02);
		}

		public void WriteDayLightCompensationFactor(byte channel, byte value)
		{
			CreateAndScheduleForImmediateExecution(TalmevioPropertyForFunction.DayLightCompensationFactor, TalmevioObjectForFunction.LightControl, channel, new [] {value});
		}

		/// <summary>
		/// Builds a write of value to element outputIndex+1 and hands it to the controller for
		/// immediate execution. The operation name records the channel and value; e.g. switching on
		/// output 2 gives a name ending in .Ch2.Val1.
		/// </summary>
		void CreateAndScheduleForImmediateExecution(TalmevioPropertyForFunction prop, TalmevioObjectForFunction obj, byte outputIndex, byte[] value, PropertyDataType pdt = PropertyDataType.UnsignedChar)
		{
			var operation = OperationBuilder.WriteProperty(prop.GetProperty(), (byte)obj, value, pdt, (byte)(outputIndex + 1))
				.BuildOperation(prop.CreateWriteOperationNameForSpecificChannel(outputIndex, value));
			CommunicationController.ScheduleOperationForImmediateExecution(operation);
		}

		/// <summary>
		/// Queues a read of the status of the output's current function. Outputs in JustDimmer have
		/// no such property and are skipped.
		/// </summary>
		protected void ScheduleFunctionStatusRefresh(byte outputIndex)
		{
			// Throws if outputIndex is not below the number of outputs; this happens outside the
			// try block, so it is not logged.
			var output = Outputs.ElementAt(outputIndex);
			if (output.ControlFunction == ControlFunction.JustDimmer)
				return;

			// An unmapped function value, such as a reply byte of 5 cast to ControlFunction,
			// throws in GetProperty. It is logged here so a full refresh still reaches the
			// remaining outputs.
			try
			{
				// The handler reads output.ControlFunction when the reply arrives. It therefore
				// reports the function held at that time, which may differ from the one whose
				// property was read.
				CreateAndScheduleReadOperationForSpecificChannel(
					GetProperty(output.ControlFunction),
					GetObject(output.ControlFunction),
					outputIndex,
					data => OnFunctionStatusReceived(outputIndex, output.ControlFunction, data));
			}
			catch (Exception ex)
			{
				lanleLor.Base.Logger.Logger.GetLogger().LogError(ex, string.Format("Failed to schedule function status refresh on Output {0}. Reason: {1}", outputIndex, ex.Message));
			}
		}

		/// <summary>
		/// Builds one operation that reads numberOfChannels UnsignedChar elements starting at
		/// element 1 and passes the bytes to handler. The operation is named Read.{property}.ChAll.
		/// </summary>
		protected IOperation CreateOperationForAllChannels(
			TalmevioPropertyForFunction talmevioPropertyForFunction,
			TalmevioObjectForFunction talmevioObjectForFunction,
			Action<IEnumerable<byte>> handler,
			byte numberOfChannels)
		{
			return OperationBuilder.ReadProperty(
					talmevioPropertyForFunction.GetProperty(),
					(byte) talmevioObjectForFunction,
					numberOfChannels,
					PropertyDataType.UnsignedChar,
					handler,
					1)
				.BuildOperation(talmevioPropertyForFunction.CreateReadOperationNameForAllChannels(numberOfChannels));
		}

		/// <summary>
		/// Reads a single element at channelIndex+1 and queues it at low priority; e.g. output 0
		/// reads element 1 under the name Read.{property}.Ch0.
		/// </summary>
		void CreateAndScheduleReadOperationForSpecificChannel(
			TalmevioPropertyForFunction talmevioPropertyForFunction,
			TalmevioObjectForFunction talmevioObjectForFunction,
			byte channelIndex,
			PropertyDataType propertyDataType,
			Action<IEnumerable<byte>> handler)
		{
			var operation = OperationBuilder.ReadProperty(
					talmevioPropertyForFunction.GetProperty(),
					(byte) talmevioObjectForFunction,
					1,
					propertyDataType,
					handler,
					(byte)(channelIndex+1))
				.BuildOperation(talmevioPropertyForFunction.CreateReadOperationNameForSpecificChannel(channelIndex));
			CommunicationController.Schedule(operation, Priority.Low, ExecutionMode.RandomFromPriorityList);
		}

		/// <summary>
		/// Overload for single-byte values; it reads them as UnsignedChar.
		/// </summary>
		void CreateAndScheduleReadOperationForSpecificChannel(
			TalmevioPropertyForFunction talmevioPropertyForFunction,
			TalmevioObjectForFunction talmevioObjectForFunction,
			byte channelIndex,
			Action<IEnumerable<byte>> handler)
		{
			CreateAndScheduleReadOperationForSpecificChannel(
				talmevioPropertyForFunction,
				talmevioObjectForFunction,
				channelIndex,
				PropertyDataType.UnsignedChar,
				handler);
		}

		/// <summary>
		/// Maps the three switchable functions to their property. JustDimmer and any other value
		/// throw, so callers must filter them out first.
		/// </summary>
		TalmevioPropertyForFunction GetProperty(ControlFunction controlFunction)
		{
			switch (controlFunction)
			{
				case ControlFunction.CntrlFunction:
					return TalmevioPropertyForFunction.LightControl;
				case ControlFunction.SlaveFunction:
					return TalmevioPropertyForFunction.SlaveControl;
				case ControlFunction.StairFunction:
					return TalmevioPropertyForFunction.StairControl;
				default:
					throw new InvalidOperationException(string.Format("Cannot provide property for {0} function.", controlFunction));
			}
		}

		/// <summary>
		/// Same mapping as GetProperty, but to the object number; the two switches must list the
		/// same functions.
		/// </summary>
		TalmevioObjectForFunction GetObject(ControlFunction controlFunction)
	    {
			switch (controlFunction)
			{
				case ControlFunction.CntrlFunction:
					return TalmevioObjectForFunction.LightControl;
				case ControlFunction.SlaveFunction:
					return TalmevioObjectForFunction.SlaveControl;
				case ControlFunction.StairFunction:
					return TalmevioObjectForFunction.StairControl;
				default:
					throw new InvalidOperationException(string.Format("Cannot provide object for {0} function.", controlFunction));
			}
		}

		/// <summary>
		/// Single-byte payloads for switching a property off or on, shared by every write that uses
		/// them.
		/// </summary>
		static readonly byte[] Off = { 0x00 };
		static readonly byte[] On = { 0x01 };

		/// <summary>
		/// Backing list for Outputs, built once in the constructor; afterwards only the
		/// ControlFunction of its items changes.
		/// </summary>
		readonly List<Output> _outputs;

		/// <summary>
		/// Virtual so subclasses can name outputs differently. The default builds the name from 'A'
		/// and the index through the Offset extension.
		/// </summary>
		public virtual string GetOutputName(byte outputIndex)
		{
			return 'A'.Offset(outputIndex).ToString();
		}
	}
}
