/*
 * A XAML-defined variant of the fading toggle button with no added members.
 */
using System.Diagnostics.CodeAnalysis;

namespace lanleLor.GUI.Controls.Buttons
{
    public partial class FlatToggleButtonWithText
    {
        public FlatToggleButtonWithText()
        {
            InitializeComponent();
        }
    }
}
