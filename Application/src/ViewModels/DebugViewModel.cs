/*
 * Provides a debug tab that is always enabled. Its command starts a timer that writes a fixed
 * two-byte value to a group address about every 50 ms and counts each send for display. The
 * constructor picks the Falcon 5 device access from the injected collection, and every tick uses
 * that one instance.
 */
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Base.ViewModels;
using lanleLor.Communication;
using lanleLor.Utils;
using Knx.Falcon;

namespace lanleLor.Application.ViewModels
{
    [PriorityOfDisplay(6)]
    public class DebugViewModel : TabViewModelBase, IConnectionTypeViewModel
    {
        private readonly Falcon5DeviceAccess _deviceAccess;
        private int _sentTelegrams;
        public ViewModelBase DescriptionViewModel { get; }
        public override bool IsEnabled => true;

        public ICommand StartWriting { get; }
        public string GroupAddress { get; set; }
        public int SentTelegrams
        {
            get { return _sentTelegrams; }
            private set
            {
                _sentTelegrams = value;
                OnPropertyChanged("SentTelegrams");
            }
        }

        public DebugViewModel(IEnumerable<IDeviceAccess> deviceAccesses)
        {
            // The default target; the tick reads the property anew each time, so an edit applies
            // to the next send.
            GroupAddress = "15/1/9";
            DescriptionViewModel = new ConnectionTypeDescriptionViewModel("Debug", "Debug");
            Visibility = Visibility.Visible;
            TabHeader = new DebugHeaderViewModel
            {
                Caption = "Debug tools"
            };
            // First throws InvalidOperationException when no Falcon5DeviceAccess is registered, so
            // building this view model then fails.
            _deviceAccess = (Falcon5DeviceAccess) deviceAccesses.First((dac) => dac is Falcon5DeviceAccess);
            StartWriting = new DelegateBasedCommand(() =>
            {
                // A System.Timers.Timer raises Elapsed on a thread-pool thread, here up to 20
                // times per second.
                var writingtestTimer = new Timer()
                {
                    Interval = 50
                };
                writingtestTimer.Elapsed += (sender, args) =>
                {
                    // The address string is parsed again on every tick.
                    _deviceAccess.WriteGroupValue(new GroupAddress(GroupAddress), new byte[] {0x07, 0xd0});
                    System.Threading.Interlocked.Increment(ref _sentTelegrams);
                    OnPropertyChanged("SentTelegrams");
                };
                writingtestTimer.Start();
                ((DelegateBasedCommand) StartWriting).CanExecuteFlag = false;
            });
        }

        public void Initialize(IExtensionsManager extensionsManager)
        {
        }
    }
}
