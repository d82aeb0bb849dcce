/*
 * A menu entry titled "Navigation" that wraps whatever content the caller passes in.
 */
using lanleLor.Base.ViewModels;

namespace lanleLor.Application.ViewModels.MainWindow
{
    public class NavigationMenu : MenuViewModel
    {
        public NavigationMenu(object content) : base("Navigation", content)
        {
        }
    }
}
