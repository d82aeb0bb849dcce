/*
 * A button that carries boolean flags for styles and triggers to read: group membership,
 * selection, lamp failure, warnings and two kinds of group conflict, all set from outside.
 * IsDragOver is the only flag the button writes itself. It turns on when a drag enters the button
 * and off when the drag leaves or drops. The drag handlers are attached on Loaded and removed on
 * Unloaded, so a button that has left the tree keeps no drag subscriptions.
 */
using System.Windows;
using System.Windows.Controls;

namespace lanleLor.Talmevio.Views.Dali
{
    public class DragAndDropButton : Button
    {
        /// <summary>
        /// Every flag defaults to false, so a button with no bindings shows no group, selection or
        /// error state.
        /// </summary>
        public static readonly DependencyProperty IsInGroupProperty =
            DependencyProperty.Register("IsInGroup", typeof (bool), typeof (DragAndDropButton),
                                        new UIPropertyMetadata(false));

        public static readonly DependencyProperty IsInSelectedGroupProperty =
            DependencyProperty.Register("IsInSelectedGroup", typeof (bool), typeof (DragAndDropButton),
                                        new UIPropertyMetadata(false));

        /// <summary>
        /// Written by the drag handlers below, so a value set from outside is overwritten on the
        /// next DragEnter, DragLeave or Drop over this button.
        /// </summary>
        public static readonly DependencyProperty IsDragOverProperty =
            DependencyProperty.Register("IsDragOver", typeof (bool), typeof (DragAndDropButton),
                                        new UIPropertyMetadata(false));

        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof (bool), typeof (DragAndDropButton),
                                        new UIPropertyMetadata(false));

        public static readonly DependencyProperty HasFailureProperty =
            DependencyProperty.Register("HasFailure", typeof (bool), typeof (DragAndDropButton),
                                        new UIPropertyMetadata(false));

        public static readonly DependencyProperty HasWarningsProperty =
            DependencyProperty.Register("HasWarnings", typeof (bool), typeof (DragAndDropButton),
                                        new PropertyMetadata(false));

        public static readonly DependencyProperty IsInOverlappingGroupsProperty =
            DependencyProperty.Register("IsInOverlappingGroups", typeof (bool), typeof (DragAndDropButton),
                                        new UIPropertyMetadata(false));

        public static readonly DependencyProperty ConflictGroupVsSingleDeviceProperty =
            DependencyProperty.Register("ConflictGroupVsSingleDevice", typeof (bool), typeof (DragAndDropButton),
                                        new PropertyMetadata(false));

        public bool IsInGroup
        {
            get { return (bool) GetValue(IsInGroupProperty); }
            set { SetValue(IsInGroupProperty, value); }
        }

        public bool IsInSelectedGroup
        {
            get { return (bool) GetValue(IsInSelectedGroupProperty); }
            set { SetValue(IsInSelectedGroupProperty, value); }
        }

        public bool IsDragOver
        {
            get { return (bool) GetValue(IsDragOverProperty); }
            set { SetValue(IsDragOverProperty, value); }
        }

        public bool IsSelected
        {
            get { return (bool) GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        public bool HasFailure
        {
            get { return (bool) GetValue(HasFailureProperty); }
            set { SetValue(HasFailureProperty, value); }
        }

        public bool HasWarnings
        {
            get { return (bool) GetValue(HasWarningsProperty); }
            set { SetValue(HasWarningsProperty, value); }
        }

        public bool IsInOverlappingGroups
        {
            get { return (bool) GetValue(IsInOverlappingGroupsProperty); }
            set { SetValue(IsInOverlappingGroupsProperty, value); }
        }

        public bool ConflictGroupVsSingleDevice
        {
            get { return (bool) GetValue(ConflictGroupVsSingleDeviceProperty); }
            set { SetValue(ConflictGroupVsSingleDeviceProperty, value); }
        }

        /// <summary>
        /// Only Loaded is hooked here; the drag and unload handlers are attached once the button is
        /// actually loaded.
        /// </summary>
        public DragAndDropButton()
        {
            Loaded += DragAndDropButtonLoaded;
        }

        private void DragAndDropButtonLoaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing from Loaded makes this handler run once per load, so the drag
            // handlers are never attached twice.
            Loaded -= DragAndDropButtonLoaded;
            Unloaded += DragAndDropButtonUnloaded;
            DragEnter += DragAndDropButtonDragEnter;
            DragLeave += DragAndDropButtonDragLeave;
            Drop += DragAndDropButtonDrop;
        }

        private void DragAndDropButtonUnloaded(object sender, RoutedEventArgs e)
        {
            // Removes every handler added on Loaded, including this one, and hooks Loaded again.
            Unloaded -= DragAndDropButtonUnloaded;
            Loaded += DragAndDropButtonLoaded;
            DragEnter -= DragAndDropButtonDragEnter;
            DragLeave -= DragAndDropButtonDragLeave;
            Drop -= DragAndDropButtonDrop;
        }

        private void DragAndDropButtonDrop(object sender, DragEventArgs e)
        {
            // A drop ends the drag over this button without a following DragLeave, so the
            // highlight must be cleared here too.
            IsDragOver = false;
        }

        private void DragAndDropButtonDragEnter(object sender, DragEventArgs e)
        {
            IsDragOver = true;
        }

        private void DragAndDropButtonDragLeave(object sender, DragEventArgs e)
        {
            IsDragOver = false;
        }
    }
}
