/*
 * Restyles the ribbon application menu after its template is applied. It clears the background and
 * shrinks the two grid columns beside the submenu placeholder to zero width.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Controls.Ribbon;

namespace lanleLor.GUI.Controls.Ribbon
{
    public class RibbonApplicationMenuDark : RibbonApplicationMenu
    {
        public override void OnApplyTemplate() 
        {
            base.OnApplyTemplate();

            this.Background = null;

            // Collapse the submenu columns next to the placeholder:
            Border submenuPlaceholder = Template.FindName("PART_SubmenuPlaceholder", this) as Border;
            // If the template has no placeholder, or its parent is not a Grid, the menu keeps its
            // default columns.
            if (submenuPlaceholder == null || !(submenuPlaceholder.Parent is Grid))
            {
                return;
            }

            var parent = submenuPlaceholder.Parent as Grid;
            // Columns 1 and 2 are indexed directly, so the Grid must define at least three
            // columns.
            parent.ColumnDefinitions[1].Width = new GridLength(0);
            parent.ColumnDefinitions[2].Width = new GridLength(0);
        }

        private void PutMenuLabel()
        {
            var toggleButton = Template.FindName("PART_ToggleButton", this) as ToggleButton;
            toggleButton.Initialized += (sender, e) => Console.Write((sender as ToggleButton).Name);
        }
    }
}
