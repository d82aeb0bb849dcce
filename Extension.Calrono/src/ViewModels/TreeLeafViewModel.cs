/*
 * A leaf node of the tree, adding nothing to the shared base.
 */
namespace lanleLor.Calrono.ViewModels
{
    public class TreeLeafViewModel : TreeNodeBaseViewModel
    {
    }
}
