/*
 * Creates the program's communication controller from its collaborators and hands it out; runs an
 * extension's initialization after connecting through the initialization progress screen.
 */
using Autofac;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Base.ViewModels;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Communication
{
    /// <summary>
    /// Holds one controller at a time; ControllerInstance stays null until
    /// CreateCommunicationContoller runs.
    /// </summary>
    public class CommunicationControllerService : ICommunicationControllerService
    {
        public ICommunicationController ControllerInstance { get; private set; }

        public void CreateCommunicationContoller(ICommunication communication, IOperationFactoryManager operationFactoryManager,
            ConnectionStatistics connectionStatistics, IEventAggregator eventAggregator, IApplicationErrorManager applicationErrorManager,
            ITimeDrivenCommandQueue<ICommunicationCommand> timeDrivenCommandQueue, IDispatcherService dispatcherService, IMessageBoxService messageBoxService,
            IConnectionController connectionController, IUIPresenter uiPresenter)
        {
            // The previous controller's loop is stopped before it is replaced. Its scheduled
            // operations are not moved to the new controller.
            ControllerInstance?.Stop();
            ControllerInstance = new CommunicationController(communication, operationFactoryManager, connectionStatistics, eventAggregator,
                applicationErrorManager, timeDrivenCommandQueue, connectionController);
        }

        public ExtensionInitializationResult InitializeExtension(IExtension loadedExtension, IComponentContext container)
        {
            // Blocks the caller until the progress view model's task ends. GetResult rethrows a
            // failure as the original exception rather than an AggregateException.
            // ControllerInstance is passed as it stands, so it is null if no controller has been
            // created yet.
            return new ExtensionInitializationProgressViewModel()
                .Start(container.Resolve<IEventAggregator>(), container.Resolve<IDispatcherService>(), container.Resolve<IConnectionController>(),
                    ControllerInstance, loadedExtension)
                .GetAwaiter().GetResult();
        }
    }
}
