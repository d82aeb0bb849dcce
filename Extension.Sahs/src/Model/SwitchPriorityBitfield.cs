/*
 * Decodes a four-byte switch status into flags and derives display statuses from them. The
 * constructor reads bits from the fourth, third and second bytes into read-only flag properties,
 * then computes PriorityStatus, which must come after the flag assignments because it reads them.
 * The other status methods compute their result from the same flags on each call. In each pair the
 * plain flag yields Warning and takes precedence over its MireRen counterpart, which yields Error;
 * if neither is set the status is Unknown.
 */
using Extension.Elvotix.Utils;
using lanleLor.Base;

namespace Extension.Elvotix.Model
{
    public class SwitchPriorityBitfield
    {
        public SwitchPriorityBitfield(byte[] statusSwitchBytes)
        {
            var byte0 = statusSwitchBytes[0];
            var byte1 = statusSwitchBytes[1];
            var byte2 = statusSwitchBytes[2];
            var byte3 = statusSwitchBytes[3];

            // Bits 0 to 7 of the fourth byte hold Knx through MireRenAlwaysOn, the third byte
            // continues with the MireRen and protection flags, and bits 0 to 3 of the second byte
            // finish the list.
            Knx = BitUtils.IsBitSet(byte3, 0);
            TimeFunction = BitUtils.IsBitSet(byte3, 1);
            AlwaysOn = BitUtils.IsBitSet(byte3, 2);
            LoadShedding = BitUtils.IsBitSet(byte3, 3);
            Manual = BitUtils.IsBitSet(byte3, 4);
            MireRen = BitUtils.IsBitSet(byte3, 5);
            MireRenTimeFunction = BitUtils.IsBitSet(byte3, 6);
            MireRenAlwaysOn = BitUtils.IsBitSet(byte3, 7);

            MireRenLoadShedding = BitUtils.IsBitSet(byte2, 0);
            MireRenBlocked = BitUtils.IsBitSet(byte2, 1);
            MireRenSecurity3 = BitUtils.IsBitSet(byte2, 2);
            MireRenSecurity2 = BitUtils.IsBitSet(byte2, 3);
            MireRenForcedOperation = BitUtils.IsBitSet(byte2, 4);
            MireRenSecurity1 = BitUtils.IsBitSet(byte2, 5);
            Blocked = BitUtils.IsBitSet(byte2, 6);
            Security3 = BitUtils.IsBitSet(byte2, 7);

            Security2 = BitUtils.IsBitSet(byte1, 0);
            ForcedOperation = BitUtils.IsBitSet(byte1, 1);
            Security1 = BitUtils.IsBitSet(byte1, 2);
            SwactNumberOfPriorities = BitUtils.IsBitSet(byte1, 3);
            
            SetPriorityStatus();
        }

        /// <summary>
        /// MireRen chooses which flag set counts as an error: with it set, any MireRen flag gives
        /// Error; otherwise time function, always on, load shedding or manual does. The flags in
        /// IsAnyKnxBitOn are checked first in both cases and give Warning. For example, MireRen
        /// plus MireRenLoadShedding and nothing else gives Error.
        /// </summary>
        private void SetPriorityStatus()
        {
            if(MireRen)
            {
                if (IsAnyKnxBitOn)
                {
                    PriorityStatus = Status.Warning;
                }
                else if (IsAnyMireRenBitOn)
                {
                    PriorityStatus = Status.Error;    
                }
                else
                {
                    PriorityStatus = Status.Unknown;
                }
            }
            else
            {
                if (IsAnyKnxBitOn)
                {
                    PriorityStatus = Status.Warning;
                }
                else if (IsAnyKnx2BitOn)
                {
                    PriorityStatus = Status.Error;
                }
                else
                {
                    PriorityStatus = Status.Unknown;
                }
            }
        }

        /// <summary>
        /// Blocked outranks MireRenBlocked; the forced operation and security getters below follow
        /// the same order.
        /// </summary>
        public Status GetBlockedStatus()
        {
            if (Blocked)
                return Status.Warning;
            
            if (MireRenBlocked)
                return Status.Error;

            return Status.Unknown;
        }
        
        public Status GetForcedOperationStatus()
        {
            if (ForcedOperation)
                return Status.Warning;

            if (MireRenForcedOperation)
                return Status.Error;

            return Status.Unknown;
        }
        
        public Status GetSecurity1Status()
        {
            if (Security1)
                return Status.Warning;
            
            if (MireRenSecurity1)
                return Status.Error;

            return Status.Unknown;
        }
        
        public Status GetSecurity2Status()
        {
            if (Security2)
                return Status.Warning;
            
            if (MireRenSecurity2)
                return Status.Error;

            return Status.Unknown;
        }
        
        public Status GetSecurity3Status()
        {
            if (Security3)
                return Status.Warning;
            
            if (MireRenSecurity3)
                return Status.Error;

            return Status.Unknown;
        }
        
        /// <summary>
        /// Unlike the other getters, MireRen selects which single load-shedding flag is consulted,
        /// and a set flag gives Offline rather than Warning or Error. With MireRen set,
        /// LoadShedding alone is ignored.
        /// </summary>
        public Status GetLoadSheddingStatus()
        {
            if (MireRen)
            {
                if(MireRenLoadShedding)
                    return Status.Offline;
            }
            else
            {
                if(LoadShedding)
                    return Status.Offline;
            }

            return Status.Unknown;
        }

        /// <summary>
        /// IsAnyKnxBitOn covers the blocked, security, forced operation and priority-count flags
        /// but not Knx itself; IsAnyMireRenBitOn excludes MireRen, which serves only as the
        /// selector.
        /// </summary>
        public bool IsAnyMireRenBitOn => MireRenTimeFunction || MireRenAlwaysOn || MireRenLoadShedding || MireRenBlocked || MireRenSecurity3 || MireRenSecurity2 || MireRenForcedOperation || MireRenSecurity1;
        public bool IsAnyKnxBitOn => Blocked || Security3 || Security2 || ForcedOperation || Security1 || SwactNumberOfPriorities;
        public bool IsAnyKnx2BitOn => TimeFunction || AlwaysOn || LoadShedding || Manual;

        /// <summary>
        /// Set only in the constructor, so each instance is a snapshot of one status reading.
        /// </summary>
        public bool Security1 { get; private set; }
        public bool Security2 { get; private set; }
        public bool Security3 { get; private set; }
        public bool ForcedOperation { get; private set; }
        public bool Blocked { get; private set; }
        
        public bool MireRenSecurity1 { get; private set; }
        public bool MireRenSecurity2 { get; private set; }
        public bool MireRenSecurity3 { get; private set; }
        public bool MireRenForcedOperation { get; private set; }
        public bool MireRenBlocked { get; private set; }
        public bool MireRenLoadShedding { get; private set; }
        public bool MireRenAlwaysOn { get; private set; }
        public bool MireRenTimeFunction { get; private set; }
        public bool MireRen { get; private set; }

        public bool Manual { get; private set; }
        public bool LoadShedding { get; private set; }
        public bool AlwaysOn { get; private set; }
        public bool TimeFunction { get; private set; }
        public bool Knx { get; private set; }
        
        public bool SwactNumberOfPriorities { get; private set; }
        public Status PriorityStatus { get; private set; }
    }
}
