/*
 * Autofac module that registers view model type T as itself, so the extension can resolve it from
 * its lifetime scope.
 */
using Autofac;
using lanleLor.Base.ViewModels;

namespace Extension.Hvac.IoC
{
    public class XcsModule<T> : Module where T : ExtensionViewModelBase
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<T>().AsSelf();

            base.Load(builder);
        }
    }
}
