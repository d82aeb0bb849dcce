/*
 * Base for tabs inside an extension. Overrides of OnEnter and OnLeave should call the base so
 * IsEntered stays accurate.
 */
namespace lanleLor.Base.ViewModels
{
    public abstract class TabItemViewModelBase : ViewModelBase
    {
        public bool IsEntered { get; private set; }

        public virtual void OnEnter()
        {
            IsEntered = true;
        }

        public virtual void OnLeave()
        {
            IsEntered = false;
        }

        public virtual void SetConfigurationMode(bool isConfigurationModeEnabled)
        {
        }

    }
}
