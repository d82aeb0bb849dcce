/*
 * Values match HvacCommand's same-named members by number; Param has no counterpart.
 */
namespace Extension.Hvac.Model.Enums
{
    public enum PropertyAccess
    {
        Set,
        Reset,
        /// <summary>
        /// State and Sim are listed out of numeric order: Sim is 2, State is 3.
        /// </summary>
        State = 3,
        Sim = 2,
        Read = 4
    }
}
