/*
 * Three purge settings, numbered 0 to 2; Disabled is the default.
 */
namespace Extension.Hvac.Model.Enums
{
    public enum Purge
    {
        Disabled,
        Auto,
        Group
    }
}
