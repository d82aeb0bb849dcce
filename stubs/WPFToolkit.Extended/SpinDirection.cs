// Stand-in for the Extended WPF Toolkit (Microsoft.Windows.Controls), which is not served.
namespace Microsoft.Windows.Controls
{
    public enum SpinDirection
    {
        Increase,
        Decrease
    }
}
