// Stand-in for the Extended WPF Toolkit (Microsoft.Windows.Controls), which is not served.
using System;

namespace Microsoft.Windows.Controls
{
    /* Says which way a spinner was turned. */
    public class SpinEventArgs : EventArgs
    {
        public SpinEventArgs(SpinDirection direction)
        {
            Direction = direction;
        }

        public SpinDirection Direction { get; }
    }
}
