/*
 * After the template is applied, a ribbon group hides its separator border, when the template has
 * one, and collapses its context menu.
 */
using System.Windows.Controls.Ribbon;
using System.Windows;
using System.Windows.Controls;

namespace lanleLor.GUI.Controls.Ribbon
{
    public class RibbonGroupDark : RibbonGroup
    {
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            Border border = Template.FindName("SeparatorBorder", this) as Border;
            if (border != null)
            {
                border.Visibility = Visibility.Collapsed;
            }
            this.ContextMenu.Visibility = Visibility.Collapsed;
        }
    }
}
