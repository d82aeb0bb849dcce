/*
 * Setpoint part for channels with no setpoint parameters. Its size is zero, and parsing reads
 * nothing and leaves offset unchanged.
 */
using Extension.Hvac.Interfaces;

namespace Extension.Hvac.Model.Configuration
{
    public class NoParaSetPointConfiguration : ParaSetpointConfiguration
    {
        public override int Size => 0;

        public override void Initialize(IHvacDevice device, byte[] rawData, ref int offset)
        {
        }
    }
}
