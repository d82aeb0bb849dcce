/*
 * Base for every per-output tab, holding the device and the output index passed in when
 * SasExtensionViewModel creates the tab.
 */
using Extension.Elvotix.Devices;
using Extension.Elvotix.Model;
using lanleLor.Base.ViewModels;

namespace Extension.Elvotix.ViewModels
{
    public abstract class OutputTabBase : TabItemViewModelBase
    {
        protected SasDevice Device { get; }
        protected byte OutputIndex { get; }

        protected OutputTabBase(SasDevice device, byte outputIndex, OutputConfiguration outputConfignration)
        {
            Device = device;
            OutputIndex = outputIndex;
        }
    }
}
