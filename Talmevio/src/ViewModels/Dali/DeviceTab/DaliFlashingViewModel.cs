/*
 * Offers the flashing-period choices for blinking mode and passes each changed period to the
 * parent selection-level view model. The parent stores the period in the settings and sends it
 * while enabled.
 */
using lanleLor.Base.ViewModels;
using Extension.DALI;
using System.Collections.Generic;
using System.Linq;

namespace lanleLor.Talmevio.ViewModels.Dali.DeviceTab
{
    public class DaliFlashingViewModel : ViewModelBase
    {
        #region Private fields

        private readonly DaliSelectionLevelViewModel _parent;

        private byte _flashingPeriod;

        #endregion Private fields

        #region Public properties

        public Dictionary<byte, string> FlashingPeriods { get; }

        public byte FlashingPeriod
        {
            get
            {
                return _flashingPeriod;
            }
            set
            {
                // An unchanged value returns early, so reselecting the same period sends nothing
                // to the parent.
                if (_flashingPeriod == value)
                    return;

                _flashingPeriod = value;
                OnPropertyChanged(() => FlashingPeriod);
                _parent.OnDimmingChanged();
            }
        }

        #endregion

        public DaliFlashingViewModel(DaliSelectionLevelViewModel parent, byte flashingPeriod)
        {
            _parent = parent;
            // Assigned to the field rather than the property, so building the child does not call
            // back into the parent.
            _flashingPeriod = flashingPeriod;

            FlashingPeriods = new Dictionary<byte, string>();
            // Only keys 0 to 3 are offered, labelled from the first four entries of
            // DlrsConsts.FlashingPeriods with a seconds suffix.
            Enumerable.Range(0, 4).ToList().ForEach(i =>
            {
                FlashingPeriods.Add((byte)i, $"{DlrsConsts.FlashingPeriods[i]} s");
            });
        }
    }
}
