/*
 * Describes one property operation as read-only values a factory can test: read or write
 * direction, channel scope, grid, programming and simulation modes, access mode and the property
 * name.
 */
namespace lanleLor.Base.Interfaces.Communication
{
    public interface IOperationConditions
    {
        bool PropertyIsWriteOnly { get; }
        bool IsReadOperation { get; }
        bool IsNoChannelsOperation { get; }
        bool IsSingleChannelOperation { get; }
        bool IsAllChannelsOperation { get; }
        bool IsGridModeEnabled { get; }
        bool ProgrammingMode { get; }
        PropertiesAccessModeBase PropertiesAccessMode { get; }
        bool SimulationMode { get; }
        string PropertyName { get; }
    }
}
