/*
 * Declares a tab header type that adds nothing to TabHeaderViewModelBase.
 */
using lanleLor.Base.ViewModels;

namespace lanleLor.Application.ViewModels
{
    public class SupportedDevicesHeaderViewModel : TabHeaderViewModelBase
    {
    }
}
