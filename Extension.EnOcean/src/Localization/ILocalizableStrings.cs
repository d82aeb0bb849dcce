/*
 * Looks up one of the extension's texts by key.
 */
namespace lanleLor.EnOcean.Localization
{
    public interface ILocalizableStrings
    {
        string GetMessage(string key);
    }
}
