/*
 * Partial WPF application class whose markup opens MainWindow.xaml at launch.
 */
namespace Application {
    
    
    /// <summary>
    /// App
    /// </summary>
    public partial class App : System.Windows.Application {
        /// <summary>
        /// Adds no set-up of its own beyond the markup.
        /// </summary>
        public App() {
        }
    }
}
