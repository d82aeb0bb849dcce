/*
 * Defines one "S"-range model with 8 outputs and a rated current value of 10. Its static values
 * and all injected services go straight to the SasDevice constructor. No code follows the base
 * call, so Capabilities remain as SasDevice leaves them.
 */
using Extension.Elvotix.Communication.Requests;
using Extension.Elvotix.Interfaces;
using Extension.Elvotix.Description.Xml.Processing.Dependencies.Evaluator;
using lanleLor.Base.Interfaces;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Xml.Interfaces;
using Microsoft.Practices.Prism.Events;

namespace Extension.Elvotix.Devices.Sas
{
    public class Sas81022 : SasDevice
    {
        /// <summary>
        /// These are mutable statics read at each construction, so an assignment elsewhere changes
        /// what later instances pass.
        /// </summary>
        public static ushort DeviceTypeSas = 41177;
        public static byte NumberOfOutputsSas = 8;
        public static byte RatedCurrentSas = 10;
        public static string DeviceRangeSas = "S";

        /// <summary>
        /// This constructor is a plain pass-through with no validation, no extra state and no
        /// capability flags.
        /// </summary>
        public Sas81022(ICommunicationController communicationController, IDeviceDescriptionProvider deviceDescriptionProvider,
            IDependencyResolver dependencyResolver, IOperationCreator operationCreator, ISahDependencyChecker dependencyChecker,
            ISahParameterServices parameterServices, IMenuItemsManager menuItemsManager, IMessageBoxService messageBoxService,
            IHelpDisplayer helpDisplayer, IEventAggregator eventAggregator) : base(communicationController, DeviceTypeSas,
            NumberOfOutputsSas, RatedCurrentSas, DeviceRangeSas, deviceDescriptionProvider, dependencyResolver,
            operationCreator, dependencyChecker, parameterServices, menuItemsManager, messageBoxService, helpDisplayer, eventAggregator)
        {
        }
    }
}
