/*
 * Holds the state of a loading indicator for WPF binding: assigning Text chooses whether the text
 * or the loading dots are shown, and each setter raises change notification through the base
 * class.
 */
using lanleLor.Base.ViewModels;
using System.Windows;

namespace Extension.DALI.ViewModels
{
    public class LoadingTextViewModel : ViewModelBase
    {
        private string _text;
        private Visibility _visibility;
        /// <summary>
        /// Text stays collapsed until Text is first assigned.
        /// </summary>
        private Visibility _textVisiblity = Visibility.Collapsed;
        private Visibility _loadingDotsVisibility;

        public Visibility Visibility { get => _visibility; set { _visibility = value; OnPropertyChanged(() => Visibility); } }
        public Visibility TextVisibility { get => _textVisiblity; set { _textVisiblity = value; OnPropertyChanged(()=> TextVisibility);  } }

        public Visibility LoadingDotsVisibility { get => _loadingDotsVisibility; set { _loadingDotsVisibility = value; OnPropertyChanged(() => LoadingDotsVisibility); } } 
        public string Text
        {
            get => _text;
            set
            {
                // A null Text shows the dots; Hidden, unlike Collapsed, keeps the text's layout
                // space.
                if (value == null)
                {
                    TextVisibility = Visibility.Hidden;
                    LoadingDotsVisibility = Visibility.Visible;
                }else
                {
                    TextVisibility = Visibility.Visible;
                    LoadingDotsVisibility = Visibility.Hidden;

                }
                // Both visibilities are set even when the value is unchanged; only the Text
                // notification is skipped.
                if (_text == value) return;

                _text = value;
                OnPropertyChanged(() => Text);
            }
        }
    }
}
