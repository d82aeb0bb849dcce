/*
 * Properties of the base-unit object: the changeset number of the configuration loaded into the
 * controller, read before the configuration parts.
 */
namespace Extension.Hvac.Model.Enums
{
    public enum BaseUnitPropertyIdentifier : byte
    {
        Changeset = 0xC9
    }
}
