/*
 * Stands for a device without manual operation. It has size zero and is disabled, and Initialize
 * consumes no bytes, so the offset passes straight on.
 */
using Extension.Hvac.Interfaces;
using Extension.Hvac.Model.Configuration.Outputs;

namespace Extension.Hvac.Model.Configuration
{
    public class NoManualOperationConfiguration : ManualOperationConfiguration
    {
        public NoManualOperationConfiguration()
        {
            Size = 0;
            Enabled = false;
        }

        public override void Initialize(IHvacDevice device, byte[] rawData, ref int offset)
        {

        }
    }
}
