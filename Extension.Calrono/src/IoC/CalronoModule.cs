/*
 * Autofac module of the coupler extension: one device per lifetime scope, shared by the
 * extension's initial reads and the view model's tabs.
 */
using Autofac;
using lanleLor.Calrono.Device;
using lanleLor.Calrono.ViewModels;

namespace lanleLor.Calrono.IoC
{
    public class CalronoModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);
            builder.RegisterType<CalronoDevice>().As<ICalronoDevice>().InstancePerLifetimeScope();
            builder.RegisterType<CalronoViewModel>().AsSelf().InstancePerLifetimeScope();
        }
    }
}
