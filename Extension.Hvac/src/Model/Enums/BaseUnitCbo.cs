/*
 * Index of the base-unit (device) object that holds the configuration changeset.
 */
namespace Extension.Hvac.Model.Enums
{
    public enum BaseUnitCbo : byte
    {
        BaseUnit = 0
    }
}
