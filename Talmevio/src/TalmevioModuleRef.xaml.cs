/*
 * Registers the plug-in's services, bus operation factories, communication filter, monitors and
 * view models with an Autofac container builder, guarded by one static flag. Callers get the
 * module through GetTalmevioModule, whose argument sets the flag and so decides whether the later Load
 * call registers anything. Load then sets the flag itself, so any later load skips. The
 * registrations give the data manager and configuration provider one instance per lifetime scope,
 * give the whole container one command sender, and build a fresh instance on each resolve for the
 * remaining types.
 */
using Autofac;
using Extension.DALI.Interfaces;
using Extension.DALI.Services;


using lanleLor.Base.Interfaces;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Talmevio.Communication;
using lanleLor.Talmevio.Communication.Filter;
using lanleLor.Talmevio.Communication.OperationFactories;
using lanleLor.Talmevio.Services;
using lanleLor.Talmevio.ViewModels;
using lanleLor.Talmevio.ViewModels.Dali;
using lanleLor.Talmevio.ViewModels.LightController;
using lanleLor.Talmevio.ViewModels.Navigation;

using System;
using System.Reflection;

namespace lanleLor.Talmevio
{
    public class TalmevioModule : Autofac.Module
    {
        /// <summary>
        /// Static, so every instance shares it; the most recent GetTalmevioModule call, or the first
        /// Load that registers, decides what the next Load does.
        /// </summary>
        private static bool _isAlreadyRegistered;
        /// <summary>
        /// Recupera il modulo TALMEVIO da integrare nel sistema esterno.
        /// NOTA: questo pattern deve determinare una singola registrazione dell'XML.
        /// </summary>
        /// <param name="isItFirstUse">
        /// Definisce l'uso del modulo TALMEVIO corrente:
        /// - true, se è il primo uso del modulo TALMEVIO (indipendenetemente dal fatto che venga recuperato più volte).
        /// - false, se il modulo TALMEVIO è stato recuperato su un sistema già in uso dal TALMEVIO.
        /// </param>
        /// <returns>Il modulo TALMEVIO da inizializzare.</returns>
        protected internal static TalmevioModule GetTalmevioModule(bool isItFirstUse)
        {
            var module = new TalmevioModule();
            // Example: GetTalmevioModule(true) clears the flag, so the next Load registers everything;
            // GetTalmevioModule(false) sets it, so Load returns at once and adds nothing.
            _isAlreadyRegistered = !isItFirstUse;
            return module;
        }

        /// <summary>
        /// Carica la registrazione XML per il tool di configurazione integrato nel tool di progettazione.
        /// </summary>
        /// <param name="builder">Il contenitore di registrazioni XML.</param>
        protected override void Load(ContainerBuilder builder)
        {
            Console.WriteLine(string.Format("Is TALMEVIO module already registered : {0}", _isAlreadyRegistered));
            if (_isAlreadyRegistered)
            {
                return;
            }
            // Set before registering, so a second Load on another builder adds nothing unless
            // GetTalmevioModule(true) is called in between.
            _isAlreadyRegistered = true;

            // Registration of item data manager.
            builder.RegisterType<DaliItemsDataManager>().As<IDaliItemsDataManager>().As<IGroupListener>().InstancePerLifetimeScope();
            // Registration of configuration provider.
            builder.RegisterType<ConfigurationProvider>().As<IConfigurationProvider>().InstancePerLifetimeScope();

            // Operation factory
            // Register the operation factories.
            builder.Register(c => new DaliReadCommandOperationFactory(c.Resolve<Microsoft.Practices.Prism.Events.IEventAggregator>())).As<IOperationFactory>().OwnedByLifetimeScope();
            // All four factories are registered as IOperationFactory. A consumer asking for
            // IEnumerable<IOperationFactory> gets every one of them, while resolving a single
            // IOperationFactory gets only the last one registered.
            builder.Register(c => new DaliWriteOperationFactory(c.Resolve<Microsoft.Practices.Prism.Events.IEventAggregator>())).As<IOperationFactory>().OwnedByLifetimeScope();
            builder.Register(c => new DaliWriteCommandOperationFactory(c.Resolve<Microsoft.Practices.Prism.Events.IEventAggregator>())).As<IOperationFactory>().OwnedByLifetimeScope();
            builder.Register(c => new DaliCheckWorkInProgressCommandOperationFactory(c.Resolve<Microsoft.Practices.Prism.Events.IEventAggregator>())).As<IOperationFactory>().OwnedByLifetimeScope();

            builder.RegisterType<NewDaliGenerationCommunicationFilter>().As<INewDaliGenerationCommunicationFilter>().InstancePerLifetimeScope();
            // SingleInstance means every scope of this container shares one command sender.
            builder.RegisterType<CommandSender>().As<ICommandSender>().SingleInstance().OwnedByLifetimeScope();

            // Registered under its own type only, not as its base ResponseDispatcher.
            builder.RegisterType<DaliResponseDispatcher>().AsSelf().OwnedByLifetimeScope();
            // These registrations add no sharing modifier, so Autofac builds a new instance on
            // each resolve; for example, two view models that each take a DaliReadMonitor get two
            // different monitors.
            builder.RegisterType<DaliReadMonitor>().OwnedByLifetimeScope();
            builder.RegisterType<PageFactory>().OwnedByLifetimeScope();
            builder.RegisterType<DaliCommandsManager>().OwnedByLifetimeScope();
            builder.RegisterType<DaliRibbonGroupViewModel>().OwnedByLifetimeScope();
            builder.RegisterType<ReadTimeoutManagerViewModel>().OwnedByLifetimeScope();
            // ViewModels
            builder.RegisterType<LightNavigationChannelsViewModel>().OwnedByLifetimeScope();
            builder.RegisterType<TalmevioLightCalibrationViewModel>().OwnedByLifetimeScope();
            builder.RegisterType<DlrsLightCalibrationViewModel>().OwnedByLifetimeScope();
            builder.RegisterType<TalmevioViewModel>().OwnedByLifetimeScope();

            // Device description
            builder.RegisterType<Extension.DALI.Model.LightDeviceDescription>().OwnedByLifetimeScope();
        }
    }
}
