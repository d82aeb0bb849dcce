/*
 * Plugs LK/S line coupler support into the host. It recognises a connected device by reading two
 * properties, and supplies the initial read operations, the Autofac module and the main view
 * model, and it sets up simulation. Both the initial-read requests and Load resolve the device and
 * the view model from LifetimeScope rather than creating them, so those objects come from the
 * container the extension is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Base.ViewModels;
using lanleLor.Communication.Operations;
using lanleLor.Communication.PropertiesGenerator;
using lanleLor.Extensibility;
using lanleLor.GUI.Utils;
using lanleLor.Calrono.Device;
using lanleLor.Calrono.IoC;
using lanleLor.Calrono.Models;
using lanleLor.Calrono.ViewModels;
using Knx.Falcon;
using Knx.Bus.Common;
using Microsoft.Practices.Prism.Events;
using IModule = Autofac.Module;

namespace lanleLor.Calrono
{
    public class CalronoExtension : ExtensionBase
    {
        private const int DravevioManufacturerCode = 2;
        private const int MagicIdentifierOfCalrono = 4617;
        private const string DeviceName = "LK/S 4.2";
        private const string JaegerDeviceName = "6187-104";
        private const UInt16 DeviceType = 0;

        /// <summary>
        /// Runs once, before the first instance or static access, so the extension's resource
        /// dictionary is merged before any of its views are built.
        /// </summary>
        static CalronoExtension()
        {
            ResourceTools.AddResourceDictionary("pack://application:,,,/Extension.Calrono;component/CalronoResourceDictionary.xaml");
        }

        /// <summary>
        /// Fills in the branding and device info that the base class exposes. The coupler reports
        /// no input or output channels, and the Jaeger name is enabled alongside the default one.
        /// </summary>
        public CalronoExtension(IBranding branding) : base(branding, null)
        {
            DeviceBrandingData.DeviceName = DeviceName;
            DeviceBrandingData.JaegerDeviceName = JaegerDeviceName;
            DeviceBrandingData.IsJaegerSupported = true;
        
            DeviceInfo.DeviceName = DeviceBrandingData.DeviceName;
            DeviceInfo.DeviceType = DeviceType;
            DeviceInfo.NumberOfInputChannels = 0;
            DeviceInfo.NumberOfOutputChannels = 0;
        }

        /// <summary>
        /// Jaeger branding gets its own range, and every other branding mode falls through to the
        /// default LK/S value.
        /// </summary>
        public override string GetProductRange(BrandingMode brandingMode) => brandingMode switch
        {
            BrandingMode.Jaeger => "6187",
            _ => "LK/S"
        };

        public override string GetProductLine(BrandingMode brandingMode) => brandingMode switch
        {
            BrandingMode.Jaeger => JaegerDeviceName,
            _ => DeviceName
        };

        /// <summary>
        /// The product line passed in follows the current branding, so the simulated device carries
        /// the same name the user sees.
        /// </summary>
        public override void InitializeSimulationMode()
        {
            SimulatedDevice = SimulatedDeviceCreator.Create(Branding, GetProductLine(Branding.CurrentBranding),  this);
            SimulatedDevice.Initialize(DeviceInfo, Branding, this);
        }

        /// <summary>
        /// The device's initial read operations are built right away. Each one is wrapped in an
        /// OperationRequest only later, as the caller enumerates the result.
        /// </summary>
        public override IEnumerable<IOperationRequest> GetOperationRequestsToBeExecutedAfterConnecting()
        {
            ICalronoDevice device = LifetimeScope.Resolve<ICalronoDevice>();
            return device.CreateOperationsToReadInitially()
              .Select(op => new OperationRequest(op));
        }

        public override void Load()
        {
            // Resolving CalronoViewModel builds its tabs from the current device state and schedules
            // the filter-table read.
            CalronoViewModel viewModel = LifetimeScope.Resolve<CalronoViewModel>();
            InitializeChannelsList(viewModel);
            ChannelsListViewModel.Caption = Base.Localization.LocalizableStrings.Instance.GetString("ChannelsHeader");
            ChannelsListViewModel.ChannelsHeader = ChannelsListViewModel.Caption;
            ViewModel = viewModel;
        }

        public override IModule GetModule() => new CalronoModule();

        protected override void UnloadExtension(IEventAggregator eventAggregator)
        {
        }

        /// <summary>
        /// Both flags start false and are set only inside the read callbacks, so a failed read, a
        /// null reply or fewer than two bytes leaves the answer false. The two operations are
        /// scheduled one after the other, and each call waits until its operation has executed, so
        /// both callbacks have run before the result is combined.
        /// </summary>
        public override bool CheckIfConnectedDeviceIsHandledByThisExtension(
          ICommunicationController communicationController)
        {
            OperationBasedBuilder builder =  new OperationBasedBuilder();
            bool manufacturerIsCorrect = false;
            bool magicNumberIsCorret = false;
            IOperation manufacturerOperation = builder.ReadProperty((byte) 12, CalronoDevice.DeviceObject, (byte) 1, PropertyDataType.Generic02, data =>
            {
                if (data == null || data.Length < 2)
                    return;
                // The reply is byte-reversed before conversion. For example, the bytes 0x00, 0x02
                // become 0x02, 0x00, which on a little-endian machine yields 2 and matches the
                // manufacturer code.
                manufacturerIsCorrect = BitConverter.ToInt16(((IEnumerable<byte>) data).Reverse<byte>().ToArray<byte>(), 0) == DravevioManufacturerCode;
            }, 1).BuildOperation(Models.Operation.ReadManufacturer.Render(), null, null);
            IOperation magicIdentifierOperation = builder.ReadProperty((byte) 83, CalronoDevice.DeviceObject, (byte) 1, PropertyDataType.Generic02, data =>
            {
                if (data == null || data.Length < 2)
                    return;
                // Unlike the manufacturer reply, these bytes are converted in machine order
                // without reversal.
                magicNumberIsCorret = BitConverter.ToInt16(data, 0) == MagicIdentifierOfCalrono;
            }, 1).BuildOperation(Models.Operation.ReadMagicNumber.Render(), null, null);
            
            communicationController.ScheduleAndWaitUntilAllExecuted(manufacturerOperation, Priority.High);
            communicationController.ScheduleAndWaitUntilAllExecuted(magicIdentifierOperation, Priority.High);
            
            // A non-short-circuit AND of two flags that are already set, so both checks must pass.
            return manufacturerIsCorrect & magicNumberIsCorret;
        }
    }
}
