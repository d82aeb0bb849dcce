/*
 * Registers the WS/S device with the analog-device framework. A static constructor merges the view
 * resource dictionary, and the instance constructor fills branding data and the device type. The
 * overrides report the product names, build the Autofac module and set up simulation. In
 * simulation, the embedded simulation data answers the device's reads, a fixed configuration
 * response is registered for each of the four channels, plus an application property, so reads
 * succeed without hardware. After connecting, the device model is
 * resolved from the lifetime scope and each of its initial read operations is wrapped in a
 * request.
 */
using System.Collections.Generic;
using System.Linq;
using Autofac;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Operations;
using lanleLor.GUI.Utils;
using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.Model;
using lanleLor.Wss.IoC;
using lanleLor.Wss.Localization;
using Operation = lanleLor.AnalogDevice.Model.Operation;

namespace lanleLor.Wss
{
    public class WssExtension : AnalogDeviceExtensionBase<Model.IWssDevice, ViewModels.WssExtensionViewModel, Model.WssDeviceDescriptor>
    {
        static WssExtension()
        {
            // A static constructor runs once per type, so the dictionary is merged once however
            // many extensions are created.
            ResourceTools.AddResourceDictionary("pack://application:,,,/Extension.Wss;component/Views/WssResourceDictionary.xaml");
        }

        public WssExtension(IBranding branding)
            : base(branding, new System.Version(1, 0))
        {
            DeviceBrandingData.IsJaegerSupported = true;
            // InitializeSimulationMode and GetModule read this device type, so it must be set here
            // in the constructor.
            DeviceInfo.DeviceType = 41116;
            DeviceInfo.NumberOfInputChannels = Consts.NumberOfWssInputs;
            // The null-conditional leaves ApplicationName null instead of throwing when the
            // resource entry is missing.
            DeviceBrandingData.ApplicationName = LocalizableStrings.Messages["ApplicationName"]?.ToString();
        }

        public override string GetProductLine(BrandingMode brandingMode)
        {
            return "WS/S 4.1.1.2";
        }

        public override string GetProductRange(BrandingMode brandingMode)
        {
            return "WS/S";
        }

        public override void InitializeSimulationMode()
        {
            // The replies to every other read come from the embedded simulation data.
            SimulatedDevice = LoadSimulatedDevice("lanleLor.Wss.Simulation.Wss.sim");
            SimulatedDevice.Initialize(DeviceInfo, Branding, this);
            // Each response is keyed by the rendered read request for one channel index from 0 to
            // 3, so a simulated read of that channel returns this array.
            SimulatedDevice.RegisterSimulatedProperty(Operation.ReadConfigInputValue.Render(0), new byte[] { 0x00, 0x17, 0x05, 0x0B, 0x04, 0x04, 0x01, 0xCB, 0x08, 0x00, 0x00, 0x01, 0x03, 0x0A, 0x00, 0x01, 0x01, 0x00, 0x00, 0xF4, 0x01, 0x00, 0x00, 0x04 });
            SimulatedDevice.RegisterSimulatedProperty(Operation.ReadConfigInputValue.Render(1), new byte[] { 0x01, 0x18, 0x01, 0x08, 0x01, 0x02, 0x01, 0xCB, 0x08, 0x00, 0x00, 0x01, 0x03, 0x00, 0x64, 0x01, 0x00, 0x00, 0x00, 0xF4, 0x01, 0x00, 0x00, 0x04 });
            SimulatedDevice.RegisterSimulatedProperty(Operation.ReadConfigInputValue.Render(2), new byte[] { 0x02, 0x19, 0x05, 0x09, 0x01, 0x02, 0x01, 0xCB, 0x08, 0x00, 0x00, 0x01, 0x00, 0x00, 0x64, 0x00, 0x00, 0x00, 0x00, 0x00, 0x01, 0x00, 0x00, 0x05 });
            SimulatedDevice.RegisterSimulatedProperty(Operation.ReadConfigInputValue.Render(3),  new byte[] { 0x03, 0x08, 0x01, 0x08, 0x01, 0x02, 0x01, 0xCB, 0x08, 0x00, 0x00, 0x01, 0x00, 0x00, 0x64, 0x00, 0x00, 0x00, 0x00, 0xF4, 0x01, 0x00, 0x00, 0x00 });
            RegisterSimulatedApplicationProperty(DeviceInfo.DeviceType, 0x10);
        }

        public override IEnumerable<IOperationRequest> GetOperationRequestsToBeExecutedAfterConnecting()
        {
            var device = this.LifetimeScope.Resolve<Model.IWssDevice>();
            // Select is lazy, so the operations are wrapped only as the caller enumerates the
            // result.
            return device.CreateOperationsToReadInitially().Select(op => new OperationRequest(op)); 
        }

        public override Module GetModule()
        {
            // The module receives DeviceInfo after the constructor has already set its device
            // type.
            return new WssModule(DeviceInfo);
        }
    }
}
