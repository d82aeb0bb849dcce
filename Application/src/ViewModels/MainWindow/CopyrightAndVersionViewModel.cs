using System.Reflection;
using System.Windows;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;

namespace lanleLor.Application.ViewModels.MainWindow
{
    public class CopyrightAndVersionViewModel : NotifyPropertyChanged
    {
        private string _lanleLorVersion;
        private Visibility _copyrightVisibility;

        public string Version
        {
            get => _lanleLorVersion;
            set
            {
                _lanleLorVersion = value;
                OnPropertyChanged(nameof(Version));
            }
        }

        public string Copyright { get; }

        public Visibility CopyrightVisibility
        {
            get => _copyrightVisibility;
            private set
            {
                _copyrightVisibility = value;
                OnPropertyChanged(nameof(CopyrightVisibility));
            }
        }

        public CopyrightAndVersionViewModel(IBranding branding)
        {
            Copyright = branding.Copyright;
            CopyrightVisibility = branding.CurrentBranding == BrandingMode.Default ? Visibility.Visible : Visibility.Collapsed;
            _lanleLorVersion = $"v{Assembly.GetExecutingAssembly().GetName().Version}";
        }
    }
}
