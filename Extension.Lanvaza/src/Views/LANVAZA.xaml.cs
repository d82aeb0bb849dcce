/*
 * Code-behind for the actuator panel; it only loads the markup's sliders and buttons.
 */
namespace lanleLor.Lanvaza.Views
{
    using System.Windows.Controls;

    public partial class LANVAZA : UserControl
    {
        public LANVAZA()
        {
            InitializeComponent();
        }
    }
}
