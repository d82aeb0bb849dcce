/*
 * Exposes a gateway's model and device information to the view, and keeps a status text that
 * notifies the UI whenever it is set from inside the assembly. The displayed device data is filled
 * once, in the constructor, from the model's raw device info bytes.
 */
using lanleLor.Base;
using lanleLor.Base.ViewModels;
using lanleLor.EnOcean.Model;

namespace lanleLor.EnOcean.ViewModels
{
    public class EnOceanGatewayViewModel : ViewModelBase
    {
        public IModel Model { get; private set; }
        public DeviceInfo DeviceInfo { get; private set; }
        public DeviceInfoViewModel DeviceInfoViewModel { get; }

        private string _currentAction = string.Empty;

        public string CurrentAction
        {
            get { return _currentAction; }
            internal set
            {
                _currentAction = value;
                OnPropertyChanged(() => CurrentAction);
            }
        }

        public EnOceanGatewayViewModel(IModel model, DeviceInfo deviceInfo)
        {
            Model = model;
            DeviceInfo = deviceInfo;
            DeviceInfoViewModel = new DeviceInfoViewModel();
            DeviceInfoViewModel.SetData(model.RawDeviceInfoData);
        }
    }
}
