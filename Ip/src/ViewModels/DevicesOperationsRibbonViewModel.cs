/*
 * Empty view model for the device-operations ribbon, inheriting all behaviour from ViewModelBase.
 */
using lanleLor.Base.ViewModels;

namespace lanleLor.Ip.ViewModels
{
    public class DevicesOperationsRibbonViewModel : ViewModelBase
    {
    }
}
