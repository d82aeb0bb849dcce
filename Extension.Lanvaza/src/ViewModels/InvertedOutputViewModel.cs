/*
 * A view model that adds no members to ViewModelBase.
 */
#region

using lanleLor.Base.ViewModels;

#endregion

namespace lanleLor.Lanvaza.ViewModels
{
    public class InvertedOutputViewModel : ViewModelBase
    {
        public InvertedOutputViewModel()
        {
            
        }
    }
}
