/*
 * Holds the flashing-period choice: keys are list positions, labels are the periods in seconds,
 * and each changed key is reported to the parent receiver.
 */
using System.Collections.Generic;
using System.Linq;
using Extension.DALI.Interfaces;
using lanleLor.Base.ViewModels;

namespace Extension.DALI.ViewModels
{
    public class DaliFlashingViewModel : ViewModelBase
    {
        private readonly IDimmingReceiver _parent;
        private byte _flashingPeriodKey;

        public DaliFlashingViewModel(IDimmingReceiver parent, byte persistedFlashingPeriodKey,
            List<double> availableFlashingPeriods)
        {
            _parent = parent;
            FlashingPeriods = new Dictionary<byte, string>();
            // Keys are indexes, not period values. For periods {1.0, 2.0, 4.0, 8.0}, key 3 is
            // labelled "8s".
            Enumerable.Range(0, availableFlashingPeriods.Count).ToList().ForEach(t =>
            {
                FlashingPeriods.Add((byte) t, $"{availableFlashingPeriods[t]}s");
            });

            // For example, a persisted key of 7 with four periods is not found, so the first
            // enumerated key, 0, is used. An empty list also gives 0.
            if (FlashingPeriods.ContainsKey(persistedFlashingPeriodKey))
            {
                _flashingPeriodKey = persistedFlashingPeriodKey;
            }
            else
            {
                _flashingPeriodKey = FlashingPeriods.FirstOrDefault().Key;
            }
        }
        public Dictionary<byte, string> FlashingPeriods { get; }


        public byte FlashingPeriodKey
        {
            get => _flashingPeriodKey;
            set
            {
                if (_flashingPeriodKey == value)
                {
                    return;
                }

                _flashingPeriodKey = value;
                OnPropertyChanged("FlashingPeriodKey");
                // The parent is notified after the value is stored, so it reads the new key.
                // Setting an equal value notifies nobody.
                _parent.OnDimmingChanged();
            }
        }
    }
}
