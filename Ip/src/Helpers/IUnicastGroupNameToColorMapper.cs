/*
 * Gives each unicast group name its own colour, the same every time.
 */
using System.Windows.Media;

namespace lanleLor.Ip.Helpers
{
    public interface IUnicastGroupNameToColorMapper
    {
        Color Map(string unicastGroupName);
    }
}
