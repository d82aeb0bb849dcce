/*
 * Registers the communication part: the operation factories and the (internal) factory manager
 * that picks among them, the communication filter service, the shared time-driven command queue,
 * the bus and simulated device accesses, the communication medium that switches between them, the
 * service that creates the communication controller and the one that runs an operation right away.
 */
using Autofac;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Impl;
using lanleLor.Communication.Interfaces;
using lanleLor.Communication.OperationFactories;

namespace lanleLor.Communication
{
    public class CommunicationModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<DirectReadOperationFactory>().As<IOperationFactory>();
            builder.RegisterType<DirectReadFromAllChannelsOperationFactory>().As<IOperationFactory>();
            builder.RegisterType<DirectWriteOperationFactory>().As<IOperationFactory>();
            builder.RegisterType<IndirectReadOperationFactory>().As<IOperationFactory>();
            builder.RegisterType<IndirectReadFromAllChannelsOperationFactory>().As<IOperationFactory>();
            builder.RegisterType<IndirectWriteOperationFactory>().As<IOperationFactory>();
            builder.RegisterType<ProgrammingModeReadOperationFactory>().As<IOperationFactory>();
            builder.RegisterType<ReadMultipleOffsetsOperationFactory>().As<IOperationFactory>();
            builder.RegisterType<SimulationReadFromAllChannelsOperationFactory>().As<IOperationFactory>();
            builder.RegisterType<WriteOnlyOperationFactory>().As<IOperationFactory>();
            builder.RegisterType<WriteThenReadOperationFactory>().As<IOperationFactory>();
            builder.RegisterType<WriteThenReadMultiplePropertiesOperationFactory>().As<IOperationFactory>();
            builder.RegisterType<OperationFactoryManager>().As<IOperationFactoryManager>().SingleInstance();

            builder.RegisterType<CommunicationFilterService>().As<ICommunicationFilterService>().SingleInstance();
            builder.RegisterType<CommunicationService>().As<ICommunicationService>();

            builder.RegisterInstance(TimeDrivenCommandQueue.Instance).As<ITimeDrivenCommandQueue<ICommunicationCommand>>();
            builder.RegisterType<Falcon5DeviceAccess>().AsSelf().As<IDeviceAccess>().SingleInstance();
            builder.RegisterType<SimulatedDeviceAccess>().AsSelf().SingleInstance();
            builder.RegisterType<KnxCommunication>().As<ICommunication>().SingleInstance();
            builder.RegisterType<CommunicationControllerService>().As<ICommunicationControllerService>().SingleInstance();
        }
    }
}
