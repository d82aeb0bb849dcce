/*
 * Declares a view model with no members beyond ViewModelBase.
 */
using lanleLor.Base.ViewModels;

namespace lanleLor.Lanvaza.ViewModels
{
    public class InvertedOutputViewModel : ViewModelBase
    {
    }
}
