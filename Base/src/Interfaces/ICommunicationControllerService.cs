/*
 * Contract for a service that creates the communication controller, exposes it, and initializes
 * loaded extensions.
 */
using Autofac;
using lanleLor.Base.Interfaces.Communication;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Base.Interfaces
{
    public interface ICommunicationControllerService
    {
        ///<summary>
        /// Returns a concrete instance of the detetcted Communication Controller
        ///</summary>
        ICommunicationController ControllerInstance { get; }

        /// <summary>
        /// Receives every collaborator of the controller in a single call, from the communication
        /// link and command queue to the UI services and the connection controller.
        /// </summary>
        void CreateCommunicationContoller(ICommunication communication, IOperationFactoryManager operationFactoryManager,
            ConnectionStatistics connectionStatistics, IEventAggregator eventAggregator, IApplicationErrorManager applicationErrorManager,
            ITimeDrivenCommandQueue<ICommunicationCommand> timeDrivenCommandQueue, IDispatcherService dispatcherService, IMessageBoxService messageBoxService,
            IConnectionController connectionController, IUIPresenter uiPresenter);

		/// <summary>
		/// Gets the loaded extension together with an Autofac component context and reports the
		/// outcome as an ExtensionInitializationResult.
		/// </summary>
		ExtensionInitializationResult InitializeExtension(IExtension loadedExtension, IComponentContext container);
    }
}
