/*
 * Help page a DALI tab asks the device to show.
 */
namespace Extension.DALI.Model
{
    public enum HelpPage
    {
        General,
        Dali
    }
}
