/*
 * Runs the next step of the binary search for a ballast, told whether the ballast was lit in the
 * range that the previous step switched on.
 */
namespace Extension.DALI.ViewModels.BinarySearch
{
    public interface IBinarySearchExecutor
    {
        void ExecuteNextBinarySearchStep(bool isElementVisibleInCurrentRange);
    }
}
