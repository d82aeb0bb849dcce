/*
 * Models one receive channel with five chips, built at construction and each tied to this channel
 * byte and its slot index 0–4. Setting the channel selected hands it to the parent manager, which
 * unselects the others. Signal strengths are copied from a shared raw buffer at an offset.
 * Activating a slot fires BlinkCommand before the chip is activated. Equality and hashing rest
 * only on ChannelIndex.
 */
using System.Collections.Generic;
using System.Linq;
using lanleLor.Base.ViewModels;
using lanleLor.EnOcean.Commands;
using lanleLor.EnOcean.Interfaces;

namespace lanleLor.EnOcean.Model
{
    public class Channel : NotifyPropertyChanged
    {
        private readonly List<Chip> _chipViewModels;
        private readonly ChannelsManager _parent;
        private bool _isSelected;
        private BlinkCommand _blinkCommand;
        private Chip _recentlyRefreshedChip;

        public BlinkCommand BlinkCommand
        {
            get { return _blinkCommand; }
            set
            {
                _blinkCommand = value; 
                OnPropertyChanged("BlinkCommand");
            }
        }

        public IEnumerable<Chip> Chips => _chipViewModels;

        public int ChannelIndex { get; private set; }

        public string ChannelIndexUserFriendly { get; private set; }

        public Chip RecentlyRefreshedChip
        {
            get { return _recentlyRefreshedChip; }
            set
            {
                _recentlyRefreshedChip = value; 
                OnPropertyChanged("RecentlyRefreshedChip");
            }
        }

        /// <summary>
        /// Setting true makes this channel the parent's SelectedChannel, then asks the parent to
        /// unselect the rest; setting false only raises the change.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value; 
                OnPropertyChanged("IsSelected");
                if (_isSelected)
                {
                    _parent.SelectedChannel = this;
                    _parent.UnselectRemainingChannels(this);
                }
            }
        }

        public Channel(byte channel, ChannelsManager channelsManager, IEgaDevice device, ISignalStrengthRenderer signalStrengthRenderer)
        {
            ChannelIndex = channel;
            // The label is one-based, so channel byte 0 shows "1".
            ChannelIndexUserFriendly = $"{channel + 1}";
            _parent = channelsManager;
            _chipViewModels = Enumerable.Range(0, 5).Select(i => new Chip(device, signalStrengthRenderer, channel, (byte)i)).ToList();
            // Starts at slot 0, so the property holds a chip from construction on.
            RecentlyRefreshedChip = Chips.First();
            BlinkCommand = new BlinkCommand();
        }

        /// <summary>
        /// An inactive chip is skipped, so the property keeps the last active chip; an index
        /// outside 0–4 throws from ElementAt.
        /// </summary>
        internal void SetRecentlyRefreshedChipIndex(int chipIndex)
        {
            var chip = Chips.ElementAt(chipIndex);
            if (chip.IsActive)
            {
                RecentlyRefreshedChip = chip;    
            }
        }

        /// <summary>
        /// Only the true case acts; the blink is raised before ActivateChip runs.
        /// </summary>
        internal void SetChipStatus(int chipIndex, bool isActive)
        {
            if (isActive) BlinkCommand.Execute(chipIndex);
            if (isActive) Chips.ElementAt(chipIndex).ActivateChip();
        }

        /// <summary>
        /// Reads five consecutive bytes from offset, e.g. offset 10 copies indices 10–14 into slots
        /// 0–4, so the array needs at least offset + 5 bytes.
        /// </summary>
        internal void UpdateSignalStrength(byte[] rawSignalStrength, byte offset)
        {
            for (var i = 0; i < 5; i++)
            {
               _chipViewModels[i].SignalStrength = rawSignalStrength[i + offset];
            }
        }

        protected bool Equals(Channel other)
        {
            return ChannelIndex == other.ChannelIndex;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != this.GetType()) return false;
            return Equals((Channel) obj);
        }

        /// <summary>
        /// Uses the same key as Equals, so equal channels hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return ChannelIndex;
        }
    }
}
