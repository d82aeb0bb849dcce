/*
 * Carries no state or behaviour beyond its base class.
 */
namespace lanleLor.Base.ViewModels
{
    public class UpdatesLegendViewModel : ViewModelBase
    {
        public UpdatesLegendViewModel()
        { }
    }
}
