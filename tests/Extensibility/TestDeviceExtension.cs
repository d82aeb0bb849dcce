/*
 * A device plug-in written the way the program's plug-ins are: it takes the program's branding,
 * names the minimum application version it accepts, describes its device from an embedded knxml,
 * loads its simulated device from an embedded simulation XML when created, and registers its own
 * module. It lives in the test assembly so that the extensions manager finds it there.
 */
using Autofac;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Extensibility;

namespace Tests.Extensibility
{
    public class TestDeviceExtension : ExtensionBase
    {
        public const ushort TestDeviceType = 0xA0F1;
        public const string SimulationResource = "Tests.Extensibility.TestDevice.sim";

        private static readonly DeviceInfo Description =
            DeviceInfoExtension.LoadDeviceInfo("Tests.Extensibility.TestDevice.knxml", typeof(TestDeviceExtension));

        public TestDeviceExtension(IBranding branding)
            : base(branding, new System.Version("1.2"))
        {
            DeviceInfo = DeviceInfoBuilder.Build(Description);
            DeviceBrandingData.DeviceName = DeviceInfo.DeviceName;
        }

        public override void OnCreate()
        {
            SimulatedDevice = LoadSimulatedDevice(SimulationResource);
            SimulatedDevice.Initialize(DeviceInfo, Branding, this);
        }

        public override Module GetModule()
        {
            return new TestDeviceModule();
        }

        public override void Load()
        {
            LoadedDevice = LifetimeScope.Resolve<TestDeviceModel>();
        }

        public TestDeviceModel LoadedDevice { get; private set; }
    }

    public class TestDeviceModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<TestDeviceModel>().InstancePerLifetimeScope();
        }
    }

    public class TestDeviceModel
    {
        public TestDeviceModel(DeviceInfo deviceInfo, IExtension extension)
        {
            DeviceInfo = deviceInfo;
            Extension = extension;
        }

        public DeviceInfo DeviceInfo { get; }
        public IExtension Extension { get; }
    }

    public class TestBranding : IBranding
    {
        public BrandingMode CurrentBranding { get; set; } = BrandingMode.DRAVEVIO;
        public string ToolName => "i-bus Tool";
        public bool IsChangelogVisible => false;
        public bool IsConnectionInterfaceSelectionVisible => true;
        public string DesktopIconSource => string.Empty;
        public string Copyright => string.Empty;
        public string UpdateSource => string.Empty;
        public string IpFirmwareUpdateSource => string.Empty;
    }
}
