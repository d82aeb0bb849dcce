/*
 * Routes change notifications from the shared read dictionary to decoders that turn raw device
 * values into view-model updates. Start subscribes OnReadChanged, which queues each notification
 * on the dispatcher; the private overload then looks up the property name in the table built once
 * by ConfigureActions. Each table entry calls DoAction to check the stored value's type before
 * passing it to a decoder. Byte arrays hold big-endian floats or integers, and the 64 ReadStorage
 * entries hold doubles whose bytes go to the communication view model. Stop unsubscribes, and in
 * simulation mode Start replays the supported names at once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Threading;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Svs.ViewModels;
using lanleLor.Utils;

namespace lanleLor.Svs.Communication
{
    public class SvsReadMonitor
    {
        private readonly ISimulationMode _simulationMode;
        private readonly CommonData _commonData;
        private readonly SvsCommunicationViewModel _communication;
        private readonly SvsDeviceViewModel _device;

        /// <summary>
        /// Keyed by read property name and filled by ConfigureActions from the constructor, so it
        /// is set for the object's whole life.
        /// </summary>
        private Dictionary<string, Action> _actions;

        /// <summary>
        /// This is the same object as commonData.Read, cast so values can be looked up by name; the
        /// cast throws if that object is not an IDictionary&lt;string, object&gt;.
        /// </summary>
        private IDictionary<string, object> Read { get; set; }

        public SvsReadMonitor(CommonData commonData, SvsViewModel channels, ISimulationMode simulationMode)
        {
            _communication = channels.CommunicationViewModel;
            _device = channels.DeviceViewModel;
            _commonData = commonData;
            _simulationMode = simulationMode;
            Read = (IDictionary<string, object>)commonData.Read;
            ConfigureActions();
        }

        public void OnReadChanged(object sender, PropertyChangedEventArgs args)
        {
            // Queuing with Normal priority makes decoders, which set view-model properties, run on
            // the dispatcher thread whatever thread raised the event; sender is ignored, so Start
            // can pass null.
            DispatcherUtil.BeginInvoke(() => { OnReadChanged(args); }, DispatcherPriority.Normal);
        }

        private void OnReadChanged(PropertyChangedEventArgs args)
        {
            var propertyName = args.PropertyName;
            // Names missing from Read or holding null are skipped, so decoders never see null;
            // names with no entry in _actions are ignored as well.
            if (!Read.ContainsKey(propertyName) || Read[propertyName] == null)
            {
                return;
            }

            Action action;
            if (_actions.TryGetValue(propertyName, out action))
            {
                action();
            }
        }

        private void ConfigureActions()
        {
            _actions = new Dictionary<string, Action>
            {
                {
                    "ReadStatusValues",
                    () => { DoAction<byte[]>("ReadStatusValues", OnReadStatusValues, Read); }
                },
                {
                    "ReadOperationVariables",
                    () =>
                    {
                        DoAction<byte[]>("ReadOperationVariables", OnReadOperationVariables, Read);
                    }
                },
                {
                    "ReadTimeVariables",
                    () => { DoAction<byte[]>("ReadTimeVariables", OnReadTimeVariables, Read); }
                },
                {
                    "BusVoltageValue",
                    () => { DoAction<byte[]>("BusVoltageValue", OnBusVoltageValue, Read); }
                },
                {
                    "TotalCurrent",
                    () => { DoAction<byte[]>("TotalCurrent", OnTotalCurrent, Read); }
                },
                {
                    "AuxiliaryContentL2Value",
                    () =>
                    {
                        DoAction<byte[]>("AuxiliaryContentL2Value", OnAuxiliaryContentL2Value, Read);
                    }
                },
                {
                    "BusCurrentL1Value",
                    () => { DoAction<byte[]>("BusCurrentL1Value", OnBusCurrentL1Value, Read); }
                },
            };

            // Adds handlers for ReadStorage1 through ReadStorage64; key and id are captured per
            // iteration, so each closure keeps its own name and slot number.
            foreach (var i in Enumerable.Range(1, 64))
            {
                var key = $"ReadStorage{i}";
                var id = i;
                _actions.Add(key, () => { DoAction<double>(key, d => OnReadStorage(d, id), Read); });
            }
        }

        private void OnBusCurrentL1Value(IEnumerable<byte> bytes)
        {
            // Reversing reads the bytes as big-endian before BitConverter's little-endian decode,
            // for example 41 20 00 00 gives 10.0; fewer than four bytes throws.
            var value = BitConverter.ToSingle(bytes.Reverse().ToArray(), 0);
            _device.AddBusCurrentValue(value);
        }

        private void OnAuxiliaryContentL2Value(IEnumerable<byte> bytes)
        {
            var value = BitConverter.ToSingle(bytes.Reverse().ToArray(), 0);
            _device.AddAuxiliaryValue(value);
        }

        private void OnTotalCurrent(IEnumerable<byte> bytes)
        {
            var value = BitConverter.ToSingle(bytes.Reverse().ToArray(), 0);
            _device.TotalCurrent = value.ToString("F2");
        }

        private void OnReadTimeVariables(byte[] value)
        {
            // The value must be exactly eight bytes, holding two big-endian 32-bit counts; any
            // other length leaves both hour values unchanged.
            if (value.Length != 8)
            {
                return;
            }

            var previous = BitConverter.ToInt32(value.Take(4).Reverse().ToArray(), 0);
            var total = BitConverter.ToInt32(value.Skip(4).Take(4).Reverse().ToArray(), 0);

            _device.OperatingHoursSinceLastStartUp = _device.GetHours(previous);
            _device.OperatingHours = _device.GetHours(total);
        }

        private void OnReadOperationVariables(byte[] value)
        {
            // The first two bytes form a big-endian count, for example 0x01, 0x2C gives 300; an
            // array shorter than two bytes throws.
            _device.NumberOfStartUps = ((value[0] << 8) | value[1])
                .ToString(CultureInfo.InvariantCulture);
        }

        private void OnReadStatusValues(byte[] value)
        {
            // Bit 0 is overload, bit 1 nominal current and bit 2 supply voltage; for example 0x05
            // gives SupplyVoltage Active, Overload Error and TotalCurrentNominalCurrent Ok.
            var firstByte = value[0];
            _device.SupplyVoltage = ((firstByte >> 2) & 1) == 0 ? Status.Error : Status.Active;
            _device.Overload = (firstByte & 1) == 0 ? Status.Ok : Status.Error;
            _device.TotalCurrentNominalCurrent = ((firstByte >> 1) & 1) == 0 ? Status.Ok : Status.Error;
        }

        private void OnCounterLastHour1(byte[] value)
        {
            // Eight bytes are required, but only the first four are passed on.
            if (value.Length == 8)
            {
                _communication.SetLastHour1(value[0], value[1], value[2], value[3]);
            }
        }

        private void OnCounterLastHour2(byte[] value)
        {
            if (value.Length == 8)
            {
                _communication.SetLastHour2(value[0], value[1], value[2], value[3]);
            }
        }

        private void OnBusVoltageValue(IEnumerable<byte> bytes)
        {
            var value = BitConverter.ToSingle(bytes.Reverse().ToArray(), 0);
            _device.BusVoltage = value.ToString("F2");
        }

        private void OnReadStorage(double value, int id)
        {
            // GetBytes yields the double's eight bytes in host byte order, which are stored under
            // the 1-based slot id.
            var bytes = BitConverter.GetBytes(value);
            _communication.SetLastMinutes(id, bytes);
        }

        private void SetTotalValues(IList<int> value, int offset)
        {
            _communication.SetCounterTotal(offset, value[0]);
            _communication.SetCounterTotal(offset + 1, value[1]);
        }

        private static void DoAction<T>(string propertyName, Action<T> action, IDictionary<string, object> read)
        {
            var value = read[propertyName];
            // A value of the wrong type is written to the console and dropped rather than thrown;
            // value is non-null here because OnReadChanged filters out nulls.
            if (!(value is T))
            {
                Console.WriteLine("{0} was expected to be {1} but is {2}", propertyName, typeof(T).Name,
                    value.GetType().Name);
                return;
            }

            action((T)value);
        }

        public void Start()
        {
            ((INotifyPropertyChanged)_commonData.Read).PropertyChanged += OnReadChanged;

            if (_simulationMode.IsEnabled)
            {
                // Raises a change for each supported name so that values already held in Read are
                // shown without waiting for new events.
                SvsConsts.PropertiesSupportedInSimulationMode.ForEach(i => OnReadChanged(null, new PropertyChangedEventArgs(i)));
            }
        }

        /// <summary>
        /// Notifications already queued on the dispatcher still run after the handler is removed.
        /// </summary>
        public void Stop()
        {
            ((INotifyPropertyChanged)_commonData.Read).PropertyChanged -= OnReadChanged;
        }
    }
}
