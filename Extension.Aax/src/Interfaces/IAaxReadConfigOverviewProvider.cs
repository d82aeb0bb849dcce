/*
 * Exposes the AA/X read configuration overview as its concrete type.
 */
namespace lanleLor.Aax.Interfaces
{
    using Aax.Model;

    public interface IAaxReadConfigOverviewProvider
    {
        AaxReadConfigOverview AaxReadConfigOverview { get; }
    }
}
