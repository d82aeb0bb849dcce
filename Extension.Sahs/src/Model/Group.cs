/*
 * Tracks one monitored group: the outputs assigned to it, rolling lists of current and power
 * readings, and a seven-value total-energy history for charts. StartMonitoring resets the reading
 * lists and asks the group monitoring service for current and power. The service callbacks then
 * append decoded values to those lists. RefreshTotalEnergyMeter rebuilds the energy history either
 * from one long response or, when the service reports short frames, from three partial responses
 * collected in a dictionary and combined once all seven days are present. The reading getters and
 * ReadPowerFromMeter return new lists, so callers do not hold the lists that callbacks append to.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Autofac;
using Extension.Elvotix.Communication.Model;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Localization;
using Extension.Elvotix.Utils;
using lanleLor.Base;
using lanleLor.Base.ViewModels;

namespace Extension.Elvotix.Model
{
    public class Group : NotifyPropertyChanged, IEnergyItem
    {
        private readonly IGroupMonitoringService _groupMonitoringService;

        //Grid visibility
        private Visibility _isIntermediateMeterGridVisibility;

        public byte Index { get; }
        public string Name { get; }

        /// <summary>
        /// Filled by service callbacks and replaced, not cleared, by StartMonitoring (current,
        /// power) or RefreshTotalEnergyMeter (total meter), so a copy taken earlier by a reader
        /// stays unchanged.
        /// </summary>
        private List<double> _currentValues = new List<double>();
        private List<double> _powerValues = new List<double>();
        private List<double> _totalMeterValues = new List<double>();

        public ObservableCollection<IntermediateMeterPeriod> IntermediateMeterPeriods { get; }
        
        private readonly List<Output> _outputs = new List<Output>();
        public IEnumerable<Output> AssignedOutputs => _outputs;

        /// <summary>
        /// Short-frame path only: maps day keys 1 to 7 to their two raw bytes. It is recreated at
        /// the start of each short-frame refresh because Dictionary.Add throws if a day key is
        /// already present.
        /// </summary>
        private Dictionary<int, IEnumerable<byte>> _shortFramesTotalEnergyPeriodsDictionary = new Dictionary<int, IEnumerable<byte>>();

        public Group(ISahParameterServices parameterServices, byte index, string name)
        {
            _groupMonitoringService = parameterServices.GetService<IGroupMonitoringService>();
            
            Index = index;
            Name = name;
            IntermediateMeterPeriods = new ObservableCollection<IntermediateMeterPeriod>();
        }

        public void RegisterOutput(Output output)
        {
            output.AssignToGroup(this);
            _outputs.Add(output);
        }

        public void RegisterOutputs(IEnumerable<Output> outputs)
        {
            foreach (var o in outputs)
            {
                RegisterOutput(o);
            }
        }

        /// <summary>
        /// Returns the newest numberOfEntries readings as a new list. For example, with 10 stored
        /// and 4 requested it skips 6 and yields items 6 to 9; with fewer stored than requested it
        /// copies them all. The two helpers below follow the same rule.
        /// </summary>
        private List<double> GetCurrentValues(int numberOfEntries)
        {
            return _currentValues.Count > numberOfEntries
                ? _currentValues.Skip(_currentValues.Count - numberOfEntries).Take(numberOfEntries).ToList()
                : _currentValues.ToList();
        }

        private List<double> GetPowerValues(int numberOfEntries)
        {
            return _powerValues.Count > numberOfEntries
                ? _powerValues.Skip(_powerValues.Count - numberOfEntries).Take(numberOfEntries).ToList()
                : _powerValues.ToList();
        }

        private List<double> GetTotalMeter(int numberOfEntries)
        {
            return _totalMeterValues.Count > numberOfEntries
                ? _totalMeterValues.Skip(_totalMeterValues.Count - numberOfEntries).Take(numberOfEntries).ToList()
                : _totalMeterValues.ToList();
        }

        /// <summary>
        /// The live values are sums over the assigned outputs, so with no outputs registered each
        /// result is 0.
        /// </summary>
        public double GetPower() => AssignedOutputs.Sum(output => output.GetPower());
        public IEnumerable<double> GetCurrent(int numberOfEntries) => GetCurrentValues(numberOfEntries);
        public IEnumerable<double> GetPower(int numberOfEntries) => GetPowerValues(numberOfEntries);
        
        public double GetTotalEnergy() => AssignedOutputs.Sum(output => output.GetTotalEnergy());
        public bool IsReadPowerFromMeterPrepared { get; set; }
        public bool IsReadIntermediateMeterPrepared { get; set; }
        
        /// <summary>
        /// Only Meter.TotalMeter has data here, and any other meter yields an empty sequence. The
        /// total-meter list is also empty until the energy history has been appended, which is when
        /// IsReadPowerFromMeterPrepared turns true.
        /// </summary>
        public IEnumerable<double> ReadPowerFromMeter(Meter meter, int numberOfEntries)
        {
            switch (meter)
            {
                case Meter.TotalMeter:
                    return GetTotalMeter(numberOfEntries);
            }

            return Enumerable.Empty<double>();
        }

        /// <summary>
        /// Replaces the current and power lists before subscribing, so readings from an earlier
        /// session do not mix with new ones; the energy history is refreshed as part of starting.
        /// </summary>
        public void StartMonitoring()
        {
            _currentValues = new List<double>();
            _powerValues = new List<double>();

            IsIntermediateMeterGridVisibility = Visibility.Collapsed;
            RefreshTotalEnergyMeter();

            _groupMonitoringService.GetCurrent(Index, data =>
            {
                // Only the last four bytes of the response carry the value; they are passed to
                // BigEndian.Create in order and the result is divided by 1000.
                var valueBytes = data.Skip(data.Count() - 4).ToArray();

                _currentValues.Add(BigEndian.Create(valueBytes[0], valueBytes[1], valueBytes[2], valueBytes[3]) / 1000f);
            }); 
            
            // Same decoding as the current reading, but this request passes
            // ExecutionMode.Periodic, unlike the current request above.
            _groupMonitoringService.GetPower(Index, data =>
            {
                var valueBytes = data.Skip(data.Count() - 4).ToArray();
                _powerValues.Add(BigEndian.Create(valueBytes[0], valueBytes[1], valueBytes[2], valueBytes[3]) / 1000f);
            }, ExecutionMode.Periodic);
        }

        /// <summary>
        /// Starts a fresh, empty history list; callbacks append to whichever list is current when
        /// they run, and seven values are added before the prepared flag is set.
        /// </summary>
        public void RefreshTotalEnergyMeter()
        {
            _totalMeterValues = new List<double>();

            if (!_groupMonitoringService.IsShortFrames())
            {
                _groupMonitoringService.GetTotalEnergyPeriodConsumptionGroup(Index, data =>
                {
                    // Long-frame layout read here: the first four bytes are skipped, the final
                    // byte is today's circular-buffer index, and the bytes between hold two-byte
                    // slots, with slot n starting at offset n*2.
                    var periodValuesBytes = data.Take(data.Count() - 1).Skip(4).ToArray();
                    var indexForTodayInCircularBuffer = data.Last();
                    
                    // An index of 255 leaves the history empty and the prepared flag untouched.
                    if (indexForTodayInCircularBuffer == 255)
                        return;

                    var values = new List<double>();
                    // Walks seven slots backwards from today, wrapping from 0 to 6. With today at
                    // 2 it reads 2, 1, 0, 6, 5, 4, 3, and the Reverse below turns that into 3, 4,
                    // 5, 6, 0, 1, 2, so the list runs oldest first and ends with today.
                    for (int i = 0; i < 7; i++)
                    {
                        var valueBytes = periodValuesBytes.Skip(indexForTodayInCircularBuffer * 2).Take(2).ToArray();
                        // Each slot's two bytes go through ExponentValueUtils.ConvertFloat16ToInt
                        // and are then divided by 100000.
                        var value = (ExponentValueUtils.ConvertFloat16ToInt(BigEndian.Create(valueBytes[0], valueBytes[1])) / 100000f);
                        values.Add(value);

                        indexForTodayInCircularBuffer = indexForTodayInCircularBuffer == 0 ? (byte)6 : (byte)(indexForTodayInCircularBuffer - 1);
                    }
                    
                    values.Reverse();
                    
                    _totalMeterValues.AddRange(values);
                    IsReadPowerFromMeterPrepared = true;
                });
            }
            else
            {
                _shortFramesTotalEnergyPeriodsDictionary = new Dictionary<int, IEnumerable<byte>>();

                // Short-frame path: today's index is fetched first, then the seven days arrive in
                // three separate responses (days 1 to 3, 4 to 6, and 7). Each day is stored as the
                // two bytes at offset 4, 6 or 8 of its response.
                _groupMonitoringService.GetTotalEnergyPeriodHistoryIndex(Index, data =>
                {
                    var indexForTodayInCircularBuffer = data.Last();

                    if (indexForTodayInCircularBuffer == 255)
                        return;
                    
                    // Each partial callback calls UpdateTotalMeterValuesForShortFrames, but only
                    // the call that finds all seven keys builds the history, so the three
                    // responses may complete in any order.
                    _groupMonitoringService.GetTotalEnergyPeriodConsumptionDay1To3(Index, dataDay1To3 =>
                    {
                        var valueBytesDay1 = dataDay1To3.Skip(4).Take(2);
                        _shortFramesTotalEnergyPeriodsDictionary.Add(1, valueBytesDay1);

                        var valueBytesDay2 = dataDay1To3.Skip(6).Take(2);
                        _shortFramesTotalEnergyPeriodsDictionary.Add(2, valueBytesDay2);
                        
                        var valueBytesDay3 = dataDay1To3.Skip(8).Take(2);
                        _shortFramesTotalEnergyPeriodsDictionary.Add(3, valueBytesDay3);
                        
                        UpdateTotalMeterValuesForShortFrames(indexForTodayInCircularBuffer);
                    }); 
                    
                    _groupMonitoringService.GetTotalEnergyPeriodConsumptionDay4To6(Index, dataDay4To6 =>
                    {
                        var valueBytesDay4 = dataDay4To6.Skip(4).Take(2);
                        _shortFramesTotalEnergyPeriodsDictionary.Add(4, valueBytesDay4);
                        
                        var valueBytesDay5 = dataDay4To6.Skip(6).Take(2);
                        _shortFramesTotalEnergyPeriodsDictionary.Add(5, valueBytesDay5);
                        
                        var valueBytesDay6 = dataDay4To6.Skip(8).Take(2);
                        _shortFramesTotalEnergyPeriodsDictionary.Add(6, valueBytesDay6);

                        UpdateTotalMeterValuesForShortFrames(indexForTodayInCircularBuffer);
                    }); 
                    
                    _groupMonitoringService.GetTotalEnergyPeriodConsumptionDay7(Index, dataDay7 =>
                    {
                        var valueBytesDay7 = dataDay7.Skip(4).Take(2);
                        _shortFramesTotalEnergyPeriodsDictionary.Add(7, valueBytesDay7);

                        UpdateTotalMeterValuesForShortFrames(indexForTodayInCircularBuffer);
                    }); 
                });
            }
        }

        /// <summary>
        /// Builds the same oldest-first list as the long-frame path. Ordering by key concatenates
        /// the seven entries into fourteen bytes, so day key k lands in slot k-1 and the
        /// circular-index walk reads them the same way.
        /// </summary>
        private void UpdateTotalMeterValuesForShortFrames(byte indexForTodayInCircularBuffer)
        {
            // Returns early while any day is still missing, which defers the work to the last
            // partial response.
            if (_shortFramesTotalEnergyPeriodsDictionary.Count() != 7)
                return;

            var periodValuesBytes = new List<byte>();
            foreach (var valuesBytesPerDay in _shortFramesTotalEnergyPeriodsDictionary.OrderBy(x => x.Key))
            {
                periodValuesBytes.AddRange(valuesBytesPerDay.Value);
            }

            var values = new List<double>();
            for (int i = 0; i < 7; i++)
            {
                var valueBytes = periodValuesBytes.Skip(indexForTodayInCircularBuffer * 2).Take(2).ToArray();
                var value = (ExponentValueUtils.ConvertFloat16ToInt(BigEndian.Create(valueBytes[0], valueBytes[1])) / 100000f);
                values.Add(value);

                indexForTodayInCircularBuffer = indexForTodayInCircularBuffer == 0 ? (byte)6 : (byte)(indexForTodayInCircularBuffer - 1);
            }
            
            values.Reverse();
                    
            _totalMeterValues.AddRange(values);
            IsReadPowerFromMeterPrepared = true;
        }

        public void RefreshIntermediateMeter()
        {
        }
        
        /// <summary>
        /// Raises a change notification so bound views update; StartMonitoring sets it to
        /// Collapsed.
        /// </summary>
        public Visibility IsIntermediateMeterGridVisibility
        {
            get => _isIntermediateMeterGridVisibility;
            set
            {
                _isIntermediateMeterGridVisibility = value;
                OnPropertyChanged(nameof(IsIntermediateMeterGridVisibility));
            }
        }
    }
}
