/*
 * Fan view model for a continuous fan output. It passes the outputs to the base class as an array
 * and attaches a ContinuousFanControl, which, unlike the multi-stage control, also receives the
 * dispatcher service.
 */
using System.Collections.Generic;
using System.Linq;
using Extension.Hvac.Interfaces;
using Extension.Hvac.Localization;
using lanleLor.Base.Interfaces;

namespace Extension.Hvac.ViewModels.Fans
{
    public class ContinousFanViewModel : FanViewModelBase
    {
        public ContinousFanViewModel(byte channel, byte fanIndex, IEnumerable<byte> outputs, IHvacDevice device, IDispatcherService dispatcherService) :
            base(channel, fanIndex, device, outputs.ToArray())
        {
            FanControlViewModel = new ContinuousFanControl(channel, fanIndex, device, dispatcherService);
        }

        /// <summary>
        /// The base constructor calls this before this class's constructor body runs, so it must
        /// not depend on fields set here.
        /// </summary>
        protected override string GetCaption()
        {
            return LocalizableStrings.Messages["Continuous"].ToString();
        }
    }
}
