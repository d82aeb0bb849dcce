/*
 * Code-behind for the blind panel; it only loads the XAML layout.
 */
using System.Windows.Controls;

namespace lanleLor.Lanvaza
{
    public partial class LANVAZA : UserControl
    {
        public LANVAZA()
        {
            InitializeComponent();
        }
    }
}
