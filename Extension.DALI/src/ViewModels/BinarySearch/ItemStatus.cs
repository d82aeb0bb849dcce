/*
 * State of one address in the binary search visualization.
 */
namespace Extension.DALI.ViewModels.BinarySearch
{
    public enum ItemStatus
    {
        NotUsed,
        Used,
        Rejected
    }
}
