/*
 * A device value the user can see, edit, write and reset (an editable output). SetValue takes a
 * value read from the device in any numeric type; DisableAllOperations and EnabledAllOperations
 * lock and unlock editing, writing and resetting.
 */
using lanleLor.Base.ViewModels;

namespace lanleLor.GUI.ViewModels
{
    public abstract class ValueViewModelBase : ViewModelBase
    {
        public abstract void SetValue(object value);

        public void DisableAllOperations()
        {
            IsEnabled = false;
        }

        public void EnabledAllOperations()
        {
            IsEnabled = true;
        }
    }
}
