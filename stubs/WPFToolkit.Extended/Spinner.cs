// Stand-in for the Extended WPF Toolkit (Microsoft.Windows.Controls), which is not served.
using System;
using System.Windows.Controls;

namespace Microsoft.Windows.Controls
{
    /* A content control that can be turned up or down; Spin tells which way. */
    public abstract class Spinner : ContentControl
    {
        public event EventHandler<SpinEventArgs> Spin;

        protected virtual void OnSpin(SpinEventArgs e)
        {
            Spin?.Invoke(this, e);
        }
    }
}
