/*
 * The texts the overview, licence and changelog panels show.
 */
using lanleLor.Base.Interfaces;

namespace lanleLor.Application.ViewModels.PresenterInfo
{
    /// <summary>
    /// Each method returns the text of one panel (overview, licence or changelog), built from the
    /// branding and culture provider that the caller passes in on every call.
    /// </summary>
    public interface IPresenterInfo
    {
        string GetTextOverview(IBranding branding, ICultureInformationProvider cultureInformationProvider);

        string GetTextLicense(IBranding branding, ICultureInformationProvider cultureInformationProvider);

        string GetTextReleaseNotes(IBranding branding, ICultureInformationProvider cultureInformationProvider);
    }
}
