/*
 * Lets rows of different value types be found by RowId and updated without knowing their type.
 */
namespace lanleLor.Lanvaza.ExtensionViewModels.Overview
{
    public interface IRowViewModel
    {
        RowId RowId { get; }
        void UpdateValue(byte channel, object value);
    }
}
