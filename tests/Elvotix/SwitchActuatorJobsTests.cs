/*
 * The switch actuator jobs through the extension's own classes as the program joins them:
 * finding one extension per device type, connecting to the simulated SA/S, SA/S Professional
 * and SAH/S (description, channels, parameters read through the simulated device), and manual
 * commands scheduled as operations that the simulated device executes.
 */
using System;
using System.Linq;
using Extension.Elvotix.Communication;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Devices;
using Extension.Elvotix.Devices.Sahs;
using Extension.Elvotix.Devices.Sas;
using Extension.Elvotix.Devices.SasProfessional;
using Extension.Elvotix.Model;
using Extension.Elvotix.Simulation;
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Extensibility;
using Xunit;

namespace Tests.Elvotix
{
    public class SwitchActuatorJobsTests
    {
        /// <summary>
        /// ExtensionsManager takes every non-abstract extension class of the plug-in; each is
        /// bound to its device class, whose type must be its own.
        /// </summary>
        [Fact]
        public void EachOfThe29ActuatorTypes_HasExactlyOneExtension()
        {
            Type[] types;
            try
            {
                types = typeof(SasDevice).Assembly.GetTypes();
            }
            catch (System.Reflection.ReflectionTypeLoadException e)
            {
                // The WPF controls of the plug-in cannot be loaded here; the extensions can.
                types = e.Types.Where(type => type != null).ToArray();
            }
            var extensions = types
                .Where(type => type.Namespace != null && type.Namespace.StartsWith("Extension.Elvotix.Extensions"))
                .Where(type => typeof(ExtensionBase).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters)
                .ToList();
            var deviceTypes = extensions
                .Select(extension => extension.BaseType.GetGenericArguments().Single())
                .Select(device => (ushort)device.GetFields().Single(field => field.Name.StartsWith("DeviceType")).GetValue(null))
                .ToList();

            Assert.Equal(29, extensions.Count);
            Assert.Equal(29, deviceTypes.Distinct().Count());
        }

        [Fact]
        public void ConnectingToASimulatedSas_ReadsTheDescriptionChannelsAndSwitchingParameters()
        {
            using (var fixture = new SwitchActuatorFixture<Sas4622>(Sas4622.DeviceTypeSas, Sas4622.NumberOfOutputsSas, SimulatedDeviceGenerator.GenerateSimulatedPropertiesForSas))
            {
                fixture.ConnectAndReadParameters();

                Assert.Equal(4, fixture.Device.NumberOfAvailableOutputs);
                Assert.Equal(OutputConfiguration.Switching, fixture.Device.GetOutputConfiguration(0));
                var switching = fixture.ParameterServices.GetService<ISwitchingService>().GetSwitchingChannelParameters(fixture.Device.GetSwitchShutterChannelIndex(3));
                Assert.Equal(SwitchingTimeFunction.No, switching.TimeFunction);
            }
        }

        [Fact]
        public void ConnectingToASimulatedSahs_FindsItsShutterAndSwitchingOutputs_AndBothTakeTheirCommands()
        {
            using (var fixture = new SwitchActuatorFixture<Sahs81071>(Sahs81071.DeviceTypeSahs, Sahs81071.NumberOfOutputsSahs, SimulatedDeviceGenerator.GenerateSimulatedPropertiesForSahs))
            {
                fixture.ConnectAndReadParameters();

                // The simulated device runs a shutter on outputs A/B and switching on the others.
                Assert.True(fixture.Device.Capabilities.HasShutterFunction);
                Assert.Equal(OutputConfiguration.Shutter, fixture.Device.GetOutputConfiguration(0));
                Assert.Equal(OutputConfiguration.Switching, fixture.Device.GetOutputConfiguration(2));
                Assert.Equal(7, fixture.Device.NumberOfAvailableOutputs);

                var shutter = fixture.Device.GetSwitchShutterChannelIndex(0);
                var output = fixture.Device.GetSwitchShutterChannelIndex(2);
                Assert.True(fixture.ParameterServices.GetService<IShutterService>().MoveUp(shutter));
                Assert.True(fixture.ParameterServices.GetService<ISwitchingService>().SetSwitchingStatus(output, true));
                fixture.WaitUntil(() => fixture.WasExecuted(e => e.Operation.Name.Contains(".Channel-" + shutter + ".") && e.ExecutionResult == ExecutionResult.Success));
                fixture.WaitUntil(() => fixture.WasExecuted(e => e.Operation.Name.StartsWith(Command.Write + ".Channel-" + output) && e.ExecutionResult == ExecutionResult.Success));
            }
        }

        [Fact]
        public void ConnectingToASimulatedSasProfessional_ReadsTheEnergyMeasurementOfEachOutput()
        {
            using (var fixture = new SwitchActuatorFixture<Sas41652>(Sas41652.DeviceTypeSas, Sas41652.NumberOfOutputsSas, SimulatedDeviceGenerator.GenerateSimulatedPropertiesForSasProfessional))
            {
                fixture.ConnectAndReadParameters();

                Assert.True(fixture.Device.Capabilities.HasEnergyFunction);
                var measurements = fixture.ParameterServices.GetService<IEnergyMeasurementService>().GetAllEnergyMeasurementParameters().ToList();
                Assert.Equal(4, measurements.Count);
            }
        }
    }
}
