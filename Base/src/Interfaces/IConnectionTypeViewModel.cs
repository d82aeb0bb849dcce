/*
 * A tab of the connection type selection: set up with the loaded extensions, described by its own view model.
 */
using lanleLor.Base.ViewModels;

namespace lanleLor.Base.Interfaces
{
    public interface IConnectionTypeViewModel
    {
        bool IsEnabled { get; }

        ViewModelBase DescriptionViewModel { get; }

        void Initialize(IExtensionsManager extensionsManager);
    }
}
