/*
 * Adds nothing to the base buttons view model; its constructor only passes the action on.
 */
using System;

namespace lanleLor.SBus.ViewModels
{
    public class SBusEditAdditionalButtonsViewModel : SBusAdditionalButtonsViewModel
    {
        public SBusEditAdditionalButtonsViewModel(Action action) : base(action)
        {
        }
    }
}
