/*
 * Drives a multi-channel device by wrapping every request as a function-property call on object 7,
 * property 201, with a payload that starts with server id 0 and a Command byte. After connecting,
 * the operations from CreateOperationsToReadInitially must run first: they fill
 * DeviceConfiguration, which ScheduleOverviewStatusRefresh reads to pick enabled channels. Status
 * queries are queued at normal priority and report back through the ChannelStatusReceived and
 * OutputsStatusesReceived events. Switching, dimming, load tests and fault acknowledgement go
 * through ExecuteService for immediate execution and ignore the reply. Subclasses fix only the
 * channel count and IsPremium.
 */
using lanleLor.Base;
using lanleLor.Base.Device;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.PropertiesGenerator;
using Extension.Uds.Model;
using System;
using System.Collections.Generic;

namespace Extension.Uds.Devices
{
	/// <summary>
	/// Contract that the generic extension constrains its device type to; UdsDeviceBase implements
	/// it.
	/// </summary>
	public interface IUdsDevice : IDevice
	{
		event EventHandler<ChannelStatus> ChannelStatusReceived;

		event EventHandler<OutputsStatuses> OutputsStatusesReceived;

		bool IsPremium { get; }

		byte NumberOfChannels { get; }

		DeviceConfiguration DeviceConfiguration { get; }

		void ClearCommunication();

		void ScheduleOverviewStatusRefresh();

		void ScheduleOutputStatusRefresh();

		void ScheduleChannelStatusRefresh(byte channel);

		void SwitchOn(byte channel);

		void SwitchOff(byte channel);

		void SetBrightness(byte channel, byte value);

		void TriggerLoadTest(byte channel);

		void AcknwoledgeFault(byte channel);
	}

	public class UdsDeviceBase : IUdsDevice
	{
		private const byte ObjectIdx = 7;

		private const byte PropertyIdx = 201;

		private const byte ServerId = 0;

		protected ICommunicationController CommunicationController { get; }

		public event EventHandler<ChannelStatus> ChannelStatusReceived;

		public event EventHandler<OutputsStatuses> OutputsStatusesReceived;

		public byte NumberOfChannels { get; }

		/// <summary>
		/// Null until the reply to the first initial operation is handled; the private setter means
		/// only that callback replaces it.
		/// </summary>
		public DeviceConfiguration DeviceConfiguration { get; private set; }

		/// <summary>
		/// Set to true by the premium subclasses' constructors and left false by the others.
		/// </summary>
		public bool IsPremium { get; protected set; }

		/// <summary>
		/// Each device instance gets its own builder, which it uses for every operation it creates.
		/// </summary>
		protected IBuilder Builder = new OperationBasedBuilder();

		protected UdsDeviceBase(byte numberOfChannels, ICommunicationController communicationController)
		{
			NumberOfChannels = numberOfChannels;
			CommunicationController = communicationController;
		}
		/// <summary>
		/// This lazy iterator builds nothing until it is enumerated. It yields the
		/// device-configuration read first, then one channel-configuration read per channel, so a
		/// four-channel device yields five operations. The channel callbacks call into
		/// DeviceConfiguration, so they depend on the first reply having been handled.
		/// </summary>
		public IEnumerable<IOperation> CreateOperationsToReadInitially()
		{
			yield return Builder.InvokeFunctionProperty(PropertyIdx, ObjectIdx, new byte[] {ServerId, (byte) Command.ReadDeviceConfiguration}, data =>
			{
				DeviceConfiguration = new DeviceConfiguration(data);
			}, 1).BuildOperation(Command.ReadDeviceConfiguration.Render(), null);
			for (var i = 0; i < NumberOfChannels; i++)
			{
				// A C# for-loop variable is shared across iterations, so lambdas capturing i
				// directly would all see the value it has when they run (NumberOfChannels) rather
				// than their own channel; this per-iteration copy prevents that.
				var capturedIt = i;
				yield return Builder.InvokeFunctionProperty(PropertyIdx, ObjectIdx, new[] {ServerId, (byte) Command.ReadChannelConfiguration, (byte) capturedIt}, data =>
				{
					DeviceConfiguration.FillChannelConfiguration((byte) capturedIt, data);
				}, 1).BuildOperation(Command.ReadChannelConfiguration.Render((byte) capturedIt), null);
			}
		}

		public void ClearCommunication()
		{
			CommunicationController.Clear(false);
		}

		/// <summary>
		/// Queries only the channels whose configuration is enabled, indexing ChannelConfigurations
		/// from 0 to NumberOfChannels-1. DeviceConfiguration must already be set by the initial
		/// reads when this is called.
		/// </summary>
		public void ScheduleOverviewStatusRefresh()
		{
			for (byte i = 0; i < NumberOfChannels; i++)
			{
				if (DeviceConfiguration.ChannelConfigurations[i].IsChannelEnabled)
				{
					CommunicationController.Schedule(CreateQueryChannelStatusOperation(i), Priority.Normal);
				}
			}
		}

		public void ScheduleOutputStatusRefresh()
		{
			// The request is {0, 8}; the reply is parsed into OutputsStatuses and raised to any
			// subscribers.
			var statusOperation = Builder.InvokeFunctionProperty(PropertyIdx, ObjectIdx, new byte[] {ServerId, (byte) Command.QueryOutputStatus}, data =>
			{
				OutputsStatusesReceived?.Invoke(this, new OutputsStatuses(data));
			}, 1).BuildOperation(Command.QueryOutputStatus.Render(), null);
			CommunicationController.Schedule(statusOperation, Priority.Normal);
		}

		public void ScheduleChannelStatusRefresh(byte channel)
		{
			CommunicationController.Schedule(CreateQueryChannelStatusOperation(channel), Priority.Normal);
		}

		public void SwitchOn(byte channel)
		{
			// SwitchOn and SwitchOff share one operation code: SwitchOn sends payload 1 and
			// SwitchOff sends payload 0.
			ExecuteService(OperationCode.SwitchOnOff, channel, 1);
		}

		public void SwitchOff(byte channel)
		{
			ExecuteService(OperationCode.SwitchOnOff, channel, 0);
		}

		public void SetBrightness(byte channel, byte value)
		{
			ExecuteService(OperationCode.SetLevel, channel, value);
		}

		/// <summary>
		/// Builds the request {0, 3, channel, operation code, payload}; for example,
		/// SetBrightness(2, 50) sends {0, 3, 2, 2, 50}. The reply callback is empty, and the
		/// operation skips the normal-priority queue that status queries use.
		/// </summary>
		private void ExecuteService(OperationCode operationCode, byte channel, byte payload)
		{
			var rawRequest = new[] {ServerId, (byte) Command.ExecuteService, channel, (byte) operationCode, payload};
			var operation = Builder.InvokeFunctionProperty(PropertyIdx, ObjectIdx, rawRequest, data => {}, 0).BuildOperation(operationCode.Render(channel, payload), null);
			CommunicationController.ScheduleOperationForImmediateExecution(operation);
		}

		/// <summary>
		/// Shared by the overview refresh and the single-channel refresh: the request is {0, 5,
		/// channel}, and the reply is parsed into ChannelStatus and raised through
		/// ChannelStatusReceived.
		/// </summary>
		private IOperation CreateQueryChannelStatusOperation(byte channel)
		{
			return Builder.InvokeFunctionProperty(PropertyIdx, ObjectIdx, new[] {ServerId, (byte) Command.QueryChannelRuntimeStatus, channel}, data =>
			{
				ChannelStatusReceived?.Invoke(this, new ChannelStatus(data));
			}, 1).BuildOperation(Command.QueryChannelRuntimeStatus.Render(channel), null);
		}

		public void TriggerLoadTest(byte channel)
		{
			// Load tests and, below, fault acknowledgement both send payload 1.
			ExecuteService(OperationCode.TriggerLoadTest, channel, 1);
		}

		public void AcknwoledgeFault(byte channel)
		{
			ExecuteService(OperationCode.AcknowledgeFault, channel, 1);
		}
	}
}
