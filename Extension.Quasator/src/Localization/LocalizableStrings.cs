/*
 * The plug-in's strings. They come from Localization/LocalizableStrings.xaml, the dictionary the
 * views merge through its pack URI; here it is read as plain XML from the embedded copy, so lookups
 * work without loading WPF.
 */
namespace lanleLor.Quasator.Localization
{
    public static class LocalizableStrings
    {
        internal static readonly lanleLor.Base.Localization.LocalizedMessages Messages = new lanleLor.Base.Localization.LocalizedMessages(typeof(LocalizableStrings).Assembly, "lanleLor.Quasator.Localization.LocalizableStrings.xaml");
    }
}
