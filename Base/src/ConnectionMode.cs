/*
 * Whether the open connection reaches a bus device or one of the program's simulated devices.
 */
namespace lanleLor.Base
{
    public enum ConnectionMode
    {
        RealMode,
        SimulationMode
    }
}
