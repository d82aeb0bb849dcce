/*
 * Allows or blocks switching to configuration (read-write) mode.
 */
namespace lanleLor.Base.Interfaces
{
    public interface IAccessModeController
    {
        bool ConfigurationModeIsAllowed { get; set; }
    }
}
