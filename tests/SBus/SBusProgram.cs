/*
 * The S-Bus tab as the program's container builds it from SBusModule, with the program's file
 * dialogs answered by the test (a chosen file). The tab is resolved without the message box and
 * help services: their contracts use WPF types, so no stand-in for them loads under Mono (a job
 * that tells the user something throws at that call here).
 */
using Autofac;
using lanleLor.Base.Interfaces;
using lanleLor.SBus;
using lanleLor.SBus.IoC;
using lanleLor.SBus.ViewModels;
using Microsoft.Practices.Prism.Events;
using Tests.Extensibility;

namespace Tests.SBus
{
    internal sealed class SBusProgram
    {
        public SBusProgram()
        {
            var builder = new ContainerBuilder();
            builder.RegisterInstance(new TestBranding { CurrentBranding = BrandingMode.Axios }).As<IBranding>();
            builder.RegisterType<EventAggregator>().As<IEventAggregator>().SingleInstance();
            builder.RegisterInstance(FileDialogs).As<ISaveFileDialogService>().As<ILoadFileDialogService>();
            builder.RegisterModule(new SBusModule());
            Container = builder.Build();

            Tab = (SBusTabViewModel)Container.Resolve<IConnectionTypeViewModel>(
                TypedParameter.From<IMessageBoxService>(null), TypedParameter.From<IHelpDisplayer>(null));
            Manager = Container.Resolve<ISBusManager>();
        }

        public IContainer Container { get; }
        public SBusTabViewModel Tab { get; }
        public ISBusManager Manager { get; }
        public TestFileDialogs FileDialogs { get; } = new TestFileDialogs();

        public SBusViewModel Current => (SBusViewModel)Tab.CurrentViewModel;

        public SBusStrandViewModel SelectedStrand => Manager.StrandsViewModel.SelectedStrand;
    }

    internal sealed class TestFileDialogs : ISaveFileDialogService, ILoadFileDialogService
    {
        public string FileName { get; set; }
        public int FilterIndex => 1;

        public bool? ShowDialog(string fileName, string defaultExtension, string filter = null)
        {
            return true;
        }
    }
}
