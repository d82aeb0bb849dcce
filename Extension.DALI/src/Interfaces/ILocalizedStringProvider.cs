/*
 * Gives the text of a localization key in the current language (the key itself when none is found).
 */
namespace Extension.DALI.Interfaces
{
    public interface ILocalizedStringProvider
    {
        string Localize(string input);
    }
}
