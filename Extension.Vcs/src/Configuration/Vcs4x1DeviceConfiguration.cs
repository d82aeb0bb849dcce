/*
 * The VCS 4x1 configuration as the device reports it: the general part, the manual operation part
 * and the four channels laid out by Vcs4x1Configuration.
 */
namespace Extension.Vcs.Configuration
{
    public class Vcs4x1DeviceConfiguration : Vcs4x1Configuration
    {
        public Vcs4x1DeviceConfiguration() : base(true)
        {
        }
    }
}
