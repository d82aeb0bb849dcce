/* A status (the lamp shown) with its text, as an overview cell or a row header shows it. */
using lanleLor.Base.ViewModels;

namespace Extension.Elvotix.ViewModels.Overview
{
    public class StatusText : ViewModelBase
    {
        private lanleLor.Base.Status _status;
        private string _text;

        public StatusText(lanleLor.Base.Status status, string text)
        {
            _status = status;
            _text = text;
        }

        public lanleLor.Base.Status Status
        {
            get => _status;
            set
            {
                _status = value;
                OnPropertyChanged(nameof(Status));
            }
        }

        public string Text
        {
            get => _text;
            set
            {
                _text = value;
                OnPropertyChanged(nameof(Text));
            }
        }
    }
}
