/*
 * Fan control for a single-stage fan that adds nothing to FanControlViewModel.
 */
namespace Extension.Hvac.ViewModels
{
    public class OneStageFanControl : FanControlViewModel
    {
        public OneStageFanControl(){}
    }
}
