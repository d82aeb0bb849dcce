/*
 * A row whose per-channel cells hold strings, such as rendered positions, times or "-".
 */
namespace lanleLor.Lanvaza.ExtensionViewModels.Overview
{
    public class TextRowViewModel : RowViewModelBase<string>
    {
        public TextRowViewModel(RowId rowId, byte numberOfChannels, string header) : base(rowId, numberOfChannels,
            header)
        {
        }
    }
}
