/*
 * Which contact state counts as active: opened is 0, closed is 1.
 */
namespace Extension.Hvac.Model.Enums
{
    public enum ActiveWhen
    {
        ContactOpened,

        ContactClosed
    }
}
