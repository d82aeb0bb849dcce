/*
 * Chooses whether the view shows only groups or groups with slaves.
 */
namespace Extension.LightDevices.ViewModels
{
    public enum AllViewMode
    {
        OnlyGroups,
        GroupsAndSlaves
    }
}
