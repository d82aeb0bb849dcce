/* The outputs whose energy the device measures. */
namespace Extension.Elvotix.Model
{
    public interface IOutputsProvider : IEnergyItemProvider<Output>
    {
    }
}
