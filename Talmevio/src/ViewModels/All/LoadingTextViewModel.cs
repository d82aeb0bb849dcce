/*
 * Holds the bindable state of a loading indicator: an overall visibility, plus either a text or
 * animated dots. Setting Text to null shows the dots and hides the text. Any other value shows the
 * text and hides the dots.
 */
using System.Windows;
using lanleLor.Base.ViewModels;

namespace lanleLor.Talmevio.ViewModels.All
{
    public class LoadingTextViewModel : ViewModelBase
    {
        private string _text;
        private Visibility _visibility;
        private Visibility _loadingDotsVisibility;

        public Visibility Visibility
        {
            get { return _visibility; }
            set
            {
                _visibility = value;
                OnPropertyChanged(() => Visibility);
            }
        }

        public Visibility TextVisibility
        {
            get { return _textVisiblity; }
            set
            {
                _textVisiblity = value;
                OnPropertyChanged(() => TextVisibility);
            }
        }

        public Visibility LoadingDotsVisibility
        {
            get { return _loadingDotsVisibility; }
            set
            {
                _loadingDotsVisibility = value;
                OnPropertyChanged(() => LoadingDotsVisibility);
            }
        }

        public string Text
        {
            get { return _text; }
            set
            {
                // The two visibilities are set before the equality check. Setting the same Text
                // again still re-applies them, but raises no Text change notification.
                if (value == null)
                {
                    TextVisibility = Visibility.Hidden;
                    LoadingDotsVisibility = Visibility.Visible;
                }
                else
                {
                    TextVisibility = Visibility.Visible;
                    LoadingDotsVisibility = Visibility.Hidden;
                }
                if (_text == value) return;
                _text = value;
                OnPropertyChanged(() => Text);
            }
        }

        /// <summary>
        /// The text starts Collapsed. The other two visibility fields keep the enum's default,
        /// which is Visible.
        /// </summary>
        private Visibility _textVisiblity = Visibility.Collapsed;
    }
}
