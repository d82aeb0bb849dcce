/*
 * Apply() swaps the theme colour dictionary in the application's resources: the other theme's
 * colours are removed and this theme's are merged, so DynamicResource users change at once.
 */
namespace lanleLor.GUI.Utils
{
    public static class ThemeExtensions
    {
        private const string DarkColors = "pack://application:,,,/GUI;component/Themes/DravevioDarkThemeColors.xaml";
        private const string BrightColors = "pack://application:,,,/GUI;component/Themes/DravevioBrightThemeColors.xaml";

        public static string GetColorsUri(this Theme theme)
        {
            return theme == Theme.Bright ? BrightColors : DarkColors;
        }

        public static void Apply(this Theme theme)
        {
            var other = theme == Theme.Bright ? Theme.Dark : Theme.Bright;
            ResourceTools.RemoveResourceDictionary(other.GetColorsUri());
            ResourceTools.AddResourceDictionary(theme.GetColorsUri());
        }
    }
}
