/*
 * Row model for one channel in the overview table. The constructor fixes the channel's ETS load
 * type and assigned outputs from the device configuration, and Apply then copies each received
 * ChannelStatus into the bindable properties. Each private setter stores the value, refreshes the
 * matching display text where there is one, and raises PropertyChanged for both, so bindings stay
 * in step with the raw values.
 */
using lanleLor.Base;
using lanleLor.Base.ViewModels;
using lanleLor.Utils;
using Extension.DALI.Localization;
using Extension.Uds.Devices;
using Extension.Uds.Model;
using System.Linq;

namespace Extension.Uds.ViewModels
{
    public class ChannelListItemViewModel : ViewModelBase
    {
        public byte ChannelNumber { get; }

        public string ChannelNumberUserFriednly { get; }

        public string Name { get; }

        private byte _brightness;

        /// <summary>
        /// Setting Brightness also rewrites BrightnessUserFriendly through RenderToPercents, so the
        /// two agree after every status update.
        /// </summary>
        public byte Brightness
        {
            get
            {
                return _brightness;
            }
            private set
            {
                _brightness = value;
                BrightnessUserFriendly = value.RenderToPercents();
                OnPropertyChanged(nameof(Brightness));
                OnPropertyChanged(nameof(BrightnessUserFriendly));
            }
        }

        public string BrightnessUserFriendly { get; private set; }

        public string BurnInUserFriendly { get; }

        private string _forceLockUserFriendly;

        public string ForceLockUserFriendly
        {
            get
            {
                return _forceLockUserFriendly;
            }
            private set
            {
                _forceLockUserFriendly = value;
                OnPropertyChanged(nameof(ForceLockUserFriendly));
            }
        }

        private Status _error;

        public Status Status
        {
            get
            {
                return _error;
            }
            private set
            {
                _error = value;
                OnPropertyChanged(nameof(Status));
            }
        }

        private LoadType _loadTypeInEts;

        public LoadType LoadTypeInEts
        {
            get
            {
                return _loadTypeInEts;
            }
            private set
            {
                _loadTypeInEts = value;
                LoadTypeInEtsUserFriendly = value.Render();
                OnPropertyChanged(nameof(LoadTypeInEts));
                OnPropertyChanged(nameof(LoadTypeInEtsUserFriendly));
            }
        }

        public string LoadTypeInEtsUserFriendly { get; private set; }

        private LoadType _loadTypeDetected;

        public LoadType LoadTypeDetected
        {
            get
            {
                return _loadTypeDetected;
            }
            private set
            {
                _loadTypeDetected = value;
                LoadTypeDetectedUserFriendly = value.Render();
                OnPropertyChanged(nameof(LoadTypeDetected));
                OnPropertyChanged(nameof(LoadTypeDetectedUserFriendly));
            }
        }

        public string LoadTypeDetectedUserFriendly { get; private set; }

        private ErrorStatus _errorStatus;

        public ErrorStatus ErrorStatus
        {
            get
            {
                return _errorStatus;
            }
            private set
            {
                _errorStatus = value;
                ErrorStatusUserFriendly = value.Render();
                OnPropertyChanged(nameof(ErrorStatus));
                OnPropertyChanged(nameof(ErrorStatusUserFriendly));
            }
        }

        public string ErrorStatusUserFriendly { get; private set; }

        /// <summary>
        /// Computed once in the constructor; later changes to output assignment are not reflected.
        /// </summary>
        public string AssignedOutputsUserFriendly { get; }

        /// <summary>
        /// Expects channelNumber to index ChannelConfigurations directly, which holds because
        /// DeviceConfiguration creates entries 0 to N−1 in order; a number outside that range
        /// throws.
        /// </summary>
        public ChannelListItemViewModel(byte channelNumber, IUdsDevice device)
        {
            ChannelNumber = channelNumber;
            ChannelNumberUserFriednly = $"{'A'.Offset(channelNumber)}";
            Name = $"-";
            // Set directly rather than through the Brightness setter, so the text shows "0% (0)"
            // until the first Apply.
            BrightnessUserFriendly = "0% (0)";
            BurnInUserFriendly = $"-";
            ForceLockUserFriendly = $"-";
            Status = Status.Ok;

            // Assigned through the setter so LoadTypeInEtsUserFriendly is rendered too.
            LoadTypeInEts = device.DeviceConfiguration.ChannelConfigurations[channelNumber].LoadTypeInEts;
            // Outputs appear as a comma-separated list, each rendered through 'A'.Offset; a
            // channel with no outputs gets an empty string.
            AssignedOutputsUserFriendly = string.Join(", ", device.DeviceConfiguration.ChannelConfigurations[ChannelNumber].AssignedPhysicalOutputs.Select(phOt => $"{'A'.Offset(phOt)}"));
        }

        /// <summary>
        /// Status is derived from the error status through ConvertToStatus, while ErrorStatus keeps
        /// the raw code for its own display text; the forced flag becomes the localized "Active" or
        /// "Inactive".
        /// </summary>
        public void Apply(ChannelStatus channelStatus)
        {
            Brightness = channelStatus.ActualLevel;
            LoadTypeDetected = channelStatus.DetectedLoadType;
            Status = channelStatus.ErrorStatus.ConvertToStatus();
            ErrorStatus = channelStatus.ErrorStatus;
            ForceLockUserFriendly = channelStatus.ForcedOperation ? LocalizableStrings.Messages["Active"].ToString() : LocalizableStrings.Messages["Inactive"].ToString();
        }
    }
}
