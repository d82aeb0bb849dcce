/*
 * Holds one measured output channel and the series read for it through an energy measurement
 * service: current, power, a seven-slot total energy history and a three-slot intermediate meter
 * history. StartMonitoring clears the series, runs both refresh methods and registers callbacks
 * that append one current or power value per reply. Each refresh either decodes one group reply
 * or, when the service reports short frames, gathers several smaller replies into a dictionary and
 * decodes once every piece is present. Readers pull the newest entries through GetCurrent,
 * GetPower and ReadPowerFromMeter. The prepared flags and IntermediateMeterPeriods show when
 * history data has arrived.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Extension.Elvotix.Utils;
using Extension.Elvotix.Communication.Model;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Localization;
using lanleLor.Base;
using lanleLor.Base.ViewModels;
using lanleLor.Utils;
using System.Collections.ObjectModel;
using System.Windows;

namespace Extension.Elvotix.Model
{
    public class Output : NotifyPropertyChanged, IEnergyItem
    {
        private readonly IEnergyMeasurementService _energyMeasurementService;

        private List<Group> _assignedToGroups;
        private static readonly Random Random = new Random((int)DateTime.Now.Ticks);

        public EnergyMeasurement EnergyMeasurementParameters { get; }
        public byte Index { get; }

        public ushort ChannelIndex { get; }

        public string Name { get; }

        public ObservableCollection<IntermediateMeterPeriod> IntermediateMeterPeriods { get; }

        /// <summary>
        /// Builds an output from an index and name alone, with no service or measurement
        /// parameters, so the refresh and monitoring methods that call the service need the other
        /// constructor.
        /// </summary>
        public Output(byte index, string name)
        {
            Index = index;

            Name = name;
            IntermediateMeterPeriods = new ObservableCollection<IntermediateMeterPeriod>();
        }

        public double GetTotalEnergy()
        {
            return Random.NextDouble() * 100.0;
        }

        public double GetPower()
        {
            return Random.NextDouble() * 34.0;
        }

        /// <summary>
        /// Each list grows by one entry per callback reply or by a whole history block per refresh;
        /// the getters below read only their tails.
        /// </summary>
        private List<double> _currentValues = new List<double>();
        private List<double> _powerValues = new List<double>();
        private List<double> _intermediateMeter1Values = new List<double>();
        private List<double> _totalMeterValues = new List<double>();
        /// <summary>
        /// Reply fragments for short-frame reads, keyed by their position in the reassembled
        /// buffer; each refresh replaces its dictionary before requesting fragments.
        /// </summary>
        private Dictionary<int, IEnumerable<byte>> _shortFramesTotalEnergyPeriodsDictionary = new Dictionary<int, IEnumerable<byte>>();
        private Dictionary<int, IEnumerable<byte>> _shortFramesIntermediateMeterEnergyPeriodsDictionary = new Dictionary<int, IEnumerable<byte>>();

        /// <summary>
        /// Index is the measurement parameters' ChannelIndex cast to byte, so only its low eight
        /// bits reach the service calls.
        /// </summary>
        public Output(IEnergyMeasurementService energyMeasurementService, EnergyMeasurement energyMeasurementParameters, string name)
        {
            _assignedToGroups = new List<Group>();
            Index = (byte)energyMeasurementParameters.ChannelIndex;
            Name = name;
            _energyMeasurementService = energyMeasurementService;
            EnergyMeasurementParameters = energyMeasurementParameters;
            IntermediateMeterPeriods = new ObservableCollection<IntermediateMeterPeriod>();
        }

        public void AssignToGroup(Group group)
        {
            _assignedToGroups.Add(group);
        }


        /// <summary>
        /// Returns a copy of the last numberOfEntries values: with 10 stored and numberOfEntries 3,
        /// Skip(7) leaves the three newest; with no more stored than asked, every value is copied.
        /// </summary>
        private List<double> GetCurrentValues(int numberOfEntries)
        {
            return (
                _currentValues.Count > numberOfEntries
                    ? _currentValues.Skip(_currentValues.Count - numberOfEntries).Take(numberOfEntries).ToList()
                    : _currentValues.ToList()
            );
        }
        /// <summary>
        /// Same tail selection as GetCurrentValues, applied to the power series; the two meter
        /// getters below work the same way on their own series.
        /// </summary>
        private List<double> GetPowerValues(int numberOfEntries)
        {
            return (
                _powerValues.Count > numberOfEntries
                    ? _powerValues.Skip(_powerValues.Count - numberOfEntries).Take(numberOfEntries).ToList()
                    : _powerValues.ToList()
            );
        }
        private List<double> GetIntermediateMeter1Values(int numberOfEntries)
        {
            return (
                _intermediateMeter1Values.Count > numberOfEntries
                ? _intermediateMeter1Values.Skip(_intermediateMeter1Values.Count - numberOfEntries).Take(numberOfEntries).ToList()
                : _intermediateMeter1Values.ToList()
            );
        }
        private List<double> GetTotalMeter(int numberOfEntries)
        {
            return (
                _totalMeterValues.Count > numberOfEntries
                ? _totalMeterValues.Skip(_totalMeterValues.Count - numberOfEntries).Take(numberOfEntries).ToList()
                : _totalMeterValues.ToList()
            );
        }

        public IEnumerable<double> GetCurrent(int numberOfEntries) => GetCurrentValues(numberOfEntries);
        public IEnumerable<double> GetPower(int numberOfEntries) => GetPowerValues(numberOfEntries);
        /// <summary>
        /// Set once a total or intermediate history block has been decoded; nothing in this class
        /// sets them back to false, so they report that data has arrived at least once.
        /// </summary>
        public bool IsReadPowerFromMeterPrepared { get; set; }
        public bool IsReadIntermediateMeterPrepared { get; set; }
        /// <summary>
        /// Meter picks which history series to read; values other than IntermediateMeter1 and
        /// TotalMeter give an empty sequence.
        /// </summary>
        public IEnumerable<double> ReadPowerFromMeter(Meter meter, int numberOfEntries)
        {
            switch (meter)
            {
                case Meter.IntermediateMeter1:
                    return GetIntermediateMeter1Values(numberOfEntries);
                case Meter.TotalMeter:
                    return GetTotalMeter(numberOfEntries);
                default:
                    return Enumerable.Empty<double>();
            }
        }

        /// <summary>
        /// The total series is not cleared here because RefreshTotalEnergyMeter replaces it as its
        /// first step.
        /// </summary>
        public void StartMonitoring()
        {
            _currentValues = new List<double>();
            _powerValues= new List<double>();
            _intermediateMeter1Values = new List<double>();

            RefreshTotalEnergyMeter();
            RefreshIntermediateMeter();

            _energyMeasurementService.GetCurrent(Index, (data) =>
            {
                //read DWORD [mA]
                var dataArray = data.Skip(data.Count() - 4).ToArray();
                // Each reply carries the value in its last four bytes, combined in big-endian
                // order and divided by 1000, so a reading of 1500 is stored as 1.5.
                _currentValues.Add(BigEndian.Create(dataArray[0], dataArray[1], dataArray[2], dataArray[3]) / 1000f);
            });

            _energyMeasurementService.GetPower(Index, (data) =>
            {
                //read DWORD [mW]
                var dataArray = data.Skip(data.Count() - 4).ToArray();
                // Power uses the same last-four-bytes decoding, requested with
                // ExecutionMode.ShortAddress; 2500 is stored as 2.5.
                _powerValues.Add(BigEndian.Create(dataArray[0], dataArray[1], dataArray[2], dataArray[3]) / 1000f);
            }, ExecutionMode.ShortAddress);
        }

        public void RefreshTotalEnergyMeter()
        {
            // The series is emptied before the request, so readers see no total history until a
            // reply has been decoded.
            _totalMeterValues = new List<double>();
            if (!_energyMeasurementService.IsShortFrames())
            {
                _energyMeasurementService.GetTotalEnergyPeriodConsumptionGroup(Index, (data) =>
                {
                    // The payload skips the first four bytes of the reply and leaves out its last
                    // byte, which holds the slot index to start from; seven two-byte slots need a
                    // reply of at least 19 bytes.
                    var dataArray = data.Take(data.Count() - 1).Skip(4).ToArray();
                    var data2 = data.Last();
                    // An index byte of 0xFF makes the callback return without adding values or
                    // setting the prepared flag.
                    if (data2 == 0xFF)
                        return;

                    var dataList = new List<double>();
                    for (int i = 0; i < 7; i++)
                    {
                        // Walks the seven slots backwards from the indexed one, wrapping from 0 to
                        // 6; with index 2 the slots read are 2, 1, 0, 6, 5, 4, 3.
                        var dataArray2 = dataArray.Skip(data2 * 2).Take(2).ToArray();
                        //read WORD [0,001 kWh] + exp
                        var value = (float)dataArray2[0].Create(dataArray2[1]).ConvertFloat16ToInt() / 100000f;
                        dataList.Add(value);
                        data2 = data2 == 0 ? (byte)6 : (byte)(data2 - 1);
                    }

                    // Reversing puts the indexed slot last, so index 2 yields slots 3, 4, 5, 6, 0,
                    // 1, 2 in that order.
                    dataList.Reverse();
                    _totalMeterValues.AddRange(dataList);
                    IsReadPowerFromMeterPrepared = true;
                });
            }
            else
            {
                // A fresh dictionary per refresh lets the three fragment replies below each add
                // their keys once; Dictionary.Add throws if a key is already present.
                _shortFramesTotalEnergyPeriodsDictionary = new Dictionary<int, IEnumerable<byte>>();
                _energyMeasurementService.GetTotalEnergyPeriodHistoryIndex(Index, (data) =>
                {
                    // The last byte of the history-index reply gives the slot to start from, and
                    // 0xFF ends the read before any fragment is requested.
                    var indexForTodayInCircularBuffer = data.Last();
                    if (indexForTodayInCircularBuffer == 0xFF)
                        return;

                    _energyMeasurementService.GetTotalEnergyPeriodConsumptionDay1To3(Index, (dataDay1To3) =>
                    {
                        // Each fragment reply holds two-byte slot values from byte 4 on; keys 1 to
                        // 7 record the slot numbers so the pieces can be joined in order later.
                        var sequenceDay1 = dataDay1To3.Skip(4).Take(2);
                        _shortFramesTotalEnergyPeriodsDictionary.Add(1, sequenceDay1);
                        var sequenceDay2 = dataDay1To3.Skip(6).Take(2);
                        _shortFramesTotalEnergyPeriodsDictionary.Add(2, sequenceDay2);
                        var sequenceDay3 = dataDay1To3.Skip(8).Take(2);
                        _shortFramesTotalEnergyPeriodsDictionary.Add(3, sequenceDay3);

                        // Every fragment callback tries the decode, which only proceeds once all
                        // seven keys are present, so the replies may arrive in any order.
                        UpdateTotalMeterValuesForShortFrames(indexForTodayInCircularBuffer);
                    });

                    _energyMeasurementService.GetTotalEnergyPeriodConsumptionDay4To6(Index, (dataDay4To6) =>
                    {
                        var sequenceDay1 = dataDay4To6.Skip(4).Take(2);
                        _shortFramesTotalEnergyPeriodsDictionary.Add(4, sequenceDay1);
                        var sequenceDay2 = dataDay4To6.Skip(6).Take(2);
                        _shortFramesTotalEnergyPeriodsDictionary.Add(5, sequenceDay2);
                        var sequenceDay3 = dataDay4To6.Skip(8).Take(2);
                        _shortFramesTotalEnergyPeriodsDictionary.Add(6, sequenceDay3);

                        UpdateTotalMeterValuesForShortFrames(indexForTodayInCircularBuffer);
                    });

                    _energyMeasurementService.GetTotalEnergyPeriodConsumptionDay7(Index, (dataDay7) =>
                    {
                        var sequenceDay1 = dataDay7.Skip(4).Take(2);
                        _shortFramesTotalEnergyPeriodsDictionary.Add(7, sequenceDay1);

                        UpdateTotalMeterValuesForShortFrames(indexForTodayInCircularBuffer);
                    });
                });
            }
        }

        private void UpdateTotalMeterValuesForShortFrames(byte indexForTodayInCircularBuffer)
        {
            // Returns until all seven fragments are stored; the call made by the last arriving
            // fragment does the decoding.
            if (_shortFramesTotalEnergyPeriodsDictionary.Count() != 7)
                return;

            var sequence = new List<byte>();
            // Joining the values in key order rebuilds the same 14-byte layout as the group reply,
            // so the same backwards walk and reversal apply.
            foreach (var pairKeyValue in _shortFramesTotalEnergyPeriodsDictionary.OrderBy(x => x.Key))
            {
                sequence.AddRange(pairKeyValue.Value);
            }

            var dataList = new List<double>();
            for (int i = 0; i < 7; i++)
            {
                var dataArray2 = sequence.Skip(indexForTodayInCircularBuffer * 2).Take(2).ToArray();
                //read WORD [0,001 kWh] + exp
                var value = (float)dataArray2[0].Create(dataArray2[1]).ConvertFloat16ToInt() / 100000f;
                dataList.Add(value);
                indexForTodayInCircularBuffer = indexForTodayInCircularBuffer == 0 ? (byte)6 : (byte)(indexForTodayInCircularBuffer - 1);
            }

            dataList.Reverse();
            _totalMeterValues.AddRange(dataList);
            IsReadPowerFromMeterPrepared = true;
        }

        public void RefreshIntermediateMeter()
        {
            // Cleared before the request for the same reason as the total series.
            _intermediateMeter1Values = new List<double>();
            if (!_energyMeasurementService.IsShortFrames())
            {
                _energyMeasurementService.GetIntermediateMeterPeriodConsumptionGroup(Index, (data) =>
                {
                    // Changes to the period collection go through DispatcherUtil.Invoke; clearing
                    // first keeps a new reply from stacking its rows on top of the previous ones.
                    DispatcherUtil.Invoke(() => { IntermediateMeterPeriods.Clear(); });
                    var dataArray = data.Take(data.Count() - 1).Skip(4).ToArray();
                    var data2 = data.Last();
                    // An index of 0xFF hides the period grid and stops without adding values.
                    if (data2 == 0xFF)
                    {
                        IsIntermediateMeterGridVisibility = Visibility.Collapsed;
                        return;
                    }

                    var dataList = new List<double>();
                    for (int i = 0; i < 3; i++)
                    {
                        // Each of the three slots spans eight bytes: a two-byte energy value, two
                        // bytes of start time read as minutes, and a four-byte date. With index 1
                        // the slot starts at payload byte 8, and the reply needs at least 29
                        // bytes.
                        var dataArrayExp = dataArray.Skip(data2 * 8).Take(2).ToArray();
                        var dataArrayStartTime = dataArray.Skip(data2 * 8 + 2).Take(2).ToArray();
                        var dataArrayDate = dataArray.Skip(data2 * 8 + 4).Take(4).ToArray();

                        //read WORD [0,001 kWh] + exp
                        var value = (float)dataArrayExp[0].Create(dataArrayExp[1]).ConvertFloat16ToInt() / 100000f;
                        dataList.Add(value);
                        // Walks backwards with a wrap from 0 to 2, so index 1 visits slots 1, 0,
                        // 2.
                        data2 = data2 == 0 ? (byte)2 : (byte)(data2 - 1);

                        // A slot whose eight bytes are all zero is shown as dashes for date,
                        // duration and energy.
                        bool areExpAndStartTimeDataZero = dataArrayExp.All(x => x == 0) && dataArrayStartTime.All(x => x == 0) && dataArrayDate.All(x => x == 0);
                        // A date of four 0xFF bytes is also shown as a dash; otherwise GetDate
                        // formats the bytes.
                        var startDate = dataArrayDate.All(x => x == 0xFF) || areExpAndStartTimeDataZero ? "-" : dataArrayDate.GetDate();

                        // Start-time bytes of all 0xFF give the localized MoreThen45Days text;
                        // otherwise the two bytes become minutes formatted as hh:mm:ss, so 90
                        // gives 01:30:00. Because hh shows only the hours within a day, 1500
                        // minutes gives 01:00:00.
                        var duration = dataArrayStartTime.All(x => x == 0xFF)
                            ? LocalizableStrings.Messages["MoreThen45Days"].ToString()
                            : TimeSpan.FromMinutes(BigEndian.Create(dataArrayStartTime[0], dataArrayStartTime[1])).ToString(@"hh\:mm\:ss");
                        if (areExpAndStartTimeDataZero) duration = "-";

                        // N3 gives three decimals with group separators, and removing commas drops
                        // those separators where the culture groups with commas: 1234.5 becomes
                        // 1234.500.
                        var energykWh = areExpAndStartTimeDataZero ? "-" : value.ToString("N3").Replace(",", "");

                        // Inserting at the front with number 3 - i puts the first slot read, the
                        // indexed one, last as period 3, so the rows run 1, 2, 3.
                        DispatcherUtil.Invoke(() => { IntermediateMeterPeriods.Insert(0, new IntermediateMeterPeriod(3 - i, startDate, duration, energykWh)); });
                    }

                    // The grid is shown only when at least one period row exists.
                    IsIntermediateMeterGridVisibility = IntermediateMeterPeriods.Any() ? Visibility.Visible : Visibility.Collapsed;
                    // Unlike the total history, these values are not reversed, so the series
                    // starts with the indexed slot.
                    _intermediateMeter1Values.AddRange(dataList);
                    IsReadIntermediateMeterPrepared = true;
                });
            }
            else
            {
                // A fresh dictionary per refresh, since Dictionary.Add throws on a key that is
                // already present.
                _shortFramesIntermediateMeterEnergyPeriodsDictionary = new Dictionary<int, IEnumerable<byte>>();
                _energyMeasurementService.GetIntermediateMeterPeriodElementIndex(Index, (data) =>
                {
                    DispatcherUtil.Invoke(() => { IntermediateMeterPeriods.Clear(); });

                    var indexForTodayInCircularBuffer = data.Last();
                    if (indexForTodayInCircularBuffer == 0xFF)
                    {
                        IsIntermediateMeterGridVisibility = Visibility.Collapsed;
                        return;
                    }
                        

                    // The fragments map to dictionary keys 1 to 9 in slot order: for each of the
                    // three slots, energy value and start time come from one reply and the
                    // four-byte date from another.
                    _energyMeasurementService.GetIntermediateMeterPeriodDay1Data(Index, (dataDay1) =>
                    {
                        var arrayExpDay1 = dataDay1.Skip(4).Take(2);
                        _shortFramesIntermediateMeterEnergyPeriodsDictionary.Add(1, arrayExpDay1);
                        var arrayStartTime = dataDay1.Skip(6).Take(2);
                        _shortFramesIntermediateMeterEnergyPeriodsDictionary.Add(2, arrayStartTime);

                        // Each of the six callbacks tries the decode; only the one that supplies
                        // the ninth key gets past the count check.
                        UpdateInterMediateMeterValuesForShortFrames(indexForTodayInCircularBuffer);
                    });
                    _energyMeasurementService.GetIntermediateMeterPeriodDay1Date(Index, (dateDay1) =>
                    {
                        var dataArrayDate = dateDay1.Skip(4).Take(4);
                        _shortFramesIntermediateMeterEnergyPeriodsDictionary.Add(3, dataArrayDate);

                        UpdateInterMediateMeterValuesForShortFrames(indexForTodayInCircularBuffer);
                    });

                    _energyMeasurementService.GetIntermediateMeterPeriodDay2Data(Index, (dataDay2) =>
                    {
                        var arrayExpDay2 = dataDay2.Skip(4).Take(2);
                        _shortFramesIntermediateMeterEnergyPeriodsDictionary.Add(4, arrayExpDay2);
                        var arrayStartTimeDay2 = dataDay2.Skip(6).Take(2);
                        _shortFramesIntermediateMeterEnergyPeriodsDictionary.Add(5, arrayStartTimeDay2);

                        UpdateInterMediateMeterValuesForShortFrames(indexForTodayInCircularBuffer);
                    });
                    _energyMeasurementService.GetIntermediateMeterPeriodDay2Date(Index, (dateDay2) =>
                    {
                        var dataArrayDateDay2 = dateDay2.Skip(4).Take(4);
                        _shortFramesIntermediateMeterEnergyPeriodsDictionary.Add(6, dataArrayDateDay2);

                        UpdateInterMediateMeterValuesForShortFrames(indexForTodayInCircularBuffer);
                    });

                    _energyMeasurementService.GetIntermediateMeterPeriodDay3Data(Index, (dataDay3) =>
                    {
                        var arrayExpDay3 = dataDay3.Skip(4).Take(2);
                        _shortFramesIntermediateMeterEnergyPeriodsDictionary.Add(7, arrayExpDay3);
                        var arrayStartTimeDay3 = dataDay3.Skip(6).Take(2);
                        _shortFramesIntermediateMeterEnergyPeriodsDictionary.Add(8, arrayStartTimeDay3);

                        UpdateInterMediateMeterValuesForShortFrames(indexForTodayInCircularBuffer);
                    });
                    _energyMeasurementService.GetIntermediateMeterPeriodDay3Date(Index, (dateDay3) =>
                    {
                        var dataArrayDateDay3 = dateDay3.Skip(4).Take(4);
                        _shortFramesIntermediateMeterEnergyPeriodsDictionary.Add(9, dataArrayDateDay3);

                        UpdateInterMediateMeterValuesForShortFrames(indexForTodayInCircularBuffer);
                    });
                });
            }
        }

        private void UpdateInterMediateMeterValuesForShortFrames(byte indexForTodayInCircularBuffer)
        {
            // Waits for all nine fragments; joined in key order they form three eight-byte slots,
            // 24 bytes, matching the group reply layout.
            if (_shortFramesIntermediateMeterEnergyPeriodsDictionary.Count() != 9)
                return;

            var sequence = new List<byte>();
            foreach (var pairKeyValue in _shortFramesIntermediateMeterEnergyPeriodsDictionary.OrderBy(x => x.Key))
            {
                sequence.AddRange(pairKeyValue.Value);
            }

            var dataList = new List<double>();
            for (int i = 0; i < 3; i++)
            {
                // From here the decoding repeats the group path: the same offsets, the wrap from 0
                // to 2, the dash rules and the row numbering.
                var dataArrayExp = sequence.Skip(indexForTodayInCircularBuffer * 8).Take(2).ToArray();
                var dataArrayStartTime = sequence.Skip(indexForTodayInCircularBuffer * 8 + 2).Take(2).ToArray();
                var dataArrayDate = sequence.Skip(indexForTodayInCircularBuffer * 8 + 4).Take(4).ToArray();

                //read WORD [0,001 kWh] + exp
                var value = (float)dataArrayExp[0].Create(dataArrayExp[1]).ConvertFloat16ToInt() / 100000f;
                dataList.Add(value);
                indexForTodayInCircularBuffer = indexForTodayInCircularBuffer == 0 ? (byte)2 : (byte)(indexForTodayInCircularBuffer - 1);

                bool areExpAndStartTimeDataZero = dataArrayExp.All(x => x == 0) && dataArrayStartTime.All(x => x == 0) && dataArrayDate.All(x => x == 0);
                var startDate = dataArrayDate.All(x => x == 0xFF) || areExpAndStartTimeDataZero ? "-" : dataArrayDate.GetDate();

                var duration = dataArrayStartTime.All(x => x == 0xFF)
                    ? LocalizableStrings.Messages["MoreThen45Days"].ToString()
                    : TimeSpan.FromMinutes(BigEndian.Create(dataArrayStartTime[0], dataArrayStartTime[1])).ToString(@"hh\:mm\:ss");
                if (areExpAndStartTimeDataZero) duration = "-";

                var energykWh = areExpAndStartTimeDataZero ? "-" : value.ToString("N3").Replace(",", "");

                DispatcherUtil.Invoke(() => { IntermediateMeterPeriods.Insert(0, new IntermediateMeterPeriod(3 - i, startDate, duration, energykWh)); });
            }

            IsIntermediateMeterGridVisibility = IntermediateMeterPeriods.Any() ? Visibility.Visible : Visibility.Collapsed;
            _intermediateMeter1Values.AddRange(dataList);
            IsReadIntermediateMeterPrepared = true;
        }

        private Visibility _isIntermediateMeterGridVisibility;

        /// <summary>
        /// Raises a property change on every set, even when the value is unchanged.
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
