/*
 * Keeps a diagnostic picture of the gateway's receiver chips in step with the device properties
 * exposed by the data provider's Read object. Every property change goes first to the current
 * start-up state, which may schedule chip ID reads and replace itself. It then goes to a handler
 * chosen by property name: RX indicator halves set which chips are active, field strength parts
 * update signal strengths and the list of refreshable properties, and device info and chip ID
 * values are stored or pushed to the chips. Chip ID reads are queued on the communication
 * controller as device property write/read sequences, or filled with random bytes in simulation.
 * The constructor seeds state from current values, and Dispose detaches the change handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Base.ViewModels;
using lanleLor.Communication.PropertiesGenerator;
using lanleLor.EnOcean.Interfaces;
using lanleLor.EnOcean.Localization;
using lanleLor.EnOcean.Model.States;
using lanleLor.EnOcean.ViewModels;
using lanleLor.Base.Logger;
using lanleLor.Utils;
using Knx.Bus.Common;
using Priority = lanleLor.Base.Priority;

namespace lanleLor.EnOcean.Model
{
    using System.Linq.Expressions;

    public class Model : NotifyPropertyChanged, IModel
    {
        private readonly ICommunicationController _communicationController;
        private readonly IData _dataProvider;
        /// <summary>
        /// Captured when the model is constructed, so chip ID updates are posted back to that
        /// thread; the model has to be created on a thread that has a synchronization context,
        /// since Current is null otherwise.
        /// </summary>
        private readonly SynchronizationContext _synchronizationContext = SynchronizationContext.Current;
        private readonly IBuilder _builder = new OperationBasedBuilder();
        private readonly Logger _logger = Logger.GetLogger();
        private IModelState _modelState;
        private byte[] _rawDeviceInfoData;
        /// <summary>
        /// When true, chip IDs are never read from the device; ScheduleReadChipIdOperations fills
        /// them with random bytes instead.
        /// </summary>
        private readonly bool _isSimulation;
        private readonly Random _random = new Random();

        public Model(
            ICommunicationControllerService communicationControllerService,
            IData data,
            ILocalizableStrings localizableStrings,
            ISignalStrengthRenderer signalStrengthRenderer,
            bool isSimulation = false)
        {
            _communicationController = communicationControllerService.ControllerInstance;
            _isSimulation = isSimulation;
            // The state and ChannelsManager are created before subscribing and seeding below,
            // because the seeding indexes ChannelsManager.Channels and every change event goes
            // first to CurrentState.
            CurrentState = new CommunicationStartedState(this, localizableStrings);
            ChannelsManager = new ChannelsManager(
                localizableStrings,
                signalStrengthRenderer);
            // Must exist before the RX seeding below, which adds field strength property names for
            // active chips.
            RefreshableProperties = new ObservableCollection<string>();
            _dataProvider = data;
            ((INotifyPropertyChanged)_dataProvider.Read).PropertyChanged += ReadDataChanged;
            // Seeds from values already present so they show before the first change event; both
            // RX halves are needed to cover every chip slot.
            RawDeviceInfoData = _dataProvider.Read.ReadDeviceInfo;
            RefreshRxTableState("TelegramRxIndicatorPart0", _dataProvider.Read);
            RefreshRxTableState("TelegramRxIndicatorPart1", _dataProvider.Read);
        }

        public byte[] RawDeviceInfoData
        {
            get
            {
                return _rawDeviceInfoData;
            }

            private set
            {
                _rawDeviceInfoData = value; 
                OnPropertyChanged(() => RawDeviceInfoData);
            }
        }

        /// <summary>
        /// Names of field strength properties for chips that are active or report non-zero
        /// strength; GetFilteringPredicate lets these through alongside the Main group.
        /// </summary>
        public ObservableCollection<string> RefreshableProperties { get; }
        
        /// <summary>
        /// Each index is either answered at once with random bytes in simulation or turned into a
        /// queued device operation; the cast to byte keeps only the low eight bits of the index.
        /// </summary>
        public void ScheduleReadChipIdOperations(IEnumerable<int> absoluteChipIndexes)
        {
            foreach (var absoluteChipIndex in absoluteChipIndexes)
            {
                if (_isSimulation)
                {
                    // Simulation sends ten random bytes through the same RefreshChipId path a real
                    // read uses, so chips receive IDs without any device traffic.
                    var random = _random;
                    var value =
                        Enumerable.Range(1, 10)
                            .Select(i => (byte)random.Next(byte.MaxValue))
                            .ToArray();
                    RefreshChipId(absoluteChipIndex, value);
                    continue;
                }

                ScheduleReadChipIdOperation((byte)absoluteChipIndex);
            }
        }

        private void ScheduleReadChipIdOperation(byte absoluteChipIndex)
        {
            // Each chip ID spans four address units, and the offset is split into a high and low
            // byte: index 70 gives offset 280, high byte 1 and low byte 24, which go into the
            // second write.
            var chipIdAddressOffset = absoluteChipIndex * 4;
            var millions = chipIdAddressOffset / 256;
            var ones = chipIdAddressOffset % 256;
            // The builder chains the three property writes and the final read into one named
            // operation in that order; when the read completes, its value goes to RefreshChipId
            // for the same index.
            var readChipsOperation = _builder
                .WriteProperty(201, 4, new byte[] { 35 }, PropertyDataType.PDT_UNSIGNED_CHAR)
                .WriteProperty(
                    202,
                    4,
                    new byte[] { 9, (byte)millions, (byte)ones, 4, 0, 0, 0, 0, 0, 0 },
                    PropertyDataType.PDT_GENERIC_10)
                .WriteProperty(203, 4, new byte[] { 1 }, PropertyDataType.PDT_UNSIGNED_CHAR)
                .ReadProperty(
                    205,
                    4,
                    1,
                    PropertyDataType.PDT_GENERIC_10,
                    value => RefreshChipId(absoluteChipIndex, value.ToArray()))
                .BuildOperation(string.Format("ReadingChipId{0}", absoluteChipIndex));
            // Queued at high priority for a single run; the result arrives later through the read
            // callback, not from this method.
            _communicationController.ScheduleOperationForSingleExecution(readChipsOperation, Priority.High);
        }

        public IModelState CurrentState
        {
            get
            {
                return _modelState;
            }

            // States replace themselves through this setter, and the change notification lets
            // bound views show the new state's description.
            set
            {
                _modelState = value;
                OnPropertyChanged(() => CurrentState);
            }
        }

        public ChannelsManager ChannelsManager { get; }

        /// <summary>
        /// The returned predicate reads RefreshableProperties when it runs, not when it is created,
        /// so later additions and removals are seen.
        /// </summary>
        private Func<DeviceInfoProperty, bool> GetFilteringPredicate()
        {
            return
                d => d.Group == "Main"
                     ||
                     RefreshableProperties.Contains(d.Name);
        }

        /// <summary>
        /// Any name other than part 0 is treated as part 1; part 0 fills the bottom of the chip
        /// grid and part 1 the top.
        /// </summary>
        private void RefreshRxTableState(string propertyName, dynamic read)
        {
            object value;
            PropertyWithChipsSegment propertyWithChipsSegment;
            switch (propertyName)
            {
                case "TelegramRxIndicatorPart0":
                    value = read.TelegramRxIndicatorPart0;
                    propertyWithChipsSegment = PropertyWithChipsSegment.Bottom;
                    break;
                default:
                    value = read.TelegramRxIndicatorPart1;
                    propertyWithChipsSegment = PropertyWithChipsSegment.Top;
                    break;
            }

            RefreshChipsState(propertyWithChipsSegment, Utils.ConvertToByteArray(value));
        }

        /// <summary>
        /// Walks the indicator bits one chip slot per bit, moving across all 32 channels of one
        /// chip row before advancing to the next chip. The bottom half starts at channel 0 of chip
        /// 0 and the top half at channel 16 of chip 2, which is where a ten-byte bottom half ends
        /// (80 bits: two full rows of 32 plus channels 0 to 15 of chip 2).
        /// </summary>
        private void RefreshChipsState(
            PropertyWithChipsSegment propertyWithChipsSegment,
            IEnumerable<byte> rxIndicator)
        {
            var channelIndex = 0;
            var chipIndex = 0;
            if (propertyWithChipsSegment == PropertyWithChipsSegment.Top)
            {
                channelIndex = 16;
                chipIndex = 2;
            }
            foreach (var row in rxIndicator)
            {
                // A BitArray built from one byte holds eight bits with index 0 as the least
                // significant bit.
                var bitArray = new BitArray(new[] { row });
                for (var index = 0; index < bitArray.Length; index++)
                {
                    ChannelsManager.Channels[channelIndex].SetChipStatus(chipIndex, bitArray[index]);
                    if (bitArray[index])
                    {
                        // Each active chip gets its own ID read, so every RX update that reports a
                        // chip active schedules its read again.
                        ScheduleReadChipIdOperations(
                            new[] { ParameterUtils.CalculateAbsolueIndexOfChip(channelIndex, chipIndex) });
                    }
                    UpdateRefreshableProperties(channelIndex, chipIndex, bitArray[index]);
                    // After channel 31 the walk wraps to channel 0 of the next chip; the continue
                    // skips the increment that would otherwise move to channel 1.
                    if (channelIndex == 31)
                    {
                        channelIndex = 0;
                        ++chipIndex;
                        continue;
                    }

                    ++channelIndex;
                }
            }
        }

        /// <summary>
        /// Only active chips are added; nothing is removed here, so a chip that turns inactive
        /// keeps its name until RefreshTelegramFieldStrength sees a zero strength.
        /// </summary>
        private void UpdateRefreshableProperties(
            int channelIndex,
            int chipIndex,
            bool isChipActive)
        {
            if (isChipActive)
            {
                var propertyName =
                    ParameterUtils.GetTelegramFieldStrengthPropertyNameForChip(channelIndex, chipIndex);
                if (!RefreshableProperties.Contains(propertyName))
                {
                    RefreshableProperties.Add(propertyName);
                }
            }
        }

        /// <summary>
        /// A null, non-int[] or all-zero value removes the name; a non-zero value adds it once,
        /// guarded by Contains. The strengths are applied in both cases.
        /// </summary>
        private void RefreshTelegramFieldStrength(string propertyName, dynamic read)
        {
            object value = ((IDictionary<string, object>)read)[propertyName];
            var val = value as int[];
            if (val == null || val.All(b => b == 0))
            {
                RefreshableProperties.Remove(propertyName);
            }
            else if (!RefreshableProperties.Contains(propertyName))
            {
                RefreshableProperties.Add(propertyName);
            }
            RefreshSignalStrength(propertyName, Utils.ConvertToByteArray(value));
        }

        /// <summary>
        /// Absolute chip indexes here are channel times five plus chip: index 37 gives channel 7,
        /// chip 2.
        /// </summary>
        private void RefreshChipId(int absoluteChipIndex, byte[] rawValue)
        {
            var channelIndex = absoluteChipIndex / 5;
            var chipIndex = absoluteChipIndex % 5;
            _logger.LogInfo(
                "Chip {0} at channel {1} (absolute index: {2}) has ID {3}",
                chipIndex,
                channelIndex,
                absoluteChipIndex,
                string.Join(",", rawValue.Select(b => "0x" + b.ToString("X2"))));
            var chip = ChannelsManager.Channels[channelIndex].Chips.ElementAt(chipIndex);
            // The chip update is posted to the context captured at construction, so it runs
            // asynchronously on that thread while the logging runs on the caller's.
            _synchronizationContext.Post(_ => chip.SetChipId(rawValue), null);
        }

        /// <summary>
        /// Each part covers ten consecutive absolute indexes, one byte each, split as chip = index
        /// / 32 and channel = index % 32. For TelegramFieldStrengthPart3 the first byte is index 30
        /// (chip 0, channel 30) and the fourth is index 33 (chip 1, channel 1).
        /// </summary>
        private void RefreshSignalStrength(
            string propertyName,
            IEnumerable<byte> signalStrengthTablePart)
        {
            var absoluteChipIndex = ExtractSignalStrengthTablePartIndex(propertyName) * 10;
            foreach (var value in signalStrengthTablePart)
            {
                var chipIndex = absoluteChipIndex / 32;
                var channelIndex = absoluteChipIndex % 32;
                var chip = ChannelsManager.Channels[channelIndex].Chips.ElementAt(chipIndex);
                // Only a changed value marks the chip as recently refreshed on its channel, so
                // repeated identical readings leave that marker alone.
                if (chip.SignalStrength != value)
                {
                    ChannelsManager.Channels[channelIndex].SetRecentlyRefreshedChipIndex(chipIndex);
                    chip.SignalStrength = value;
                }
                ++absoluteChipIndex;
            }
        }

        /// <summary>
        /// The text after the prefix must be a plain integer, or int.Parse throws.
        /// </summary>
        private int ExtractSignalStrengthTablePartIndex(string propertyName)
        {
            return int.Parse(propertyName.Replace("TelegramFieldStrengthPart", string.Empty));
        }

        /// <summary>
        /// The state sees every change first, including changes this method otherwise ignores, and
        /// moves itself by setting CurrentState; its return value is not used here.
        /// </summary>
        private void ReadDataChanged(object sender, PropertyChangedEventArgs e)
        {
            CurrentState.Next(e.PropertyName, ((IDictionary<string, object>)sender)[e.PropertyName]);
            if (e.PropertyName == "TelegramRxIndicatorPart0"
                || e.PropertyName == "TelegramRxIndicatorPart1")
            {
                RefreshRxTableState(e.PropertyName, sender);
            }
            else if (e.PropertyName.StartsWith("TelegramFieldStrengthPart"))
            {
                RefreshTelegramFieldStrength(e.PropertyName, sender);
            }
            else if (e.PropertyName == "ReadDeviceInfo")
            {
                RawDeviceInfoData = (byte[])((dynamic)sender).ReadDeviceInfo;
            }
            else if (e.PropertyName.StartsWith("ReadChipIds"))
            {
                var dictionary = (IDictionary<string, object>)sender;
                var rawValue = (byte[])dictionary[e.PropertyName];
                // The suffix after ReadChipIds is the absolute chip index, so ReadChipIds37
                // updates channel 7, chip 2.
                var absoluteChipIndex = int.Parse(e.PropertyName.Replace("ReadChipIds", string.Empty));
                RefreshChipId(absoluteChipIndex, rawValue);
            }
        }

        ~Model()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Unsubscribing stops the data provider from calling into the model; it runs on both the
        /// Dispose and finalizer paths.
        /// </summary>
        private void Dispose(bool isDisposing)
        {
            ((INotifyPropertyChanged)_dataProvider.Read).PropertyChanged -= ReadDataChanged;
            if (isDisposing)
            {
                GC.SuppressFinalize(this);
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
