/*
 * Base for device tabs that keeps the device model in a read-only field, set once in the
 * constructor for subclasses to use.
 */
using lanleLor.Base.ViewModels;
using lanleLor.Wss.Model;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Wss.ViewModels
{
    public abstract class WssViewModelBase : TabItemViewModelBase
    {
        protected readonly IWssDevice Model;

        protected WssViewModelBase(IWssDevice model)
        {
            Model = model;
        }
    }
}
