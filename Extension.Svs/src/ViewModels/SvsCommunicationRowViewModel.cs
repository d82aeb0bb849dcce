/*
 * Represents one counter channel row: a localized caption, the total, the last-hour value,
 * per-minute values and an OxyPlot line in the row's color. When visible, the line fills the
 * parent's Series slot at the row's Id. In simulation mode the constructor fills a 60-minute
 * buffer with a bounded random walk. OnRangeChanged slices that buffer by a 1-based inclusive
 * minute range and rebuilds the line's points. OnReset shows zero and sends the reset through the
 * parent's commands manager.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using lanleLor.Base;
using lanleLor.Base.ViewModels;
using lanleLor.Svs.Communication;
using OxyPlot;
using OxyPlot.Series;
using Brush = System.Windows.Media.Brush;
using Color = System.Windows.Media.Color;
using SolidColorBrush = System.Windows.Media.SolidColorBrush;

namespace lanleLor.Svs.ViewModels
{
    public class SvsCommunicationRowViewModel : ViewModelBase
    {
        #region Random

        /// <summary>
        /// One generator shared by all rows, so each row draws a different part of one sequence.
        /// </summary>
        private static readonly Random Random = new Random(DateTime.Now.Millisecond);

        #endregion

        #region Properties

        public int Id { get; private set; }
       
        public List<byte> LastMinutesBuffer
        {
            get { return _lastMinutesBuffer; }
            set
            {
                if (_lastMinutesBuffer == value) return;

                _lastMinutesBuffer = value;
                OnPropertyChanged(() => LastMinutesBuffer);
            }
        }

        public string CounterTotal
        {
            get { return _counterTotal; }
            set
            {
                if (_counterTotal == value) return;

                _counterTotal = value;
                OnPropertyChanged(() => CounterTotal);
            }
        }

      
        public SvsCommunicationViewModel Parent { get; private set; }
        public SvsConsts.SvsTelegramTypes TelegramType { get; set; }

        public string LastHour
        {
            get { return _lastHour; }
            set
            {
                if (_lastHour == value) return;

                _lastHour = value;
                OnPropertyChanged(() => LastHour);
            }
        }

        public List<byte> LastMinutes
        {
            get { return _lastMinutes; }
            set
            {
                if (_lastMinutes == value) return;

                _lastMinutes = value;
                OnPropertyChanged(() => LastMinutes);
            }
        }

        public string Property
        {
            get
            {
                return _property;
            }
            set
            {
                if (_property == value) return;

                _property = value;
                OnPropertyChanged(() => Property);
            }
        }

       public Brush Brush
       {
            get { return _brush; }
            set
            {
                if (Equals(_brush, value)) return;

                _brush = value;
                OnPropertyChanged(() => Brush);
            }
        }

        public LineSeries LineSeries
        {
            get { return _lineSeries; }
        }

        /// <summary>
        /// Toggling swaps the parent's series slot at Id between this row's line and an empty
        /// LineSeries.
        /// </summary>
        public bool IsPlotVisible
        {
            get { return _isPlotVisible; }
            set
            {
                if (_isPlotVisible == value) return;

                _isPlotVisible = value;
                OnPropertyChanged(() => IsPlotVisible);
                Parent.Series[Id] = _isPlotVisible ? LineSeries : new LineSeries();
                // Assigning -1 first means the following assignment of Id is a change even when Id
                // was already selected.
                Parent.SelectedLine = -1;
                Parent.SelectedLine = Id;
            }
        }

        #endregion

        #region Private members

        private string _property;
        private List<byte> _lastMinutes;
        private List<byte> _lastMinutesBuffer;
        private string _counterTotal;
        private readonly SvsCommandsManager _commandsManager;
        private Brush _brush;
        private readonly LineSeries _lineSeries;
        private bool _isPlotVisible;
        private string _lastHour;
        #endregion

        #region Ctor

        public SvsCommunicationRowViewModel(SvsCommunicationViewModel parent, int id, SvsConsts.SvsTelegramTypes telegramType)
        {
            _isPlotVisible = false;
            Id = id;
            // The caption is looked up in the localized messages by the telegram type's key.
            _property = (string)LocalizableStrings.Messages[SvsConsts.RowCaptions[telegramType]];
            // Id indexes PlotColors, so it must lie within that table.
            _brush = GetBrush(SvsConsts.PlotColors[id]);
            Parent = parent;
            TelegramType = telegramType;
            _commandsManager = parent.CommandsManager;
            var color = OxyColor.FromUInt32(SvsConsts.PlotColors[id]);
            color = OxyColor.FromAColor(255, color);
            _lineSeries = new LineSeries
            {
                Color = color,
                MarkerFill = color
            };
            // Must follow the Parent assignment, because the buffer reads Parent.SimulationMode.
            InitializeMinutesBuffer();
        }

        private void InitializeMinutesBuffer()
        {
            _lastMinutesBuffer = new List<byte>();
            // Without simulation the buffer stays empty.
            if (!Parent.SimulationMode.IsEnabled)
                return;

            var minutes = new byte[60];
            // bottom lies in 0..49 and top in 106..255, so the first minute starts between 0 and
            // 98.
            var bottom = Random.Next(50);
            var top = 255 - Random.Next(150);
            minutes[0] = (byte) (bottom + Random.Next(50));
            foreach (var i in Enumerable.Range(1, 59))
            {
                // minutes[i] is still 0 here, so the direction starts upward and flips with 40%
                // chance; the step Next(Next(20)) is 0..18.
                var upOrDown = minutes[i - 1] - minutes[i] >= 0 ? 1 : -1;
                if (Random.NextDouble() < 0.4) upOrDown = -upOrDown;
                var newVal = minutes[i - 1] + Random.Next(Random.Next(20)) * upOrDown;
                // Out-of-band values bounce back inside, e.g. top 200 and 210 gives 176..200, so
                // every value fits a byte.
                if (newVal > top)
                    newVal = top - Random.Next(25);
                if (newVal < bottom)
                    newVal = bottom + Random.Next(25);
                minutes[i] = (byte) newVal;
            }
            _lastMinutesBuffer = new List<byte>(minutes);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Takes 1-based inclusive bounds, e.g. 1 and 10 select the first ten minutes; the buffer
        /// must hold at least upperValue entries.
        /// </summary>
        public void OnRangeChanged(int lowerValue, int upperValue)
        {
            LastMinutes =
                LastMinutesBuffer.Skip(lowerValue - 1)
                    .Take(upperValue - lowerValue + 1)
                    .ToList();

            var newVal = new List<DataPoint>();
            var now = DateTime.Now;
            for (var i = lowerValue; i <= upperValue; i++)
            {
                // Minute upperValue gets time offset 1 and lowerValue gets upperValue - lowerValue
                // + 1, both relative to the same now.
                newVal.Add(new DataPoint(Parent.GetTimeToDouble(now, (upperValue - i + 1)), LastMinutesBuffer[i - 1]));
            }
            LineSeries.Points.Clear();
            LineSeries.Points.AddRange(newVal);
        }

        public void OnReset()
        {
            // The total shows zero at once, before the reset command is sent.
            CounterTotal = 0.ToString(CultureInfo.InvariantCulture);
            _commandsManager.ResetCounter(TelegramType);
        }

        public void OnReset(RoutedEventArgs e)
        {
            OnReset();
            // Marking the event handled keeps it from reaching enclosing elements of the row.
            e.Handled = true;
        }
        #endregion

        #region Private methods

        private static SolidColorBrush GetBrush(uint val)
        {
            // On little-endian machines byte 3 is the highest byte, so 0xFF112233 gives alpha FF,
            // red 11, green 22, blue 33.
            byte[] columnBytes = BitConverter.GetBytes(val);
            return new SolidColorBrush((Color.FromArgb(columnBytes[3], columnBytes[2], columnBytes[1], columnBytes[0])));
        }

        #endregion

        #region Events

        public void OnMouseEnter()
        {

            Parent.SelectedLine = Id;
        }

        public void OnMouseLeave()
        {
            Parent.SelectedLine = -1;
        }

        public void SelectCheckBoxOnClick()
        {
            // Ignored while the parent's plot is hidden.
            if (!Parent.IsPlotVisible) return;
            IsPlotVisible = !IsPlotVisible;
        }

        public void SetLastMinutes(int id, byte value)
        {
            // The id is the minute offset that GetTimeToDouble converts to a time relative to
            // Parent.Now.
            LineSeries.Points.Add(new DataPoint(Parent.GetTimeToDouble(Parent.Now, id), value));
        }

        public void OnRangeChanged()
        {
            // Empties the line before SetLastMinutes adds points again.
            LineSeries.Points.Clear();
        }

        #endregion
    }
}
