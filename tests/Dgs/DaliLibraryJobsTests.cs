/*
 * The DALI library's tab commands run through a gateway as the program joins it (the DLR/A's DALI part in
 * simulation mode): each command reaches the gateway as its execute frame on the DALI function property
 * (object 5, property 201), [execute, command, parameters...]. The new addressing runs through a DG/S,
 * a DLR/A and a DGS/x, whose simulated gateways answer its poll; the reports through a DG/S, whose
 * simulated gateway answers group memberships and group names.
 */
using System.IO;
using System.Linq;
using Extension.DALI.Communication;
using Extension.DALI.ExtensionMethods;
using Extension.DALI.Interfaces;
using Extension.DALI.Model;
using Extension.DALI.ViewModels;
using Extension.Dali.Reports.Generators;
using Extension.Dlrx.Interfaces;
using lanleLor.Base;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Configuration;
using Microsoft.Practices.Prism.Events;
using Tests.Application;
using Xunit;

namespace Tests.Dgs
{
    /// <summary>
    /// Each test opens its own gateway fixture. For 0xA071 the DALI device is reached through the
    /// IDlrxDevice's DaliDevice, while the other types are used as DALI devices directly.
    /// </summary>
    public class DaliLibraryJobsTests
    {
        /// <summary>
        /// Polls the DALI function property until the value last written equals the frame byte for
        /// byte. Because only the last write can be read, each command must be awaited before the
        /// next is sent.
        /// </summary>
        private static void Expect(GatewayFixture fixture, params byte[] frame)
        {
            GatewayFixture.WaitUntil(() => fixture.Read("Obj5.Prop201") is byte[] written && written.SequenceEqual(frame));
        }

        /// <summary>
        /// Every execute frame starts with this byte, followed by the command and its parameters.
        /// </summary>
        private const byte Execute = DaliRequestCreator.ExecuteCommand;

        [Fact]
        public void GeneralTab_SelectsABallastAtTheSelectedBrightness_AndAppliesTheDimmingMode()
        {
            using (var fixture = new GatewayFixture(0xA071))
            {
                var dali = ((IDlrxDevice)fixture.Device).DaliDevice;
                // The brightness is set before the selection, so the frame it sends can carry 200
                // as the selected level.
                dali.BrightnessSelected = 200;
                dali.BrightnessUnselected = 10;

                dali.SelectAddress(0, 5);
                // The check is loose: the frame has to contain the set-device-value command, the
                // address 5 after its first byte, and the level 200, but their positions are not
                // fixed.
                GatewayFixture.WaitUntil(() => fixture.Read("Obj5.Prop201") is byte[] written
                    && written.Contains((byte)Command.SetDeviceValueCommand) && written.Skip(1).Contains((byte)5) && written.Contains((byte)200));

                dali.SetCentralValue(120);
                Expect(fixture, Execute, (byte)Command.SetCentralValue, 0, 0, 120);
            }
        }

        /// <summary>
        /// The selection level panel builds its dimming and flashing panels from the stored settings and applies the
        /// stored dimming mode (dimming, fade time 2) to the gateway.
        /// </summary>
        [Fact]
        public void SelectionLevel_AppliesTheStoredDimmingMode()
        {
            // The fixture is disposed before the test files, because the inner using block ends
            // first.
            using (var files = new ApplicationTestFiles())
            using (var fixture = new GatewayFixture(0xA071))
            {
                var dali = ((IDlrxDevice)fixture.Device).DaliDevice;
                var settings = new LightDeviceSettings(new SettingsManager(files.ConfigurationFile)) { DimmingMode = DimmingMode.Dimming, FadeTime = 2 };

                // Building the view model is enough to send the stored dimming mode. No command is
                // called before the frame is expected.
                var selectionLevel = new DaliSelectionLevelViewModel(dali, null, new EventAggregator(), settings);

                Assert.Equal(DimmingMode.Dimming, selectionLevel.CurrentDimmingMode);
                // GetDimmingMode(2, Dimming, 0) puts fade time 2 in the low bits, a flashing
                // period of 0, and no blinking flag, which gives 2. The expected frame comes from
                // the request creator with the same arguments.
                Expect(fixture, new DaliRequestCreator().CreateSetDimmingModeRequest(255, 26, DaliConverters.GetDimmingMode(2, DimmingMode.Dimming, 0), 0));
            }
        }

        [Fact]
        public void OutputsTab_Commands_ReachTheGatewayAsExecuteFrames()
        {
            using (var fixture = new GatewayFixture(0xA071))
            {
                var dali = ((IDlrxDevice)fixture.Device).DaliDevice;

                // Passing true for the search ends the frame with 1.
                dali.SearchSlaves(0, true);
                Expect(fixture, Execute, (byte)Command.SearchSlaves, 0, 0, 1);
                dali.SendBroadcastTelegram(0, 77);
                // A broadcast telegram goes out as the SetChannelValue command with the value 77.
                Expect(fixture, Execute, (byte)Command.SetChannelValue, 0, 0, 77);
                dali.AcknowledgeFault(0);
                // These frames are built by DaliRequestCreator itself, so the test checks that the
                // device sends exactly what the creator produces.
                Expect(fixture, new DaliRequestCreator().CreateFaultAcknowledgeRequest(0));
                dali.ToggleMonitoringForSingleBallast(0, 9, true);
                Expect(fixture, Execute, (byte)Command.MonitorBallast, 0, 9, 1);
                dali.SavePersistentVariables(0);
                Expect(fixture, new DaliRequestCreator().CreateSavePersistentVariablesRequest(0));
                dali.BroadcastConverterIdentification(0, 12, ResetMode.ConverterReset);
                Expect(fixture, new DaliRequestCreator().CreateBroadcastConverterIdentificationRequest(0, 12, ResetMode.ConverterReset));
            }
        }

        /// <summary>
        /// "Use ballast values" and "Use gateway values" solve the address conflicts in the modes the gateway knows:
        /// the ballasts' values (1) or the gateway's (0).
        /// </summary>
        [Fact]
        public void OutputsTab_SolvingConflicts_SendsTheBallastOrGatewayMode()
        {
            using (var fixture = new GatewayFixture(0xA071))
            {
                var dali = ((IDlrxDevice)fixture.Device).DaliDevice;

                // RemanufactureDevices sends mode 1 and AssignNewShortAddresses sends mode 0.
                dali.ResolveConflicts(0, SolutionMode.RemanufactureDevices);
                Expect(fixture, Execute, (byte)Command.SolveAddressConflicts, 0, 0, 1);
                dali.ResolveConflicts(0, SolutionMode.AssignNewShortAddresses);
                Expect(fixture, Execute, (byte)Command.SolveAddressConflicts, 0, 0, 0);
            }
        }

        [Fact]
        public void EmergencyTab_TriggersATestAndSetsTheEmergencyLevelOfOneConverter()
        {
            using (var fixture = new GatewayFixture(0xA071))
            {
                var dali = ((IDlrxDevice)fixture.Device).DaliDevice;

                // The converter number 4 takes the parameter slot after the channel, and the test
                // type's enum value follows it.
                dali.TriggerEmergencyTest(0, 4, EmergencyTestType.FunctionTest);
                Expect(fixture, Execute, (byte)Command.TriggerEmergencyTest, 0, 4, (byte)EmergencyTestType.FunctionTest);
                dali.TriggerEmergencyTest(0, 4, EmergencyTestType.Stop);
                Expect(fixture, Execute, (byte)Command.TriggerEmergencyTest, 0, 4, (byte)EmergencyTestType.Stop);
                dali.SetEmergencyLevel(0, 4, 150);
                Expect(fixture, Execute, (byte)Command.SetEmergencyLevel, 0, 4, 150);
            }
        }

        [Fact]
        public void BinarySearch_SwitchesOnTheBallastsOfTheStepsRange_AsOneMaskFrame()
        {
            using (var fixture = new GatewayFixture(0xA071))
            {
                var dali = ((IDlrxDevice)fixture.Device).DaliDevice;

                // One bit per ballast with the least significant bit first means ballasts 32 to 47
                // fill mask bytes 32/8 = 4 and 47/8 = 5. After the channel byte 0, the eight mask
                // bytes therefore read 0,0,0,0,0xFF,0xFF,0,0.
                dali.SwitchOnOffBallasts(0, new BallastMaskEncoder().Encode(32, 47));

                Expect(fixture, Execute, (byte)Command.SwitchBallasts, 0, 0, 0, 0, 0, 0xFF, 0xFF, 0, 0);
            }
        }

        /// <summary>
        /// The 0xA057 gateway is triggered on Obj5.Prop202 by a TriggerAddressing frame padded with
        /// zeros. The 0xA071 and 0xA09A gateways get an execute StartNewAddressing frame on
        /// property 201 of object 5 and object 7.
        /// </summary>
        [Theory]
        [InlineData((ushort)0xA057, "Obj5.Prop202", new byte[] { (byte)Command.TriggerAddressing, 0, 0, 0, 0, 0, 0, 0, 0 })]
        [InlineData((ushort)0xA071, "Obj5.Prop201", new byte[] { Execute, (byte)Command.StartNewAddressing, 0 })]
        [InlineData((ushort)0xA09A, "Obj7.Prop201", new byte[] { Execute, (byte)Command.StartNewAddressing, 0 })]
        public void StartNewAddressing_TriggersTheGateway_AndPollsUntilItIsDone(ushort deviceType, string triggerProperty, byte[] trigger)
        {
            using (var fixture = new GatewayFixture(deviceType))
            {
                var device = fixture.Device as IDaliDevice ?? ((IDlrxDevice)fixture.Device).DaliDevice;
                // A concurrent queue is used because the handler can enqueue while the test polls
                // the queue.
                var results = new System.Collections.Concurrent.ConcurrentQueue<ExecutionResult>();
                fixture.Controller.OperationExecuted += (sender, e) =>
                {
                    // Only operations named as the channel 0 TriggerAddressing property are
                    // counted, even for the gateways whose trigger frame carries
                    // StartNewAddressing.
                    if (e.Operation.Name == Command.TriggerAddressing.CreatePropertyName(0))
                        results.Enqueue(e.ExecutionResult);
                };

                device.StartNewAddressing(0);

                GatewayFixture.WaitUntil(() => results.Any());
                // Asserts that exactly one such operation had run when checked, and that it
                // succeeded.
                Assert.Equal(ExecutionResult.Success, results.Single());
                // The property must hold the trigger frame for that type, which shows where and
                // how the gateway was triggered.
                Assert.Equal(trigger, fixture.Read(triggerProperty));
            }
        }

        [Fact]
        public void ReportGeneration_WritesTextAndHtml_WithTheBallastsAndTheGroupsNamedByTheGateway()
        {
            using (var fixture = new GatewayFixture(0xA057))
            {
                // For 0xA057 the device is cast straight to IReportableDaliDevice.
                var device = (IReportableDaliDevice)fixture.Device;
                // Reports are written to a reports folder beside the assembly that defines
                // IReportableDaliDevice.
                var reportsFolder = Path.Combine(Path.GetDirectoryName(typeof(IReportableDaliDevice).Assembly.Location), "reports");
                var txt = new TxtReportGenerator("DaliReportTest");
                var html = new HtmlReportGenerator("DaliReportTest", false);

                // The data is gathered once, before either generator runs, so both reports are
                // built from the same reads.
                txt.MakeSureAllDataIsAvailable(device);
                var txtPath = txt.GenerateReport(device, new LocalizedStringProvider(), reportsFolder);
                var htmlPath = html.GenerateReport(device, new LocalizedStringProvider(), reportsFolder);

                try
                {
                    var text = File.ReadAllLines(txtPath);
                    // A ballast line names the ballast, its group 2 with the name the gateway
                    // gives, and its device type. A group line lists its four member ballasts.
                    Assert.Contains(text, line => line.StartsWith("EVG6 (") && line.Contains("2 (Group 2)") && line.EndsWith("DALI DT 0"));
                    Assert.Contains(text, line => line.StartsWith("Group 16 (Group 16)") && line.EndsWith("EVG61, EVG62, EVG63, EVG64"));
                    var page = File.ReadAllText(htmlPath);
                    Assert.Contains("<td>Group 1 (Group 1)</td>", page);
                    Assert.Contains(">EVG1, EVG2, EVG3, EVG4</td>", page);
                    // No <!--Data--> marker may be left anywhere in the page.
                    Assert.DoesNotContain("<!--Data-->", page);
                }
                finally
                {
                    // The finally block removes both reports even when an assertion fails. It is
                    // never reached if generating a report throws.
                    File.Delete(txtPath);
                    File.Delete(htmlPath);
                }
            }
        }
    }
}
