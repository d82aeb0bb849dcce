/*
 * Starts chains of device exchanges: every step called on the builder starts a new chain.
 */
namespace lanleLor.Communication.PropertiesGenerator
{
    public interface IBuilder : IChainable
    {
    }
}
