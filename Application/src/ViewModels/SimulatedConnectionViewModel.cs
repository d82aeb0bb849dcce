/*
 * Shows a connected demo device by reusing the whole connection view model; it adds only the
 * selected device address and its own Back handling. ConnectedDevice reads the address that the
 * setup tab stored on the shared simulation mode.
 */
using lanleLor.Application.Presenter;
using lanleLor.Application.ViewModels.Connection;
using lanleLor.Application.ViewModels.MainWindow;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Application.ViewModels
{
    /// <inheritdoc />
    public class SimulatedConnectionViewModel : ConnectionViewModel
    {
        /// <inheritdoc />
        public SimulatedConnectionViewModel(lanleLorContext lanleLorContext, ViewModelPresenter presenter, IEventAggregator eventAggregator, 
            IConnectionController connectionController, ISimulationMode simulationMode, IMessageBoxService messageBoxService, 
            ConnectionWrapperViewModel connectionWrapperViewModel, ReadWriteModeViewModel readWriteViewModel, 
            IExtensionsManager extensionsManager, MainWindowViewModel mainWindowViewModel, HelpViewModel helpViewModel) 
            : base(lanleLorContext, presenter, eventAggregator, connectionController, simulationMode, messageBoxService, connectionWrapperViewModel, 
                  readWriteViewModel, extensionsManager, helpViewModel, mainWindowViewModel)
        {
        }

        /// <summary>
        /// Gets the name of the connected device
        /// </summary>
        public string ConnectedDevice => SimulationMode.SelectedDevice;

        /// <summary>
        /// Action performed when 'Back' button is pressed
        /// </summary>
        public override void OutputAction()
        {
            // Replaces the base OutputAction without calling it; when no extension view model is
            // set, nothing happens.
            ExtensionViewModel?.OnBack();
        }
    }
}
