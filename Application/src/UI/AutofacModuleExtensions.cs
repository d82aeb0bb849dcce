/*
 * Registers a panel view model as one shared instance, both as itself and as IViewModelState,
 * tagged with the State and Options metadata that ViewModelPresenter reads. Returning to a panel
 * therefore shows the same object.
 */
using Autofac;
using Autofac.Builder;
using lanleLor.Base.Interfaces;

namespace lanleLor.Application.UI
{
    public static class AutofacModuleExtensions
    {
        public static IRegistrationBuilder<T, ConcreteReflectionActivatorData, SingleRegistrationStyle> RegisterPanel<T>(this ContainerBuilder builder, PanelStates state, PanelsOptions option = PanelsOptions.None)
        {
            return
                builder.RegisterType<T>()
                       .As<T>()
                       .As<IViewModelState>()
                       .SingleInstance()
                       .WithMetadata("State", (object)state)
                       .WithMetadata("Options", (object)option);
        }
    }
}
