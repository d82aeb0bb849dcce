/*
 * Autofac module that wires the extension for one device type T. It registers the device and its
 * extension view model, then the description, XML and dependency-evaluation chain, binary parsing
 * and layout building, request creation, the session and frames service, and the feature services
 * for switching, shutters, energy measurement, security, manual control, logic and groups. Load
 * only adds registrations and resolves nothing, and within this module each service interface is
 * registered once, so the order of the lines picks no winner. Lifetimes differ: most components
 * are root-wide singletons, a few live per lifetime scope, and the dependency checker is new per
 * resolution.
 */
using Extension.Elvotix.Description.Binary.Layout;
using Extension.Elvotix.Communication.Parser;
using Extension.Elvotix.Communication.Parser.FlexibleFileFormat;
using Extension.Elvotix.Communication.Parser.Strategies;
using Extension.Elvotix.Communication.Requests;
using Extension.Elvotix.Interfaces;
using Extension.Elvotix.Description.Provider;
using Extension.Elvotix.Utils;
using Extension.Elvotix.Description.Utils;
using Extension.Elvotix.Description.Xml.Processing;
using Extension.Elvotix.Description.Xml.Processing.Dependencies;
using Extension.Elvotix.Description.Xml.Processing.Dependencies.Evaluator;
using Extension.Elvotix.Description.Xml.Processing.Dependencies.Operands;
using Extension.Elvotix.Description.Xml.Processing.Dependencies.Operators;
using Extension.Elvotix.Communication.Requests;
using Extension.Elvotix.Communication.Services;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Devices;
using Extension.Elvotix.Model;
using Extension.Elvotix.ViewModels;
using Extension.Elvotix.Xml;
using Extension.Elvotix.Xml.Interfaces;
using lanleLor.Base.Interfaces;
using Autofac;
using lanleLor.Communication.PropertiesGenerator;

namespace Extension.Elvotix.IoC
{
    class SasModule<T> : Module where T : SasDevice
    {
        protected override void Load( ContainerBuilder builder )
        {
            // Autofac's base Module.Load adds no registrations, so this call contributes nothing
            // beyond keeping the override chain intact.
            base.Load( builder );
            // One T per lifetime scope: everything resolved in the same scope that asks for T
            // shares one device object, while another scope gets its own.
            builder.RegisterType<T>().InstancePerLifetimeScope().AsSelf();
            // Same generic argument and same per-scope lifetime as the device, so the view model
            // and its device are created and disposed with the scope together.
            builder.RegisterType<SasExtensionViewModel<T>>().InstancePerLifetimeScope().AsSelf();
            // From here most components are SingleInstance: one object for the whole container,
            // shared by every scope, so any state they keep is shared across all scopes.
            builder.RegisterType<DescriptionProvider>().As<IDeviceDescriptionProvider>().SingleInstance();

            builder.RegisterType<XmlFileStreamProvider>().As<IXmlFileStreamProvider>().SingleInstance();
            builder.RegisterType<ExternalDataSerializer>().SingleInstance().As<IExternalDataSerializer>();

            builder.RegisterType<Pipeline>().As<IPipeline>().SingleInstance();
            builder.RegisterType<OperatorFactory>().As<IOperatorFactory>().SingleInstance();
            builder.RegisterType<OperandFactory>().As<IOperandFactory>().SingleInstance();
            builder.RegisterType<DependencyEvaluator>().As<IDependencyEvaluator>().SingleInstance();
            builder.RegisterType<SahParameterResolver>().As<ISahParameterResolver>().SingleInstance();
            builder.RegisterType<SahDependencyIndexEvaluator>().As<ISahDependencyIndexEvaluator>().SingleInstance();


            builder.RegisterType<GenericRequestCreator>().As<IRequestCreator>().SingleInstance();
            builder.RegisterType<ExternalDataProvider>().As<IExternalDataProvider>().SingleInstance();

            // Output and group providers are per lifetime scope, so each scope gets its own
            // instance, unlike the singletons around them.
            builder.RegisterType<OutputsProvider>().InstancePerLifetimeScope().As<IOutputsProvider>();
            builder.RegisterType<GroupsProvider>().InstancePerLifetimeScope().As<IGroupsProvider>();

            builder.RegisterType<BinaryParser>().As<IBinaryParser>().SingleInstance();
            builder.RegisterType<FlexibleFileFormatReader>().SingleInstance().As<IFlexibleFileFormatReader>();
            builder.RegisterType<ParsingStrategyFactory>().SingleInstance().As<IParsingStrategyFactory>();
            builder.RegisterType<BinaryLayoutBuilder>().SingleInstance().As<ILayoutBuilder>();
            builder.RegisterType<DependencyResolver>().SingleInstance().As<IDependencyResolver>();
            // This builder is per lifetime scope, while the layout builder, resolver and operation
            // creator registered next to it are singletons.
            builder.RegisterType<OperationBasedBuilder>().As<IBuilder>().InstancePerLifetimeScope();
            builder.RegisterType<OperationCreator>().SingleInstance().As<IOperationCreator>();
            builder.RegisterType<Session>().SingleInstance().As<ISession>();
            builder.RegisterType<Extension.Elvotix.Communication.Services.FramesService>().SingleInstance().As<Extension.Elvotix.Communication.Services.Interfaces.IFramesService>();
            builder.RegisterType<SahsParameterServices>().SingleInstance().As<ISahParameterServices>();
            // PropertiesAutowired with AllowCircularDependencies makes Autofac fill public
            // settable properties after the object is constructed, so these singleton services can
            // refer to each other in a cycle; such properties are still unset inside their
            // constructors and become usable only once resolution finishes.
            builder.RegisterType<SwitchingService>().PropertiesAutowired(PropertyWiringOptions.AllowCircularDependencies).SingleInstance().As<ISwitchingService>();
            builder.RegisterType<EnergyMeasurementService>().PropertiesAutowired(PropertyWiringOptions.AllowCircularDependencies).SingleInstance().As<IEnergyMeasurementService>();
            builder.RegisterType<SecurityService>().PropertiesAutowired(PropertyWiringOptions.AllowCircularDependencies).SingleInstance().As<ISecurityService>();
            builder.RegisterType<ManualControlService>().PropertiesAutowired(PropertyWiringOptions.AllowCircularDependencies).SingleInstance().As<IManualControlService>();
            builder.RegisterType<SahDeviceService>().PropertiesAutowired(PropertyWiringOptions.AllowCircularDependencies).SingleInstance().As<ISahDeviceService>();
            builder.RegisterType<ShutterService>().PropertiesAutowired(PropertyWiringOptions.AllowCircularDependencies).SingleInstance().As<IShutterService>();
            builder.RegisterType<SwitchingTemplateService>().PropertiesAutowired(PropertyWiringOptions.AllowCircularDependencies).SingleInstance().As<ISwitchingTemplateService>();
            builder.RegisterType<ShutterTemplateService>().PropertiesAutowired(PropertyWiringOptions.AllowCircularDependencies).SingleInstance().As<IShutterTemplateService>();
            builder.RegisterType<EnergyMeasurementTemplateService>().PropertiesAutowired(PropertyWiringOptions.AllowCircularDependencies).SingleInstance().As<IEnergyMeasurementTemplateService>();
            builder.RegisterType<GroupMonitoringService>().PropertiesAutowired(PropertyWiringOptions.AllowCircularDependencies).SingleInstance().As<IGroupMonitoringService>();
            builder.RegisterType<SahLogicService>().PropertiesAutowired(PropertyWiringOptions.AllowCircularDependencies).SingleInstance().As<ISahLogicService>(); 
            // Registered without property wiring, so this reader receives dependencies only
            // through its constructor.
            builder.RegisterType<SahsBackgroundParameterReaderService>().SingleInstance().As<ISahBackgroundParameterReaderService>();
            // InstancePerDependency: every resolve or injection point gets a fresh checker, so no
            // checker state is shared between callers.
            builder.RegisterType<SahDependencyChecker>().InstancePerDependency().As<ISahDependencyChecker>();
        }
    }
}
