/*
 * Receives level values for groups or slaves of a channel, starting at an offset.
 */
using System.Collections.Generic;

namespace Extension.DALI.Interfaces
{
    public interface ILevelsReceiver
    {
        void SetGroupLevels(byte channel, IEnumerable<int> levels, int offset);
        void SetSlavesLevels(byte channel, IEnumerable<int> levels, int offest);
    }
}
