/*
 * Stores a group's channel and number with a mutable set of slave addresses; equality and hashing
 * use only channel and number, so changing membership never moves a group within hash collections.
 */
using System.Collections.Generic;

namespace Extension.DALI.Model
{
    public class Group
    {
        /// <summary>
        /// Index handed to the overview when it shows no particular group: the first output's groups.
        /// </summary>
        public const byte NoGroup = 0;

        public byte Channel{get;}
        public byte Number { get; }

        public IEnumerable<byte> Slaves
        {
            get { return _slavesInGroup; }
        }

        /// <summary>
        /// A set, so adding an address already present or removing an absent one does nothing;
        /// Slaves hands out this live set, not a copy.
        /// </summary>
        private readonly HashSet<byte> _slavesInGroup = new HashSet<byte>(); 

        public Group(byte channel, byte number)
        {
            Channel = channel;
            Number = number;          
        }

        internal Group(byte channel, byte number, IEnumerable<byte> slaves)
            : this(channel, number)
        {
            foreach (var slave in slaves)
            {
                _slavesInGroup.Add(slave);
            }
        }

        public void AddSlave(byte slave)
        {
            _slavesInGroup.Add(slave);
        }

        public void AddSlaves(IEnumerable<byte> slaves)
        {
            foreach (byte slave in slaves)
            {
                _slavesInGroup.Add(slave); 
            }
        }

        public void RemoveSlave(byte slave)
        {
            _slavesInGroup.Remove(slave);
        }

        protected bool Equals(Group other)
        {
            return Channel == other.Channel && Number == other.Number;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Exact type match: an instance of a derived type never equals a plain Group.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((Group) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Byte hash codes are the values themselves, so channel 1, number 2 gives
                // (1*397)^2 = 399.
                return (Channel.GetHashCode()*397) ^ Number.GetHashCode();
            }
        }
    }
}
