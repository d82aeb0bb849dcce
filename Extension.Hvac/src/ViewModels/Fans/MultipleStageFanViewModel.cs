/*
 * Fan view model for a relay output with discrete stages. It hands the outputs to the base as an
 * array and attaches a MultipleStageFanControl that sends stage commands to the device.
 */
using System.Collections.Generic;
using System.Linq;
using Extension.Hvac.Interfaces;
using Extension.Hvac.Localization;

namespace Extension.Hvac.ViewModels.Fans
{
    public class MultipleStageFanViewModel : FanViewModelBase
    {
        public MultipleStageFanViewModel(byte channel, byte fanIndex, IEnumerable<byte> outputs, IHvacDevice device) :
            base(channel, fanIndex, device, outputs.ToArray())
        {
            FanControlViewModel = new MultipleStageFanControl(channel, fanIndex, device);
        }

        protected override string GetCaption()
        {
            return LocalizableStrings.Messages["3StageFan"].ToString();
        }
    }
}
