/*
 * What happened to a DALI group (see GroupAction).
 */
namespace Extension.DALI.Model
{
    public enum GroupActionType
    {
        NewGroupAdded,
        GroupRemoved,
        DeviceAddedToGroup,
        DeviceRemovedFromGroup,
        Activated,
        Deactivated,
        Add,
        Remove
    }
}
