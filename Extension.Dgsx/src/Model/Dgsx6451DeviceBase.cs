namespace Extension.Dgsx.Model
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Extension.DALI.Communication;
	using Extension.DALI.Model.Configuration;
	using Extension.DALI.Devices;
	using Extension.DALI.Model;
	using lanleLor.Base;
	using lanleLor.Base.Interfaces;
	using lanleLor.Base.Interfaces.Communication;
	using lanleLor.Communication.Operations;
	using lanleLor.Communication.PropertiesGenerator;
	using Knx.Falcon;
	using Knx.Bus.Common;
	using Microsoft.Practices.Prism.Events;

	/// <summary>
	/// Base for DGSx-645x device types
	///   * DGS2-645R
	///   * DGS2-645M
	///   * DGS4-645R
	///   * DGS4-645M
	/// </summary>
	public abstract class Dgsx6451DeviceBase : DgsxDevice
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Dgsx6451DeviceBase"/> class.
		/// </summary>
		/// <param name="numberOfOutputs">Defines how many DALI-outputs the device gets</param>
		/// <param name="helpDisplayer">Helper class for showing help context bound</param>
		/// <param name="communicationController">Communication class for reading or writing of all communication objects</param>
		/// <param name="eventAggregator">Event aggregator for signalling important events</param>
		/// <param name="connectionController">Class giving access to the connection</param>
		public Dgsx6451DeviceBase(byte numberOfOutputs, IHelpDisplayer helpDisplayer, ICommunicationController communicationController, IEventAggregator eventAggregator, IConnectionController connectionController)
		: base(numberOfOutputs, helpDisplayer, communicationController, eventAggregator)
		{
			Capabilities.HasSlaveTypeInformation = true;
			Capabilities.HasDeviceTypeConflictStatus = true;
			Capabilities.HasBinarySearch = true;

			if (Version.TryParse(connectionController.ApplicationVersion, out Version appVersion))
			{
				if (appVersion >= Version.Parse("1.6"))
				{
					Capabilities.HasNewDaliBallastLevelSelection = true;
					Capabilities.BlockAddressSwappingForMonitoredBallasts = true;
					Capabilities.SupportsCommand12ForSelectingAddress = true;
					Capabilities.HasIndividualBallastMonitoring = true;
					Capabilities.HasBroadcastConverterIdentification = true;
					Capabilities.HasImmediateInformationAboutBatteryCapacity = true;
				}

				if (appVersion >= Version.Parse("2.0"))
				{
					Capabilities.CanMoveMonitoredBallasts = false;
					Capabilities.HasInformationAboutMemory = true;
					Capabilities.HasBurnInTimersAndOperatingHoursForGroups = true;
					Capabilities.HasOperatingHours = true;
					Capabilities.HasSavePersistentVariables = true;
					Capabilities.IsMobile = true;
				}
			}

			GroupChangedEvent += Dgsx6451DeviceBaseGroupChangedEvent;
		}

		private void Dgsx6451DeviceBaseGroupChangedEvent(object sender, GroupAction e)
		{
			if (e.DeviceNumber == 255)
			{
				return;
			}

			// Just Forward the information that a device inside a group changed its level, so that the color information is refreshed as well
			CommunicationController.Schedule(CreateReadColorConfigOperation(e.Channel, e.DeviceNumber, GroupOrDevice.Device), Priority.High, ExecutionMode.DistinctOperation);
			CommunicationController.Schedule(CreateReadColorConfiguredBallastsOperation(e.Channel), Priority.Medium, ExecutionMode.DistinctOperation);
		}

		public override IEnumerable<IOperationRequest> GetOperationRequestsToBeExecutedAfterConnecting()
		{
			List<IOperationRequest> operationRequests = new List<IOperationRequest>(base.GetOperationRequestsToBeExecutedAfterConnecting());

			operationRequests.AddRange(
				CreateReadColorConfiguredBallastsOperation()
				.Select(op => new OperationRequest(op)));

			operationRequests.Add(new OperationRequest(CreateRequestDeviceInfoStatus()));

			return operationRequests;
		}

		#region Methods for scheduling the first operations to be executed in the group COs

		/// <summary>
		/// Reading the cyclic communication objects supported by this device for one output
		/// </summary>
		/// <param name="channel">The number of DALI output where to read the data from (zero based)</param>
		/// <param name="operationsToBeScheduledAsFirst">Collection of high priority operations, which need to be scheduled before the operations related to this channel</param>
		public override void ScheduleCyclicRefreshOfDaliOutputData(byte channel, IEnumerable<IOperation> operationsToBeScheduledAsFirst = null)
		{
			base.ScheduleCyclicRefreshOfDaliOutputData(channel, (operationsToBeScheduledAsFirst ?? Enumerable.Empty<IOperation>()).Concat(new[]
				{
					CreateReadColorCapableOperation(channel),
				}));
		}

		/// <summary>
		/// Reading of detailed device data over the individual communication objects
		/// </summary>
		/// <param name="outputIndex">Index of the DALI-output</param>
		/// <param name="deviceIndex">Index of the DALI-device on given output</param>
		public override void ScheduleCyclicRefreshDetailedDeviceData(byte outputIndex, byte deviceIndex)
		{
			base.ScheduleCyclicRefreshDetailedDeviceData(outputIndex, deviceIndex);

			CommunicationController.Schedule(CreateReadColorCapableOperation(outputIndex), Priority.High, ExecutionMode.ParallelOperation);

			if (OutputsInternal[outputIndex].SlavesConfigurations.ElementAt(deviceIndex).ColorConfig == null)
			{
				CommunicationController.Schedule(CreateReadColorConfigOperation(outputIndex, deviceIndex, GroupOrDevice.Device), Priority.High, ExecutionMode.DistinctOperation);
			}

			CommunicationController.Schedule(CreateReadColorStatusOperation(outputIndex, deviceIndex, GroupOrDevice.Device), Priority.High, ExecutionMode.ParallelOperation);
		}

		/// <summary>
		/// Reading of detailed group data over the individual communication objects
		/// </summary>
		/// <param name="outputIndex">Index of the DALI-output</param>
		/// <param name="groupIndex">Index of the DALI-group on given output</param>
		public override void ScheduleCyclicRefreshDetailedGroupData(byte outputIndex, byte groupIndex)
		{
			base.ScheduleCyclicRefreshDetailedGroupData(outputIndex, groupIndex);

			CommunicationController.Schedule(CreateReadColorCapableOperation(outputIndex), Priority.High, ExecutionMode.ParallelOperation);

			if (OutputsInternal[outputIndex].DaliGroups.ElementAt(groupIndex).GroupConfiguration.ColorConfig == null)
			{
				CommunicationController.Schedule(CreateReadColorConfigOperation(outputIndex, groupIndex, GroupOrDevice.Group), Priority.High, ExecutionMode.DistinctOperation);
			}

			CommunicationController.Schedule(CreateReadColorStatusOperation(outputIndex, groupIndex, GroupOrDevice.Group), Priority.High, ExecutionMode.ParallelOperation);
		}
		#endregion

		#region Operation Creator methods

		private IOperation CreateRequestDeviceInfoStatus()
		{
			return Builder
			.WriteProperty(
				CommunicationProperty,
				CommunicationObject,
				DaliDevice.RequestCreator.CreateReadDeviceInfoStatusRequest(),
				PropertyDataType.Byte,
				1)
			.ReadProperty(
				CommunicationProperty,
				CommunicationObject,
				10,
				PropertyDataType.Byte,
				data =>
				{
					OnDeviceInfoStatusRead(data);
				},
				1)
			.BuildOperation(Command.RequestDeviceInfoStatus.CreatePropertyName(), GetDataVerificator(Command.RequestDeviceInfoStatus));
		}

		private IOperation CreateReadColorConfiguredBallastsOperation(byte channel)
		{
			return Builder
			.WriteProperty(
				CommunicationProperty,
				CommunicationObject,
				DaliDevice.RequestCreator.CreateReadColorEnabledRequest(channel),
				PropertyDataType.Byte,
				1)
			.ReadProperty(
				CommunicationProperty,
				CommunicationObject,
				10,
				PropertyDataType.Byte,
				data =>
				{
					if (data == null || data.Length != 10)
					{
						return;
					}

					byte outputIndex = data[1];
					if (outputIndex + 1 > NumberOfDaliOutputs)
					{
						return;
					}

					var response = Response.GetUsedDeviceIds(data);
					foreach (int deviceId in response.UsedDeviceIds)
					{
						OutputsInternal[outputIndex].SlavesConfigurations.ElementAt(deviceId).ColorControlEnabledInEts = true;
					}

					OnColorConfiguredBallastsRead(response);
				},
				1)
			.BuildOperation(Command.ReadColorEnabled.CreatePropertyName(channel), GetDataVerificator(Command.ReadColorEnabled));
		}

		private IEnumerable<IOperation> CreateReadColorConfiguredBallastsOperation()
		{
			for (int i = 0; i < NumberOfDaliOutputs; i++)
			{
				yield return CreateReadColorConfiguredBallastsOperation((byte)i);
			}
		}

		private IOperation CreateToggleConfigurationModeOperation(byte output, bool activate)
		{
			return Builder
						.WriteProperty(
							CommunicationProperty,
							CommunicationObject,
							DaliDevice.RequestCreator.CreateToggleConfigurationModeRequest(output, activate),
							PropertyDataType.Byte,
							1)
						.BuildOperation(Command.ToggleConfigMode.CreatePropertyName(output));
		}

		private IOperation CreateReadColorCapableOperation(byte output)
		{
			return Builder
			.WriteProperty(
				CommunicationProperty,
				CommunicationObject,
				DaliDevice.RequestCreator.CreateReadColorCapableRequest(output),
				PropertyDataType.Byte,
				1)
			.ReadProperty(
				CommunicationProperty,
				CommunicationObject,
				10,
				PropertyDataType.Byte,
				data =>
				{
					OnColorControlCapableRead(output, data);
				},
				1)
			.BuildOperation(Command.GetColorControlCapable.CreatePropertyName(output), GetDataVerificator(Command.GetColorControlCapable));
		}

		private IOperation CreateReadColorConfigOperation(byte output, byte itemIndex, GroupOrDevice groupOrDevice)
		{
			return Builder
			.WriteProperty(
				CommunicationProperty,
				CommunicationObject,
				DaliDevice.RequestCreator.CreateReadColorConfigRequest(output, itemIndex, groupOrDevice),
				PropertyDataType.Byte,
				1)
			.ReadProperty(
				CommunicationProperty,
				CommunicationObject,
				10,
				PropertyDataType.Byte,
				data =>
				{
					OnColorConfigRead(data);
				},
				1)
			.BuildOperation(Command.SetColorConfig.CreatePropertyName(output, itemIndex, groupOrDevice));
		}

		public IOperation CreateReadColorStatusOperation(byte output, byte itemIndex, GroupOrDevice groupOrDevice)
		{
			return Builder
			.WriteProperty(
				CommunicationProperty,
				CommunicationObject,
				DaliDevice.RequestCreator.CreateReadColorStatusRequest(output, itemIndex, groupOrDevice),
				PropertyDataType.Byte,
				1)
			.ReadProperty(
				CommunicationProperty,
				CommunicationObject,
				10,
				PropertyDataType.Byte,
				data =>
				{
					OnColorStatusRead(data);
				},
				1)
			.BuildOperation(Command.SetColorStatus.CreatePropertyName(output, itemIndex, groupOrDevice));
		}

		/// <summary>
		/// Answer to the colour configuration request: [command, output, item (0x80 for a group), colour type].
		/// </summary>
		private void OnColorConfigRead(IEnumerable<byte> data)
		{
			var configuration = GetColorItemConfiguration(data);
			if (configuration != null)
			{
				configuration.ColorConfig = new ColorConfig((ColorType)data.ElementAt(3));
			}
		}

		/// <summary>
		/// Answer to the colour status request: [command, output, item (0x80 for a group), colour type, colour values...],
		/// laid out as the colour is sent (SetColorValue).
		/// </summary>
		private void OnColorStatusRead(IEnumerable<byte> data)
		{
			var configuration = GetColorItemConfiguration(data);
			if (configuration?.ColorConfig != null)
			{
				configuration.ColorConfig.Colors = data.Skip(4).ToArray();
			}
		}

		private ConfigurationBase GetColorItemConfiguration(IEnumerable<byte> data)
		{
			if (data == null || data.Count() < 4 || data.ElementAt(1) >= NumberOfDaliOutputs)
			{
				return null;
			}

			var output = OutputsInternal[data.ElementAt(1)];
			var item = data.ElementAt(2);
			var index = item & 0x7F;
			if ((item & 0x80) != 0)
			{
				return index < NumberOfGroupsPerOutput ? output.DaliGroups.ElementAt(index).GroupConfiguration : null;
			}

			return index < NumberOfBallastsPerOutput ? output.SlavesConfigurations.ElementAt(index) : null;
		}

		#endregion

		protected override void OnDeviceInfoStatusRead(IEnumerable<byte> data)
		{
			base.OnDeviceInfoStatusRead(data);
			this.DeviceInfoStatus = new DeviceInfoStatus(data.ToArray());
		}

		/// <summary>
		/// Creates and executes operation that write operating hours
		/// </summary>
		/// <param name="channel">Dali output index</param>
		/// <param name="index">Index of device (for group "index" its index of group)</param>
		/// <param name="groupOrDevice">Determines whether it's group or device</param>
		/// <param name="numberOfHours">Number of operating hours to write</param>
		public override void SetOperatigHours(byte channel, byte index, GroupOrDevice groupOrDevice, ushort numberOfHours)
		{
			IOperation op = Builder
				.WriteProperty(
					CommunicationProperty,
					CommunicationObject,
					DaliDevice.RequestCreator.CreateSetOperatingHoursRequest(channel, index, groupOrDevice, numberOfHours),
					PropertyDataType.Byte,
					1)
				.BuildOperation(Command.SetOperatingHours.CreatePropertyName(channel, index));

			CommunicationController.ScheduleOperationForImmediateExecution(op);
		}

		public override void ResetAllBallasts(byte channel, bool waitForReset)
		{
			var operation = Builder
				.WriteProperty(
					CommunicationProperty,
					CommunicationObject,
					DaliDevice.RequestCreator.CreateResetAllBallastsRequest(channel),
					PropertyDataType.Byte,
					1)
				.Pooling(
					CommunicationProperty,
					CommunicationObject,
					10,
					PropertyDataType.Byte,
					1,
					CheckIfNotWorkInProgress(),
					10,
					500)
				.BuildOperation(Command.ResetAllBallasts.CreatePropertyName(channel));

			if (waitForReset)
			{
				CommunicationController.ScheduleAndWaitUntilAllExecuted(operation, priority: Priority.Medium);
			}
			else
			{
				CommunicationController.ScheduleOperationForImmediateExecution(operation);
			}
		}

		/// <summary>
		/// Use this method to generate some extra command-requests which are filling regux with necessary properties needed by some Dali Commands (like BLA = DALI Address Ballast Level)
		/// </summary>
		public override void ScheduleAllDataReadOperationsNeededForReportGeneration()
		{
			base.ScheduleAllDataReadOperationsNeededForReportGeneration();

			for (byte channel = 0; channel < NumberOfDaliOutputs; channel++)
			{
				byte tempChannel = channel;
				CommunicationController.ScheduleOperationForImmediateExecution(CreateReadColorCapableOperation(tempChannel));
			}
		}

		/// <summary>
		/// Sets configuration mode "enabled". Once enabled it prevents closing and opening of relay and writing of new dalicommand.
		/// </summary>
		/// <param name="channel">For which channel config mode should be active/inactive</param>
		/// <param name="activate">Activate or deactivate the config mode</param>
		public override void ToggleConfigurationMode(byte channel, bool activate)
		{
			CommunicationController.ScheduleOperationForImmediateExecution(CreateToggleConfigurationModeOperation(channel, activate));
		}

		public override void AcknowledgeFault(byte channel)
		{
			var acknowledgeFault = DaliDevice.RequestCreator.CreateFaultAcknowledgeRequest(channel);

			IOperation acknowledgeFaultOperation = Builder
				.WriteProperty(
					CommunicationProperty,
					CommunicationObject,
					acknowledgeFault,
					PropertyDataType.Byte,
					1)
				.BuildOperation(Command.FaultAcknowledge.CreatePropertyName(channel));

			CommunicationController.ScheduleOperationForImmediateExecution(acknowledgeFaultOperation);
		}

		public override void ToggleDaliPage(byte channel, bool activate)
		{
			var ballastSelectionMode = DaliDevice.RequestCreator.CreateSetBallastSelectionMode(channel, activate);

			IOperation ballastSelectionModeOperation = Builder
				.WriteProperty(
					CommunicationProperty,
					CommunicationObject,
					ballastSelectionMode,
					PropertyDataType.Byte,
					1)
				.BuildOperation(Command.DaliBallastSelectionMode.CreatePropertyName(channel));

			CommunicationController.ScheduleOperationForImmediateExecution(ballastSelectionModeOperation);
		}
	}
}
