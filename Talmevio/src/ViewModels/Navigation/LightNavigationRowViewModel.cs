/*
 * Holds one row of the light navigation tree: its page view model, selection, level, visibility
 * and a lazily created error view model, each setter raising change notification only when the
 * value really changes. The row also keeps a caption cut to a width chosen by level and selection;
 * it is computed on read until one is stored, and recomputed whenever IsSelected changes.
 */
using System.Windows;
using lanleLor.Base.ViewModels;

namespace lanleLor.Talmevio.ViewModels.Navigation
{
    public class LightNavigationRowViewModel : ViewModelBase
    {
        /// <summary>
        /// Level 0 rows use the level 0 widths; every other level uses the level 1 widths.
        /// </summary>
        public static readonly double WidthLevel0Selected = 100;
        public static readonly double WidthLevel0Unselected = 80;
        public static readonly double WidthLevel1Selected = 70;
        public static readonly double WidthLevel1Unselected = 50;

        private bool _isGroupHeader;
        private int _level;
        private DaliChannelErrorsViewModel _error;
        private bool _isSelected;
        private ViewModelBase _viewModel;
        private Visibility _visibility;
        private int _id;
        private string _trimmedCaption;

        public string TrimmedCaption
        {
            get
            {
                // Until a caption is stored, each read computes a fresh one without caching it.
                return _trimmedCaption ?? GetTrimmedCaption();
            }

            set
            {
                if (_trimmedCaption == value)
                {
                    return;
                }
                _trimmedCaption = value;
                OnPropertyChanged(() => TrimmedCaption);
            }
        }

        public int Id
        {
            get { return _id; }
            set
            {
                if (_id == value)
                {
                    return;
                }
                _id = value;
                OnPropertyChanged(() => Id);
            }
        }

        public Visibility Visibility
        {
            get { return _visibility; }
            set
            {
                if (_visibility == value)
                {
                    return;
                }
                _visibility = value;
                OnPropertyChanged(() => Visibility);
            }
        }

        public ViewModelBase ViewModel
        {
            get { return _viewModel; }
            set
            {
                if (_viewModel == value)
                {
                    return;
                }
                _viewModel = value;
                OnPropertyChanged(() => ViewModel);
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected == value)
                {
                    return;
                }
                _isSelected = value;
                OnPropertyChanged(() => IsSelected);
                // Selection changes the trim width, so the caption is recomputed here; this is the
                // only path that refreshes a stored caption, so a Level change alone leaves it as
                // it was.
                TrimmedCaption = GetTrimmedCaption();
            }
        }

        public DaliChannelErrorsViewModel Error
        {
            // Never returns null: a missing error view model is created and kept on first read,
            // without a change notification.
            get { return _error ?? (_error = new DaliChannelErrorsViewModel()); }
            set
            {
                if (_error == value)
                {
                    return;
                }
                _error = value;
                OnPropertyChanged(() => Error);
            }
        }

        public int Level
        {
            get { return _level; }
            set
            {
                if (_level == value)
                {
                    return;
                }
                _level = value;
                OnPropertyChanged(() => Level);
            }
        }

        public bool IsGroupHeader
        {
            get { return _isGroupHeader; }
            set
            {
                if (_isGroupHeader == value)
                {
                    return;
                }
                _isGroupHeader = value;
                OnPropertyChanged(() => IsGroupHeader);
            }
        }

        public int? DaliChannel { get; set; }

        public override string ToString()
        {
            return string.Format(
                "Id: {0}, ViewModel: {1}, Level: {2}, IsGroupHeader: {3}", Id, ViewModel == null ? null : ViewModel.GetType(), Level, IsGroupHeader);
        }

        private string GetTrimmedCaption()
        {
            // Five is added to the chosen width, so a selected level 0 row trims to 105 and an
            // unselected level 1 row to 55.
            return GUI.Utils.GuiStringUtils.GetTrimmedToFixedWidth(Caption, GetTrimmWidth() + 5);
        }

        private double GetTrimmWidth()
        {
            // Selection is checked first, then level, picking one of the four widths above.
            if (!IsSelected)
            {
                return Level == 0 ? WidthLevel0Unselected : WidthLevel1Unselected;
            }
            return Level == 0 ? WidthLevel0Selected : WidthLevel1Selected;
        }
    }
}
