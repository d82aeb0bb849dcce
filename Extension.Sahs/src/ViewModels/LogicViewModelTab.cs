/*
 * Builds and runs the logic tab. The constructor asks the logic service which logics are
 * configured and walks 24 item slots, mapping each to a channel. It creates one item view model
 * for every slot whose channel is configured, choosing the class and logic type from its function
 * mode. Changing the selection deinitializes the old item, clears cyclic telegrams and initializes
 * the new one. Entering or leaving the tab manages the revoke menu and telegrams. RevokeEvent
 * resets the connection indicators of function items.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;
using Extension.Elvotix.Communication.Services.Events;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Devices;
using Extension.Elvotix.Localization;
using Extension.Elvotix.Model;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using Microsoft.Practices.Prism.Events;

namespace Extension.Elvotix.ViewModels
{
    public class LogicViewModelTab : TabItemViewModelBase
    {
        public ObservableCollection<LogicItemViewModel> LogicItems { get; set; }
        public CollectionViewSource LogicsSource { get; set; }
        private LogicItemViewModel _selectedLogicItem;

        private readonly SasDevice _device;

        public LogicViewModelTab(SasDevice device, ISahParameterServices parameterServices,
            IEventAggregator eventAggregator, IMessageBoxService messageBoxService)
        {
            Caption = LocalizableStrings.Messages["Logic"].ToString();
            var sahLogicService = parameterServices.GetService<ISahLogicService>();

            // This configured list alone decides which slots get an item. Each item's model comes
            // from GetSahLogicParameters for its channel.
            var logics = sahLogicService.GetAllNecessarySahLogicParameters();

            var sahLogicParameters = sahLogicService.GetAllSahLogicParameters().ToList();
            var items = new ObservableCollection<LogicItemViewModel>();

            // The counter i is both the device slot and the item number, so captions run from 1 to
            // 24. A slot is skipped when its channel is not configured or its mode matches none of
            // the checks. The list can therefore be shorter than 24 and have gaps in its
            // numbering.
            for (byte i = 0; i < 24; i++)
            {
                var channelIndex = device.GetSahLogicChannelIndex(i);
                var sahLogic = sahLogicService.GetSahLogicParameters(channelIndex);

                // When several entries share a channel, the first one wins.
                var necessarySahLogic = logics.FirstOrDefault(x => x.ChannelIndex == channelIndex);

                if (necessarySahLogic != null)
                {
                    // These checks are separate ifs, but the mode holds a single value, so each
                    // slot yields at most one item. Threshold mode uses its own view model class,
                    // and the rest map to a LogicType.
                    if (necessarySahLogic.FunctionLogicMode == FunctionLogicMode.And)
                        items.Add(new FunctionLogicItemViewModel(device, sahLogic, channelIndex, parameterServices,
                            eventAggregator, messageBoxService, LogicType.And, i));
                    if (necessarySahLogic.FunctionLogicMode == FunctionLogicMode.Or)
                        items.Add(new FunctionLogicItemViewModel(device, sahLogic, channelIndex, parameterServices,
                            eventAggregator, messageBoxService, LogicType.Or, i));
                    if (necessarySahLogic.FunctionLogicMode == FunctionLogicMode.ExclusiveOr)
                        items.Add(new FunctionLogicItemViewModel(device, sahLogic, channelIndex, parameterServices,
                            eventAggregator, messageBoxService, LogicType.Xor, i));
                    if (necessarySahLogic.FunctionLogicMode == FunctionLogicMode.Gate)
                        items.Add(new FunctionLogicItemViewModel(device, sahLogic, channelIndex, parameterServices,
                            eventAggregator, messageBoxService, LogicType.Gate, i));
                    if (necessarySahLogic.FunctionLogicMode == FunctionLogicMode.Bit1Inverter)
                        items.Add(new FunctionLogicItemViewModel(device, sahLogic, channelIndex, parameterServices,
                            eventAggregator, messageBoxService, LogicType.Bit1Inverter, i));
                    if (necessarySahLogic.FunctionLogicMode == FunctionLogicMode.Threshold)
                        items.Add(new ThresholdLogicItemViewModel(device, sahLogic, channelIndex, parameterServices,
                            eventAggregator, messageBoxService, i));
                }
            }

            // Both properties point at the same collection instance.
            LogicsSource = new CollectionViewSource { Source = items };
            LogicItems = items;
            _device = device;

            // The revoke payload is ignored by Reset.
            eventAggregator.GetEvent<RevokeEvent>().Subscribe(Reset);
        }

        /// <summary>
        /// Telegrams are cleared before the selected item re-queries, so its requests start from an
        /// empty cyclic list.
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();
            _device.AddRevokeMenu();
            _device.ClearCyclicalTelegrams();
            SelectedLogicItem?.InitializeStates(true);
            _device.DisplayHelp(HelpPage.LogicThreshold);
        }

        /// <summary>
        /// The selected item is not deinitialized here. Only the menu is removed and the telegrams
        /// cleared.
        /// </summary>
        public override void OnLeave()
        {
            base.OnLeave();
            _device.RemoveRevokeMenu();
            _device.ClearCyclicalTelegrams();
        }

        /// <summary>
        /// Only function items are reset. Threshold items keep their state.
        /// </summary>
        public void Reset(bool reset)
        {
            foreach (var item in LogicItems)
            {
                if (item is FunctionLogicItemViewModel functionLogicItem)
                {
                    functionLogicItem.Reset();
                }
            }
        }

        public LogicItemViewModel SelectedLogicItem
        {
            get => _selectedLogicItem;
            // The order is: deinitialize the old item, clear telegrams, then initialize the new
            // one. Setting the same item again still runs both calls, and null is allowed on
            // either side.
            set
            {
                _selectedLogicItem?.InitializeStates(false);
                _selectedLogicItem = value;
                _device.ClearCyclicalTelegrams();
                _selectedLogicItem?.InitializeStates(true);
                OnPropertyChanged(nameof(SelectedLogicItem));
            }
        }
    }
}
