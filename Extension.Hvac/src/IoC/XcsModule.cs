/*
 * Registers TDev and TVm as their own types, with one shared instance per lifetime scope.
 */
using Autofac;
using lanleLor.Base.ViewModels;
using Extension.Hvac.Interfaces;

namespace Extension.Hvac.IoC
{
    public class XcsModule<TDev, TVm> : Module where TDev : IHvacDevice where TVm : ExtensionViewModelBase
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<TDev>().AsSelf().InstancePerLifetimeScope();
            builder.RegisterType<TVm>().AsSelf().InstancePerLifetimeScope();
            base.Load(builder);
        }
    }
}
