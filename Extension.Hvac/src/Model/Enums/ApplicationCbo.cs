/*
 * Index of the application program object, whose state the ETS state monitoring polls.
 */
namespace Extension.Hvac.Model.Enums
{
    public enum ApplicationCbo : byte
    {
        Application = 3
    }
}
