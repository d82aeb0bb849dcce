/*
 * The IP devices tab's services as the program's container builds them: the Ip assembly's service
 * module beside the program's own services the tab takes. (ServiceLocator registers every module
 * of the assembly; the tab's own module, IpTabModule, needs WPF's types and is left out here.)
 * The settings point the discovery at this machine with a short wait; IpDevicesSimulation switches
 * the simulated IPR/S discoverer on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Configuration;
using lanleLor.Ip.Interfaces;
using lanleLor.Ip.IoC;
using lanleLor.Ip.IPRS30;
using Microsoft.Practices.Prism.Events;
using Tests.Extensibility;

namespace Tests.Ip
{
    internal sealed class IpProgram
    {
        /// <summary>
        /// The searches of the tests use the same ports of this machine, so they run one after the other.
        /// </summary>
        public const string Collection = "IP discovery on this machine";

        public IpProgram(bool simulation)
        {
            Settings["IpDevicesSimulation"] = simulation ? "True" : "False";
            Settings["IpDiscoveryWaitingTime"] = "300";
            var builder = new ContainerBuilder();
            builder.RegisterInstance(new TestBranding()).As<IBranding>();
            builder.RegisterInstance(Settings).As<ISettingsManager>();
            builder.RegisterType<EventAggregator>().As<IEventAggregator>().SingleInstance();
            builder.RegisterType<DefaultSleepService>().As<ISleepService>().SingleInstance();
            builder.RegisterModule(new IpModule());
            Container = builder.Build();
        }

        public TestSettings Settings { get; } = new TestSettings();

        public IContainer Container { get; }

        public IDiscoveryService Discovery => Container.Resolve<IDiscoveryService>();

        public IUnicastGroupManager UnicastGroups => Container.Resolve<IUnicastGroupManager>();

        /// <summary>
        /// Searches as the tab does: every device found goes into the unicast catalogue.
        /// </summary>
        public IIPDevice[] Search()
        {
            var devices = Discovery.Search().Result.ToArray();
            foreach (var device in devices)
            {
                UnicastGroups.UpdateDevicesCatalogue(device);
            }
            return devices;
        }
    }

    internal sealed class TestSettings : ISettingsManager
    {
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        public string this[string key]
        {
            get => _values.TryGetValue(key, out var value) ? value : null;
            set => _values[key] = value;
        }

        public string this[string key, bool isProtected]
        {
            get => this[key];
            set => this[key] = value;
        }

        public T GetValue<T>(string key) => GetValue(key, default(T));

        public T GetValue<T>(string key, T defaultValue)
        {
            return _values.TryGetValue(key, out var value) ? (T)Convert.ChangeType(value, typeof(T)) : defaultValue;
        }

        public T GetValue<T>(string key, bool isProtected) => GetValue<T>(key);

        public void SetValue<T>(string key, T value, bool isProtected = false) => _values[key] = Convert.ToString(value);

        public string GetDefaultValue(string key) => null;
        public string GetSettingType(string key) => null;
        public bool NeedsRestart(string key) => false;
        public IEnumerable<string> GetKeys() => _values.Keys;
        public IEnumerable<string> GetPossibleValues(string key, bool isProtected = false) => Enumerable.Empty<string>();
        public void AddPossibleValues(string key, string value, bool isProtected = false) => throw new NotSupportedException();
        public void RemoveAllowedValues(string key, bool isProtected = false) => throw new NotSupportedException();
        public void AddSetting(string key, string value, string defaultValue, string type) => _values[key] = value;
        public void EncryptConfigSection() => throw new NotSupportedException();
    }
}
