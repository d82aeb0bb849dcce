/*
 * A tab view-model base carrying a channel number and an active flag.
 */
using lanleLor.Base.ViewModels;

namespace Extension.DALI.ViewModels
{
    public abstract class DaliChannelViewModelBase : TabItemViewModelBase
    {
        public byte Channel { get; protected set; }
        public bool IsActive { get; set; }
    }
}
