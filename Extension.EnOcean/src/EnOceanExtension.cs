/*
 * Plugs the gateway into the host tool. It fills the branding and device data, supplies the
 * Autofac module and the view model, and hands the host the device-info reads to run after
 * connecting. In simulation mode it registers canned replies under the same names that EgaDevice
 * gives its operations, so the view shows data without hardware. Load and the after-connect method
 * resolve from LifetimeScope, so they depend on that scope holding the registrations of the module
 * from GetModule.
 */
using Autofac;
using lanleLor.GUI.Utils;
using lanleLor.Base.Interfaces;
using Microsoft.Practices.Prism.Events;
using System;
using System.Collections.Generic;
using lanleLor.EnOcean.Localization;
using System.Linq;
using lanleLor.Communication.Operations;

namespace lanleLor.EnOcean
{
    public class EnOceanExtension : Extensibility.ExtensionBase
    {
        public const string DeviceName = "EG/A 32.2.1";
        public const int DeviceType = 0x19;

        /// <summary>
        /// A static constructor runs once before the type is first used, so the view resources are
        /// added a single time however many instances exist.
        /// </summary>
        static EnOceanExtension()
        {
            ResourceTools.AddResourceDictionary("pack://application:,,,/Extension.EnOcean;component/Views/EnOceanResourceDictionary.xaml");
            // The description names this access mode for the diagnostic-mode properties.
            Base.PropertiesAccessModeBase.RegisterAccessMode(new Communication.PropertiesAccessModeEnOcean());
        }

        private readonly Localization.ILocalizableStrings _localizableStrings;

        /// <summary>
        /// Name and type are written to both the branding data and DeviceInfo so the two agree; the
        /// type is narrowed to ushort, which 0x19 fits.
        /// </summary>
        public EnOceanExtension(IBranding branding)
            : base(branding, new System.Version("1.0"))
        {
            _localizableStrings = LocalizableStrings._instance;
            DeviceBrandingData.IsJaegerSupported = true;
            DeviceBrandingData.DeviceName = DeviceName;
            DeviceBrandingData.ApplicationName = LocalizableStrings._instance.GetMessage("ApplicationName");
            DeviceInfo.DeviceName = DeviceBrandingData.DeviceName;
            DeviceInfo.DeviceType = (ushort)DeviceType;
            // The write-only diagnostic-mode properties that the operation factories match.
            Base.DeviceInfoExtension.Append(DeviceInfo, Base.DeviceInfoExtension.LoadDeviceInfo("lanleLor.EnOcean.EnOcean.knxml", typeof(EnOceanExtension)));
        }

        /// <summary>
        /// Hands the diagnostic-mode operation factories to the program's factory manager.
        /// </summary>
        public override void Initialize(Base.lanleLorContext lanleLorContext)
        {
            base.Initialize(lanleLorContext);
            LifetimeScope.ResolveOptional<IOperationFactoryManager>()?.AddOperationFactories(OperationsFactories.OperationFactories.GetOperationFactories());
        }

        public override string GetProductRange(BrandingMode brandingMode)
        {
            return "EG/A";
        }

        public override string GetProductLine(BrandingMode brandingMode)
        {
            return DeviceName;
        }

        public override void InitializeSimulationMode()
        {
            SimulatedDevice = new Base.SimulatedDevice(Branding, 1, DeviceType, this);

            // The two device-info replies: a count byte, then 9 and 3 bytes of the record (32 RX and
            // 8 TX channels, 12 nodes, valid, downloaded 01-02-03 04:05:06, 40 objects).
            SimulatedDevice.RegisterSimulatedProperty("Read.DeviceInfo00", new byte[] { 9, 0, 32, 8, 12, 1, 6, 5, 4, 1 });
            SimulatedDevice.RegisterSimulatedProperty("Read.DeviceInfo01", new byte[] { 3, 2, 3, 40 });
            // Receive indicators: channel 1, slot 0 has received a telegram.
            SimulatedDevice.RegisterSimulatedProperty("Read.RxIndicatorPart0", new byte[] { 0x02, 0, 0, 0, 0, 0, 0, 0, 0, 0 });
            SimulatedDevice.RegisterSimulatedProperty("Read.RxIndicatorPart1", new byte[10]);
            // Each key equals an operation name built in EgaDevice, here the first strength read;
            // this reply is 10 bytes long, which passes the length check in
            // OnChannelSignalStrengthRead.
            SimulatedDevice.RegisterSimulatedProperty("Read.Ch0_1.FieldStrength", new byte[] { 0x41, 0x55, 0x4C, 0x42, 0x5F, 0x48, 0x00, 0x00, 0x00, 0x00 });
            // Chip-ID replies are keyed per channel and slot just as ScheduleReadChipIdOperations
            // names them, and SetChipId formats only their first four bytes.
            SimulatedDevice.RegisterSimulatedProperty("Read.Ch0.Chip0.Id", new byte[] { 0x08, 0x0C, 0x0D, 0x0E, 0x16 });
            SimulatedDevice.RegisterSimulatedProperty("Read.Ch0.Chip1.Id", new byte[] { 0x08, 0x0C, 0x0D, 0x0E, 0x17 });
            SimulatedDevice.RegisterSimulatedProperty("Read.Ch0.Chip2.Id", new byte[] { 0x08, 0x0C, 0x0D, 0x0F, 0x16 });
            SimulatedDevice.RegisterSimulatedProperty("Read.Ch0.Chip3.Id", new byte[] { 0x08, 0x0C, 0x0F, 0x0E, 0x16 });
            SimulatedDevice.RegisterSimulatedProperty("Read.Ch0.Chip4.Id", new byte[] { 0x08, 0x0C, 0x0D, 0x0E, 0x16 });
            SimulatedDevice.RegisterSimulatedProperty("Read.Ch1.Chip0.Id", new byte[] { 0x12, 0x0C, 0x0D, 0x0E, 0x16 });
            RegisterSimulatedApplicationProperty(DeviceType, 0x10);
        }

        public override Autofac.Module GetModule()
        {
            return new IoC.EnOceanModule();
        }

        public override void Load()
        {
            ViewModel = LifetimeScope.Resolve<ViewModels.EgaExtensionViewModel>();
        }

        protected override void UnloadExtension(IEventAggregator eventAggregator)
        {
        }

        /// <summary>
        /// The device is resolved when this method is called, but its iterator builds the
        /// operations only when the host enumerates the result. The order is kept, and
        /// OnDeviceInfoRead relies on it.
        /// </summary>
        public override IEnumerable<lanleLor.Base.Interfaces.Communication.IOperationRequest> GetOperationRequestsToBeExecutedAfterConnecting()
        {
            return LifetimeScope
                .Resolve<Model.IEgaDevice>()
                .CreateOperationsToReadInitially()
                .Select(op => new OperationRequest(op));
        }
    }
}
