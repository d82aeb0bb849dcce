/*
 * A menu entry titled "Theme" whose content is a ThemeMenuContent built with the shared settings
 * manager.
 */
using lanleLor.Base.ViewModels;
using lanleLor.Configuration;

namespace lanleLor.Application.ViewModels.MainWindow
{
    public class ThemeMenu : MenuViewModel
    {
        public ThemeMenu(ISettingsManager settingsManager) : base("Theme", new ThemeMenuContent(settingsManager))
        {
        }
    }
}
