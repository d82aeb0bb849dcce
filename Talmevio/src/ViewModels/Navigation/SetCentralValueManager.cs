/*
 * Switches off all ballasts on every addresses-and-groups page that the parent's page factory
 * holds, but only while the parent is in configuration mode; the brightness path adds a second
 * gate on whether brightness changed.
 */
using System;
using lanleLor.Talmevio.ViewModels.Dali.AddressesAndGroups;

namespace lanleLor.Talmevio.ViewModels.Navigation
{
    public class SetCentralValueManager
    {
        private readonly LightNavigationChannelsViewModel _parent;
        private readonly Action _setCentralValue;

        public SetCentralValueManager(LightNavigationChannelsViewModel parent, Action setCentralValue)
        {
            _parent = parent;
            _setCentralValue = setCentralValue;
        }

        public void SwitchOffAllBallastsOnSwitchingOnConfigurationMode()
        {
            if (!_parent.IsConfigurationMode)
            {
                return;
            }
            _parent.PageFactory.AddressesAndGroups.ForEach(i => i.SwitchOffAllBallasts());
        }

        public void SwitchOffBallastsOnBrightnessChanged(bool brightnessChanged)
        {
            if (!brightnessChanged)
            {
                return;
            }
            // Both gates must pass, so a brightness change outside configuration mode switches
            // nothing off.
            SwitchOffAllBallastsOnSwitchingOnConfigurationMode();
        }
    }
}
