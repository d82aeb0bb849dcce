/*
 * Holds the minute range for history requests and whether the plot is shown. It starts at 1 to 10
 * with the plot hidden; OnClick makes sure at least one row is plotted, asks the parent to fetch
 * the range and then shows the plot.
 */
using System.Linq;
using System.Windows;
using lanleLor.Base.ViewModels;

namespace lanleLor.Svs.ViewModels
{
    public class SvsRequestRangeViewModel : ViewModelBase
    {
        private const int InitialLowerValue = 1;
        private const int InitialUpperValue = 10;

        private int _lowerValue;

        private int _upperValue;

        private Visibility _plotVisibility;

        public SvsCommunicationViewModel Parent { get; private set; }

        public int UpperValue
        {
            get { return _upperValue; }
            set
            {
                if(_upperValue == value) return;
                _upperValue = value;
                OnPropertyChanged(() => UpperValue);
            }
        }

        public int LowerValue
        {
            get { return _lowerValue; }
            set
            {
                if (_lowerValue == value) return;
                _lowerValue = value;
                OnPropertyChanged(() => LowerValue);
            }
        }

        public Visibility PlotVisibility
        {
            get { return _plotVisibility; }
            set
            {
                if (_plotVisibility == value)
                {
                    return;
                }
                _plotVisibility = value;
                OnPropertyChanged(() => PlotVisibility);
            }
        }

        public SvsRequestRangeViewModel(SvsCommunicationViewModel parent)
        {
            Parent = parent;
            LowerValue = InitialLowerValue;
            UpperValue = InitialUpperValue;
            PlotVisibility = Visibility.Hidden;
        }

        public void OnClick()
        {
            // With every row switched off, the first two rows are turned back on so the plot is
            // never empty.
            if (Parent.Items.All(i => !i.IsPlotVisible))
            {
                Parent.Items[0].IsPlotVisible = true;
                Parent.Items[1].IsPlotVisible = true;
            }
            // The request is issued before the plot is made visible.
            Parent.OnRangeChanged(LowerValue, UpperValue);
            PlotVisibility = Visibility.Visible;
        }
    }
}
