/*
 * Shows a list of strings in a ListBox inside a ScrollViewer, with hover arrows that scroll
 * continuously, a wheel that moves the selection one entry, and per-entry error flags. Each
 * ItemsSource string becomes a NavigationControlArgs holding the full text, a Name trimmed by
 * GuiStringUtils to a fixed width, and HasError set when its index is in ChannelsWithError.
 * Setting a non-null ItemsSource, or changing ChannelsWithError, rebuilds that list and assigns it
 * to the ListBox. A SelectedIndex change retrims the old and new entries in place, relying on the
 * ListBox items being the List built by CreateItemsSource. Input handlers are attached on the
 * first Loaded event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using lanleLor.Base.ViewModels;
using lanleLor.GUI.Utils;

namespace lanleLor.GUI.Controls
{
    /// <summary>
    ///     Interaction logic for NavigationControl.xaml
    /// </summary>
    public partial class NavigationControl : UserControl
    {
        /// <summary>
        /// Runs while the pointer is over the top arrow, moving the view up each tick; null
        /// whenever that arrow is not hovered.
        /// </summary>
        private DispatcherTimer _moreTimer;

        /// <summary>
        /// Counterpart for the bottom arrow, moving the view down.
        /// </summary>
        private DispatcherTimer _lessTimer;

        /// <summary>
        /// Serves both as the timer interval in milliseconds and as the distance per tick, so
        /// hovering nominally scrolls 10 units every 10 ms.
        /// </summary>
        private const double Step = 10;
        /// <summary>
        /// Both widths are 160, so selected and unselected names are trimmed the same way.
        /// </summary>
        public static readonly double WidthSelected = 160;
        public static readonly double WidthUnselected = 160;

        public NavigationControl()
        {
            InitializeComponent();
            Loaded += NavigationControlLoaded;
        }

        private void NavigationControlLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control is re-added to a tree; unsubscribing keeps
            // the handlers from being attached twice.
            Loaded -= NavigationControlLoaded;
            ScrollViewer.SizeChanged += ScrollViewerSizeChanged;
            ScrollViewer.PreviewMouseWheel += ScrollViewerPreviewMouseWheel;
            ChannelsLabel.PreviewMouseWheel += CaptionLabelPreviewMouseWheel;
            TopArrow.MouseEnter += TopArrowMouseEnter;
            TopArrow.MouseLeave += TopArrowMouseLeave;
            BottomArrow.MouseEnter += BottomArrowMouseEnter;
            BottomArrow.MouseLeave += BottomArrowMouseLeave;
        }

        private void BottomArrowMouseLeave(object sender, MouseEventArgs e)
        {
            // A leave without a matching enter finds no timer.
            if (_lessTimer == null)
            {
                return;
            }

            _lessTimer.Stop();
            _lessTimer = null;
        }

        private void BottomArrowMouseEnter(object sender, MouseEventArgs e)
        {
            _lessTimer = new DispatcherTimer {
                Interval = TimeSpan.FromMilliseconds(Step)
            };
            // Each tick reads the current offset, so the view keeps moving for as long as the
            // pointer stays on the arrow.
            _lessTimer.Tick += (o, args) =>
                ScrollViewer.ScrollToVerticalOffset(ScrollViewer.VerticalOffset + Step);
            _lessTimer.Start();
        }

        private void TopArrowMouseLeave(object sender, MouseEventArgs e)
        {
            if (_moreTimer == null)
            {
                return;
            }

            _moreTimer.Stop();
            _moreTimer = null;
        }

        private void TopArrowMouseEnter(object sender, MouseEventArgs e)
        {
            _moreTimer = new DispatcherTimer {
                Interval = TimeSpan.FromMilliseconds(Step)
            };
            _moreTimer.Tick += (o, args) =>
                ScrollViewer.ScrollToVerticalOffset(ScrollViewer.VerticalOffset - Step);
            _moreTimer.Start();
        }

        private void CaptionLabelPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Over the caption label, each wheel event scrolls the list 10 units: up for a
            // positive Delta, down otherwise.
            ScrollViewer.ScrollToVerticalOffset(ScrollViewer.VerticalOffset + (e.Delta > 0 ? -10 : Step));
        }

        private void ScrollViewerPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Over the list the wheel changes the selection rather than scrolling; wheel up stops
            // at the first entry (or at no selection) and wheel down stops at the last.
            if ((e.Delta > 0 && listBox.SelectedIndex <= 0) || (e.Delta < 0 && listBox.SelectedIndex == listBox.Items.Count - 1))
            {
                return;
            }

            listBox.SelectedIndex += e.Delta > 0 ? -1 : 1;
        }

        private void ScrollViewerSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The arrows appear only when the content is taller than the viewport, e.g. 300 high
            // with an extent of 500; this is checked on size changes only.
            var visibility = e.NewSize.Height < ScrollViewer.ExtentHeight ? Visibility.Visible : Visibility.Collapsed;
            TopArrow.Visibility = visibility;
            BottomArrow.Visibility = visibility;
        }

        public List<int> ChannelsWithError
        {
            get { return (List<int>)GetValue(ChannelsWithErrorProperty); }
            set { SetValue(ChannelsWithErrorProperty, value); }
        }
        /// <summary>
        /// The default is one List&lt;int&gt; instance shared by every control that has no value of
        /// its own; errors are matched by zero-based item index.
        /// </summary>
        public static readonly DependencyProperty ChannelsWithErrorProperty =
            DependencyProperty.Register("ChannelsWithError", typeof(List<int>), typeof(NavigationControl), new UIPropertyMetadata(new List<int>(), OnChannelsErrorsChanged));


        public Visibility HeaderVisibility
        {
            get { return (Visibility)GetValue(HeaderVisibilityProperty); }
            set { SetValue(HeaderVisibilityProperty, value); }
        }

        public static readonly DependencyProperty HeaderVisibilityProperty =
            DependencyProperty.Register("HeaderVisibility", typeof(Visibility),
                typeof(NavigationControl), new PropertyMetadata(Visibility.Visible));

        public string Caption
        {
            get { return (string)GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }

        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.Register("Caption", typeof(string),
                typeof(NavigationControl), new UIPropertyMetadata(string.Empty));

        public Visibility CaptionVisibility
        {
            get { return (Visibility)GetValue(CaptionVisibilityProperty); }
            set { SetValue(CaptionVisibilityProperty, value); }
        }

        public static readonly DependencyProperty CaptionVisibilityProperty =
            DependencyProperty.Register("CaptionVisibility", typeof(Visibility),
                typeof(NavigationControl), new UIPropertyMetadata(Visibility.Visible));

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        /// <summary>
        /// Changes run OnSelectedItemchanged, which retrims names in the ListBox items.
        /// </summary>
        public static readonly DependencyProperty SelectedIndexProperty =
            DependencyProperty.Register("SelectedIndex", typeof(int),
                typeof(NavigationControl), new PropertyMetadata(0, OnSelectedItemchanged));


        public IEnumerable<string> ItemsSource
        {
            get { return (IEnumerable<string>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable<string>),
                typeof(NavigationControl), new UIPropertyMetadata(null, OnItemsSourceChanged));

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A null source leaves the previous ListBox items in place.
            if (!(d is NavigationControl ctrl) || ctrl.ItemsSource == null)
            {
                return;
            }

            CreateItemsSource(ctrl);
            // Each new source starts with the first entry selected.
            ctrl.listBox.SelectedIndex = 0;
        }

        private static void CreateItemsSource(NavigationControl ctrl)
        {
            // An empty source still gets a List<NavigationControlArgs>, so the casts in
            // OnSelectedItemchanged hold.
            if (!ctrl.ItemsSource.Any())
            {
                ctrl.listBox.ItemsSource = new List<NavigationControlArgs>();
                return;
            }

            // Assigning here fires OnChannelsErrorsChanged, which runs this method once with the
            // empty list before this call goes on to build the list itself.
            if (ctrl.ChannelsWithError == null)
            {
                ctrl.ChannelsWithError = new List<int>();
            }

            // j is the item index: with ChannelsWithError {2}, only the third string gets
            // HasError; the first entry, which OnItemsSourceChanged then selects, is trimmed to
            // WidthSelected.
            ctrl.listBox.ItemsSource = ctrl
                .ItemsSource.Select((i, j) => 
                    new NavigationControlArgs
                    {
                        FullName = i,
                        Name = GuiStringUtils.GetTrimmedToFixedWidth(i, j==0? WidthSelected:WidthUnselected), 
                        HasError = ctrl.ChannelsWithError.Contains(j)
                    })
                .ToList();
           
            OnSelectedItemchanged(0, null, ctrl);
        }

        private static void OnChannelsErrorsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is NavigationControl ctrl) || ctrl.ItemsSource == null)
            {
                return;
            }

            // Unlike an ItemsSource change, this does not reset the selection index.
            CreateItemsSource(ctrl);
        }

        private static void OnSelectedItemchanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is NavigationControl ctrl) || ctrl.ItemsSource == null)
            {
                return;
            }

            // With a null ItemsSource there is no built list to index, so the overload is skipped.
            OnSelectedItemchanged((int)e.NewValue, (int)e.OldValue, ctrl);
        }

        private static void OnSelectedItemchanged(int newValue, int? oldValue, NavigationControl ctrl)
        {
            // -1 is the no-selection index; a missing old index also ends the update.
            if (oldValue == null || oldValue.Value == -1 || newValue == -1)
            {
                return;
            }
            // Both indexes are bounds-checked because the list may have been rebuilt shorter: an
            // old index 5 against 3 items skips the old entry.
            if (newValue < ((List<NavigationControlArgs>)ctrl.listBox.ItemsSource).Count)
            {
                var newArgs = ((List<NavigationControlArgs>)ctrl.listBox.ItemsSource)[newValue];
                // Setting Name raises PropertyChanged, so the row text updates without rebuilding
                // the list.
                newArgs.Name = GuiStringUtils.GetTrimmedToFixedWidth(newArgs.FullName, WidthSelected);
            }
            if (oldValue.Value < ((List<NavigationControlArgs>)ctrl.listBox.ItemsSource).Count)
            {
                var oldArgs = ((List<NavigationControlArgs>)ctrl.listBox.ItemsSource)[oldValue.Value];
                oldArgs.Name = GuiStringUtils.GetTrimmedToFixedWidth(oldArgs.FullName, WidthUnselected);
            }
        }
    }

    /// <summary>
    /// Row model for one entry; only Name notifies, so changing FullName or HasError after creation
    /// does not refresh bound views.
    /// </summary>
    internal class NavigationControlArgs : ViewModelBase
    {
        private string _name;
        public string Name
        {
            get => _name;
            set
            {
                // Equal values are ignored, so no PropertyChanged is raised for an unchanged name.
                if(_name == value)
                {
                    return;
                }
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }
        public string FullName { get; set; }
        public bool HasError { get; set; }
        /// <inheritdoc />
        public override string ToString()
        {
            // Shows the trimmed Name, not FullName.
            return $"Name: {Name} HasError: {HasError}";
        }
    }
}
