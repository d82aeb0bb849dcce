/*
 * Defines the Updates menu shown while the updates tab is active. Its content only holds a
 * reference back to the owning updates view model.
 */
using lanleLor.Base.ViewModels;

namespace lanleLor.Application.ViewModels.MainWindow
{
  public class ToolUpdatesMenu : MenuViewModel
  {
    public ToolUpdatesMenu(lanleLorUpdatesViewModel parent) : base(Localization.LocalizableStrings.Messages["Updates"].ToString(), new ToolUpdatesMenuContent(parent))
    {
    }
  }

  public class ToolUpdatesMenuContent
  {
    public lanleLorUpdatesViewModel Parent { get; }

    public ToolUpdatesMenuContent(lanleLorUpdatesViewModel parent)
    {
      Parent = parent;
    }
  }
}
