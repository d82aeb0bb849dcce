using Autofac;
using lanleLor.Lanvaza.ExtensionViewModels;

namespace lanleLor.Lanvaza.IoC
{
	public class LanvazaModule: Module
	{
		protected override void Load(ContainerBuilder builder)
		{
			builder.RegisterType<ExtensionViewModel>().InstancePerLifetimeScope();
		}
	}
}
