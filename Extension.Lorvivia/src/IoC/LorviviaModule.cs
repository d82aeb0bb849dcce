/*
 * Registers the plug-in's types with Autofac. The communication controller is resolved through its
 * interface. The overview and operation view models are each exposed as both a tab view model and
 * a response dispatcher, one instance per lifetime scope. Within a scope, resolving
 * IEnumerable<IResponseDispatcher> therefore yields the same two instances that serve as tabs.
 */
using Autofac;
using Extension.Lorvivia.Communication;
using Extension.Lorvivia.Interfaces;
using Extension.Lorvivia.ViewModel;

namespace Extension.Lorvivia.IoC
{
    public class LorviviaModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);
            builder.RegisterType<LorviviaCommunicationController>().As<ILorviviaCommunicationController>();
            builder.RegisterType<OverviewViewModel>()
                .As<LorviviaExtensionTabViewModel>()
                .As<IResponseDispatcher>()
                .InstancePerLifetimeScope();
            builder.RegisterType<OperationViewModel>()
                .As<LorviviaExtensionTabViewModel>()
                .As<IResponseDispatcher>()
                .InstancePerLifetimeScope();
            builder.RegisterType<LorviviaExtensionViewModel>()
                .AsSelf()
                .InstancePerLifetimeScope();
        }
    }
}
