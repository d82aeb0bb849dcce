/*
 * A row whose per-channel cells hold Status values; it adds nothing to RowViewModelBase.
 */
using lanleLor.Base;

namespace lanleLor.Lanvaza.ExtensionViewModels.Overview
{
    public class StatusRowViewModel : RowViewModelBase<Status>
    {
        public StatusRowViewModel(RowId rowId, byte numberOfChannels, string header) : base(rowId, numberOfChannels,
            header)
        {
        }
    }
}
