/*
 * Drives the gateway button panel for one channel. It sets the conflict, overlapping-group and
 * group-presence flags from the device description. It passes overlapping-group show and hide
 * requests to the parent addresses-and-groups view model, and starts new addressing through the
 * addressing view model it inherits. It tracks the read/write switch event to enable or disable
 * itself. Unload must be called to detach that handler and unload the addressing view model.
 */
using System;
using System.Linq.Expressions;
using System.Windows;
using Extension.DALI.Interfaces;
using Extension.DALI.Localization;
using Extension.DALI.Model;
using Microsoft.Practices.Prism.Events;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Talmevio.Communication;
using lanleLor.Talmevio.Communication.Events;
using lanleLor.Talmevio.Communication.Filter;
using lanleLor.Talmevio.ViewModels.Dali.AddressesAndGroups;
using lanleLor.GUI.ViewModels;

namespace lanleLor.Talmevio.ViewModels.Dali.Buttons
{
    public class DaliButtonsViewModel : DaliButtonsViewModelBase
    {
        private bool _isDgs11;
        public bool HasGroups { get; set; }

        /// <summary>
        /// Set once in the constructor from the description's DaliParams.IsDgs11, and announced so
        /// bindings can show or hide the related controls.
        /// </summary>
        public bool IsDgs11
        {
            get { return _isDgs11; }
            private set
            {
                _isDgs11 = value;
                OnPropertyChanged(() => IsDgs11);
            }
        }

        public DaliButtonsViewModel(DaliAddressesAndGroupsViewModel parent,
            IMessageBoxService messageBox,
            IEventAggregator eventAggregator,
            ISimulationMode simulationMode,
            DaliCommandsManager commandsManager,
            LightDeviceDescription description,
            ReadTimeoutManagerViewModel readTimeoutManagerViewModel,
            IPropertiesToBeRefreshedProvider propertiesToBeRefreshedProvider,
            ICommunicationController communicationController,
            INewDaliGenerationCommunicationFilter newDaliGenerationCommunicationFilter,
            IDispatcherService dispatcherService)
            : base(
                parent, eventAggregator, description, messageBox, simulationMode, commandsManager, readTimeoutManagerViewModel,
                propertiesToBeRefreshedProvider, communicationController, newDaliGenerationCommunicationFilter, dispatcherService)
        {
            HasConflict = false;
            IsDgs11 = description.DaliParams.IsDgs11;
            HasOverlappingGroups = false;
            // True when the description declares at least one group. A group count of zero leaves
            // it false.
            HasGroups = description.NumberOfGroups > 0;

            _eventAggregator.GetEvent<SwitchToReadWriteEvent>().Subscribe(OnSwitchToReadWriteEvent);
            // Called directly because HasConflict = false matches the field's default. The
            // HasConflict setter then returns early and would never build the first conflict
            // message.
            SetConflictMessage(HasConflict);
        }

        /// <summary>
        /// A true event value disables the panel and false enables it. The two computed properties
        /// read IsEnabled, so they are announced again to refresh their bindings. The base
        /// constructor subscribes its own handler to the same event, so both run.
        /// </summary>
        private void OnSwitchToReadWriteEvent(bool e)
        {
            IsEnabled = !e;
            OnPropertyChanged(() => ResolveConflictsEnabled);
            OnPropertyChanged(() => IsNewAddressingOrResettingEnabled);
        }

        public void ShowAddressesInOverlappingGroups()
        {
            _parent.ShowAddressesInOverlappingGroups();
        }

        public void HideAddressesInOverlappingGroups()
        {
            _parent.HideAddressesInOverlappingGroups();
        }

        public void StartNewAddressing()
        {
            NewAddressing.Start();
        }

        public override void Unload()
        {
            // Passes the same method reference that was subscribed, which Prism uses to find and
            // remove the subscription.
            _eventAggregator.GetEvent<SwitchToReadWriteEvent>().Unsubscribe(OnSwitchToReadWriteEvent);
            NewAddressing.Unload();
        }
    }
}
