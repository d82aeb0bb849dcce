/*
 * The DLR/x light controllers connected from the simulation list (GatewayFixture): one extension per
 * device type, the after-connect reads of its DALI and light-controller parts, the DALI outputs tab's cyclic
 * reads and the light-controller pages' status reads (among them the light control's, switched on at an
 * output), and the pages' outputs named after the DALI groups.
 */
using System.Linq;
using Extension.Dlrx.Interfaces;
using Extension.LightDevices.Devices;
using Extension.LightDevices.Model;
using Xunit;

namespace Tests.Dgs
{
    /// <summary>
    /// Tests the DLR/x light controllers, each connected through GatewayFixture for one device type
    /// and cast to IDlrxDevice, which exposes a DALI part (DaliDevice) and a light-controller part
    /// (TalmevioDevice). Each test subscribes to a device event or to Controller.OperationExecuted
    /// first, then schedules a refresh or command, then polls with GatewayFixture.WaitUntil, which
    /// gives up with a TimeoutException after ten seconds. Operations are matched by their name
    /// strings, such as "Read.StairControl.Ch12", so a renamed operation makes its test time out
    /// rather than fail an assertion. Disposing the fixture inside each using ends the simulated
    /// program.
    /// </summary>
    public class DlrxJobsTests
    {
        /// <summary>
        /// Each device type is paired with its light-controller output count: 0xA071 with 8
        /// outputs, 0xA058 with 16.
        /// </summary>
        [Theory]
        [InlineData((ushort)0xA071, 8)]
        [InlineData((ushort)0xA058, 16)]
        public void EachDeviceType_HasOneExtension_WhoseSimulatedDeviceAnswersTheInitialReads(ushort deviceType, int outputs)
        {
            using (var fixture = new GatewayFixture(deviceType))
            {
                // Assert.Single fails when no loaded extension declares the device type, and also
                // when more than one does.
                Assert.Single(fixture.ExtensionsManager.LoadedExtensions, e => e.DeviceInfo.DeviceType == deviceType);
                var device = (IDlrxDevice)fixture.Device;
                Assert.Equal(outputs, device.TalmevioDevice.NumberOfOutputs);

                // The DALI part takes its device name from the extension's branding data, so the
                // two names must match after connecting.
                Assert.Equal(fixture.Extension.DeviceBrandingData.DeviceName, device.DaliDevice.DeviceName);
                Assert.NotEmpty(device.DaliDevice.Outputs.First().UsedAddresses.UsedDevicesIds);
                // Only the first 8 outputs are checked, so on 0xA058 the control function of
                // outputs 9 to 16 is not tested here.
                Assert.All(((XLrsxDevice)device.TalmevioDevice).Outputs.Take(8), o => Assert.Equal(ControlFunction.JustDimmer, o.ControlFunction));
            }
        }

        [Fact]
        public void DaliOutputsTab_ReadsTheBallastsOfTheOutputCyclically()
        {
            using (var fixture = new GatewayFixture(0xA071))
            {
                var dali = ((IDlrxDevice)fixture.Device).DaliDevice;
                var reads = 0;
                // This counts UsedAddressesRead events; two or more show the refresh answered at
                // least twice.
                dali.UsedAddressesRead += (sender, e) => reads++;

                dali.ScheduleCyclicRefreshOfGeneralData();

                GatewayFixture.WaitUntil(() => reads >= 2);
            }
        }

        [Fact]
        public void LightControllerPages_ReadTheBrightnessOfAllOutputs()
        {
            using (var fixture = new GatewayFixture(0xA058))
            {
                var light = (XLrsxDevice)((IDlrxDevice)fixture.Device).TalmevioDevice;
                byte[] brightness = null;
                // The handler keeps only the latest array; the check reads its first three values,
                // 1, 2 and 3, from the simulated device.
                light.BrightnessValuesReceivedForAllChannels += (sender, values) => brightness = values;

                light.ScheduleAllOutputsStatusRefresh();

                GatewayFixture.WaitUntil(() => brightness != null);
                Assert.Equal(new byte[] { 1, 2, 3 }, brightness.Take(3).ToArray());
            }
        }

        [Fact]
        public void LightControllerPages_ReadTheFunctionStatusOfOutputsBeyondTheLightSensorCount()
        {
            using (var fixture = new GatewayFixture(0xA058))
            {
                var light = (XLrsxDevice)((IDlrxDevice)fixture.Device).TalmevioDevice;
                // the DLR/S has 8 light sensors for its 16 outputs; output 13 runs the staircase function
                light.Outputs.ElementAt(12).ControlFunction = ControlFunction.StairFunction;
                var read = false;
                // With |=, the flag stays true once the operation has run, even when later
                // operations run after it; Ch12 is the zero-based index of output 13.
                fixture.Controller.OperationExecuted += (sender, e) => read |= e.Operation.Name == "Read.StairControl.Ch12";

                light.ScheduleAllOutputsStatusRefresh();

                GatewayFixture.WaitUntil(() => read);
            }
        }

        [Fact]
        public void LightControllerPages_ReadTheLightControlStatusOfAllOutputs()
        {
            using (var fixture = new GatewayFixture(0xA058))
            {
                var light = (XLrsxDevice)((IDlrxDevice)fixture.Device).TalmevioDevice;
                var written = false;
                // The handler watches for the write that switches on the light control function at
                // channel 0.
                fixture.Controller.OperationExecuted += (sender, e) => written |= e.Operation.Name == "Write.LightControl.Ch0.Val1";
                light.ActivateFunction(ControlFunction.CntrlFunction, 0);
                // Waiting for that write before the refresh lets the status read see the function
                // switched on.
                GatewayFixture.WaitUntil(() => written);
                byte[] status = null;
                light.LightControlStatusReceivedForAllChannels += (sender, values) => status = values;

                light.ScheduleAllOutputsStatusRefresh();

                // status?.FirstOrDefault() is null until the event fires, so the wait keeps
                // polling until channel 0 reports 1.
                GatewayFixture.WaitUntil(() => status?.FirstOrDefault() == 1);
            }
        }

        [Fact]
        public void LightControllerPages_NameTheirOutputsAfterTheDaliGroupNamesReadFromTheGateway()
        {
            using (var fixture = new GatewayFixture(0xA071))
            {
                var light = (XLrsxDevice)((IDlrxDevice)fixture.Device).TalmevioDevice;
                // Output index 2 is the third output, named after the third DALI group name read
                // from the gateway.
                Assert.Equal("Group 3", light.GetOutputName(2));
            }
        }
    }
}
