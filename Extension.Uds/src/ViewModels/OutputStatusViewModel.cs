/*
 * Row model for one physical output in the output status table: the channel it belongs to is fixed
 * at construction, and Apply copies each received status.
 */
using lanleLor.Base;
using lanleLor.Base.ViewModels;
using lanleLor.Utils;
using Extension.Uds.Devices;
using Extension.Uds.Model;

namespace Extension.Uds.ViewModels
{
    public class OutputStatusViewModel : ViewModelBase
    {
        public byte Output { get; }

        public string OutputUserFriendly { get; }

        public lanleLor.Base.Status Status { get; private set; }

        public ErrorStatus ErrorStatus { get; private set; }

        public string StatusUserFriendly { get; private set; }

        public string Channel { get; }

        public OutputStatusViewModel(byte output, IUdsDevice device)
        {
            Output = output;
            OutputUserFriendly = $"{'A'.Offset(output)}";

            // FindChannelPhysicalOutputIsAssignedTo returns the first channel listing this output;
            // an output assigned to none shows "-".
            if (device.DeviceConfiguration.FindChannelPhysicalOutputIsAssignedTo(output, out byte channel))
            {
                Channel = $"{'A'.Offset(channel)}";
                return;
            }

            Channel = "-";
        }

        /// <summary>
        /// The properties have plain private setters, so PropertyChanged is raised here for all
        /// three after they are set.
        /// </summary>
        public void Apply(OutputStatus outputStatus)
        {
            ErrorStatus = outputStatus.Status;
            StatusUserFriendly = outputStatus.Status.Render();
            Status = outputStatus.Status.ConvertToStatus();

            OnPropertyChanged(nameof(Status));
            OnPropertyChanged(nameof(ErrorStatus));
            OnPropertyChanged(nameof(StatusUserFriendly));
        }
    }
}
