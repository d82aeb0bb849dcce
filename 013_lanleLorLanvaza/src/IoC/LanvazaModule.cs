using Autofac;
using lanleLor.Lanvaza.ExtensionViewModels;
using lanleLor.Lanvaza.ViewModels;

namespace lanleLor.Lanvaza.IoC
{
	public class LanvazaModule: Module
	{
		protected override void Load(ContainerBuilder builder)
		{
			builder.RegisterType<ExtensionViewModel>().InstancePerLifetimeScope();
			// The old control panel, its scenes and the detailed parameters, which Initialize and
			// Load resolve.
			builder.RegisterType<LanvazaViewModel>();
			builder.RegisterType<LanvazaScenesOldViewModel>();
			builder.RegisterType<LanvazaScenesNewViewModel>();
			builder.RegisterType<LanvazaDetailedParamsViewModel>();
		}
	}
}
