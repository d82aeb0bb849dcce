/*
 * Adds no behaviour: the constructor just hands the action to the base buttons view model.
 */
using System;

namespace lanleLor.SBus.ViewModels
{
    public class SBusNewAdditionalButtonsViewModel : SBusAdditionalButtonsViewModel
    {
        public SBusNewAdditionalButtonsViewModel(Action action) : base(action)
        {
        }
    }
}
