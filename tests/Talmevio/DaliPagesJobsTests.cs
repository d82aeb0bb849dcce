/*
 * The DALI pages of lanleLor.Talmevio as the program joins them: the Talmevio module registers the
 * command sender, which writes through the communication controller of the program's service to the
 * simulated device.
 */
using Autofac;
using Extension.DALI.Communication;
using Extension.DALI.Interfaces;
using Extension.DALI.Model;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Talmevio;
using Tests.Communication;
using Xunit;

namespace Tests.Talmevio
{
    public class DaliPagesJobsTests
    {
        [Fact]
        public void EmergencyTestStartIsWrittenToTheGateway()
        {
            using (var fixture = new CommunicationFixture())
            {
                var builder = new ContainerBuilder();
                builder.RegisterModule(new TalmevioModule());
                builder.RegisterInstance(fixture.Container.Resolve<ICommunicationControllerService>()).As<ICommunicationControllerService>();
                using (var container = builder.Build())
                {
                    var sender = container.Resolve<ICommandSender>();
                    sender.Initialize(new LightDeviceDescription { IsDaliNewGeneration = true });
                    fixture.Controller.StartAutomaticMode();

                    sender.TriggerEmergencyTest(1, 5, EmergencyTestTypes.FunctionTestAsync);

                    var name = Command.TriggerEmergencyTest.CreatePropertyName(1, 5);
                    fixture.WaitUntil(() => fixture.ExecutedFor(name).Length == 1);
                    var executed = fixture.ExecutedFor(name)[0];
                    Assert.Equal(ExecutionResult.Success, executed.ExecutionResult);
                    Assert.Equal(new byte[] { 0x08, (byte)Command.TriggerEmergencyTest, 1, 5, (byte)EmergencyTestTypes.FunctionalTest },
                        fixture.Extension.SimulatedDevice.Read("Obj7.Prop201"));
                }
            }
        }
    }
}
