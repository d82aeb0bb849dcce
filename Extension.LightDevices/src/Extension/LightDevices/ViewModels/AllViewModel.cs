/*
 * Base view model for the "All" overview of a DALI channel: it keeps output rows in an observable
 * list and exposes a sorted view of them for binding. The constructor fixes column visibilities
 * and toggle permissions from the device capabilities, the sensor flag and the mode, and
 * subscribes to SwitchToReadWriteEvent so that IsEnabled follows each published value. Subclasses
 * fill Outputs and may change the visibilities that have protected setters.
 */
using Extension.DALI.Localization;
using Extension.DALI.Model;
using Extension.DALI.ViewModels;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Base.Events;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using Microsoft.Practices.Prism.Events;
using System;

namespace Extension.LightDevices.ViewModels
{
    public abstract class AllViewModel : DaliChannelViewModelBase
    {
        #region IView-Related Members

        public AllViewMode Mode { get; }

        public ICollectionView View { get; }

        #endregion View-Related Members

        #region Member Declarations
        private CollectionViewSource _collectionViewSource;
        protected IDispatcherService DispatcherService;
        /// <summary>
        /// Resolved to strings once at construction, so they keep the text of the culture active at
        /// that moment.
        /// </summary>
        protected readonly string ActiveText;
        protected readonly string InactiveText;
        #endregion Member Declarations

        #region Public properties

        public ObservableCollection<OutputRowViewModel> Outputs { get; }

        public System.Windows.Visibility AdditionalFunctionStatusVisibility { get; }

        public System.Windows.Visibility StaircaseFunctionStatusVisibility { get; }

        /// <summary>
        /// The Collapsed initializer is always replaced in the constructor by the value derived
        /// from HasSlaveTypeInformation.
        /// </summary>
        public System.Windows.Visibility SlaveTypeVisibility { get; } = Visibility.Collapsed;

        public System.Windows.Visibility SensorVisibility { get; }

        public System.Windows.Visibility DaliTypeVisibility { get; protected set; }

        public Visibility BurnInVisibility { get; protected set; } = Visibility.Collapsed;
        public Visibility ForceLockLVisibility { get; protected set; } = Visibility.Collapsed;


        public bool CanToggleStaircaseFunction { get; }
        public bool CanToggleAdditionalFunction { get; }

        #endregion Public properties

        protected AllViewModel(AllViewMode mode, byte channel, bool hasSensorColumn, LightDeviceCapabilities deviceCapabilities, IDispatcherService dispatcherService, IEventAggregator eventAggregator)
        {
            DispatcherService = dispatcherService;
            Mode = mode;
            Outputs = new ObservableCollection<OutputRowViewModel>();

            // Rows sort by ItemType descending, then ItemIndex ascending: rows with equal ItemType
            // appear in index order 0, 1, 2, and a row with a larger ItemType goes above all of
            // them. Because the source is an ObservableCollection, rows added to Outputs later
            // show up in View already in this order.
            _collectionViewSource = new CollectionViewSource()
            {
                Source = Outputs,
                SortDescriptions =
                {
                    new SortDescription(nameof(OutputRowViewModel.ItemType), ListSortDirection.Descending), 
                    new SortDescription(nameof(OutputRowViewModel.ItemIndex), ListSortDirection.Ascending)
                }
            };
            View = _collectionViewSource.View;
            Channel = channel;

            CanToggleStaircaseFunction = deviceCapabilities.CanToggleStaircaseFunction;
            CanToggleAdditionalFunction = deviceCapabilities.CanToggleAdditionalFunction;

            Caption = LocalizableStrings.Messages["All"].ToString();

            ActiveText = LocalizableStrings.Messages["Active"].ToString();
            InactiveText = LocalizableStrings.Messages["Inactive"].ToString();

            SlaveTypeVisibility = deviceCapabilities.HasSlaveTypeInformation ? Visibility.Visible : Visibility.Collapsed;
            SensorVisibility = hasSensorColumn ? Visibility.Visible : Visibility.Collapsed;

            AdditionalFunctionStatusVisibility = deviceCapabilities.DisplayStatusOfAdditionalFunction ? Visibility.Visible : Visibility.Collapsed;
            StaircaseFunctionStatusVisibility = deviceCapabilities.DisplayStatusOfStaircaseFunction ? Visibility.Visible : Visibility.Collapsed;

            // Starts visible only in GroupsAndSlaves mode; the protected setter lets subclasses
            // change it afterwards.
            DaliTypeVisibility = mode == AllViewMode.GroupsAndSlaves ? Visibility.Visible : Visibility.Collapsed;

            // A true payload disables the view model and false enables it, on every publish;
            // IsEnabled is not touched here before the first event arrives.
            eventAggregator.GetEvent<SwitchToReadWriteEvent>().Subscribe(b =>
            {
                IsEnabled = !b;
            });
        }
    }
}
