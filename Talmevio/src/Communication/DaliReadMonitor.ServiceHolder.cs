/*
 * Holds the communication services that a DALI read view model works with, and forwards
 * device-removal notices to the command sender. The constructor receives the dispatcher, loggers,
 * handlers, operations controller, commands manager and sender from the container. It takes the
 * current-device provider from the application context singleton instead. Disposing detaches the
 * removal handler from that provider's DeviceToBeRemoved event; the view models in this plug-in
 * reach the monitor and its ResponseLogger through their constructors.
 */
using Extension.DALI.Communication.OperationFactories;
using Extension.DALI.Interfaces;
using Extension.DALI.Services;
using Rensara.Communication;
using Rensara.Communication.Model;
using lanleLor.Base.Context;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Talmevio.ViewModels.Dali;
using log4net;
using System;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace lanleLor.Talmevio.Communication
{
	/// <summary>
	/// DALI generic monitor.
	/// </summary>
	public class DaliReadMonitor : IDisposable
	{
		/// <summary>
		/// Logger.
		/// </summary>
		private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Receives the DeviceToBeRemoved call whenever the handler below runs.
		/// </summary>
		private readonly ICommandSender _commandSender;

		/// <summary>
		/// Dispatches the responses associated to executed commands.
		/// </summary>
		private readonly ResponseDispatcher _responseDispatcher;

		/// <summary>
		/// Global operations controller.
		/// </summary>
		private readonly IGlobalOperationsController _globalOperationsController;

		/// <summary>
		/// Comes from ApplicationContext.Instance, not the container, so every monitor refers to
		/// the same application-wide provider.
		/// </summary>
		private readonly ICurrentDeviceProvider _currentDeviceProvider;

		/// <summary>
		/// Execution trace logger.
		/// </summary>
		private readonly IExecutionTraceLogger _executionTraceLogger;

		/// <summary>
		/// Handler of timeout related to communications with a device.
		/// </summary>
		private readonly IResponseTimeHandler _responseTimeHandler;

		/// <summary>
		/// Handler of wrong responses.
		/// </summary>
		private readonly IWrongResponseHandler _wrongResponseHandler;
        
		/// <summary>
		/// Supplied by the container; since the DaliCommandsManager constructor throws
		/// InvalidOperationException while LightDeviceDescription.LightApplicationVersion is null,
		/// resolving this monitor fails until that version is set.
		/// </summary>
		private readonly DaliCommandsManager _commandsManager;


		/// <summary>
		/// Logger of executed operations.
		/// </summary>
		public IOutcomingResponseLogger ResponseLogger { get; set; }


        /// <summary>
        /// Creates instance of monitor.
        /// </summary>
        /// <param name="responseDispatcher">Dispatcher of responses.</param>
        /// <param name="executionTraceLogger">execution trace logger.</param>
        /// <param name="wrongResponseHandler">Wrong response hdnler.</param>
        /// <param name="responseTimeHandler">Timeout response handler.</param>
        /// <param name="globalOperationsController">Global operations controller.</param>
        /// <param name="responseLogger">Execution logger.</param>
        public DaliReadMonitor(
            ResponseDispatcher responseDispatcher,
            IExecutionTraceLogger executionTraceLogger,
            IWrongResponseHandler wrongResponseHandler,
            IResponseTimeHandler responseTimeHandler,
            IGlobalOperationsController globalOperationsController,
            IOutcomingResponseLogger responseLogger,
			DaliCommandsManager commandsManager,
            ICommandSender commandSender)
        {
            _responseDispatcher = responseDispatcher;
            _executionTraceLogger = executionTraceLogger;
            _wrongResponseHandler = wrongResponseHandler;
            _responseTimeHandler = responseTimeHandler;
            _globalOperationsController = globalOperationsController;
			// The only dependency not taken from a parameter.
			_currentDeviceProvider = ApplicationContext.Instance;
            // Stored in a settable property, so a caller may swap the logger later; TalmevioViewModel
            // reads it once, in its constructor.
            ResponseLogger = responseLogger;
			_commandsManager = commandsManager;
			_commandSender = commandSender;
			_currentDeviceProvider.DeviceToBeRemoved += CurrentDevice_DeviceToBeRemoved;
        }

		#region IDisposable

		/// <summary>
		/// Whether the object has been disposed or not.
		/// </summary>
		private bool _isDisposed;

		/// <summary>
		/// Release resources.
		/// </summary>
		public void Dispose()
		{
			// Calls the private overload with true; there is no finalizer here, so the false path
			// is not reached from this class.
			Dispose(true);
		}

		/// <summary>
		/// Dispose DaliReadMonitor.
		/// </summary>
		/// <param name="disposing">True if dispose has been called from IDisposable implementations.</param>
		private void Dispose(bool disposing)
		{
			// Whether method is called explicitly or implicitly, managed object must be freed.
			if (disposing)
			{
				// Removing the handler means a later device removal no longer reaches the command
				// sender through this monitor.
				_currentDeviceProvider.DeviceToBeRemoved -= CurrentDevice_DeviceToBeRemoved;
			}
			_isDisposed = true;
		}
		#endregion

		/// <summary>
		/// Ignores the sender and arguments and only forwards the notice to the command sender.
		/// </summary>
		private void CurrentDevice_DeviceToBeRemoved(object sender, EventArgs e)
		{
				_commandSender.DeviceToBeRemoved();
		}
	}
}
