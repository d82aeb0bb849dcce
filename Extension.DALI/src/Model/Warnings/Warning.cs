/*
 * Holds one configuration mismatch, identified by channel, item number and kind. It turns these
 * into display text, and uses the same three values for equality and hashing, so a repeated
 * warning counts as a duplicate in sets and dictionaries.
 */
namespace Extension.DALI.Model.Warnings
{
    public class Warning
    {
        public byte Channel { get; }
        public byte ItemNumber { get; }
        public WarningType WarningType { get; }

        /// <summary>
        /// Adds one to ItemNumber and Channel, so zero-based values display one-based: item 0 on
        /// channel 2 prints as "EVG1 on channel 3". The addition yields int, so 255 prints as 256
        /// rather than wrapping. Any kind outside the four handled cases gives "Unknown".
        /// </summary>
        public string Message
        {
            get
            {
                switch (WarningType)
                {
                    case WarningType.AssignedToGroupButConfiguredAsSlave:
                        return string.Format("EVG{0} on channel {1} is assigned to group but is configured as slave in ETS", ItemNumber + 1, Channel + 1);
                    case WarningType.ConfiguredAsGroupMemberButNotAssignedToGroup:
                        return string.Format("EVG{0} on channel {1} is not assigned to group but is configured as such in ETS", ItemNumber + 1, Channel + 1);
                    case WarningType.ConfiguredAsEmergencyDeviceButNoEmergencyDetected:
                        return string.Format("EVG{0} on channel {1} is configured as emergency in ETS but no such device is detected", ItemNumber + 1, Channel + 1);
                    case WarningType.EmergencyDetectedButNotConfiguredToBeEmergencyDevice:
                        return string.Format("EVG{0} on channel {1} is not configured as emergency in ETS but emergency device is detected", ItemNumber + 1, Channel + 1);
                    default:
                        return "Unknown";
                }
            }
        }

        public Warning(byte channel, byte itemNumber, WarningType warningType)
        {
            Channel = channel;
            ItemNumber = itemNumber;
            WarningType = warningType;
        }

        /// <summary>
        /// Has no null check, so it relies on the public Equals overload to reject null first.
        /// </summary>
        protected bool Equals(Warning other)
        {
            return Channel == other.Channel && ItemNumber == other.ItemNumber && WarningType == other.WarningType;
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requiring the exact same runtime type keeps equality symmetric between a Warning and
            // any derived instance.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((Warning)obj);
        }

        public override int GetHashCode()
        {
            // Hashes the same three fields Equals compares, so equal warnings hash alike, and
            // unchecked lets the multiply by 397 wrap instead of throwing.
            unchecked
            {
                var hashCode = Channel.GetHashCode();
                hashCode = (hashCode * 397) ^ ItemNumber.GetHashCode();
                hashCode = (hashCode * 397) ^ (int)WarningType;
                return hashCode;
            }
        }
    }
}
