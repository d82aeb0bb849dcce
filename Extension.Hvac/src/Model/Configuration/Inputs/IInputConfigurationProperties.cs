/*
 * The type-specific settings of one input (switch sensor, temperature input, binary sensor).
 */
namespace Extension.Hvac.Model.Configuration.Inputs
{
    public interface IInputConfigurationProperties
    {
    }
}
