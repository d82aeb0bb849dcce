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
using Extension.Elvotix.Extensions.Sahs;
using Extension.Elvotix.Extensions.Sas;
using Extension.Elvotix.Extensions.SasProfessional;
using Extension.Elvotix.Model;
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
        /// bound to its device class, whose type must be its own. Each connects to the simulated
        /// device its extension builds, and the after-connect reads end.
        /// </summary>
        [Fact]
        public void EachOfThe29ActuatorTypes_HasExactlyOneExtension_AndConnectsToItsSimulatedDevice()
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
            foreach (var extension in extensions)
            {
                using (var fixture = new SwitchActuatorFixture(extension))
                    fixture.ConnectAndReadParameters();
            }
        }

        [Fact]
        public void ConnectingToASimulatedSas_ReadsTheDescriptionChannelsAndSwitchingParameters()
        {
            using (var fixture = new SwitchActuatorFixture(typeof(Sas4622Extension)))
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
            using (var fixture = new SwitchActuatorFixture(typeof(Sahs81071Extension)))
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

        /// <summary>
        /// A channel whose read-selected-function answer holds no function is passed over: the
        /// channels after it are still asked for and resolved, and connecting ends.
        /// </summary>
        [Theory]
        [InlineData(typeof(Sas4622Extension), 3)]
        [InlineData(typeof(Sahs81071Extension), 2)]
        public void AChannelAnsweringNoSelectedFunction_IsPassedOver_AndConnectingEnds(Type extension, byte switchingOutput)
        {
            using (var fixture = new SwitchActuatorFixture(extension))
            {
                var calls = (System.Collections.Generic.Dictionary<string, Func<byte[], byte[]>>)typeof(SimulatedDevice)
                    .GetField("_functionProperties", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(fixture.Host.SimulatedDevice);
                var answer = calls["Obj0.Prop208"];
                int? emptyChannel = null;
                fixture.Host.SimulatedDevice.RegisterFunctionProperty("Obj0.Prop208", request =>
                {
                    if (request[1] != 9)
                        return answer(request);
                    emptyChannel = emptyChannel ?? (request[3] << 8 | request[4]);
                    return emptyChannel == (request[3] << 8 | request[4]) ? new byte[] { 9, 0, request[3], request[4] } : answer(request);
                });

                fixture.ConnectAndReadParameters();

                Assert.Equal(OutputConfiguration.Switching, fixture.Device.GetOutputConfiguration(switchingOutput));
            }
        }

        [Fact]
        public void ConnectingToASimulatedSasProfessional_ReadsTheEnergyMeasurementOfEachOutput()
        {
            using (var fixture = new SwitchActuatorFixture(typeof(Sas41652Extension)))
            {
                fixture.ConnectAndReadParameters();

                Assert.True(fixture.Device.Capabilities.HasEnergyFunction);
                var measurements = fixture.ParameterServices.GetService<IEnergyMeasurementService>().GetAllEnergyMeasurementParameters().ToList();
                Assert.Equal(4, measurements.Count);
            }
        }
    

        /// <summary>
        /// The parameter tabs add the host's "Revoke" menu; revoking sends the client session's
        /// revoke, and the next write starts a new session before it is sent.
        /// </summary>
        [Fact]
        public void RevokingChanges_RevokesTheClientSession_AndTheNextWriteStartsANewOne()
        {
            using (var fixture = new SwitchActuatorFixture(typeof(Sas4622Extension)))
            {
                fixture.ConnectAndReadParameters();
                fixture.Device.AddRevokeMenu();
                Assert.IsType<Extension.Elvotix.ViewModels.RevokeMenuContentViewModel>(Assert.Single(fixture.Menus.Items).Content);

                fixture.ParameterServices.RevokeSession();
                fixture.WaitForFrame(0xD0, (byte)Command.RequestClientSession, 0, (byte)ClientSessionControl.RevokeClientSession);
                lock (fixture.Frames)
                    fixture.Frames.Clear();
                Assert.True(fixture.ParameterServices.GetService<ISwitchingService>().SetBlock(fixture.Device.GetSwitchShutterChannelIndex(0), false));

                fixture.WaitUntil(() => fixture.Frames.Count >= 2);
                lock (fixture.Frames)
                {
                    Assert.Equal(new byte[] { 0, (byte)Command.RequestClientSession, 3, 0, 0, (byte)ClientSessionControl.StartClientSession }, fixture.Frames[0].Item2);
                    Assert.Equal(0xDA, fixture.Frames[1].Item1);
                }
            }
        }

        /// <summary>
        /// The extension's screen starts reading the logic channels' parameters in the background;
        /// a logic item whose channel is not read yet has it read first.
        /// </summary>
        [Fact]
        public void BackgroundParameterReading_ReadsEveryLogicChannel()
        {
            using (var fixture = new SwitchActuatorFixture(typeof(Sahs81071Extension)))
            {
                fixture.ConnectAndReadParameters();
                var logic = fixture.ParameterServices.GetService<ISahLogicService>();
                var channels = Enumerable.Range(0, 8).Select(output => fixture.Device.GetSahLogicChannelIndex((byte)output)).ToList();

                fixture.ParameterServices.StartBackgroundParametersReading();
                fixture.ParameterServices.ForceBackgroundReadingForChannel(channels.Last());

                // Each logic channel's parameters are asked for (service 6, "read needed parameters") and kept.
                fixture.WaitUntil(() =>
                {
                    lock (fixture.Frames)
                        return channels.All(channel => fixture.Frames.Any(frame => frame.Item1 == 0xD1 && frame.Item2[1] == 6 && frame.Item2[4] == channel));
                });
                fixture.WaitUntil(() => channels.All(logic.HasAllParameters));
            }
        }
    }
}
