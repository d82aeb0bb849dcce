/*
 * Configures a 16-output SahsDevice with device type 41168, rated current 16 and range "H", and
 * marks it shutter-capable. Everything else, including channel indexes and output detection, is
 * inherited unchanged.
 */
using Extension.Elvotix.Communication.Requests;
using Extension.Elvotix.Interfaces;
using Extension.Elvotix.Description.Xml.Processing.Dependencies.Evaluator;
using lanleLor.Base.Interfaces;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Xml.Interfaces;
using Microsoft.Practices.Prism.Events;

namespace Extension.Elvotix.Devices.Sahs
{
    public class Sahs161671 : SahsDevice
    {
        /// <summary>
        /// The base constructor copies these statics when an instance is built. Only instances
        /// created after a change see the new values, because nothing here reads them again later.
        /// </summary>
        public static ushort DeviceTypeSahs = 41168;
        public static byte NumberOfOutputsSahs = 16;
        public static byte RatedCurrentSahs = 16;
        public static string DeviceRangeSahs = "H";
        public Sahs161671(ICommunicationController communicationController, IDeviceDescriptionProvider deviceDescriptionProvider,
            IDependencyResolver dependencyResolver, IOperationCreator operationCreator, ISahDependencyChecker dependencyChecker,
            ISahParameterServices parameterServices, IMenuItemsManager menuItemsManager, IMessageBoxService messageBoxService,
            IHelpDisplayer helpDisplayer, IEventAggregator eventAggregator) : base(communicationController, DeviceTypeSahs,
            NumberOfOutputsSahs, RatedCurrentSahs, DeviceRangeSahs, deviceDescriptionProvider, dependencyResolver,
            operationCreator, dependencyChecker, parameterServices, menuItemsManager, messageBoxService, helpDisplayer, eventAggregator)
        {
            // This runs after the base constructor has created Capabilities. With the flag set,
            // DisplayHelp picks the combined shutter and switch help pages for this device.
            Capabilities.HasShutterFunction = true;
        }
    }
}
