/*
 * Properties of the application program object: State is its load state (loaded, loading, ...).
 */
namespace Extension.Hvac.Model.Enums
{
    public enum ApplicationProperty : byte
    {
        State = 5
    }
}
