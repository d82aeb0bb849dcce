/*
 * Registers one device model with the shared base class. The constructor passes the base this
 * model's device type, eight outputs, a rated current of 16 and the range letter "P", and hands
 * every injected service through unchanged. Once the base constructor has returned, it turns on
 * the energy function in the device's capabilities.
 */
using Extension.Elvotix.Communication.Requests;
using Extension.Elvotix.Interfaces;
using Extension.Elvotix.Description.Xml.Processing.Dependencies.Evaluator;
using lanleLor.Base.Interfaces;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Xml.Interfaces;
using Microsoft.Practices.Prism.Events;

namespace Extension.Elvotix.Devices.SasProfessional
{
    public class Sas81652 : SasProfessionalDevice
    {
        /// <summary>
        /// These are public static fields, not constants, and the constructor reads them when it
        /// calls the base constructor. Assigning one of them elsewhere therefore changes every
        /// instance built after that.
        /// </summary>
        public static ushort DeviceTypeSas = 41186;
        public static byte NumberOfOutputsSas = 8;
        public static byte RatedCurrentSas = 16;
        /// <summary>
        /// This is the same letter FunctionPropertySimulation uses for the SasProfessional kind
        /// when it builds the name of its device description resource.
        /// </summary>
        public static string DeviceRangeSas = "P";

        public Sas81652(ICommunicationController communicationController, IDeviceDescriptionProvider deviceDescriptionProvider,
            IDependencyResolver dependencyResolver, IOperationCreator operationCreator, ISahDependencyChecker dependencyChecker,
            ISahParameterServices parameterServices, IMenuItemsManager menuItemsManager, IMessageBoxService messageBoxService,
            IHelpDisplayer helpDisplayer, IEventAggregator eventAggregator) : base(communicationController, DeviceTypeSas,
            NumberOfOutputsSas, RatedCurrentSas, DeviceRangeSas, deviceDescriptionProvider, dependencyResolver,
            operationCreator, dependencyChecker, parameterServices, menuItemsManager, messageBoxService, helpDisplayer, eventAggregator)
        {
            // The flag is set only after the base constructor has finished, so anything that runs
            // inside the base constructor still sees the flag's earlier value.
            Capabilities.HasEnergyFunction = true;
        }
    }
}
