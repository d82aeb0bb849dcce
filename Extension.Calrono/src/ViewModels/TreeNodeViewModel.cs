/*
 * An inner tree node, adding nothing to the shared base.
 */
namespace lanleLor.Calrono.ViewModels
{
    public class TreeNodeViewModel : TreeNodeBaseViewModel
    {
    }
}
