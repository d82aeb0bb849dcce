/*
 * Lets the user drag a lamp button out of the address grid while a bulb image follows the pointer.
 * A left press on a button records the start point and the source button. Moving past the system
 * drag distance calls StartDragging on the DaliAddressCollectionViewModel DataContext. When
 * IsDragging then turns true, its change callback runs the blocking drag-drop loop and afterwards
 * calls the view-model's Drop. During the drag, DragEnter and DragOver move a lazily created
 * adorner whose template follows CurrentLampStatus, and StopDragging discards it so the next drag
 * builds a fresh one.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using lanleLor.Talmevio.ViewModels.Dali.AddressesAndGroups;

namespace lanleLor.Talmevio.Views.Dali
{
    public partial class DragAndDropGrid
    {
        /// <summary>
        /// Chooses which bulb template the drag adorner shows; it is read only when a new adorner
        /// is created.
        /// </summary>
        public static readonly DependencyProperty LampStatusProperty =
            DependencyProperty.Register("CurrentLampStatus", typeof (LampStatus), typeof (DragAndDropGrid),
                                        new UIPropertyMetadata(LampStatus.None));

        public static readonly DependencyProperty BulbOnDataTemplateProperty =
            DependencyProperty.Register("BulbOnDataTemplate", typeof (DataTemplate), typeof (DragAndDropGrid),
                                        new UIPropertyMetadata(null));

        public static readonly DependencyProperty BrokenBulbDataTemplateProperty =
            DependencyProperty.Register("BrokenBulbDataTemplate", typeof (DataTemplate), typeof (DragAndDropGrid),
                                        new UIPropertyMetadata(null));

        /// <summary>
        /// Setting this to true starts the drag through the DoDragging callback; a change back to
        /// false does nothing in the callback.
        /// </summary>
        public static readonly DependencyProperty IsDraggingProperty =
            DependencyProperty.Register("IsDragging", typeof (bool), typeof (DragAndDropGrid),
                                        new UIPropertyMetadata(false, DoDragging));

        /// <summary>
        /// _startPoint and _sourceButton are overwritten on every press, and _sourceButton is
        /// cleared on release; _startPoint is taken relative to the root element, matching the GetPosition(null)
        /// used in PreviewMouseMove.
        /// </summary>
        private Point _startPoint;
        private Button _sourceButton;
        private Point _mousePos;
        private DraggedAdorner _draggedAdorner;

        /// <summary>
        /// The first access after a StopDragging builds a new adorner on _itemsControl's adorner
        /// layer, with the template for the lamp status at that moment.
        /// </summary>
        private DraggedAdorner DraggedAdorner
        {
            get { return _draggedAdorner ?? (_draggedAdorner = new DraggedAdorner(GetDataTemplate(), _itemsControl, AdornerLayer.GetAdornerLayer(_itemsControl))); }
            set { _draggedAdorner = value; }
        }

        public LampStatus CurrentLampStatus
        {
            get { return (LampStatus) GetValue(LampStatusProperty); }
            set { SetValue(LampStatusProperty, value); }
        }

        public DataTemplate BulbOnDataTemplate
        {
            get { return (DataTemplate) GetValue(BulbOnDataTemplateProperty); }
            set { SetValue(BulbOnDataTemplateProperty, value); }
        }

        public DataTemplate BrokenBulbDataTemplate
        {
            get { return (DataTemplate) GetValue(BrokenBulbDataTemplateProperty); }
            set { SetValue(BrokenBulbDataTemplateProperty, value); }
        }

        public bool IsDragging
        {
            get { return (bool) GetValue(IsDraggingProperty); }
            set { SetValue(IsDraggingProperty, value); }
        }

        public DragAndDropGrid()
        {
            InitializeComponent();
            Loaded += DragAndDropGridLoaded;
        }

        private DataTemplate GetDataTemplate()
        {
            // Every status other than LampFailure, including None, shows the lit bulb.
            if (CurrentLampStatus != LampStatus.LampFailure)
                return BulbOnDataTemplate;

            return BrokenBulbDataTemplate;
        }

        private void DragAndDropGridLoaded(object sender, RoutedEventArgs e)
        {
            // Wiring repeated on each load: the mouse and drag handlers go onto _itemsControl
            // and are removed again on Unloaded.
            Loaded -= DragAndDropGridLoaded;
            Unloaded += DragAndDropGridUnloaded;
            _itemsControl.PreviewMouseMove += ItemsControlPreviewMouseMove;
            _itemsControl.PreviewMouseUp += ItemsControlPreviewMouseLeftButtonUp;
            _itemsControl.DragOver += ItemsControlDragOver;
            _itemsControl.Drop += ItemsControlDrop;
            _itemsControl.DragEnter += ItemsControlDragEnter;
        }

        private void DragAndDropGridUnloaded(object sender, RoutedEventArgs e)
        {
            Unloaded -= DragAndDropGridUnloaded;
            Loaded += DragAndDropGridLoaded;
            _itemsControl.PreviewMouseMove -= ItemsControlPreviewMouseMove;
            _itemsControl.PreviewMouseUp -= ItemsControlPreviewMouseLeftButtonUp;
            _itemsControl.DragOver -= ItemsControlDragOver;
            _itemsControl.Drop -= ItemsControlDrop;
            _itemsControl.DragEnter -= ItemsControlDragEnter;
        }

        private void ItemsControlDragEnter(object sender, DragEventArgs e)
        {
            // Positions are taken relative to _itemsControl, the element the adorner is placed on.
            var currentPosition = e.GetPosition(_itemsControl);
            ShowDraggedAdorner(currentPosition);
        }

        private void ItemsControlDrop(object sender, DragEventArgs e)
        {
            StopDragging();
        }

        private void ItemsControlDragOver(object sender, DragEventArgs e)
        {
            ShowDraggedAdorner(e.GetPosition(_itemsControl));
            // Marking it handled stops DragOver from bubbling on to ancestor elements.
            e.Handled = true;
        }

        private void ButtonPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Recorded on every press, not only when a drag follows; PreviewMouseMove measures its
            // distance from this point.
            _startPoint = e.GetPosition(null);
            // Assumes the sender is a Button; that button becomes the drag source in DoDragging.
            _sourceButton = (Button) sender;
        }

        private void ItemsControlPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Outside a drag the mouse-up is left unhandled, so ordinary button clicks still go
            // through.
            _sourceButton = null;
            if (!IsDragging)
                return;

            StopDragging();
            e.Handled = true;
        }

        private void ItemsControlPreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Once a drag is running, further moves must not start another one.
            if (IsDragging)
                return;

            _mousePos = e.GetPosition(null);
            Vector diff = _startPoint - _mousePos;

            // Example: a press at (100,100) followed by a move to (102,105) gives |dX|=2 and
            // |dY|=5. If both minimum drag distances are 4, the vertical distance exceeds its
            // limit and the drag starts. Had both stayed within their limits, the press would
            // remain a click.
            if (_sourceButton == null || e.LeftButton != MouseButtonState.Pressed || (Math.Abs(diff.X) <= SystemParameters.MinimumHorizontalDragDistance && Math.Abs(diff.Y) <= SystemParameters.MinimumVerticalDragDistance))
                return;

            ((DaliAddressCollectionViewModel)DataContext).StartDragging();

            e.Handled = true;
        }

        public delegate void DragEventHandler(object myObject, EventArgs myArgs);

        public event DragEventHandler DragStarted;

        public event DragEventHandler DragStopped;

        /// <summary>
        /// Raises DragStarted with this grid as sender; with no subscribers it does nothing.
        /// </summary>
        public void OnDragStarted(EventArgs myargs)
        {
            if (DragStarted != null)
                DragStarted(this, myargs);
        }

        private void ShowDraggedAdorner(Point currentPosition)
        {
            DraggedAdorner.SetPosition(currentPosition.X, currentPosition.Y);
        }

        private void StopDragging()
        {
            if (DraggedAdorner == null)
                return;

            // Clearing the field after Detach makes the next access build a new adorner with a
            // freshly chosen template.
            DraggedAdorner.Detach();
            DraggedAdorner = null;
        }

        private static void DoDragging(DependencyObject source, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            // The callback is static, so the grid instance is taken from the changed object.
            var control = (DragAndDropGrid)source;

            // Only a change to true starts a drag.
            if (!control.IsDragging)
                return;

            // DoDragDrop blocks until the user drops or cancels; the payload is an empty string
            // and carries no data.
            DragDrop.DoDragDrop(
                control._sourceButton, new DataObject(DataFormats.Text, string.Empty),
                DragDropEffects.Move);
            control._sourceButton = null;

            // Runs after the loop ends, whether by drop or by cancel, so the adorner is removed
            // and the view-model's Drop is called in both cases.
            control.StopDragging();

            ((DaliAddressCollectionViewModel)control.DataContext).Drop();
        }
    }
}
