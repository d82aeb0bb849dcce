/*
 * Tool access levels, 0 to 2; Disabled is the default.
 */
namespace Extension.Hvac.Model.Enums
{
    public enum ToolAccess
    {
        Disabled,
        ReadOnly,
        Full
    }
}
