/*
 * Registers the Wss plug-in's device, extension view model and logic input renderer with Autofac,
 * each once per lifetime scope, after the base module's own registrations.
 */
using Autofac;
using lanleLor.AnalogDevice.IoC;
using lanleLor.AnalogDevice.Model;
using lanleLor.Base;
using lanleLor.Wss.Model;
using lanleLor.Wss.ViewModels;

namespace lanleLor.Wss.IoC;

public class WssModule(DeviceInfo deviceInfo) : AnalogDeviceModuleBase<WssDeviceDescriptor>(deviceInfo)
{
    protected override void Load(ContainerBuilder builder)
    {
        base.Load(builder);
        // This is one registration under two interfaces, so a scope returns the same device for
        // either interface.
        builder.RegisterType<WssDevice>()
            .As<IAnalogDevice>()
            .As<IWssDevice>()
            .InstancePerLifetimeScope();
        
        builder.RegisterType<WssExtensionViewModel>().InstancePerLifetimeScope();
        builder.RegisterType<WssLogicInputRenderer>().As<IWssLogicInputRenderer>().InstancePerLifetimeScope();
    }
}
