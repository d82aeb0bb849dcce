/*
 * Code-behind for the settings page; it only loads the page's XAML layout.
 */
namespace lanleLor.GUI.Controls
{
  using System.Windows.Controls;
  /// <summary>
  /// Interaction logic for SettingsView.xaml
  /// </summary>
  public partial class SettingsView : UserControl
  {
    public SettingsView()
    {
      InitializeComponent();
    }
  }
}
