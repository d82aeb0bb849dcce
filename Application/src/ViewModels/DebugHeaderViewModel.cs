/*
 * Empty tab header for the debug tab, captioned by its owner.
 */
using lanleLor.Base.ViewModels;

namespace lanleLor.Application.ViewModels
{
    public class DebugHeaderViewModel : TabHeaderViewModelBase
    {
        public DebugHeaderViewModel()
        {
        }
    }
}
