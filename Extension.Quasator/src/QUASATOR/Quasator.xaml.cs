/*
 * Code-behind for the Quasator user control; it does nothing beyond loading its XAML markup.
 */
using System.Windows.Controls;

namespace lanleLor.Quasator.QUASATOR
{
    /// <summary>
    /// Interaction logic for Quasator.xaml.
    /// </summary>
    public partial class Quasator : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Quasator"/> class.
        /// </summary>
        public Quasator()
        {
            InitializeComponent();
        }
    }
}
