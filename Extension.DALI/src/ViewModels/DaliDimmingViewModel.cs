/*
 * Holds the fade-time choice for dimming mode: it builds a key-to-label table, picks a valid
 * starting key, and tells its parent receiver when the key changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Extension.DALI.Interfaces;
using lanleLor.Base.ViewModels;

namespace Extension.DALI.ViewModels
{
    public class DaliDimmingViewModel : ViewModelBase
    {
        private readonly IDimmingReceiver _parent;
        private byte _fadeTimeKey;

        public DaliDimmingViewModel(IDimmingReceiver parent, byte persistedFadeKey,
            List<Tuple<byte, double>> fadeTimesMapping)
        {
            _parent = parent;
            FadeTimes = new Dictionary<byte, string>();
            // Each tuple maps a key to seconds, so (2, 1.0) becomes key 2 labelled "1s". A
            // duplicate key makes Add throw.
            fadeTimesMapping.ForEach(t => { FadeTimes.Add(t.Item1, $"{t.Item2}s"); });

            _fadeTimeKey = persistedFadeKey;
            // A persisted key that is missing from the table falls back to the first enumerated
            // key, or to 0 when the table is empty.
            if (FadeTimes.ContainsKey(persistedFadeKey))
            {
                _fadeTimeKey = persistedFadeKey;
            }
            else
            {
                _fadeTimeKey = FadeTimes.FirstOrDefault().Key;
            }

            OnPropertyChanged("FadeTimeKey");
        }

        public Dictionary<byte, string> FadeTimes { get; }

        public byte FadeTimeKey
        {
            get => _fadeTimeKey;
            set
            {
                if (_fadeTimeKey == value)
                {
                    return;
                }

                _fadeTimeKey = value;
                OnPropertyChanged("FadeTimeKey");
                // The parent is notified after the value is stored, so it reads the new key.
                // Unchanged values notify nobody.
                _parent.OnDimmingChanged();
            }
        }
    }
}
