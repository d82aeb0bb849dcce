/*
 * Offers the fade-time choices for dimming mode and reports each new choice to the parent
 * selection-level view model, which stores it and sends it while enabled.
 */
using lanleLor.Base.ViewModels;
using Extension.DALI;
using System.Collections.Generic;
using System.Linq;

namespace lanleLor.Talmevio.ViewModels.Dali.DeviceTab
{
    public class DaliDimmingViewModel : ViewModelBase
    {
        #region Private fields

        private readonly DaliSelectionLevelViewModel _parent;

        private byte _fadeTime;

        #endregion Private fields

        #region Public properties

        public Dictionary<byte, string> FadeTimes { get; }

        public byte FadeTime
        {
            get
            {
                return _fadeTime;
            }
            set
            {
                if (_fadeTime == value)
                    return;

                _fadeTime = value;
                OnPropertyChanged(() => FadeTime);
                _parent.OnDimmingChanged();
            }
        }

        #endregion

        public DaliDimmingViewModel(DaliSelectionLevelViewModel parent, byte fadeTime)
        {
            _parent = parent;
            // The field is set directly, so construction never calls the parent's
            // OnDimmingChanged, which reads FlashingViewModel before that property is assigned.
            _fadeTime = fadeTime;

            FadeTimes = new Dictionary<byte, string>();
            // Keys 0 to 14 map to the first 15 entries of DlrsConsts.FadeTimes with a seconds
            // suffix; key 3, for example, shows entry 3 of that table.
            Enumerable.Range(0, 15).ToList().ForEach(i => 
            {
                FadeTimes.Add((byte)i, $"{DlrsConsts.FadeTimes[i]} s");
            });
        }
    }
}
