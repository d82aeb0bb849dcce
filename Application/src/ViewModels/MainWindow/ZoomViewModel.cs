/*
 * Holds the window zoom and saves every change under the "Zoom" setting. Zoom stays at 0 until
 * Initialize loads the stored value. Loading goes through the setter, so it also writes the value
 * back and raises a notification.
 */
using lanleLor.Base.ViewModels;
using lanleLor.Configuration;

namespace lanleLor.Application.ViewModels.MainWindow
{
    public class ZoomViewModel : NotifyPropertyChanged
    {
        private double _zoom;
        private readonly ISettingsManager _settingsManager;

        public double Zoom
        {
            get => _zoom;
            set
            {
                _zoom = value;
                _settingsManager.SetValue("Zoom", _zoom);
                OnPropertyChanged(nameof(Zoom));
            }
        }

        public ZoomViewModel(ISettingsManager settingsManager)
        {
            _settingsManager = settingsManager;
        }

        public void Initialize()
        {
            Zoom = _settingsManager.GetValue<double>("Zoom");
        }

    }
}
