/*
 * Base for the weather station's tabs that keeps the device model in a read-only field, set once in
 * the constructor for subclasses to use.
 */
using lanleLor.Base.ViewModels;
using lanleLor.Wzs.Model;

namespace lanleLor.Wzs.ViewModels
{
    public abstract class WzsViewModelBase : TabItemViewModelBase
    {
        protected readonly IWzsModel Model;

        protected WzsViewModelBase(IWzsModel model)
        {
            Model = model;
        }
    }
}
