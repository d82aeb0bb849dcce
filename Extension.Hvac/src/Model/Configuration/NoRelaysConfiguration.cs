/*
 * Relay part that occupies no bytes. Parsing does nothing, so a channel using it for every relay
 * adds nothing to its Size.
 */
namespace Extension.Hvac.Model.Configuration
{
	using Extension.Hvac.Interfaces;
	using Outputs;

	public class NoRelaysConfiguration : RelayOutputConfiguration
    {
        public override int Size => 0;

        public override void Initialize(IHvacDevice device, byte[] rawData, ref int offset)
        {
        }
    }
}
