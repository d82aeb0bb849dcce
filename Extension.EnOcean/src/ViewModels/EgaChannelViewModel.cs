/*
 * Backs the channel tab. It exposes the device and a device-info view model filled once from the
 * device's raw buffer; on entering the tab it restarts polling and shows the tab's help page.
 */
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.EnOcean.Model;
using System;

namespace lanleLor.EnOcean.ViewModels
{
    public class EgaChannelViewModel : TabItemViewModelBase
    {
        private string _currentAction = String.Empty;
        private readonly IHelpDisplayer _helpDisplayer;

        public IEgaDevice Device { get; private set; }
        public DeviceInfoViewModel DeviceInfoViewModel { get; }
        public string CurrentAction
        {
            get { return _currentAction; }
            internal set {
                _currentAction = value;
                OnPropertyChanged("CurrentAction");
            }
        }
        public EgaChannelViewModel(IEgaDevice device, IHelpDisplayer helpDisplayer)
        {
            Device = device;
            DeviceInfoViewModel = new DeviceInfoViewModel();
            // RawDeviceInfoData is the device's own 12-byte array, and in the shown code it is
            // read only here. The info fields therefore reflect whatever the initial reads had
            // filled when this object was built.
            DeviceInfoViewModel.SetData(device.RawDeviceInfoData);
            _helpDisplayer = helpDisplayer;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            // The controller is cleared before ScheduleChannelRefresh adds the periodic reads
            // again.
            Device.ClearCommunication();
            Device.ScheduleChannelRefresh(); 
            // If HelpUtils is null, the null-conditional call passes null to DisplayHelp.
            _helpDisplayer.DisplayHelp(_helpDisplayer.HelpUtils?.GetHelpSource("lanleLor.EnOcean.Help.EnOceanHelp_{0}.html"));
        }
    }
}
