/*
 * Plain pair of settable name and value strings, without change notification.
 */
namespace Extension.Elvotix.ViewModels
{
    public class ChartToolTipViewModel
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
