/*
 * Presents one channel's devices and groups in a sorted list and mirrors live state for whichever
 * entry is selected. Callbacks from the communication side report statuses, levels, failures,
 * timers, names, enabled slaves and group membership. Each callback checks the current
 * SelectedItem and updates only the display properties that match it. Choosing a new entry first
 * clears the old rendered values and, when the parent tab is entered, tells the communication
 * filter which slave or group to poll. User commands read SelectedItem and queue switch, level,
 * staircase, slave or burn-in requests for it, while a read-write event toggles IsEnabled and
 * every command together.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Extension.DALI.Communication;
using Extension.DALI.Interfaces;
using Extension.DALI.Localization;
using Extension.DALI.Model;
using Extension.DALI.ViewModels;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Operations;
using lanleLor.GUI.Controls;
using lanleLor.Talmevio.Communication.Filter;
using lanleLor.Talmevio.ExtensionMethods;
using lanleLor.Base.Logger;
using lanleLor.Utils;
using Microsoft.Practices.Prism.Events;
using Status = lanleLor.GUI.Controls.Status;

namespace lanleLor.Talmevio.ViewModels.Dali.Detail
{
  /// <summary>
  /// Keeps the detail list and the selected entry's state for one channel. As an IEmergencyReceiver
  /// it removes emergency-capable devices from the list and leaves the other emergency callbacks
  /// empty.
  /// </summary>
  public class DeviceDetailViewModel : DaliChannelViewModelBase, IEmergencyReceiver
  {
    /// <summary>
    /// Last level reported for the selected entry, in the 0 to 255 range; its text form is kept in
    /// _actualValueRendered.
    /// </summary>
    private int _actualValue;
    /// <summary>
    /// Level picked by the user but not yet sent; SetBrightnessLogic casts it to byte.
    /// </summary>
    private int _newBrightness;
    private DeviceDetailItem _selectedDeviceDetailItem;
    private Status _status;
    private Status _lampFault;
    private Status _ballastFault;
    private Status _basisBrightnessStatus;
    private Status _forceLockStatus;

    private bool _selectedItemIsSlave;
    private bool _someItemIsSelected;
    private bool _selectedItemIsGroup;
    private bool _slaveControlsEnabled;
    private bool _staircaseControlsEnabled;
    private bool _burnInEnabled;
    /// <summary>
    /// Hidden until a device or slave entry is selected; driven only by the SelectedItemIsSlave
    /// setter.
    /// </summary>
    private Visibility _slaveItemOptionsVisibility = Visibility.Hidden;
    /// <summary>
    /// True after the user changes NewBrightness, and false again once a level or switch request
    /// has been queued.
    /// </summary>
    private bool _newBrightnessChanged;

    private readonly INewDaliGenerationCommunicationFilter _communicationFilter;
    private readonly IConfigurationProvider _configurationProvider;
    private readonly ICommandSender _commandSender;
    private readonly IDaliItemsDataManager _daliItemsDataManager;
    private readonly IDispatcherService _dispatcherService;
    private readonly ICommunicationController _communicationController;
    private readonly LightDeviceDescription _lightDeviceDescription;
    /// <summary>
    /// Owning container; only its IsTabEntered flag is read, to decide whether selecting an entry
    /// should enable detailed polling.
    /// </summary>
    private readonly DevicesDetailsContainerViewModel _parent;
    private string _burnInTimeLeft;
    private string _operatingHours;
    private string _burnInMode;
    private string _staircaseFunctionMode;
    private string _slaveFunctionMode;
    private string _actualValueRendered;
    /// <summary>
    /// Text shown before NewBrightness is first set; later values are rendered by the NewBrightness
    /// setter.
    /// </summary>
    private string _newValueRendered = "0 (0%)";
    private static readonly Logger Log = Logger.GetLogger();
    /// <summary>
    /// Labels built once in the constructor and exposed for binding; nothing else in this class
    /// reads them.
    /// </summary>
    public List<string> ComboBoxItemsContent { get; private set; }

    public override void Dispose()
    {
      base.Dispose();
      // The data manager's event holds a reference to this instance, so without this line
      // GroupsChanged would keep firing after disposal.
      _daliItemsDataManager.GroupsChanged -= GroupsChanged;
    }

    /// <summary>
    /// Channel is fixed for the life of the instance; every filter call, configuration lookup and
    /// command uses it.
    /// </summary>
    public DeviceDetailViewModel(byte channel,
                                 INewDaliGenerationCommunicationFilter communicationFilter,
                                 IConfigurationProvider configurationProvider,
                                 ICommandSender commandSender,
                                 DevicesDetailsContainerViewModel parent,
                                 IEventAggregator eventAggregator,
                                 IDaliItemsDataManager daliItemsDataManager,
                                 IDispatcherService dispatcherService,
                                 LightDeviceDescription lightDeviceDescription,
                                 ICommunicationController communicationController)
    {
      _parent = parent;
      Channel = channel;
      _communicationFilter = communicationFilter;
      _configurationProvider = configurationProvider;
      _commandSender = commandSender;
      _daliItemsDataManager = daliItemsDataManager;
      _dispatcherService = dispatcherService;
      _lightDeviceDescription = lightDeviceDescription;
      _communicationController = communicationController;

      // Subscribed here and removed only in Dispose, so each instance has to be disposed to detach
      // from the data manager.
      daliItemsDataManager.GroupsChanged += GroupsChanged;

      Items = new ObservableCollection<DeviceDetailItem>();
      // The view sorts by Type and then Number, so the order on screen differs from insertion
      // order in Items, which is what Items.First() uses elsewhere.
      ItemsSource = new CollectionViewSource { Source = Items };
      ItemsSource.SortDescriptions.Add(new System.ComponentModel.SortDescription { Direction = ListSortDirection.Ascending, PropertyName = "Type" });
      ItemsSource.SortDescriptions.Add(new System.ComponentModel.SortDescription { Direction = ListSortDirection.Ascending, PropertyName = "Number" });

      ComboBoxItemsContent = new RelativeDimmingLabelCreator().CreateLabels();

      // Each command runs its handler with no extra check until the first SwitchToReadWriteEvent
      // overwrites its CanExecuteFlag.
      ActivateStaircase = new DelegateBasedCommand(ActivateStaircaseLogic);
      DeactivateStaircase = new DelegateBasedCommand(DeactivateStaircaseLogic);
      ActivateSlave = new DelegateBasedCommand(ActivateSlaveLogic);
      DeactivateSlave = new DelegateBasedCommand(DeactivateSlaveLogic);
      SetBrightness = new DelegateBasedCommand(SetBrightnessLogic);
      Switch = new DelegateBasedCommand<bool>(SwitchLogic);
      ActivateBurnIn = new DelegateBasedCommand(ActivateBurnInLogic);
      DeactivateBurnIn = new DelegateBasedCommand(DeactivateBurnInLogic);

      // The payload t drives IsEnabled and all eight command flags the same way. With t true,
      // IsEnabled and every CanExecuteFlag become false; with t false they all become true. The
      // local is named readOnly but holds the same value as IsEnabled.
      eventAggregator.GetEvent<SwitchToReadWriteEvent>().Subscribe(t =>
                                                                   {
                                                                     IsEnabled = !t;
                                                                     var readOnly = !t;
                                                                     ((DelegateBasedCommandBase)ActivateStaircase).CanExecuteFlag = readOnly;
                                                                     ((DelegateBasedCommandBase)DeactivateStaircase).CanExecuteFlag = readOnly;
                                                                     ((DelegateBasedCommandBase)ActivateSlave).CanExecuteFlag = readOnly;
                                                                     ((DelegateBasedCommandBase)DeactivateSlave).CanExecuteFlag = readOnly;
                                                                     ((DelegateBasedCommandBase)SetBrightness).CanExecuteFlag = readOnly;
                                                                     ((DelegateBasedCommandBase)Switch).CanExecuteFlag = readOnly;
                                                                     ((DelegateBasedCommandBase)ActivateBurnIn).CanExecuteFlag = readOnly;
                                                                     ((DelegateBasedCommandBase)DeactivateBurnIn).CanExecuteFlag = readOnly;
                                                                   });

    }

    /// <summary>
    /// May run on whatever thread raises GroupsChanged, so the work is passed to the dispatcher
    /// before Items, which the UI binds to, is changed. Events for other channels are ignored in
    /// both branches.
    /// </summary>
    private void GroupsChanged(object sender, GroupAction e)
    {
      _dispatcherService.Invoke(() =>
                                {
                                  if (e.ActionType == GroupActionType.Remove && Channel == e.Channel)
                                  {
                                    // Removes every group entry with the given number; device
                                    // entries that share the number stay.
                                    Items.Remove(d => d.Type.IsGroup() && d.Number == e.GroupNumber);
                                  }
                                  else if (e.ActionType == GroupActionType.Add && Channel == e.Channel)
                                  {
                                    // The duplicate check compares against a freshly built item,
                                    // so it finds an existing entry only through
                                    // DeviceDetailItem's equality.
                                    if (!Items.Contains(new DeviceDetailItem(ItemType.Group, e.GroupNumber)))
                                    {
                                      Items.Add(new DeviceDetailItem(ItemType.Group, e.GroupNumber));
                                    }
                                  }
                                }
                                , DispatcherPriority.Normal);
    }

    public ObservableCollection<DeviceDetailItem> Items { get; }
    public CollectionViewSource ItemsSource { get; }

    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Ignored for now")]
    public bool SlaveControlsEnabled
    {
      get { return _slaveControlsEnabled; }
      private set
      {
        _slaveControlsEnabled = value;
        OnPropertyChanged(() => SlaveControlsEnabled);
      }
    }

    public bool StaircaseControlsEnabled
    {
      get { return _staircaseControlsEnabled; }
      private set
      {
        _staircaseControlsEnabled = value;
        OnPropertyChanged(() => StaircaseControlsEnabled);
      }
    }

    public bool BurnInEnabled
    {
      get { return _burnInEnabled; }
      private set
      {
        _burnInEnabled = value;
        OnPropertyChanged(() => BurnInEnabled);
      }
    }

    public bool SomeItemIsSelected
    {
      get
      {
        return _someItemIsSelected;
      }
      private set
      {
        _someItemIsSelected = value;
        OnPropertyChanged(() => SomeItemIsSelected);
      }
    }

    public bool SelectedItemIsGroup
    {
      get
      {
        return _selectedItemIsGroup;
      }
      private set
      {
        _selectedItemIsGroup = value;
        OnPropertyChanged(() => SelectedItemIsGroup);
      }
    }


    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Ignored for now")]
    public DeviceDetailItem SelectedItem
    {
      get
      {
        return _selectedDeviceDetailItem;
      }
      // Every clear step runs before the type checks. The rendered texts are cleared and the
      // staircase, slave and burn-in controls disabled, so the previous entry's text is not shown
      // while new callbacks are awaited. ActualValue, Status, LampFault, BallastFault,
      // BasisBrightness and ForceLockStatus are not reset and keep the previous entry's values
      // until the next matching callback.
      set
      {
        _selectedDeviceDetailItem = value;
        SomeItemIsSelected = value != null;
        ActualValueRendered = null;
        BurnInTimeLeft = null;
        HoursOfOperation = null;
        BurnInMode = null;
        StaircaseFunctionMode = null;
        SlaveFunctionMode = null;
        StaircaseControlsEnabled = false;
        SlaveControlsEnabled = false;
        BurnInEnabled = false;

        // && binds tighter than ||, so this reads as (non-null and Device) or (non-null and
        // Slave); both kinds are handled as slaves.
        if (value != null && value.Type == ItemType.Device || value != null && value.Type == ItemType.Slave)
        {
          // Detailed polling is requested only while the parent tab is entered; selecting at other
          // times changes only the local flags.
          if (_parent.IsTabEntered)
          {
            _communicationFilter.EnableDetailedViewRelatedPropertiesForSlave(Channel, value.Number);
          }
          SelectedItemIsSlave = true;
          SelectedItemIsGroup = false;
        }
        else if (value != null && value.Type == ItemType.Group)
        {
          if (_parent.IsTabEntered)
          {
            _communicationFilter.EnableDetailedViewRelatedPropertiesForGroup(Channel, value.Number);
          }
          SelectedItemIsSlave = false;
          SelectedItemIsGroup = true;
        }

        // For a null value or a type other than Device, Slave or Group, SelectedItemIsSlave and
        // SelectedItemIsGroup keep their previous values; only SomeItemIsSelected reflects the
        // null.
        OnPropertyChanged(() => SelectedItem);
      }
    }



    public Visibility SlaveItemOptionsVisibility
    {
      get { return _slaveItemOptionsVisibility; }
      private set
      {
        _slaveItemOptionsVisibility = value;
        OnPropertyChanged(() => SlaveItemOptionsVisibility);
      }
    }
    public string ActualValueRendered
    {
      get { return _actualValueRendered; }
      private set
      {
        _actualValueRendered = value;
        OnPropertyChanged(() => ActualValueRendered);
      }
    }
    public string BurnInTimeLeft
    {
      get { return _burnInTimeLeft; }
      private set
      {
        _burnInTimeLeft = value;
        OnPropertyChanged(() => BurnInTimeLeft);
      }
    }

    public string HoursOfOperation
    {
      get { return _operatingHours; }
      private set
      {
        _operatingHours = value;
        OnPropertyChanged(() => HoursOfOperation);
      }
    }
    public string BurnInMode
    {
      get { return _burnInMode; }
      private set
      {
        _burnInMode = value;
        OnPropertyChanged(() => BurnInMode);
      }
    }

    public string StaircaseFunctionMode
    {
      get { return _staircaseFunctionMode; }
      private set
      {
        _staircaseFunctionMode = value;
        OnPropertyChanged(() => StaircaseFunctionMode);
      }
    }

    public string SlaveFunctionMode
    {
      get { return _slaveFunctionMode; }
      private set
      {
        _slaveFunctionMode = value;
        OnPropertyChanged(() => SlaveFunctionMode);
      }
    }

    public Status LampFault
    {
      get { return _lampFault; }
      private set
      {
        _lampFault = value;
        OnPropertyChanged(() => LampFault);
      }
    }

    public Status BallastFault
    {
      get { return _ballastFault; }
      private set
      {
        _ballastFault = value;
        OnPropertyChanged(() => BallastFault);
      }
    }

    public Status BasisBrightness
    {
      get { return _basisBrightnessStatus; }
      private set
      {
        _basisBrightnessStatus = value;
        OnPropertyChanged(() => BasisBrightness);
      }
    }

    public Status ForceLockStatus
    {
      get { return _forceLockStatus; }
      private set
      {
        _forceLockStatus = value;
        OnPropertyChanged(() => ForceLockStatus);
      }
    }

    public ICommand Switch { get; }
    public ICommand ActivateStaircase { get; }
    public ICommand DeactivateStaircase { get; }
    public ICommand ActivateSlave { get; }
    public ICommand DeactivateSlave { get; }
    public ICommand ActivateBurnIn { get; }
    public ICommand DeactivateBurnIn { get; }
    public ICommand SetBrightness { get; }

    public bool SelectedItemIsSlave
    {
      get { return _selectedItemIsSlave; }
      private set
      {
        // Visibility is set before the backing field, so its change notification fires before
        // SelectedItemIsSlave's.
        SlaveItemOptionsVisibility = value ? Visibility.Visible : Visibility.Hidden;
        _selectedItemIsSlave = value;
        OnPropertyChanged(() => SelectedItemIsSlave);
      }
    }

    public Status Status
    {
      get { return _status; }
      private set
      {
        _status = value;
        OnPropertyChanged(() => Status);
      }
    }
    public int NewBrightness
    {
      get { return _newBrightness; }
      set
      {
        // Setting the current value again returns here, so it does not mark NewBrightnessChanged.
        if (value == _newBrightness)
        {
          return;
        }
        _newBrightness = value;
        // 100 * value is integer math, then divided by 255.0 and rounded. For example, 128 gives
        // 12800 / 255 = 50.2, rendered "128 (50 %)", and 255 gives "255 (100 %)".
        var percentage = (int)Math.Round(100 * value / 255.0, 0);
        NewBrightnessRendered = $"{value} ({percentage} %)";
        NewBrightnessChanged = true;
        OnPropertyChanged(() => NewBrightness);
      }
    }
    public string NewBrightnessRendered
    {
      get { return _newValueRendered; }
      private set
      {
        _newValueRendered = value;
        OnPropertyChanged(() => NewBrightnessRendered);
      }
    }

    public bool NewBrightnessChanged
    {
      get { return _newBrightnessChanged; }
      private set
      {
        _newBrightnessChanged = value;
        OnPropertyChanged(() => NewBrightnessChanged);
      }
    }

    public int ActualValue
    {
      get { return _actualValue; }
      private set
      {
        _actualValue = value;
        // Unlike NewBrightness there is no equality check, so every report re-renders and
        // notifies. The formula is the same: 64 gives 6400 / 255 = 25.1, rendered "64 (25 %)".
        var percentage = (int)Math.Round(100 * value / 255.0, 0);
        ActualValueRendered = $"{value} ({percentage} %)";
        OnPropertyChanged(() => ActualValue);
      }
    }

    /// <summary>
    /// Ignored when nothing or a group is selected, or when slaveIndex belongs to another slave;
    /// the calculator turns the raw counts into the two display strings.
    /// </summary>
    public void OnSlaveTimers(byte slaveIndex, int operatingHoursIn5MinutesChunks, int burnInTimeIn5MinutesChunks)
    {
      if (SelectedItem?.Type != ItemType.Slave && SelectedItem?.Type != ItemType.Device)
      {
        return;
      }

      // SelectedItem is non-null here, because a null selection already failed both type
      // comparisons above and returned.
      if (SelectedItem?.Number != slaveIndex)
      {
        return;
      }

      var daliTimeCalculator = new DaliTimeCalculator();
      HoursOfOperation = daliTimeCalculator.CalculateAndRenderHoursOperation(operatingHoursIn5MinutesChunks);
      BurnInTimeLeft = daliTimeCalculator.CalculateAndRenderBurnInTime(burnInTimeIn5MinutesChunks);
    }

    /// <summary>
    /// Takes the model Status type, not the GUI Status alias used by this class's properties.
    /// </summary>
    public void OnStatuses(IEnumerable<Extension.DALI.Model.Status> statuses)
    {
      // Materialised once so Any and FirstOrDefault do not enumerate the source twice.
      statuses = statuses.ToArray();
      if (!statuses.Any() || SelectedItem == null)
      {
        return;
      }

      // The number and the group-or-device kind must both match, so a device and a group with the
      // same number are kept apart.
      var filtered = statuses.FirstOrDefault(s => s.Number == SelectedItem.Number
                                                  && s.GroupOrDevice == SelectedItem.Type.ToGroupOrDevice());

      if (filtered == null)
      {
        return;
      }

      // Device statuses read slave configuration and group statuses read group configuration.
      // Without a configuration nothing on screen changes and only an error is logged.
      var itemConfiguration = filtered.GroupOrDevice == GroupOrDevice.Device
                                ? (Extension.DALI.Model.Configuration.ConfigurationBase)_configurationProvider.GetSlaveConfiguration(Channel, SelectedItem.Number)
                                : _configurationProvider.GetGroupConfiguration(Channel, SelectedItem.Number);

      if (itemConfiguration != null)
      {
        ProcessStatus(filtered, itemConfiguration);
      }
      else
      {
        Log.LogError($"Missing itemConfiguration for {filtered.GroupOrDevice} on channel {filtered.Channel}");
      }
    }

    [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Ignored for now")]
    private void ProcessStatus(Extension.DALI.Model.Status status, Extension.DALI.Model.Configuration.ConfigurationBase itemConfiguration)
    {
      // Burn-in controls follow configuration, while the burn-in text follows the reported status.
      BurnInEnabled = itemConfiguration.BurnInEnabled;
      BurnInMode = RenderBoolToStatus(status.BurnIn);
      Status = status.OnOff ? Status.On : Status.Off;

      // At most one of staircase and slave controls is enabled. Staircase puts the reported
      // additional-function status into the staircase text, Priority puts it into the slave text,
      // and the other text is forced to Inactive.
      if (itemConfiguration.AdditionalFunction == AdditionalFunction.Staircase)
      {
        StaircaseFunctionMode = status.AdditionalFunctionStatus.Render();
        SlaveFunctionMode = AdditionalFunctionStatus.Inactive.Render();
        StaircaseControlsEnabled = true;
        SlaveControlsEnabled = false;
      }
      else if (itemConfiguration.AdditionalFunction == AdditionalFunction.Priority)
      {
        StaircaseFunctionMode = AdditionalFunctionStatus.Inactive.Render();
        SlaveFunctionMode = status.AdditionalFunctionStatus.Render();
        StaircaseControlsEnabled = false;
        SlaveControlsEnabled = true;
      }
      else
      {
        // In this case neither control flag is touched, so both keep the values left by the
        // SelectedItem setter or by the previous status.
        StaircaseFunctionMode = AdditionalFunctionStatus.Inactive.Render();
        SlaveFunctionMode = AdditionalFunctionStatus.Inactive.Render();
      }

      // BasisBrightness and ForceLockStatus show Off whenever the feature is disabled in
      // configuration, whatever the status reports.
      if (itemConfiguration.BasisBrightnessEnabled)
      {
        BasisBrightness = status.BaseBrightnessActive ? Status.On : Status.Off;
      }
      else
      {
        BasisBrightness = Status.Off;
      }

      if (itemConfiguration.ForceLockEnabled)
      {
        ForceLockStatus = status.ForcedOperationStatus ? Status.On : Status.Off;
      }
      else
      {
        ForceLockStatus = Status.Off;
      }
    }

    /// <summary>
    /// levels holds consecutive group levels starting at group number offset. For example, offset 8
    /// with group 10 selected reads index 2, and a reply shorter than three entries is ignored.
    /// </summary>
    public void SetGroupLevels(IEnumerable<int> levels, int offset)
    {
      if (SelectedItem?.Type != ItemType.Group)
      {
        return;
      }
      levels = levels.ToArray();
      var numberOfSelectedGroup = SelectedItem.Number - offset;
      if (numberOfSelectedGroup < 0 || numberOfSelectedGroup >= levels.Count())
      {
        return;
      }
      // Uses the same index already computed as numberOfSelectedGroup.
      var levelForSelectedGroup = levels.ElementAt(SelectedItem.Number - offset);
      ActualValue = levelForSelectedGroup;
    }
    /// <summary>
    /// Same windowing as SetGroupLevels, for devices and slaves: offset 0 with slave 5 selected
    /// reads the sixth entry.
    /// </summary>
    public void SetSlavesLevels(IEnumerable<int> levels, int offset)
    {
      if (SelectedItem?.Type != ItemType.Slave && SelectedItem?.Type != ItemType.Device)
      {
        return;
      }

      var numberOfSelectedSlave = SelectedItem.Number - offset;
      if (numberOfSelectedSlave < 0 || numberOfSelectedSlave >= levels.Count())
      {
        return;
      }

      var levelForSelectedSlave = levels.ElementAt(numberOfSelectedSlave);
      ActualValue = levelForSelectedSlave;
    }

    /// <summary>
    /// Lamp and slave failure lists share one handler, and each updates only its own status
    /// property.
    /// </summary>
    public void SetLampFailures(IEnumerable<int> indexesOfLampsWithFailures)
    {
      HandleCollectionWithFailures(indexesOfLampsWithFailures, s => LampFault = s);
    }

    public void SetSlaveFailures(IEnumerable<int> indexOfSlavesWithFailures)
    {
      HandleCollectionWithFailures(indexOfSlavesWithFailures, s => BallastFault = s);
    }

    /// <summary>
    /// A device shows Error when its number is in the list and Off otherwise. A group shows Error
    /// when any failing number is one of its configured slaves. Other entry types are left
    /// unchanged.
    /// </summary>
    private void HandleCollectionWithFailures(IEnumerable<int> indexesOfItemsWithFailures, Action<Status> actionOnStatus)
    {
      if (SelectedItem == null)
      {
        return;
      }

      if (SelectedItem.Type.IsDevice())
      {
        actionOnStatus.Invoke(indexesOfItemsWithFailures.Contains(SelectedItem.Number)
          ? Status.Error
          : Status.Off);
      }
      else if (SelectedItem.Type.IsGroup())
      {
        // Group membership here comes from configuration, not from the lists passed to
        // SetSlavesInGroups.
        var slavesInGroup = _configurationProvider.GetSlavesInGroup(Channel, SelectedItem.Number);

        actionOnStatus.Invoke(indexesOfItemsWithFailures.Any(itemNumber => slavesInGroup.Contains(itemNumber))
          ? Status.Error
          : Status.Off);
      }
    }

    /// <summary>
    /// Adds a group entry only the first time a non-empty membership arrives for it. The membership
    /// itself is not stored, and this method never removes groups.
    /// </summary>
    public void SetSlavesInGroups(byte groupId, IEnumerable<int> slavesInGroup)
    {
      if (!slavesInGroup.Any())
      {
        return;
      }

      if (Items.Any(di => di.Type.IsGroup() && di.Number == groupId))
      {
        return;
      }

      Items.Add(new DeviceDetailItem(ItemType.Group, groupId));
      // Items.Any() is always true after the Add, so this selects the first item in insertion
      // order whenever nothing is selected. That item may differ from the first row of the sorted
      // view.
      if (SelectedItem == null && Items.Any())
      {
        SelectedItem = Items.First();
      }
    }

    /// <summary>
    /// The position in enabledSlaves is the slave number. True adds a device entry if it is missing
    /// and refreshes its name; false removes the entry.
    /// </summary>
    public void SetEnabledSlaves(IEnumerable<bool> enabledSlaves)
    {
      var slavePos = 0;
      foreach (var slaveEnabled in enabledSlaves)
      {
        if (slaveEnabled)
        {
          var deviceDetailsItem = Items.FirstOrDefault(di => di.Type.IsDevice() && di.Number == slavePos);

          string nameOfDevice = null;
          // Both branches ask configuration for the name, and a null answer leaves the entry's
          // current name in place.
          if (deviceDetailsItem == null)
          {
            deviceDetailsItem = new DeviceDetailItem(ItemType.Device, (byte)slavePos);
            Items.Add(deviceDetailsItem);
            nameOfDevice = _configurationProvider.GetNameOfItem(Channel, (byte)slavePos, GroupOrDevice.Device, false);
            if (nameOfDevice != null)
            {
              deviceDetailsItem.Name = nameOfDevice;
            }
          }
          else
          {
            nameOfDevice = _configurationProvider.GetNameOfItem(Channel, (byte)slavePos, GroupOrDevice.Device, false);
            if (nameOfDevice != null)
            {
              deviceDetailsItem.Name = nameOfDevice;
            }
          }
        }
        else
        {
          // Removal compares against a freshly built item, so it depends on DeviceDetailItem's
          // equality.
          Items.Remove(new DeviceDetailItem(ItemType.Device, (byte)slavePos));
        }
        slavePos++;
      }

      // Runs once after the loop, so a selection is made only if nothing was selected and at least
      // one entry exists.
      if (SelectedItem == null && Items.Any())
      {
        SelectedItem = Items.First();
      }
    }

    /// <summary>
    /// Unknown group ids are ignored; a known entry's name is replaced as given, including null.
    /// </summary>
    public void OnGroupName(byte groupId, string name)
    {
      var item = Items.FirstOrDefault(i => i.Type == ItemType.Group && i.Number == groupId);
      if (item != null)
      {
        item.Name = name;
      }
    }

    public void OnSlaveName(byte slaveNumber, string name)
    {
      // Device and Slave entries share one number space here; the first match gets the name.
      var item = Items.FirstOrDefault(i => (i.Type == ItemType.Device || i.Type == ItemType.Slave) && i.Number == slaveNumber);
      if (item != null)
      {
        item.Name = name;
      }
    }

    public string RenderBoolToStatus(bool value)
    {
      if (value)
      {
        return LocalizableStrings.Messages["Active"].ToString();
      }
      return LocalizableStrings.Messages["Inactive"].ToString();
    }

    /// <summary>
    /// 0 and 1 map to the localized texts, and any other value renders as an empty string.
    /// </summary>
    public string RenderIntToStatus(int value)
    {
      if (value == 0)
      {
        return LocalizableStrings.Messages["Inactive"].ToString();
      }
      if (value == 1)
      {
        return LocalizableStrings.Messages["Active"].ToString();
      }
      return string.Empty;
    }

    /// <summary>
    /// Every command handler ignores the click when nothing is selected. Each one sends Group for
    /// group entries and Device for every other type, including Slave.
    /// </summary>
    private void ActivateStaircaseLogic()
    {
      if (SelectedItem == null)
      {
        return;
      }
      _commandSender.SwitchStaircase(Channel,
                                     SelectedItem.Number,
                                     SelectedItem.Type.IsGroup() ? GroupOrDevice.Group : GroupOrDevice.Device,
                                     true);
    }

    private void DeactivateStaircaseLogic()
    {
      if (SelectedItem == null)
      {
        return;
      }
      _commandSender.SwitchStaircase(Channel, SelectedItem.Number,
                                     SelectedItem.Type.IsGroup() ? GroupOrDevice.Group : GroupOrDevice.Device,
                                     false);
    }

    /// <summary>
    /// Sends the slave-function switch, which ProcessStatus enables only when the configured
    /// additional function is Priority.
    /// </summary>
    private void ActivateSlaveLogic()
    {
      if (SelectedItem == null)
      {
        return;
      }

      _commandSender.SwitchSlaveFunction(Channel, SelectedItem.Number,
                               SelectedItem.Type.IsGroup() ? GroupOrDevice.Group : GroupOrDevice.Device,
                               true);
    }

    private void DeactivateSlaveLogic()
    {
      if (SelectedItem == null)
      {
        return;
      }

      _commandSender.SwitchSlaveFunction(Channel,
                               SelectedItem.Number,
                               SelectedItem.Type.IsGroup() ? GroupOrDevice.Group : GroupOrDevice.Device,
                               false);
    }

    /// <summary>
    /// Burn-in has no on/off flag; activation and deactivation are separate sender calls.
    /// </summary>
    public void ActivateBurnInLogic()
    {
      if (SelectedItem == null)
      {
        return;
      }

      _commandSender.ActivateBurnIn(Channel,
                                    SelectedItem.Number,
                                    SelectedItem.Type.IsGroup() ? GroupOrDevice.Group : GroupOrDevice.Device);

    }

    public void DeactivateBurnInLogic()
    {
      if (SelectedItem == null)
      {
        return;
      }

      _commandSender.DeactivateBurnIn(Channel,
                                    SelectedItem.Number,
                                    SelectedItem.Type.IsGroup() ? GroupOrDevice.Group : GroupOrDevice.Device);

    }

    private void SetBrightnessLogic()
    {
      if (SelectedItem == null)
      {
        return;
      }

      // A new generator is built per request, and the level is NewBrightness cast to byte.
      var propertiesGenerator = new PropertiesGenerator(_lightDeviceDescription);
      var groupOrDevice = SelectedItem.Type.IsGroup() ? GroupOrDevice.Group : GroupOrDevice.Device;
      IOperation operation = propertiesGenerator.CreateSetLevelOrSwitch(groupOrDevice,
                                                                       SelectedItem.Number,
                                                                       Channel,
                                                                       (byte)NewBrightness,
                                                                       setLevelOrSwitchMode: SetLevelOrSwitchMode.SetIntensity);
      // Queued for immediate execution; ActualValue is not touched here and changes only when the
      // next level report arrives.
      _communicationController.ScheduleOperationForImmediateExecution(new OperationRequest(operation));
      // Cleared right after queuing, so the flag tracks unsent edits rather than confirmed levels.
      NewBrightnessChanged = false;
    }

    private void SwitchLogic(bool status)
    {
      if (SelectedItem == null)
      {
        return;
      }

      // On sends the full level 255 and off sends 0, using Switch mode instead of SetIntensity.
      var brightness = status
                     ? (byte)255
                     : (byte)0;

      var propertiesGenerator = new PropertiesGenerator(_lightDeviceDescription);
      var groupOrDevice = SelectedItem.Type.IsGroup() ? GroupOrDevice.Group : GroupOrDevice.Device;
      var operation = propertiesGenerator.CreateSetLevelOrSwitch(groupOrDevice,
                                                                 SelectedItem.Number,
                                                                 Channel,
                                                                 brightness,
                                                                 setLevelOrSwitchMode: SetLevelOrSwitchMode.Switch);
      _communicationController.ScheduleOperationForImmediateExecution(new OperationRequest(operation));
      // Cleared as well, even though NewBrightness itself keeps the value the user picked.
      NewBrightnessChanged = false;
    }


    public void OnEmergencyCapable(Response emergencyCapableResponse)
    {
      // Only Device entries are removed; Slave and Group entries with a listed number stay in the
      // list.
      foreach (var emergencyDeviceId in emergencyCapableResponse.UsedDeviceIds)
      {
        var emergencyDeviceDetail = Items.FirstOrDefault(ddi => ddi.Type == ItemType.Device && ddi.Number == emergencyDeviceId);
        if (emergencyDeviceDetail != null)
        {
          Items.Remove(emergencyDeviceDetail);
        }
      }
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
    /// <summary>
    /// Re-raises SelectedItemIsGroup so bindings read it again after the tab is entered; the value
    /// itself does not change.
    /// </summary>
    internal void OnEnter()
    {
      OnPropertyChanged(() => SelectedItemIsGroup);     
    }
  }
}
