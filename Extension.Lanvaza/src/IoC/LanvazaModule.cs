using Autofac;
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Lanvaza.Communication;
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
			// How the description's values reach the device on the bus.
			builder.RegisterType<LanvazaRequestAccess>().As<IPropertiesAccessMode>();
			builder.RegisterType<LanvazaRequestOperationFactory>().As<IOperationFactory>();
		}
	}
}
