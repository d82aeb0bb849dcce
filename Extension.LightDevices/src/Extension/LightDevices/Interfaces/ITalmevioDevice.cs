/*
 * Contract for a multi-output light device. It offers events that deliver read results, the output
 * and sensor counts with the outputs themselves, and methods that queue status reads or send
 * writes per output. Channel and output arguments are zero-based indexes into Outputs.
 */
using System;
using System.Collections.Generic;
using Extension.DALI.Model;
using Extension.LightDevices.Events;
using Extension.LightDevices.Model;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Talmevio.Events;

namespace Extension.LightDevices.Interfaces
{
	public interface ITalmevioDevice
	{
		#region Events
		/// <summary>
		/// The ForAllChannels events carry the raw bytes of one read that covers every channel or
		/// sensor. The others carry a single channel's result in their event args.
		/// </summary>
		event EventHandler<byte[]> CurrentFunctionReceivedForAllChannels;
		event EventHandler<byte[]> SwitchStatusesReceivedForAllChannels;
		event EventHandler<byte[]> BrightnessValuesReceivedForAllChannels;
		event EventHandler<byte[]> SensorsValuesReceivedForAllChannels;
		event EventHandler<byte[]> StaircaseFunctionStatusReceivedForAllChannels;
		event EventHandler<byte[]> SlaveFunctionStatusReceivedForAllChannels;
		event EventHandler<byte[]> LightControlStatusReceivedForAllChannels;
		event EventHandler<SetPointReadEventArgs> SetPointReceived;
		event EventHandler<CurrentSetPointReadEventArgs> CurrentSetPointReceived;
		event EventHandler<CurrentCalculatedSetPointReadEventArgs> CurrentCalculatedSetPointReceived;
		event EventHandler<FunctionStatusReadEventArgs> FunctionStatusReceived;
		event EventHandler<LightCalibrationStatusReadEventArgs> LightCalibrationStatusReceived;
		event EventHandler<DayLightCompensationFactorReadEventArgs> DayLightCompensationFactorReceived;
		#endregion

		#region Properties
		LightDeviceCapabilities Capabilities { get; }

		/// <summary>
		/// Also sets how many elements the all-channel reads of switch state, brightness and
		/// function cover.
		/// </summary>
		byte NumberOfOutputs { get; }

		/// <summary>
		/// Number of elements read when sensor values are refreshed.
		/// </summary>
		byte NumberOfLightSensors { get; }

		/// <summary>
		/// Kolekcia výstupov zariadenia
		/// </summary>
		/// <value>
		/// <see cref="IEnumerable{Output}"/>
		/// </value>
		IEnumerable<Output> Outputs { get; }
		#endregion

		#region Methods
		/// <summary>
		/// Create operations used at the application start
		/// </summary>
		/// <returns>List of <see cref="IOperation"/></returns>
		IEnumerable<IOperation> CreateOperationsToReadInitially();

		/// <summary>
		/// Odstranenie všetkých plánovaných príkazov v CommunicationControleri
		/// </summary>
		void ClearAllScheduledOperations();

		/// <summary>
		/// Aktualizácia stavu výstupov
		/// </summary>
		void ScheduleAllOutputsStatusRefresh();

		/// <summary>
		/// Aktualizácia stavu výstupu
		/// </summary>
		void ScheduleOutputStatusRefresh(byte outputIndex);
		
		/// <summary>
		/// The methods from here on act on one output index; in XLrsxDevice they are scheduled for
		/// immediate execution instead of being queued with the reads.
		/// </summary>
		void SwitchOnOutput(byte channel);
		
		void SwitchOffOutput(byte channel);

		/// <summary>
		/// Only functions that have a status property can be switched; in XLrsxDevice, JustDimmer
		/// throws.
		/// </summary>
		void ActivateFunction(ControlFunction controlFunction, byte channel);

		void DeactivateFunction(ControlFunction controlFunction, byte channel);

		void ActivateStaircaseFunction(byte channel);

		void DeactivateStaircaseFunction(byte channel);

		void StartCalibration(byte channel);

		void StopCalibration(byte channel);

		void StartDaylightCalibration(byte channel);

		void StartArtificialLightCalibration(byte channel);

		void SetBrightnes(byte channel, byte brightness);

		void StartRelativeDimming(byte channel, byte command);

		void WriteSetPoint(byte channel, byte setPoint);

		void WriteDayLightCompensationFactor(byte channel, byte value);

		/// <summary>
		/// Display name of an output; XLrsxDevice derives it from the letter 'A' and the index.
		/// </summary>
		string GetOutputName(byte outputIndex);
		#endregion
	}
}
