/*
 * An Autofac module that wires the bus module into the host. Its static constructor merges the
 * view template dictionaries into the application resources, and Load registers the manager and
 * the view models. The manager and the tab view model are single instances shared by every
 * resolve, while SBusViewModel is created new each time it is resolved.
 */
using Autofac;
using lanleLor.Base.Interfaces;
using lanleLor.Base.ViewModels;
using lanleLor.GUI.Utils;
using lanleLor.SBus.ViewModels;

namespace lanleLor.SBus.IoC
{
    public class SBusModule : Module
    {
        /// <summary>
        /// A static constructor runs once, before the module is first used, so the templates are
        /// added only once even if several instances are created.
        /// </summary>
        static SBusModule()
        {
            ResourceTools.AddResourceDictionary("pack://application:,,,/SBus;component/View/SBusStrandsDataTemplates.xaml");
            ResourceTools.AddResourceDictionary("pack://application:,,,/SBus;component/View/SBusOverviewDataTemplates.xaml");
            ResourceTools.AddResourceDictionary("pack://application:,,,/SBus;component/View/NewComponentDataTemplate.xaml");
            ResourceTools.AddResourceDictionary("pack://application:,,,/SBus;component/View/RemoveComponentDataTemplate.xaml");
            ResourceTools.AddResourceDictionary("pack://application:,,,/SBus;component/View/TopologyDataTemplates.xaml");
            ResourceTools.AddResourceDictionary("pack://application:,,,/SBus;component/View/SBusTabDataTemplates.xaml");
        }

        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<SBusManager>().As<ISBusManager>().SingleInstance();
            builder.RegisterType<SBusViewModel>().AsSelf();
            // Registered only as IConnectionTypeViewModel, so it must be resolved through that
            // interface rather than by its own type.
            builder.RegisterType<SBusTabViewModel>().As<IConnectionTypeViewModel>().SingleInstance();

            base.Load(builder);
        }

    }
}
