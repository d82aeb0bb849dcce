/*
 * Adds no behaviour to the base buttons view model; the action passes straight through its
 * constructor.
 */
using System;

namespace lanleLor.SBus.ViewModels
{
    public class SBusRemoveAdditionalButtonsViewModel : SBusAdditionalButtonsViewModel
    {
        public SBusRemoveAdditionalButtonsViewModel(Action action) : base(action)
        {
        }
    }
}
