/*
 * Backs the extra button on the read-timeout prompt; clicking it calls the UI presenter's Back
 * with no argument.
 */
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;

namespace lanleLor.Talmevio.Communication
{
    public class ReadTimeoutManagerAdditionalButtonViewModel : ViewModelBase
    {
        private readonly IUIPresenter _uiPresenter;

        public ReadTimeoutManagerAdditionalButtonViewModel(IUIPresenter uiPresenter)
        {
            _uiPresenter = uiPresenter;
        }

        public void OnClick()
        {
            _uiPresenter.Back(null);
        }
    }
}
