/*
 * Holds the most recent general device data for display, taking it from the device's
 * DeviceDataRead event.
 */
using lanleLor.Aes.Model;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.Base.ViewModels;

namespace lanleLor.Aes.ViewModels
{
    public class InlInformationViewModel : ViewModelBase
    {
      public InlInformationViewModel(IAesDevice aesDevice)
      {
        Device = aesDevice; 
        Device.DeviceDataRead += DeviceDeviceDataRead;
      }

      private void DeviceDeviceDataRead(object sender, RdDevData e)
      {
        RdDevData = e;
      }

      public IAesDevice Device { get; }

      private RdDevData _rdDevData;

      public RdDevData RdDevData
      {
        get => _rdDevData;
        private set
        {
          // Every event replaces the value and raises PropertyChanged, even when the data is
          // unchanged, so bindings refresh on each repeated read.
          _rdDevData = value;
          OnPropertyChanged(nameof(RdDevData));
        }
      }
    }
}
