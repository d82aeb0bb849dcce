/*
 * Autofac module that adds the WSS device, its extension view model and its logic input renderer
 * to the analog device base registrations, one instance of each per lifetime scope.
 */
using Autofac;
using lanleLor.AnalogDevice.IoC;
using lanleLor.Base;
using lanleLor.Wss.Model;
using lanleLor.Wss.ViewModels;

namespace lanleLor.Wss.IoC
{
    public class WssModule : AnalogDeviceModuleBase<WssDeviceDescriptor>
	{
		public WssModule(DeviceInfo deviceInfo) : base(deviceInfo)
		{
		}

		protected override void Load(ContainerBuilder builder)
		{
			base.Load(builder);
			// A single registration exposes both interfaces, so within a scope IAnalogDevice and
			// IWssDevice resolve to the same WssDevice.
			builder.RegisterType<WssDevice>()
				.As<AnalogDevice.Model.IAnalogDevice>()
				.As<IWssDevice>()
				.InstancePerLifetimeScope();

			builder.RegisterType<WssExtensionViewModel>()
				.InstancePerLifetimeScope();

			builder.RegisterType<WssLogicInputRenderer>()
				.As<IWssLogicInputRenderer>()
				.InstancePerLifetimeScope();
		}
	}
}
