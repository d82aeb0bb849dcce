/*
 * Holds one logical channel's settings: the physical outputs assigned to it, added one at a time,
 * and flags decoded from a raw configuration reply by Initialize.
 */
using System.Collections.Generic;

namespace Extension.Uds.Model
{
    public class ChannelConfiguration
    {
        public byte LogicalChannelNumber { get; }

        public bool ForcedOperationEnabled { get; private set; }

        public bool BurnInEnabled { get; private set; }

        public CurveType CurveType { get; private set; }

        public bool IsChannelEnabled { get; private set; }

        public LoadType LoadTypeInEts { get; private set; }

        private List<byte> _assignedPhysicalOutputs = new List<byte>();
        public IEnumerable<byte> AssignedPhysicalOutputs => _assignedPhysicalOutputs;

        public ChannelConfiguration(byte channelNumber)
        {
            LogicalChannelNumber = channelNumber;
        }

        public void AssingPhysicalOutput(byte physicalOutputNumber)
        {
            _assignedPhysicalOutputs.Add(physicalOutputNumber);
        }

        /// <summary>
        /// Leaves every flag at its default when data is null or under 6 bytes. Example: byte 2 =
        /// 0x85 gives forced operation on, burn-in off, curve type 1 and channel enabled; the low
        /// four bits of byte 3 give the load type.
        /// </summary>
        public void Initialize(byte[] rawData)
        {
            if (rawData == null || rawData.Length < 6)
            {
                return;
            }

            ForcedOperationEnabled = (rawData[2] & 0x1) == 0x1;
            BurnInEnabled = (rawData[2] & 0x2) == 0x2;
            CurveType = (CurveType)((rawData[2] & 0x4) >> 2);
            IsChannelEnabled = (rawData[2] & 0x80) == 0x80;
            LoadTypeInEts = (LoadType)(rawData[3] & 0x0F);
        }
    }
}
