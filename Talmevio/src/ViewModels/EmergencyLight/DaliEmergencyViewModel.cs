/*
 * Keeps the list of emergency-light rows in step with the device and routes device replies to the
 * matching row. ManageItems adds and removes rows from the set of used ids. Each new row is seeded
 * with the auto-test answer recorded earlier by SetEmergencyCapabilities, so capabilities should
 * arrive before the rows are created. Status, result and level replies are looked up by id and
 * dropped without notice when no row matches. Two event subscriptions made in the constructor
 * toggle configuration mode and swap row ids, and Unload releases both.
 */
using Extension.DALI.Interfaces;
using Extension.DALI.Localization;
using Extension.DALI.Model;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Talmevio.Communication;
using lanleLor.Talmevio.Communication.Events;
using Microsoft.Practices.Prism.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace lanleLor.Talmevio.ViewModels.EmergencyLight
{
    public class DaliEmergencyViewModel : ViewModelBase, IEmergencyViewModel,
        IEmergencyReceiver, IItemNamesRecevier
    {
        private readonly IMessageBoxService _messageBox;
        private readonly IEventAggregator _eventAggregator;
        private readonly DaliCommandsManager _commandsManager;
        /// <summary>
        /// Localized Yes/No texts, cached once for the auto-test column.
        /// </summary>
        private readonly string _yes;
        private readonly string _no;
        private DaliEmergencyRowViewModel _selectedValue;
        private CollectionViewSource _collectionViewSource;
        /// <summary>
        /// Auto-test capability per device id, kept even for ids that have no row yet.
        /// </summary>
        private readonly Dictionary<int, bool> _autoTestCapability = new Dictionary<int, bool>();
        private ObservableCollection<DaliEmergencyRowViewModel> _items;
        private readonly SubscriptionToken _subscriptionToken;

        public ObservableCollection<DaliEmergencyRowViewModel> Items
        {
            get => _items;
            set
            {
                _items = value;
                OnPropertyChanged(() => Items);
            }
        }

        public DaliEmergencyViewModel(IMessageBoxService messageBox,IEventAggregator eventAggregator, 
            DaliCommandsManager commandsManager)
        {
            _messageBox = messageBox;
            _eventAggregator = eventAggregator;
            _commandsManager = commandsManager;
            Items = new ObservableCollection<DaliEmergencyRowViewModel>();
            // Rows are shown through a view sorted by Id, so a row whose id changes moves only
            // after the view is refreshed.
            CollectionViewSource = new CollectionViewSource { Source = Items };
            CollectionViewSource.SortDescriptions.Add(new SortDescription("Id", ListSortDirection.Ascending));
            _yes = (string)LocalizableStrings.Messages["Yes"];
            _no = (string)LocalizableStrings.Messages["No"];
            _eventAggregator.GetEvent<SwitchToReadWriteEvent>().Subscribe(SetConfigurationMode);
            // The swap handler is kept by token and marshalled to the UI thread, because ChangeId
            // edits bound rows and refreshes the view.
            _subscriptionToken = _eventAggregator.GetEvent<DaliSwapBallastsEvent>()
                .Subscribe(ChangeId, ThreadOption.UIThread);
        }

        public CollectionViewSource CollectionViewSource
        {
            get => _collectionViewSource;
            set
            {
                _collectionViewSource = value;
                OnPropertyChanged(() => CollectionViewSource);
            }
        }
       
        public DaliEmergencyRowViewModel SelectedValue
        {
            get => _selectedValue;
            set
            {
                // Rows count as the same selection when their ids match, so replacing a row object
                // with another of the same id raises nothing.
                if (_selectedValue != null && value != null && _selectedValue.Id == value.Id
                    || _selectedValue == null && value == null)
                {
                    return;
                }

                _selectedValue = value;
                if (_selectedValue != null)
                {
                    // Selecting any row hides the test buttons on every row.
                    Items.ToList().ForEach(i => { i.TestStatus.IsButtonVisible = false; });
                }
                OnPropertyChanged(() => SelectedValue);
            }
        }

        /// <summary>
        /// Plain property with no change notification; it is copied into new rows and flipped by
        /// SetConfigurationMode.
        /// </summary>
        public bool IsConfigurationMode { get; set; }

        public void ManageItems(byte channel, IList<int> usedDeviceIds)
        {
            // Both lists come from Except, which yields distinct values, so a repeated id in
            // usedDeviceIds adds only one row; channel is not consulted.
            var listToDelete = Items.Select(i => i.Id).Except(usedDeviceIds).ToList();
            var listToAdd = usedDeviceIds.Except(Items.Select(i => i.Id)).ToList();

            listToDelete.ForEach(i =>
            {
                // First cannot fail here, because each id in listToDelete was taken from Items.
                Items.Remove(Items.First(e => e.Id == i));
            });

            listToAdd.ForEach(i =>
            {
                Items.Add(new DaliEmergencyRowViewModel(i,_messageBox, _eventAggregator, _commandsManager)
                {
                    IsConfigurationMode = IsConfigurationMode,
                    AutoTest = GetAutoTestCapability(i)
                });
            });
        }

        private string GetAutoTestCapability(int index)
        {
            bool autoTest;
            if (_autoTestCapability.TryGetValue(index, out autoTest))
            {
                return autoTest ? _yes : _no;
            }
            // Ids with no recorded capability show as No.
            return _no;
        }
        
        /// <summary>
        /// Adds or overwrites the entry; rows already created keep the AutoTest text they got at
        /// creation.
        /// </summary>
        public void SetEmergencyCapabilities(byte channel, int id, bool autoTest)
        {
            if (!_autoTestCapability.ContainsKey(id))
            {
                _autoTestCapability.Add(id, autoTest);
                return;
            }

            _autoTestCapability[id] = autoTest;
        }

        public void SetEmergencyTestStatus(byte channel, int id, EmergencyTestStatusOverview emergencyTestStatusOverview)
        {
            var row = Items.FirstOrDefault(i => i.Id == id);
            if (row == null) return;
            row.TestStatus.SetTestTypeAndStatus(
                (EmergencyTestTypes)emergencyTestStatusOverview.EmergencyTestType,
                emergencyTestStatusOverview.EmergencyTestStatus
                );
            // Only the Running status counts as active. SetEmergencyTestResult reads this flag, so
            // a status reply must come before the matching result reply, which is the order Load
            // requests them in.
            row.AnyTestActive = emergencyTestStatusOverview.EmergencyTestStatus == EmergencyTestStatus.Running;
        }

        public void SetEmergencyTestResult(byte channel, int id, EmergencyTestResultOverview emergencyTestResultOverview)
        {
            var row = Items.FirstOrDefault(i => i.Id == id);
            row?.TestResult.FillData(row.AnyTestActive,
                emergencyTestResultOverview.B2,
                emergencyTestResultOverview.B3,
                emergencyTestResultOverview.DataOfRespectiveTestResult);
        }

        public void SetEmergencyLevel(byte channel, int id, int value)
        {
            var row = Items.FirstOrDefault(i => i.Id == id);
            // Assigning Level also sends the value back to the device through the row's setter,
            // unless it equals the current level.
            if (row != null) row.Level = value;
        }

        public override void Unload()
        {
            // Releases both subscriptions made in the constructor, one by handler and one by
            // token.
            _eventAggregator.GetEvent<SwitchToReadWriteEvent>().Unsubscribe(SetConfigurationMode);
            _eventAggregator.GetEvent<DaliSwapBallastsEvent>().Unsubscribe(_subscriptionToken);
        }

        private void SetConfigurationMode(bool e)
        {
            // Configuration mode is the negation of the event argument, so e of false turns it on.
            if (IsConfigurationMode == !e)
            {
                return;
            }
          
            IsConfigurationMode = !e;
            Items.ToList().ForEach(i =>
            {
                i.IsConfigurationMode = IsConfigurationMode;
            });
            
        }

        public void ChangeId(Tuple<byte, byte> tuple)
        {
            // Swaps the ids of the two rows named in the tuple. If only one row exists, it takes
            // the other id, and the refresh re-sorts the view.
            var first = Items.FirstOrDefault(i => i.Id == tuple.Item1);
            var second = Items.FirstOrDefault(i => i.Id == tuple.Item2);
            first?.ChangeId(tuple.Item2);
            second?.ChangeId(tuple.Item1);
            CollectionViewSource.View.Refresh();
        }

        public void OnEmergencyCapable(Response emergencyCapableResponse)
        {
        }

        public void OnConvertersEnabled(Response converterEnabledResponse)
        {
        }

        public void OnEmergencyLevels(byte channel, byte offset, byte[] levels)
        {
        }
        public void OnEmergencyScheduleTimmings(EmergencyScheduleTimmings emergencyScheduleTimmings)
        {
        }

        public void SetGroupName(byte channel, int @group, string name)
        {
        }

        public void SetSlaveName(byte channel, int slave, string name)
        {
        }
    }
}
