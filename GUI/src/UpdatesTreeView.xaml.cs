/*
 * Code-behind for the tree of available updates; it only loads the view's XAML layout.
 */
using lanleLor.Base;

using System.Windows;
using System.Windows.Controls;

namespace lanleLor.GUI.Controls
{
  /// <summary>
  /// Interaction logic for UpdatesTreeView.xaml
  /// </summary>
  public partial class UpdatesTreeView : UserControl
  {
    public UpdatesTreeView()
    {
      InitializeComponent();
    }
  }
}
