/*
 * Holds the state of the theme menu. Two commands switch between the bright and dark themes, and
 * two flags mark which one is active for the menu items. The choice is stored under the "Theme"
 * setting. The constructor restores the stored value. If the value is missing or fails to parse,
 * the exception is swallowed and the dark defaults stay in place. SetTheme calls Apply only when
 * the requested theme differs from the one recorded in _currentTheme.
 */
namespace lanleLor.Application.ViewModels.MainWindow
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Windows.Threading;
    using Base;
    using Configuration;
    using GUI.Utils;

    public class ThemeMenuContent : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public System.Windows.Input.ICommand SwitchToBrightTheme { get; }

        public System.Windows.Input.ICommand SwitchToDarkTheme { get; }

        private bool _isBrightThemeActive;

        public bool IsBrightThemeActive
        {
            get => _isBrightThemeActive;
            private set
            {
                _isBrightThemeActive = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsBrightThemeActive)));
            }
        }

        /// <summary>
        /// Defaults to true to match the Dark default of _currentTheme, so both agree when no
        /// stored setting can be read.
        /// </summary>
        private bool _isDarkThemeActive = true;

        public bool IsDarkThemeActive
        {
            get => _isDarkThemeActive;
            private set
            {
                _isDarkThemeActive = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsDarkThemeActive)));
            }
        }

        public ThemeMenuContent(ISettingsManager settingsManager)
        {
            try
            {
                var storedTheme = settingsManager.GetValue<string>("Theme");
                // Enum.Parse is case-sensitive and throws on null or an unknown name; for example,
                // "Bright" gives Theme.Bright. Any exception here or from GetValue is caught
                // below, leaving the defaults.
                var parsedTheme = (Theme)Enum.Parse(typeof(Theme), storedTheme);
                // The restored theme is recorded here without calling Apply, so choosing the same
                // theme from the menu later returns early in SetTheme.
                _currentTheme = parsedTheme;
                IsBrightThemeActive = parsedTheme == Theme.Bright;
                // Both flags come from the same parsed value, so at most one of them is true.
                IsDarkThemeActive = parsedTheme == Theme.Dark;
            }
            catch
            {
                // ignored
            }
            
            // The flags and the stored setting are written even when SetTheme returns early, so
            // choosing the active theme again rewrites the same value.
            SwitchToDarkTheme = new DelegateBasedCommand(() =>
            {
                SetTheme(Theme.Dark);
                IsBrightThemeActive = false;
                IsDarkThemeActive = true;
                settingsManager.SetValue("Theme", Theme.Dark.ToString());
            });

            SwitchToBrightTheme = new DelegateBasedCommand(() =>
            {
                SetTheme(Theme.Bright);
                IsBrightThemeActive = true;
                IsDarkThemeActive = false;
                settingsManager.SetValue("Theme", Theme.Bright.ToString());
            });
        }

        /// <summary>
        /// Field initializers run before the constructor body, so the restored value assigned in
        /// the constructor overrides this default.
        /// </summary>
        private Theme _currentTheme = Theme.Dark;

        private void SetTheme(Theme theme)
        {
            // For example, choosing Dark at startup when nothing was stored finds Dark already
            // recorded and skips Apply.
            if (theme == _currentTheme)
            {
                return;
            }

            _currentTheme = theme;
            _currentTheme.Apply();
        }
    }
}
