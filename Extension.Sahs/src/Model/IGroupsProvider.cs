/* The monitored groups of outputs. */
namespace Extension.Elvotix.Model
{
    public interface IGroupsProvider : IEnergyItemProvider<Group>
    {
    }
}
