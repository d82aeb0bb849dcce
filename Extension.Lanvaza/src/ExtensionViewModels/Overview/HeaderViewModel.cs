/*
 * A caption-only section row whose RowId is Irrelevant, so updates by RowId never reach it.
 */
using lanleLor.Base;

namespace lanleLor.Lanvaza.ExtensionViewModels.Overview
{
    public class HeaderViewModel: RowViewModelBase<string>
    {
        public HeaderViewModel(byte numberOfChannels, string caption) : base(RowId.Irrelevant, numberOfChannels, caption)
        {
        }
    }
}
