/*
 * Root view model of a Dlrx extension: it builds the tab list, selects the first tab, and follows
 * the read-only/read-write switch event. The DALI tabs come from the view models it is given,
 * while the light-controller tabs are created here from the device's light part. Dispose disposes
 * the DALI outputs view model and removes the event subscription.
 */
using System.Collections.Generic;
using System.Linq;
using Extension.Dlrx.Interfaces;
using Microsoft.Practices.Prism.Events;
using Extension.DALI.Communication;
using Extension.DALI.ViewModels;
using Extension.LightDevices.ViewModels;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using Knx.Falcon;

namespace Extension.Dlrx.ViewModels
{
    /// <summary>
    /// A extension data model 
    /// </summary>
    public abstract class DlrxExtensionPureViewModel : ExtensionViewModelBase
    {
        #region member

        /// <summary>
        /// Kept so Dispose can unsubscribe the handler registered in the constructor.
        /// </summary>
        private readonly SubscriptionToken _switchToReadWriteSubscriptionToken;

        private readonly DeviceGeneralTabViewModelBase _generalTabViewModel;
        private readonly DaliOutputsViewModel _daliOutputsViewModel;

        private readonly IEventAggregator _eventAggregator;

        #endregion

        #region constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="eventAggregator">The event aggregator creates by the extension controller</param>
        protected DlrxExtensionPureViewModel(IDlrxDevice device, IEventAggregator eventAggregator, DeviceGeneralTabViewModelBase generalViewModel, 
            DaliOutputsViewModel daliOutputsViewModel, IDispatcherService dispatcherService, IHelpDisplayer helpDisplayer)
        {
            _generalTabViewModel = generalViewModel;
            _daliOutputsViewModel = daliOutputsViewModel;

            // Tab order: general, DALI outputs, an overview of all light outputs for channel 0,
            // then one tab per light output.
            ExtensionTabsViewModels = new List<TabItemViewModelBase>
            {
                _generalTabViewModel, 
                _daliOutputsViewModel,
                new LrxAllViewModel(0, device.TalmevioDevice, dispatcherService, helpDisplayer, eventAggregator)
            };

            for (byte index = 0; index < device.TalmevioDevice.NumberOfOutputs; index++)
            {
                // Captions are fixed by position, for example index 0 gives G1.
                ExtensionTabsViewModels.Add(new OutputViewModel(index, device.TalmevioDevice, helpDisplayer, eventAggregator) { Caption = $"G{index + 1}" });
            }

            CurrentViewModel = ExtensionTabsViewModels.First();

            _eventAggregator = eventAggregator;

            // Entering read-only mode disables the view and takes the DALI outputs view out of
            // configuration mode; switching to read-write re-enables both.
            _switchToReadWriteSubscriptionToken = _eventAggregator.GetEvent<SwitchToReadWriteEvent>().Subscribe(
                isInReadOnlyMode =>
                {
                    IsEnabled = !isInReadOnlyMode;
                    _daliOutputsViewModel.SetConfigurationMode(IsEnabled);
                }
            );
        }

        #endregion

        #region public methods

        public override void Dispose()
        {
            base.Dispose();

            _daliOutputsViewModel.Dispose();

            _eventAggregator.GetEvent<SwitchToReadWriteEvent>().Unsubscribe(_switchToReadWriteSubscriptionToken);
        }

        #endregion

        #region Events Reacting

        void OnSwitchToReadWriteEvent(bool isInReadOnlyMode)
        {
            IsEnabled = !isInReadOnlyMode;
            _daliOutputsViewModel.SetConfigurationMode(IsEnabled);
        }

        #endregion
    }
}
