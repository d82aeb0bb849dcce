/*
 * Read-only set of four double setpoints: comfort, standby, economy and protection.
 */
namespace Extension.Hvac.ViewModels.Properties
{
    public class ParametrizedSetpointProperties
    {
        public double ComfortSetpoint { get; }
        public double StandbySetpoint { get; }
        public double EconomySetpoint { get; }
        public double ProtectionSetpoint { get; }
    }
}
