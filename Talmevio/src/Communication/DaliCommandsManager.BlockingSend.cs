/*
 * Sends DALI commands to the current device as write-command operations, each wrapped in a
 * communication object that carries a per-device timeout. The constructor reads the static light
 * application version and the current device's name to find the device description and keep its
 * timeout, so both must be set before the container builds this class. SendCommand then builds a
 * request, hands it to the timeout executor and disposes the wrapper afterwards.
 */
using Autofac.Features.OwnedInstances;
using Extension.DALI.Communication;
using Extension.DALI.Communication.OperationFactories;
using Extension.DALI.Model;
using Extension.DALI.Services;
using Rensara.Communication.Operations;
using lanleLor.Base.Context;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Talmevio.Communication.OperationFactories;
using lanleLor.Talmevio.ViewModels.Dali;
using lanleLor.UI.Interfaces;
using lanleLor.Utils;
using System;

namespace lanleLor.Talmevio.Communication
{
	/// <summary>
	/// DALI commands manager.
	/// </summary>
    public class DaliCommandsManager
	{
        /// <summary>
        /// The dispatcher and the supervisors are not used directly here; they are handed to each
        /// CommunicationCommandBlockingWithTimeout built in SendCommand.
        /// </summary>
        private readonly ResponseDispatcher _responseDispatcher;
        private readonly IReadWriteOperationSupervisor _readWriteOperationSupervisor;
        /// <summary>
        /// Execution trace logger.
        /// </summary>
        private readonly IExecutionTraceLogger _executionTraceLogger;

        /// <summary>
        /// Communication Supervisor.
        /// </summary>
        private readonly ICommunicationSupervisor _communicationSupervisor;

        /// <summary>
        /// Provides request execution with timeout capability, due to the fact that the TALMEVIO sends no response to 
        /// some of its commands.
        /// </summary>
        private readonly ICommunicationBlockingWithTimeout _communicationBlockingWithTimeout;

        /// <summary>
        /// The command timeout associated to the current device.
        /// </summary>
        private readonly int _commandTimeout;

        /// <summary>
        /// Read once, in the constructor, for the device name.
        /// </summary>
        private readonly ICurrentDeviceProvider _currentDeviceProvider;

		public DaliCommandsManager(
			ResponseDispatcher responseDispatcher,
			IReadWriteOperationSupervisor readWriteOperationSupervisor,
			IExecutionTraceLogger executionTraceLogger,
			ICommunicationSupervisor communicationSupervisor,
			ICommunicationBlockingWithTimeout communicationBlockingWithTimeout,
			ICurrentDeviceProvider currentDeviceProvider)
		{
			_responseDispatcher = responseDispatcher;
			_readWriteOperationSupervisor = readWriteOperationSupervisor;
			_executionTraceLogger = executionTraceLogger;
			_communicationSupervisor = communicationSupervisor;
			_communicationBlockingWithTimeout = communicationBlockingWithTimeout;
			_currentDeviceProvider = currentDeviceProvider;
			// Guard for the static version: resolving this class before the version is set throws
			// InvalidOperationException.
			if (LightDeviceDescription.LightApplicationVersion == null)
			{
				throw new InvalidOperationException("LightApplicationVersion not initialised");
			}
			// Example: the current device's name plus the version select one description, whose
			// TimeOut is copied; a later change of device does not update this timeout.
			var deviceDescription = LightDeviceDescription.FindDescription(_currentDeviceProvider.CurrentDevice.Descriptor.DeviceName, LightDeviceDescription.LightApplicationVersion);
			_commandTimeout = deviceDescription.TimeOut;
		}

		/// <summary>
		/// Sends a command to the current device.
		/// </summary>
		/// <param name="cmd">The command to be sent</param>
		public void SendCommand(DaliCommand cmd)
		{
			var operationRequest = new OperationRequest(DaliWriteCommandOperationFactoryBase.RequestInformation.DaliWriteCommand, cmd);
			var communicationCommandBlockingWithTimeout = new CommunicationCommandBlockingWithTimeout(_responseDispatcher, _readWriteOperationSupervisor, _executionTraceLogger, _communicationSupervisor, operationRequest, _commandTimeout);
			// The using block disposes the wrapper even if Execute throws.
			using (communicationCommandBlockingWithTimeout)
			{
				// Each call builds a new wrapper, so calls do not share request state.
				_communicationBlockingWithTimeout.Execute(communicationCommandBlockingWithTimeout);
			}
		}
	}
}
