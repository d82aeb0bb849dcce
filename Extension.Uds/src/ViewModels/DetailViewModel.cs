/*
 * Detail tab for a single channel chosen from the enabled channels. Selecting a channel calls
 * ClearCommunication and schedules a status refresh for just that channel. Replies arrive through
 * ChannelStatusReceived and fill the read-only properties, while the commands send switch,
 * brightness, load-test and fault-acknowledge requests for whichever channel is selected when they
 * run. The constructor selects the first channel, so a refresh is scheduled as soon as the view
 * model is built if any channel is enabled.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Extension.DALI.Localization;
using Extension.Uds.Devices;
using Extension.Uds.Model;

namespace Extension.Uds.ViewModels
{
    public class DetailViewModel : TabItemViewModelBase
    {
        /// <summary>
        /// The same device instance the other tabs receive; all requests and status events go
        /// through it.
        /// </summary>
        private readonly IUdsDevice _device;

        private readonly IDispatcherService _dispatcherService;

        private ChannelListBoxItemViewModel _selectedChannel;

        private Visibility _channelsDataVisibility = Visibility.Collapsed;

        private byte _brighntess;

        private string _brightnessReceivedUserFriendly;

        private string _selectedChannelLoadTypeDetected;

        private string _selectedChannelLoadTypeInEts;

        private string _selectedChannelUserFriendlyOutputFault;

        private lanleLor.Base.Status _selectedChannelForceLock;

        private lanleLor.Base.Status _selectedChannelOutputFault;

        private lanleLor.Base.Status _channelStatus;

        public IEnumerable<ChannelListBoxItemViewModel> Channels { get; }

        /// <summary>
        /// Visibility of additional group boxes (Channel data, Apply operations) when specific channel is selected.
        /// </summary>
        public Visibility ChannelsDataVisibility
        {
            get => _channelsDataVisibility;
            private set
            {
                _channelsDataVisibility = value;
                OnPropertyChanged(nameof(ChannelsDataVisibility));
            }
        }

        public ChannelListBoxItemViewModel SelectedChannel
        {
            get
            {
                return _selectedChannel;
            }
            // Every assignment, including null, calls ClearCommunication first; only a non-null
            // channel then gets a refresh and an updated ETS load type, so on null the previous
            // load type text remains.
            set
            {
                _selectedChannel = value;
                ChannelsDataVisibility = _selectedChannel != null ? Visibility.Visible : Visibility.Collapsed;

                _device.ClearCommunication();
                if (_selectedChannel != null)
                {
                    _device.ScheduleChannelStatusRefresh(_selectedChannel.Channel);

                    // Indexing by the channel number works because DeviceConfiguration fills
                    // ChannelConfigurations in order from channel 0.
                    SelectedChannelLoadTypeInEts = _device.DeviceConfiguration.ChannelConfigurations[(int)_selectedChannel.Channel].LoadTypeInEts.Render();
                }

                OnPropertyChanged(nameof(SelectedChannel));
            }
        }

        public string SelectedChannelLoadTypeDetected
        {
            get
            {
                return _selectedChannelLoadTypeDetected;
            }
            private set
            {
                _selectedChannelLoadTypeDetected = value;
                OnPropertyChanged(nameof(SelectedChannelLoadTypeDetected));
            }
        }

        public string SelectedChannelLoadTypeInEts
        {
            get
            {
                return _selectedChannelLoadTypeInEts;
            }
            private set
            {
                _selectedChannelLoadTypeInEts = value;
                OnPropertyChanged(nameof(SelectedChannelLoadTypeInEts));
            }
        }

        public lanleLor.Base.Status SelectedChannelForceLock
        {
            get
            {
                return _selectedChannelForceLock;
            }
            private set
            {
                _selectedChannelForceLock = value;
                OnPropertyChanged(nameof(SelectedChannelForceLock));
            }
        }

        public lanleLor.Base.Status SelectedChannelOutputFault
        {
            get
            {
                return _selectedChannelOutputFault;
            }
            private set
            {
                _selectedChannelOutputFault = value;
                OnPropertyChanged(nameof(SelectedChannelOutputFault));
            }
        }

        public string SelectedChannelUserFriendlyOutputFault
        {
            get
            {
                return _selectedChannelUserFriendlyOutputFault;
            }
            private set
            {
                _selectedChannelUserFriendlyOutputFault = value;
                OnPropertyChanged(nameof(SelectedChannelUserFriendlyOutputFault));
            }
        }

        public ICommand SwitchOn { get; }

        public ICommand SwitchOff { get; }

        public ICommand SetBrightness { get; }

        public ICommand TriggerLoadTest { get; }

        public ICommand AcknowledgeFault { get; }

        /// <summary>
        /// Holds the level sent by SetBrightness, 0 to 255; the text shows percent and raw value,
        /// so 128 gives "50% (128)".
        /// </summary>
        public byte Brightness
        {
            get
            {
                return _brighntess;
            }
            set
            {
                _brighntess = value;
                BrightnessToSetUserFriendly = $"{ToPercents(value)}% ({value})";
                OnPropertyChanged(nameof(Brightness));
                OnPropertyChanged(nameof(BrightnessToSetUserFriendly));
            }
        }

        public lanleLor.Base.Status ChannelStatus
        {
            get
            {
                return _channelStatus;
            }
            private set
            {
                _channelStatus = value;
                OnPropertyChanged(nameof(ChannelStatus));
            }
        }

        public string BrightnessToSetUserFriendly { get; private set; }

        public string BrightnessReceivedUserFriendly
        {
            get
            {
                return _brightnessReceivedUserFriendly;
            }
            private set
            {
                _brightnessReceivedUserFriendly = value;
                OnPropertyChanged(nameof(BrightnessReceivedUserFriendly));
            }
        }

        /// <summary>
        /// The status handler is attached before the first channel is selected, which is the step
        /// that schedules the first refresh.
        /// </summary>
        public DetailViewModel(IUdsDevice device, IDispatcherService dispatcherService)
        {
            Caption = Extension.DALI.Localization.LocalizableStrings.Messages["Detail"].ToString();

            _device = device;
            _dispatcherService = dispatcherService;
            _device.ChannelStatusReceived += DeviceChannelStatusReceived;

            // Each command reads SelectedChannel when it executes, not when it is created.
            SwitchOn = new DelegateBasedCommand(() =>
            {
                _device.SwitchOn(SelectedChannel.Channel);
            });

            SwitchOff = new DelegateBasedCommand(() =>
            {
                _device.SwitchOff(SelectedChannel.Channel);
            });

            SetBrightness = new DelegateBasedCommand(() =>
            {
                _device.SetBrightness(SelectedChannel.Channel, Brightness);
            });

            TriggerLoadTest = new DelegateBasedCommand(() =>
            {
                _device.TriggerLoadTest(SelectedChannel.Channel);
            });

            AcknowledgeFault = new DelegateBasedCommand(() =>
            {
                _device.AcknwoledgeFault(SelectedChannel.Channel);
            })
            {
                // Starts disabled; only a status reply whose error converts to Status.Error
                // enables it.
                CanExecuteFlag = false
            };

            // Only enabled channels are offered, and ToArray fixes the list for the view model's
            // lifetime.
            Channels = device.DeviceConfiguration.ChannelConfigurations.Where(cc => cc.IsChannelEnabled).Select(cc => new ChannelListBoxItemViewModel(cc.LogicalChannelNumber)).ToArray();
            if (Channels.Any())
            {
                // Assigning through the property runs its setter, scheduling a refresh for this
                // channel during construction.
                SelectedChannel = Channels.ElementAt(0);
            }

            // Sets the initial text to "0% (0)" through the setter.
            Brightness = 0;
        }

        /// <summary>
        /// Replies for any other channel, or arriving with nothing selected, are ignored.
        /// </summary>
        private void DeviceChannelStatusReceived(object sender, ChannelStatus e)
        {
            if (SelectedChannel == null || SelectedChannel.Channel != e.Channel)
            {
                return;
            }

            // The received level is shown the same way as Brightness: percent, then the raw value
            // in parentheses.
            BrightnessReceivedUserFriendly = $"{ToPercents(e.ActualLevel)}% ({e.ActualLevel})";
            // A nonzero level counts as Ok and level 0 as Inactive; the force-lock indicator uses
            // the same two states for the forced flag.
            ChannelStatus = e.ActualLevel != 0 ? lanleLor.Base.Status.Ok : lanleLor.Base.Status.Inactive;
            // Load type and error status are rendered to text, and the error also maps through
            // ConvertToStatus for the fault indicator.
            SelectedChannelLoadTypeDetected = e.DetectedLoadType.Render();
            SelectedChannelForceLock = e.ForcedOperation ? lanleLor.Base.Status.Ok : lanleLor.Base.Status.Inactive;
            SelectedChannelOutputFault = e.ErrorStatus.ConvertToStatus();
            SelectedChannelUserFriendlyOutputFault = e.ErrorStatus.Render();

            // Only the command flag is updated through the dispatcher service; the properties
            // above are set directly.
            _dispatcherService.Invoke(() =>
            {
                ((DelegateBasedCommand)AcknowledgeFault).CanExecuteFlag = SelectedChannelOutputFault == lanleLor.Base.Status.Error;
            });
        }

        /// <summary>
        /// Scales 0–255 to 0–100 with rounding: 128 gives 12800 / 255 = 50.2, so 50; 255 gives 100.
        /// </summary>
        private byte ToPercents(byte value)
        {
            return (byte)Math.Round(100 * value / 255.0);
        }

        /// <summary>
        /// Re-entering the tab calls ClearCommunication and, when a channel is selected, schedules
        /// its refresh again.
        /// </summary>
        public override void OnEnter()
        {
            _device.ClearCommunication();
            if (SelectedChannel != null)
            {
                _device.ScheduleChannelStatusRefresh(SelectedChannel.Channel);
            }
        }
    }
}
