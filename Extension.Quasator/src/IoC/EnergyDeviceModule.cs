/*
 * Autofac module that registers OperationBasedBuilder as IBuilder, plus the given device and
 * view-model types, each once per lifetime scope, so the device and view model resolved inside one
 * scope are shared instances.
 */
using Autofac;
using lanleLor.Communication.PropertiesGenerator;
using lanleLor.Quasator.Devices;
using lanleLor.Quasator.ViewModels;

namespace lanleLor.Quasator.IoC
{
    internal class EnergyDeviceModule<TDev, TVm> : Module
        where TDev: IEnergyDevice
        where TVm: EnergyDeviceViewModel
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            builder.RegisterType<OperationBasedBuilder>().As<IBuilder>().InstancePerLifetimeScope();
            builder.RegisterType<TDev>().AsSelf().InstancePerLifetimeScope();
            builder.RegisterType<TVm>().AsSelf().InstancePerLifetimeScope();
        }
    }
}
