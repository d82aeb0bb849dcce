/*
 * Watches a shared dictionary of read values and routes every changed entry to the response
 * dispatcher on the UI thread. For each entry it first uses the value's first byte as a command
 * and invokes the dispatcher's public methods marked with a matching CommandHandlerAttribute. Only
 * when no such method exists does it fall back to a table keyed by property name. The constructor
 * evaluates all existing entries once. Start subscribes to change notifications and replays the
 * properties supported in simulation mode; Stop unsubscribes.
 */
using lanleLor.Base;
using lanleLor.Talmevio.ViewModels.Navigation;
using lanleLor.Utils;
using Extension.DALI;
using Extension.DALI.Attributes;
using Extension.DALI.Communication;
using Extension.DALI.Interfaces;
using Extension.DALI.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Threading;
using lanleLor.Communication.Streams;

namespace lanleLor.Talmevio.Communication
{
    public class DaliReadMonitor : IReadMonitor
    {
        /// <summary>
        /// Lets callers pass the device description and channels while the container supplies the
        /// remaining constructor arguments.
        /// </summary>
        public delegate DaliReadMonitor Factory(LightDeviceDescription deviceDescription, LightNavigationChannelsViewModel channels);

        private Dictionary<string, Action> _actions;
        private readonly DaliResponseDispatcher _dispatcher;

        /// <summary>
        /// Start and Stop also cast this object to INotifyPropertyChanged, so it must implement
        /// both interfaces or those casts throw.
        /// </summary>
        private IDictionary<string, object> Read { get; }

        public DaliReadMonitor(
            CommonData commonData, LightDeviceDescription deviceDescription,
            LightNavigationChannelsViewModel channels,
            DaliResponseDispatcher.Factory daliResponseDecoderFactory)
        {
            Read = (IDictionary<string, object>)commonData.Read;
            // The dispatcher receives the same dictionary, so its handlers read the current values
            // themselves rather than getting them passed in.
            _dispatcher = daliResponseDecoderFactory(deviceDescription, channels, Read);
            // The action table has to exist before any queued evaluation runs, since OnReadChanged
            // consults it.
            ConfigureActions();

            // now evaluate
            foreach (var item in Read.ToArray())
            {
                OnReadChanged(this, new PropertyChangedEventArgs(item.Key));
            }
        }

        private void OnReadChanged(object sender, PropertyChangedEventArgs args)
        {
            // Every change is queued on the UI dispatcher, so handlers run later and in queue
            // order, reading the value present when they run rather than the value at event time.
            DispatcherUtil.BeginInvoke(() => OnReadChanged(args), DispatcherPriority.Normal);
        }

        private void OnReadChanged(PropertyChangedEventArgs args)
        {
            var propertyName = args.PropertyName;
            // Keys that are missing or hold null are ignored, including replayed simulation
            // properties that were never filled.
            if (!Read.ContainsKey(propertyName))
            {
                return;
            }
            var inputValue = Read[propertyName];
            if (inputValue == null)
            {
                return;
            }

            Action action;
            // Command handlers take precedence; the name-keyed action runs only when the value
            // yields no bytes or no handler matches its command byte.
            if (!TryHandle(propertyName, inputValue, _dispatcher) && _actions.TryGetValue(propertyName, out action))
            {
                action();
            }
        }

        private bool TryHandle<T>(string propertyName, object inputValue, T responseDispatcher)
        {
            var inputQueue = DaliTools.GetByteArray(inputValue);

            if (inputQueue == null || inputQueue.Length == 0)
            {
                return false;
            }

            // Only the first byte selects the handler, but each handler receives the whole array,
            // command byte included.
            var command = (Command) inputQueue[0];
            Action<byte[]> handle;
            var found = TryFindHandler(command, responseDispatcher, out handle);
            if (found)
            {
                handle(inputQueue);
            }
            return found;
        }
        
        private bool TryFindHandler<T>(Command command, T responseDispatcher, out Action<byte[]> handler)
        {
            // Reflects over the public methods of the compile-time type T on every call; each
            // matching method must take a single byte array argument or Invoke throws.
            var methods = typeof(T).GetMethods().Where(m => m.GetCustomAttributes(typeof(CommandHandlerAttribute), false).Any(ca =>
            {
                var commandHandlerAttribute = ca as CommandHandlerAttribute;
                return commandHandlerAttribute != null && commandHandlerAttribute.Command == command;
            }))
            .ToArray();

            if (methods.Any())
            {
                // When several methods match the same command, all of them run, in the order
                // GetMethods returned them.
                handler = inputValue =>
                {
                    foreach (var m in methods)
                    {
                        m.Invoke(responseDispatcher, new object[] { inputValue });
                    }
                };
                return true;
            }
            
            handler = null;
            return false;
        }

        private void ConfigureActions()
        {
            // Keys must match the property names in the read dictionary exactly; the paired KNX
            // entries differ only in the flag passed to the dispatcher.
            _actions = new Dictionary<string, Action>
            {
                {"UsedAddress", _dispatcher.OnUsedAddresses},
                {"SlaveOnOff", _dispatcher.OnSlavesOnOff},
                {"DeviceConfiguration", _dispatcher.OnDeviceConfiguration},
                {"AutomaticAddressing", _dispatcher.OnAutomaticAddressing},
                {"SlaveFailures", _dispatcher.OnSlaveFailures},
                {"LampFailures", _dispatcher.OnLampFailures},
                {"SlaveCompare", _dispatcher.OnSlaveCompare},
                {"SlaveConflict", _dispatcher.OnSlaveConflict},
                {"EmergencyCapable", _dispatcher.OnEmergencyCapable},
                {"KNXGroupStatus0", () => _dispatcher.OnKnxGroupStatus(false)},
                {"KNXGroupStatus8", () => _dispatcher.OnKnxGroupStatus(true)},
                {"KNXGroupLevel0",  () => _dispatcher.OnKNXGroupLevel(false)},
                {"KNXGroupLevel8",  () => _dispatcher.OnKNXGroupLevel(true)},
                {"ReadMemory", _dispatcher.OnReadMemory},
                {"EcuVersion", _dispatcher.OnEcuVersion}
            };

            // Registers G0Name to G15Name, each calling OnGroupName with its name and index, for
            // example "G3Name" calls OnGroupName("G3Name", 3).
            foreach (var i in Enumerable.Range(0, 16))
            {
                AddAction(_actions, i, "G{0}Name", _dispatcher.OnGroupName);
            }

            // Registers ControlStatus0 to ControlStatus7; Dictionary.Add throws if a pattern ever
            // produces a key that already exists.
            foreach (var i in Enumerable.Range(0, 8))
            {
                AddAction(_actions, i, "ControlStatus{0}", _dispatcher.OnControlStatus);
            }
        }

        private static void AddAction(IDictionary<string, Action> actions, int i, string propertyNamePattern, Action<string, int> action)
        {
            var propertyName = string.Format(propertyNamePattern, i);
            var id = i;
            actions.Add(propertyName, () => action(propertyName, id));
        }

        private static void AddAction(IDictionary<string, Action> actions, int i, string propertyNamePattern, Action<string> action)
        {
            var propertyName = string.Format(propertyNamePattern, i);
            actions.Add(propertyName, () => action(propertyName));
        }

        #region ISwitch implementation

        public void Start()
        {
            ((INotifyPropertyChanged)Read).PropertyChanged += OnReadChanged;

            // Replays these properties with a null sender so values already present are handled
            // without waiting for a change.
            DlrsConsts.PropertiesSupportedInSimulationMode.ForEach(i => OnReadChanged(null, new PropertyChangedEventArgs(i)));
        }

        public void Stop()
        {
            ((INotifyPropertyChanged)Read).PropertyChanged -= OnReadChanged;
        }

        #endregion
    }
}
