/*
 * Picks a light colour from the characters of the group name, so a name always gets the same
 * colour and different names mostly different ones.
 */
using System.Windows.Media;

namespace lanleLor.Ip.Helpers
{
    public class UnicastGroupNameToColorMapper : IUnicastGroupNameToColorMapper
    {
        public Color Map(string unicastGroupName)
        {
            unchecked
            {
                var hash = 17;
                foreach (var c in unicastGroupName ?? string.Empty)
                {
                    hash = hash * 31 + c;
                }
                return Color.FromRgb((byte)(0x80 | (hash & 0x7F)), (byte)(0x80 | ((hash >> 8) & 0x7F)), (byte)(0x80 | ((hash >> 16) & 0x7F)));
            }
        }
    }
}
