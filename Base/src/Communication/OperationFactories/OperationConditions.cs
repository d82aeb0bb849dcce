/*
 * Holds the request facts that factories test. The constructor only stores its inputs and
 * InitializeConditions derives every property from them, so all values stay false or null until it
 * has run. OperationFactoryManager creates one per request and initializes it before any factory
 * sees it.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;

namespace lanleLor.Communication.OperationFactories
{
    public class OperationConditions : IOperationConditions
    {
        private readonly IOperationRequest _request;
        private readonly PropertiesAccessModeBase _propertiesAccessMode;

        private readonly bool _gridMode;
        private readonly bool _simulationMode;

        public OperationConditions(IOperationRequest request, PropertiesAccessModeBase propertiesAccessMode, bool gridMode, bool simulationMode)
        {
            _request = request;
            _propertiesAccessMode = propertiesAccessMode;
            _gridMode = gridMode;
            _simulationMode = simulationMode;
        }

        public void InitializeConditions()
        {
            PropertiesAccessMode = _propertiesAccessMode;
            PropertyIsWriteOnly = _request.DeviceInfoProperty.WriteOnly;
            // A request counts as a read only when it carries no value and its property has no
            // WriteOnlySpecified flag; for example, a null value with WriteOnlySpecified true is
            // treated as a write.
            IsReadOperation = _request.Value == null && _request.DeviceInfoProperty.WriteOnlySpecified == false;
            // These are exact string matches on ChannelsAware; any other value, null included,
            // leaves all three channel flags false.
            IsNoChannelsOperation = _request.DeviceInfoProperty.ChannelsAware == "NoChannels";
            IsSingleChannelOperation = _request.DeviceInfoProperty.ChannelsAware == "SingleChannel";
            IsAllChannelsOperation = _request.DeviceInfoProperty.ChannelsAware == "AllChannels";
            IsGridModeEnabled = _gridMode;
            // Set by the property name alone, not by the access mode.
            ProgrammingMode = _request.DeviceInfoProperty.Name == "ProgrammingMode";
            SimulationMode = _simulationMode;
            PropertyName = _request.DeviceInfoProperty.Name;
        }

        public bool PropertyIsWriteOnly { get; protected set; }
        public bool IsReadOperation { get; protected set; }
        public bool IsNoChannelsOperation { get; protected set; }
        public bool IsSingleChannelOperation { get; protected set; }
        public bool IsAllChannelsOperation { get; protected set; }
        public bool IsGridModeEnabled { get; protected set; }
        public bool ProgrammingMode { get; private set; }
        public PropertiesAccessModeBase PropertiesAccessMode { get; private set; }
        public bool SimulationMode { get; private set; }
        public string PropertyName { get; private set; }
    }
}
