/*
 * Code behind the weather station's views: the firmware page's start button starts the update of
 * the firmware view model it shows.
 */
using System.Windows;
using lanleLor.Wzs.ViewModels;

namespace lanleLor.Wzs.Views
{
    public partial class WzsViews : ResourceDictionary
    {
        public WzsViews()
        {
            InitializeComponent();
        }

        private void StartUpdateClick(object sender, RoutedEventArgs e)
        {
            ((FirmwareViewModel)((FrameworkElement)sender).DataContext).StartUpdate();
        }
    }
}
