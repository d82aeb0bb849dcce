/*
 * The DALI library's tab commands run through a gateway as the program joins it (the DLR/A's DALI part in
 * simulation mode): each command reaches the gateway as its execute frame on the DALI function property
 * (object 5, property 201), [execute, command, parameters...].
 */
using System.Linq;
using Extension.DALI.Communication;
using Extension.DALI.Model;
using Extension.Dlrx.Interfaces;
using Xunit;

namespace Tests.Dgs
{
    public class DaliLibraryJobsTests
    {
        private static void Expect(GatewayFixture fixture, params byte[] frame)
        {
            GatewayFixture.WaitUntil(() => fixture.Read("Obj5.Prop201") is byte[] written && written.SequenceEqual(frame));
        }

        private const byte Execute = DaliRequestCreator.ExecuteCommand;

        [Fact]
        public void GeneralTab_SelectsABallastAtTheSelectedBrightness_AndAppliesTheDimmingMode()
        {
            using (var fixture = new GatewayFixture(0xA071))
            {
                var dali = ((IDlrxDevice)fixture.Device).DaliDevice;
                dali.BrightnessSelected = 200;
                dali.BrightnessUnselected = 10;

                dali.SelectAddress(0, 5);
                GatewayFixture.WaitUntil(() => fixture.Read("Obj5.Prop201") is byte[] written
                    && written.Contains((byte)Command.SetDeviceValueCommand) && written.Skip(1).Contains((byte)5) && written.Contains((byte)200));

                dali.SetCentralValue(120);
                Expect(fixture, Execute, (byte)Command.SetCentralValue, 0, 0, 120);
            }
        }

        [Fact]
        public void OutputsTab_Commands_ReachTheGatewayAsExecuteFrames()
        {
            using (var fixture = new GatewayFixture(0xA071))
            {
                var dali = ((IDlrxDevice)fixture.Device).DaliDevice;

                dali.SearchSlaves(0, true);
                Expect(fixture, Execute, (byte)Command.SearchSlaves, 0, 0, 1);
                dali.SendBroadcastTelegram(0, 77);
                Expect(fixture, Execute, (byte)Command.SetChannelValue, 0, 0, 77);
                dali.AcknowledgeFault(0);
                Expect(fixture, new DaliRequestCreator().CreateFaultAcknowledgeRequest(0));
                dali.ToggleMonitoringForSingleBallast(0, 9, true);
                Expect(fixture, Execute, (byte)Command.MonitorBallast, 0, 9, 1);
                dali.SavePersistentVariables(0);
                Expect(fixture, new DaliRequestCreator().CreateSavePersistentVariablesRequest(0));
                dali.BroadcastConverterIdentification(0, 12, ResetMode.ConverterReset);
                Expect(fixture, new DaliRequestCreator().CreateBroadcastConverterIdentificationRequest(0, 12, ResetMode.ConverterReset));
            }
        }

        [Fact]
        public void EmergencyTab_TriggersATestAndSetsTheEmergencyLevelOfOneConverter()
        {
            using (var fixture = new GatewayFixture(0xA071))
            {
                var dali = ((IDlrxDevice)fixture.Device).DaliDevice;

                dali.TriggerEmergencyTest(0, 4, EmergencyTestType.FunctionTest);
                Expect(fixture, Execute, (byte)Command.TriggerEmergencyTest, 0, 4, (byte)EmergencyTestType.FunctionTest);
                dali.TriggerEmergencyTest(0, 4, EmergencyTestType.Stop);
                Expect(fixture, Execute, (byte)Command.TriggerEmergencyTest, 0, 4, (byte)EmergencyTestType.Stop);
                dali.SetEmergencyLevel(0, 4, 150);
                Expect(fixture, Execute, (byte)Command.SetEmergencyLevel, 0, 4, 150);
            }
        }
    }
}
