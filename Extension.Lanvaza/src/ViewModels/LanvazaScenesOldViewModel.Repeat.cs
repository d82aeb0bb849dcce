/*
 * Enables scene calling unconditionally, with no per-channel scene list.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces;

namespace lanleLor.Lanvaza.ViewModels
{
    public class LanvazaScenesOldViewModel : LanvazaScenesViewModelBase
    {
        public LanvazaScenesOldViewModel(DataExtension dataExtension, IConnectionController connectionController)
            : base(dataExtension, connectionController)
        {
            IsEnabled = true;
        }
    }
}
