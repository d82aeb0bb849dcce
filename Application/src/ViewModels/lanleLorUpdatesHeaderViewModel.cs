/*
 * Header model for the updates tab, with all behaviour inherited from TabHeaderViewModelBase.
 */
using lanleLor.Base.ViewModels;

namespace lanleLor.Application.ViewModels
{
    public class lanleLorUpdatesHeaderViewModel : TabHeaderViewModelBase
    {
    }
}
