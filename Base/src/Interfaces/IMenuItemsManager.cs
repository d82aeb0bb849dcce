/*
 * Adds items to and removes them from the main window's menu.
 */
using lanleLor.Base.ViewModels;

namespace lanleLor.Base.Interfaces
{
    public interface IMenuItemsManager
    {
        void Add(MenuViewModel viewModel);

        void Remove(MenuViewModel viewModel);
    }
}
