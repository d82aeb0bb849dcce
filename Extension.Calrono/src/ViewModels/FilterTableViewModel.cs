/*
 * Shows the group addresses read from the device's filter table, in the address format picked by
 * three radio-style flags. The device raises one event per address read; each address goes through
 * the dispatcher service and is added in the current format. Switching the format clears the table
 * and rebuilds it from the device's full list of read addresses. A separate event updates the
 * percentage text while reading.
 */
using System.Windows.Threading;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.Calrono.Device;
using lanleLor.Calrono.Models;

namespace lanleLor.Calrono.ViewModels
{
    public class FilterTableViewModel : TabItemViewModelBase
    {
        /// <summary>
        /// Static, so every instance shares it. Monitor locks are reentrant, which lets
        /// RecreateFilterTable call AddGroup while it already holds the lock.
        /// </summary>
        private static readonly object Lock = new object();
        private readonly IDispatcherService _dispatcherService;
        private readonly ICalronoDevice _device;
        /// <summary>
        /// Three-level is the default format, and the other two start unselected.
        /// </summary>
        private bool _threeLevelGroupAddressSelected = true;
        private bool _twoLevelGroupAddressSelected;
        private bool _freeGroupAddressSelected;

        private bool _isExpanded;
        private string _readingProgress;

        public FilterTable FilterTable { get; set; }
        
        public string ReadingProgress
        {
            get => _readingProgress;
           private  set
            {
                _readingProgress = value;
                OnPropertyChanged(nameof(ReadingProgress));
            } 
        }

        /// <summary>
        /// The flags are checked in priority order, so if several are true, three-level wins over
        /// two-level, and with none true the mode reports Free.
        /// </summary>
        public GroupAddressMode GroupAddressMode
        {
            get
            {
                if (ThreeLevelGroupAddressSelected)
                    return GroupAddressMode.ThreeLevels;

                if (TwoLevelGroupAddressSelected)
                    return GroupAddressMode.TwoLevels;

                return GroupAddressMode.Free;
            }
        }

        public FilterTableViewModel(ICalronoDevice device, IDispatcherService dispatcherService)
        {
            _device = device;
            _dispatcherService = dispatcherService;
            FilterTable = new FilterTable();
            device.GroupAddressRead += DeviceGroupAddressRead;
            device.FilterTableReadingProgressChanged += DeviceFilterTableReadingProgressChanged;
        }

        /// <summary>
        /// Runs on whichever thread raised the event. A value of 42 is shown as 42%.
        /// </summary>
        private void DeviceFilterTableReadingProgressChanged(object sender, int e)
        {
            ReadingProgress = $"{e}%";
        }

        /// <summary>
        /// The address is not added on the raising thread; it is handed to AddGroup through the
        /// dispatcher service.
        /// </summary>
        private void DeviceGroupAddressRead(object sender, GroupAddressThreeLevel e)
        {
            _dispatcherService.Invoke(() => AddGroup(e), DispatcherPriority.Normal);
        }

        /// <summary>
        /// Every assignment, including one that clears the flag, rebuilds the table in the new
        /// format.
        /// </summary>
        public bool TwoLevelGroupAddressSelected
        {
            get => _twoLevelGroupAddressSelected;
            set
            {
                _twoLevelGroupAddressSelected = value;
                OnPropertyChanged(nameof(TwoLevelGroupAddressSelected));
                RecreateFilterTable();
            }
        }

        public bool ThreeLevelGroupAddressSelected
        {
            get => _threeLevelGroupAddressSelected;
            set
            {
                _threeLevelGroupAddressSelected = value;
                OnPropertyChanged(nameof(ThreeLevelGroupAddressSelected));
                RecreateFilterTable();
            }
        }

        public bool FreeGroupAddressSelected
        {
            get => _freeGroupAddressSelected;
            set
            {
                _freeGroupAddressSelected = value;
                OnPropertyChanged(nameof(FreeGroupAddressSelected));
                RecreateFilterTable();
            }
        }

        public void Expand()
        {
            FilterTable.Expand();

            _isExpanded = true;
        }
 

        public void Collapse()
        {
            FilterTable.Collapse();
            _isExpanded = false;
        }

        /// <summary>
        /// Converts the three-level address into the selected format. When no flag is set, the
        /// address is dropped.
        /// </summary>
        private void AddGroup(GroupAddressThreeLevel groupAddressThreeLevel)
        {
            lock (Lock)
            {
                if (ThreeLevelGroupAddressSelected)
                {
                    FilterTable.Add(groupAddressThreeLevel);
                }
                else if (TwoLevelGroupAddressSelected)
                {
                    FilterTable.Add(new GroupAddressTwoLevel(
                        groupAddressThreeLevel));
                }
                else if(FreeGroupAddressSelected)
                {
                    FilterTable.Add(new GroupAddressFree(groupAddressThreeLevel));
                }
            }
        }

        /// <summary>
        /// Clearing and re-adding happen under one lock, so an address arriving through
        /// DeviceGroupAddressRead cannot land between them. Expansion is reapplied afterwards so
        /// the rebuilt entries match the expanded state the user left.
        /// </summary>
        private void RecreateFilterTable()
        {
            lock (Lock)
            {
                FilterTable.Clear();
                foreach (GroupAddressThreeLevel groupAddressThreeLevel in _device.ReadGroupAddresses)
                {
                    AddGroup(groupAddressThreeLevel);
                }
            }

            if (_isExpanded)
                Expand();
        }

        }
}
