/*
 * Abstract base for a tab item that keeps a fixed header and the owning device, both set once
 * through the derived class's constructor.
 */
using Extension.Elvotix.Devices;
using lanleLor.Base.ViewModels;

namespace Extension.Elvotix.ViewModels
{
    public abstract class TabItemViewModel : ViewModelBase
    {
        protected readonly SasDevice Device;
        public string Header { get; }
        public ViewModelBase Content { get; }
        protected TabItemViewModel(string header, SasDevice device)
        {
            Header = header;
            Device = device;
        }
    }
}
