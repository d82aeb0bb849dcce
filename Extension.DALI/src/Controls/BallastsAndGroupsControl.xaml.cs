/*
 * Lets the user drag a ballast address from the Addresses list onto the Groups panel, with a bulb
 * image that follows the cursor. A left press on a button records the drag source. Mouse moves
 * past the system drag distance then ask the view model to start dragging, and a change of
 * IsDragging to true runs the blocking drag-and-drop loop. During that loop, drops on Groups hand
 * the address to the view model. Afterwards the adorner is removed and the view model is told the
 * drag ended. GroupsAreEnabled disables and greys out the Groups panel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Extension.DALI.Model;
using Extension.DALI.ViewModels;
using lanleLor.Base.Logger;

namespace Extension.DALI.Controls
{
    /// <summary>
    /// Interaction logic for BallastsAndGroupsControl.xaml
    /// </summary>
    public partial class BallastsAndGroupsControl
    {
        /// <summary>
        /// Window-relative anchor of the current press, cleared on release and by StopDragging.
        /// </summary>
        private Point? _previousPoint;
        /// <summary>
        /// Button last pressed, used as the drag source; null until the first press.
        /// </summary>
        private Button _sourceButton;
        private Point _mousePos;
        private DraggedAdorner _draggedAdorner;

        public static readonly DependencyProperty IsDraggingProperty = DependencyProperty.Register("IsDragging", typeof(bool), typeof(BallastsAndGroupsControl),
            new UIPropertyMetadata(false, DoDragging));

        public static readonly DependencyProperty LampStatusProperty = DependencyProperty.Register("CurrentLampStatus", typeof(LampStatus), typeof(BallastsAndGroupsControl),
            new UIPropertyMetadata(LampStatus.None));

        public static readonly DependencyProperty BulbOnDataTemplateProperty = DependencyProperty.Register("BulbOnDataTemplate", typeof(DataTemplate), typeof(BallastsAndGroupsControl),
            new UIPropertyMetadata(null));

        public static readonly DependencyProperty BrokenBulbDataTemplateProperty = DependencyProperty.Register("BrokenBulbDataTemplate", typeof(DataTemplate), typeof(BallastsAndGroupsControl),
            new UIPropertyMetadata(null));

        public static readonly DependencyProperty GroupsAreEnabledProperty =
            DependencyProperty.Register(nameof(GroupsAreEnabled), typeof(bool), typeof(BallastsAndGroupsControl),
                new PropertyMetadata(false, PropertyChangedCallback));

        /// <summary>
        /// When true, enables Groups and shows it at full opacity; when false, disables it at 30%
        /// opacity. Any failure is logged and not rethrown.
        /// </summary>
        private static void PropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            try
            {
                var changed = (bool)dependencyPropertyChangedEventArgs.NewValue;
                var ballastsAndGroupsControl = (BallastsAndGroupsControl)dependencyObject;

                ballastsAndGroupsControl.Groups.IsEnabled = changed;
                ballastsAndGroupsControl.Groups.Opacity = changed ? 1 : 0.3;
            }
            catch (Exception e)
            {
                var message = "Failed to handle property changed. Reason: " + e.Message;
                Logger.GetLogger().LogError(message);
            }
        }

        public bool GroupsAreEnabled
        {
            get => (bool)GetValue(GroupsAreEnabledProperty);
            set => SetValue(GroupsAreEnabledProperty, value);
        }

        public bool IsDragging
        {
            get => (bool)GetValue(IsDraggingProperty);
            set => SetValue(IsDraggingProperty, value);
        }

        private DraggedAdorner DraggedAdorner
        {
            // Built on first access with the template for the lamp status at that moment, so a
            // status change during a drag does not swap the image. Setting the field to null makes
            // the next access build a new adorner.
            get => _draggedAdorner ?? (_draggedAdorner = new DraggedAdorner(GetDataTemplate(), this, AdornerLayer.GetAdornerLayer(this)));
            set => _draggedAdorner = value;
        }

        public LampStatus CurrentLampStatus
        {
            get => (LampStatus)GetValue(LampStatusProperty);
            set => SetValue(LampStatusProperty, value);
        }

        public DataTemplate BulbOnDataTemplate
        {
            get => (DataTemplate)GetValue(BulbOnDataTemplateProperty);
            set => SetValue(BulbOnDataTemplateProperty, value);
        }

        public DataTemplate BrokenBulbDataTemplate
        {
            get => (DataTemplate)GetValue(BrokenBulbDataTemplateProperty);
            set => SetValue(BrokenBulbDataTemplateProperty, value);
        }

        public BallastsAndGroupsControl()
        {
            InitializeComponent();
            Loaded += BallastsAndGroupsControlLoaded;
        }

        private void BallastsAndGroupsControlLoaded(object sender, RoutedEventArgs e)
        {
            // Removing this handler keeps the handlers below from being attached twice.
            // Unloaded detaches them again and subscribes this handler for the next load.
            Loaded -= BallastsAndGroupsControlLoaded;
            Unloaded += BallastsAndGroupsControlUnloaded;

            Addresses.PreviewMouseMove += ItemsControlPreviewMouseMove;
            Addresses.PreviewMouseUp += ItemsControlPreviewMouseUp;
            Addresses.Drop += ItemsControlOnDrop;
            Groups.Drop += GroupsDrop;
            DragEnter += BallastsAndGroupsControlDragEnter;
            DragOver += BallastsAndGroupsControlDragOver;
        }

        private void BallastsAndGroupsControlUnloaded(object sender, RoutedEventArgs routedEventArgs)
        {
            Unloaded -= BallastsAndGroupsControlUnloaded;
            Loaded += BallastsAndGroupsControlLoaded;
            Addresses.PreviewMouseMove -= ItemsControlPreviewMouseMove;
            Addresses.PreviewMouseUp -= ItemsControlPreviewMouseUp;
            Addresses.Drop -= ItemsControlOnDrop;
            Groups.Drop -= GroupsDrop;
            DragEnter -= BallastsAndGroupsControlDragEnter;
            DragOver -= BallastsAndGroupsControlDragOver;
        }

        private void BallastsAndGroupsControlDragOver(object sender, DragEventArgs e)
        {
            // The position is measured relative to Addresses, whichever part of the control the
            // cursor is over.
            var dropPosition = e.GetPosition(Addresses);
            ShowDraggedAdorner(dropPosition);
        }

        private void BallastsAndGroupsControlDragEnter(object sender, DragEventArgs e)
        {
            var dropPosition = e.GetPosition(Addresses);
            ShowDraggedAdorner(dropPosition);
        }

        /// <summary>
        /// Runs inside the DoDragDrop call started by DoDragging, so it comes before the view
        /// model's Drop. The DataContext must be an AddressesAndGroupsViewModel, or the cast
        /// throws.
        /// </summary>
        private void GroupsDrop(object sender, DragEventArgs e)
        {
            ((AddressesAndGroupsViewModel)DataContext).DropAddressToGroup();
        }

        private void ItemsControlOnDrop(object sender, DragEventArgs dragEventArgs)
        {
            // A drop back on Addresses only ends the drag visuals, and no group is changed here.
            StopDragging();
        }

        private void ItemsControlPreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Moves during a drag already in progress must not start another one.
            if (IsDragging)
                return;

            if (e.LeftButton != MouseButtonState.Pressed) return;

            // The first pressed move only sets the anchor, so a drag needs at least two moves.
            if (!_previousPoint.HasValue)
            {
                _previousPoint = e.GetPosition(null);
                return;
            }

            _mousePos = e.GetPosition(null);
            var diff = _previousPoint.Value - _mousePos;

            // No drag starts while both offsets from the anchor stay within the system minimum
            // drag distances; going beyond either one starts the drag.
            if (Math.Abs(diff.X) <= SystemParameters.MinimumHorizontalDragDistance &&
                Math.Abs(diff.Y) <= SystemParameters.MinimumVerticalDragDistance)
                return;

            ((AddressesAndGroupsViewModel)DataContext).StartDragging();
            // Marking the move handled keeps it from reaching the list items once dragging has
            // been requested.
            e.Handled = true;
        }

        private void ItemsControlPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing the button ends a drag only if one is in progress, so ordinary clicks pass
            // through.
            _previousPoint = null;
            if (!IsDragging)
                return;

            StopDragging();
            e.Handled = true;
        }

        private void ShowDraggedAdorner(Point currentPosition)
        {
            DraggedAdorner.SetPosition(currentPosition.X, currentPosition.Y);
        }

        private void ButtonPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _sourceButton = (Button)sender;
        }

        private DataTemplate GetDataTemplate()
        {
            // The broken-bulb image is used only for BrokenOrOff, and every other status shows the
            // lit bulb.
            return CurrentLampStatus == LampStatus.BrokenOrOff ? BrokenBulbDataTemplate : BulbOnDataTemplate;
        }
        private static void DoDragging(DependencyObject source, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var control = (BallastsAndGroupsControl)source;

            // Only the change to true starts a drag, and a change back to false does nothing here.
            if (!control.IsDragging)
                return;

            // Without a recorded button there is no drag source, so the request is logged and
            // dropped.
            if (control._sourceButton == null)
            {
                Logger.GetLogger().LogWarning("ERROR: Problem with drag & drop");
                return;
            }

            // DoDragDrop blocks until the drop completes or is cancelled. The empty text payload
            // carries no data, because the drop handlers here call the view model instead of
            // reading it.
            DragDrop.DoDragDrop(control._sourceButton, new DataObject(DataFormats.Text, string.Empty), DragDropEffects.Move);
            // Cleanup runs before the view model's Drop, so the adorner is removed whether the
            // drop landed on a group, on the list or nowhere.
            control.StopDragging();

            ((AddressesAndGroupsViewModel)control.DataContext).Drop();
        }

        private void StopDragging()
        {
            if (DraggedAdorner == null)
                return;

            // Detaching removes the image from the adorner layer. Clearing the field and the
            // anchor lets the next drag start fresh with a current template.
            DraggedAdorner.Detach();
            DraggedAdorner = null;
            _previousPoint = null;
        }
    }
}
