/*
 * Drives the bus counters page with eight rows, one per telegram or error type, that hold totals,
 * last-hour values and per-minute history, plus eight line series for the plot. OnRangeChanged
 * either packs the row buffers into simulated ReadStorage entries or reads those entries from the
 * device. SetLastMinutes then takes one minute's eight bytes at a time and rebuilds Series once
 * the minute equal to the stored upper bound arrives. SetCounterTotal and SetLastHour1/2 fill the
 * row text, and OnResetAll writes the counter parameters before the reset command runs. The
 * read/write switch event toggles IsConfigurationMode until Unload unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using lanleLor.Base;
using lanleLor.Base.Events;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.GUI.ViewModels;
using lanleLor.Svs.Communication;
using Microsoft.Practices.Prism.Events;
using OxyPlot.Axes;
using OxyPlot.Series;

namespace lanleLor.Svs.ViewModels
{
    public class SvsCommunicationViewModel : ViewModelBase
    {
        private List<SvsCommunicationRowViewModel> _items;

        private SvsRequestRangeViewModel _requestRangeViewModel;

        private ObservableCollection<LineSeries> _series;

        private int _selectedLine;

        private bool _isConfigurationMode;

        /// <summary>
        /// Upper bound of the last requested range; SetLastMinutes compares each incoming minute id
        /// with it to tell when the range is complete.
        /// </summary>
        private int _upperValue;

        /// <summary>
        /// One row per telegram type, keyed for the setters that receive values by type; Items is
        /// built from the same row objects, so both views share them.
        /// </summary>
        private readonly Dictionary<SvsConsts.SvsTelegramTypes, SvsCommunicationRowViewModel> _itemsDictionary = new Dictionary<SvsConsts.SvsTelegramTypes, SvsCommunicationRowViewModel>();

        private readonly IEventAggregator _eventAggregator;

        private readonly ISimulationMode _simulationMode;

        private readonly CommonData _commonData;

        public SvsCommandsManager CommandsManager { get; set; }

        public ISimulationMode SimulationMode => _simulationMode;

        public bool IsConfigurationMode
        {
            get { return _isConfigurationMode; }
            set
            {
                _isConfigurationMode = value;
                OnPropertyChanged(() => IsConfigurationMode);
            }
        }

        public List<SvsCommunicationRowViewModel> Items
        {
            get { return _items; }
            set
            {
                _items = value;
                OnPropertyChanged(() => Items);
            }
        }

        public SvsRequestRangeViewModel RequestRangeViewModel
        {
            get { return _requestRangeViewModel; }
            set
            {
                if(_requestRangeViewModel == value) return;
                _requestRangeViewModel = value;
                OnPropertyChanged(() => RequestRangeViewModel);
            }
        }

        public ObservableCollection<LineSeries> Series
        {
            get { return _series; }
            set
            {
                _series = value;
                OnPropertyChanged(() => Series);
            }
        }

        public int SelectedLine
        {
            get { return _selectedLine; }
            set
            {
                _selectedLine = value;
                OnPropertyChanged(() => SelectedLine);
            }
        }

        /// <summary>
        /// Derived from the range view model's PlotVisibility and raises no change of its own, so
        /// bindings to it are not told when that visibility changes.
        /// </summary>
        public bool IsPlotVisible => RequestRangeViewModel.PlotVisibility == System.Windows.Visibility.Visible;

        /// <summary>
        /// Time stamp of the latest range request, set before the rows recompute.
        /// </summary>
        public DateTime Now { get; private set; }

        public SvsCommunicationViewModel(CommonData commonData, IConnectionController connectionController, IEventAggregator eventAggregator, ISimulationMode simulationMode)
        {
            _eventAggregator = eventAggregator;
            _simulationMode = simulationMode;
            _commonData = commonData;
            // Created first because the range view model keeps this instance as its Parent.
            RequestRangeViewModel = new SvsRequestRangeViewModel(this);
            CommandsManager = new SvsCommandsManager(commonData.Write, connectionController.CommonWrite);
            // Fixes the on-screen row order and the ids 0 to 7 given to the rows; Ack and
            // ExtendedFrames come first and are the rows plotted by default.
            var order = new List<SvsConsts.SvsTelegramTypes>
            {
                SvsConsts.SvsTelegramTypes.Ack,
                SvsConsts.SvsTelegramTypes.ExtendedFrames,
                SvsConsts.SvsTelegramTypes.Busy,
                SvsConsts.SvsTelegramTypes.NoAck,
                SvsConsts.SvsTelegramTypes.InAck,
                SvsConsts.SvsTelegramTypes.IllegalAck,
                SvsConsts.SvsTelegramTypes.TelegramError,
                SvsConsts.SvsTelegramTypes.FrameError,
            };
            var id = 0;
            order.ForEach(errorTypes =>
            {
                // id++ passes the current value before incrementing, so Ack gets 0 and FrameError
                // gets 7.
                _itemsDictionary.Add(errorTypes, new SvsCommunicationRowViewModel(this, id++, errorTypes));
            });

            Items = _itemsDictionary.Select(i => i.Value).ToList();

            _series = new ObservableCollection<LineSeries>();
            // One empty series per row, so the plot has eight slots before any data arrives.
            Enumerable.Range(0, 8).ToList().ForEach(i =>
            {
                _series.Add(new LineSeries());
            });

            _itemsDictionary[order[0]].IsPlotVisible = true;
            _itemsDictionary[order[1]].IsPlotVisible = true;

            _eventAggregator.GetEvent<SwitchToReadWriteEvent>().Subscribe(SetConfigurationMode);
        }

        private void SetConfigurationMode(bool e)
        {
            // Inverted: when the read/write event carries true, configuration mode is switched
            // off, and false switches it on.
            IsConfigurationMode = !e;
        }

        public void OnRangeChanged(int lowerValue, int upperValue)
        {
            _upperValue = upperValue;
            // Now is stamped before the rows' OnRangeChanged runs, so it is already set while they
            // recompute.
            SetTimeStamp();
            Items.ForEach(i => { i.OnRangeChanged(); });
            if (_simulationMode.IsEnabled)
            {
                var slave = _commonData.Read as IDictionary<string, object>;
                if(slave == null) return;
                // Both bounds are inclusive: lowerValue 1 and upperValue 10 give ten entries,
                // ReadStorage1 to ReadStorage10.
                foreach (var i in Enumerable.Range(lowerValue, upperValue - lowerValue + 1))
                {
                    var propertyName = $"ReadStorage{i}";
                    // Takes one byte per row from index i - 1 of its LastMinutesBuffer, in the
                    // device byte order that SetLastMinutes reads back, and reads the eight bytes as
                    // a double; this needs exactly eight rows and buffers with at least i entries.
                    var storageValue = BitConverter.ToDouble(new[]
                    {
                        SvsConsts.SvsTelegramTypes.InAck,
                        SvsConsts.SvsTelegramTypes.Busy,
                        SvsConsts.SvsTelegramTypes.NoAck,
                        SvsConsts.SvsTelegramTypes.Ack,
                        SvsConsts.SvsTelegramTypes.IllegalAck,
                        SvsConsts.SvsTelegramTypes.FrameError,
                        SvsConsts.SvsTelegramTypes.TelegramError,
                        SvsConsts.SvsTelegramTypes.ExtendedFrames,
                    }.Select(t => _itemsDictionary[t].LastMinutesBuffer[i - 1]).ToArray(), 0);
                    // Adds the entry the first time and overwrites it on later requests, since Add
                    // would throw for an existing key.
                    if (!slave.ContainsKey(propertyName))
                    {
                        slave.Add(propertyName, storageValue);
                    }
                    else
                    {
                        slave[propertyName] = storageValue;
                    }
                }
            }
            else
            {
                // Reads the same ReadStorage names from the device through the progress view
                // instead of filling them locally.
                PropertiesReadingProgressViewModel.Execute(Enumerable.Range(lowerValue, upperValue - lowerValue + 1).Select(i => $"ReadStorage{i}").ToList(), _eventAggregator, CommandsManager, false, false);
            }
        }

        private void SetTimeStamp()
        {
            Now = DateTime.Now;
        }

        public void OnRangeChanged()
        {
            OnRangeChanged(RequestRangeViewModel.LowerValue, RequestRangeViewModel.UpperValue);
        }

        public void OnResetAll()
        {
            // The four counter write parameters are sent first; the reset command is passed as the
            // final action to run after them.
            var parameters = new List<string>();
            parameters.Add("CounterValues12Write");
            parameters.Add("CounterValues34Write");
            parameters.Add("CounterValues56Write");
            parameters.Add("CounterValues78Write");
            var finalCommands = new List<Action>
            {
                () =>
                {
                    CommandsManager.ResetAllCounters();
                }
            };
            PropertiesReadingProgressViewModel.Execute(parameters, finalCommands, _eventAggregator, _simulationMode.IsEnabled);
        }

        public void OnRequestAllLastHour()
        {
            PropertiesReadingProgressViewModel.Execute(new List<string>
            {
                "CounterLastHour1",
                "CounterLastHour2",
            }, _eventAggregator, CommandsManager, _simulationMode.IsEnabled);
        }

        public void OnRequestAll()
        {
            PropertiesReadingProgressViewModel.Execute(new List<string>
            {
                "CounterValues12",
                "CounterValues34",
                "CounterValues56",
                "CounterValues78",
            }, _eventAggregator, CommandsManager, _simulationMode.IsEnabled);
        }

        public void SetLastMinutes(int id, IList<byte> element)
        {
            // element must hold at least eight bytes, and its order (InAck, Busy, NoAck, Ack,
            // IllegalAck, FrameError, TelegramError, ExtendedFrames) differs from the row order,
            // so each byte is routed by type.
            _itemsDictionary[SvsConsts.SvsTelegramTypes.InAck].SetLastMinutes(id, element[0]);
            _itemsDictionary[SvsConsts.SvsTelegramTypes.Busy].SetLastMinutes(id, element[1]);
            _itemsDictionary[SvsConsts.SvsTelegramTypes.NoAck].SetLastMinutes(id, element[2]);
            _itemsDictionary[SvsConsts.SvsTelegramTypes.Ack].SetLastMinutes(id, element[3]);
            _itemsDictionary[SvsConsts.SvsTelegramTypes.IllegalAck].SetLastMinutes(id, element[4]);
            _itemsDictionary[SvsConsts.SvsTelegramTypes.FrameError].SetLastMinutes(id, element[5]);
            _itemsDictionary[SvsConsts.SvsTelegramTypes.TelegramError].SetLastMinutes(id, element[6]);
            _itemsDictionary[SvsConsts.SvsTelegramTypes.ExtendedFrames].SetLastMinutes(id, element[7]);

            // Only the minute equal to the stored upper bound rebuilds the plot, so a ten-minute
            // range redraws once rather than ten times.
            if (id != _upperValue) return;

            // A new collection is assigned so the Series setter raises its change; hidden rows get
            // an empty series so every row keeps its position.
            var collection = new ObservableCollection<LineSeries>();
            foreach (var item in Items)
            {
                collection.Add(item.IsPlotVisible ? item.LineSeries : new LineSeries());
            }

            Series = collection;
        }

        /// <summary>
        /// Truncates now to the whole minute and steps back i minutes before converting to an axis
        /// value: at 14:37:25 with i 3 the point is 14:34:00.
        /// </summary>
        public double GetTimeToDouble(DateTime now, int i)
        {
            var wholeMinute = new DateTime(now.Year,
                now.Month,
                now.Day,
                now.Hour,
                now.Minute,
                0,
                0);
            var pointTime = wholeMinute - TimeSpan.FromMinutes(i);
            return DateTimeAxis.ToDouble(pointTime);
        }

        public void SetCounterTotal(int offset, int value)
        {
            // The offset is cast straight to the enum, so it must match a type held in the
            // dictionary or the lookup throws KeyNotFoundException.
            var errorTypes = (SvsConsts.SvsTelegramTypes) offset;
            _itemsDictionary[errorTypes].CounterTotal = value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Each call fills four rows; together with SetLastHour2 it covers all eight types.
        /// </summary>
        public void SetLastHour1(int inAck, int busy, int noAck, int ack)
        {
            _itemsDictionary[SvsConsts.SvsTelegramTypes.InAck].LastHour = inAck.ToString(CultureInfo.InvariantCulture);
            _itemsDictionary[SvsConsts.SvsTelegramTypes.Busy].LastHour = busy.ToString(CultureInfo.InvariantCulture);
            _itemsDictionary[SvsConsts.SvsTelegramTypes.NoAck].LastHour = noAck.ToString(CultureInfo.InvariantCulture);
            _itemsDictionary[SvsConsts.SvsTelegramTypes.Ack].LastHour = ack.ToString(CultureInfo.InvariantCulture);
        }

        public void SetLastHour2(int illegalAck, int frameError, int telegramError, int extendedFrames)
        {
            _itemsDictionary[SvsConsts.SvsTelegramTypes.IllegalAck].LastHour = illegalAck.ToString(CultureInfo.InvariantCulture);
            _itemsDictionary[SvsConsts.SvsTelegramTypes.FrameError].LastHour = frameError.ToString(CultureInfo.InvariantCulture);
            _itemsDictionary[SvsConsts.SvsTelegramTypes.TelegramError].LastHour = telegramError.ToString(CultureInfo.InvariantCulture);
            _itemsDictionary[SvsConsts.SvsTelegramTypes.ExtendedFrames].LastHour = extendedFrames.ToString(CultureInfo.InvariantCulture);
        }

        public override void Unload()
        {
            _eventAggregator.GetEvent<SwitchToReadWriteEvent>().Unsubscribe(SetConfigurationMode);
        }
    }
}
