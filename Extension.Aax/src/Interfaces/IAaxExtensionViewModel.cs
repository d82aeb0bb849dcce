/*
 * Exposes the tab view model that an AA/X extension currently shows.
 */
namespace lanleLor.Aax.Interfaces
{
    using Base.ViewModels;

    public interface IAaxExtensionViewModel
    {
        TabItemViewModelBase CurrentViewModel { get; }
    }
}
