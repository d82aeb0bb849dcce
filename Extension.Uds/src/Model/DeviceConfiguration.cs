using System.Collections.Generic;
using System.Linq;

namespace Extension.Uds.Model
{
    public class DeviceConfiguration
    {
        private const byte InvalidChannelNumber = 0xFF;

        /// <summary>
        /// Number of logical channels.
        /// </summary>
        public byte NumberOfLogicalChannels { get; }

        /// <summary>
        /// Number of physical outputs.
        /// </summary>
        public byte NumberOfPhysicalOutputs { get; }

        public List<ChannelConfiguration> ChannelConfigurations { get; } = new List<ChannelConfiguration>();

        public DeviceConfiguration(byte[] rawData)
        {
            if (rawData == null || rawData.Length < 3)
            {
                return;
            }

            NumberOfLogicalChannels = rawData[1];
            NumberOfPhysicalOutputs = rawData[2];

            // Initialize channel absolute numbers
            ChannelConfigurations.AddRange(Enumerable.Range(0, NumberOfLogicalChannels).Select(ch => new ChannelConfiguration((byte)ch)));

            // Read logical channels configuration
            for (byte physicalOutputNumber = 0; physicalOutputNumber < NumberOfPhysicalOutputs; physicalOutputNumber++)
            {
                int dataIndex = physicalOutputNumber + 3;
                if (dataIndex >= rawData.Length)
                {
                    // this is kind of error situation that should not happen
                    // In raw response there should be 1 byte describing 1 ouptut in channel configuration. Number of outputs minus output 0 is stored in NumberOfPhysicalOutputs

                    return;
                }

                byte channelNumber = DetermineChannelNumber(rawData[dataIndex]);
                if (channelNumber != InvalidChannelNumber && channelNumber < ChannelConfigurations.Count)
                {
                    ChannelConfigurations[channelNumber].AssingPhysicalOutput(physicalOutputNumber);
                }
            }
        }

        /// <summary>
        /// Fills informaions about channel, what is the configuration done in EST.
        /// </summary>
        /// <param name="channelNumber"></param>
        /// <param name="channelConfigurationRawBytes"></param>
        public void FillChannelConfiguration(byte channelNumber, byte[] channelConfigurationRawBytes)
        {
            ChannelConfigurations[channelNumber].Initialize(channelConfigurationRawBytes);
        }

        public bool FindChannelPhysicalOutputIsAssignedTo(byte physicalOutputNumber, out byte channelNumber)
        {
            foreach (var channel in ChannelConfigurations)
            {
                if (channel.AssignedPhysicalOutputs.Contains(physicalOutputNumber))
                {
                    channelNumber = channel.LogicalChannelNumber;
                    return true;
                }
            }

            channelNumber = 255;
            return false;
        }

        /// <summary>
        /// Determines on which logical channel is physical output associated.
        /// </summary>
        /// <param name="value">A byte that contains informations about physical output (farce lock, loac type ...).</param>
        /// <returns>Returns logical channel number.</returns>
        private byte DetermineChannelNumber(byte value)
        {
            for (byte bitPosition = 0; bitPosition < NumberOfLogicalChannels; bitPosition++)
            {
                if ((value & (1 << bitPosition)) != 0)
                {
                    return bitPosition;
                }
            }

            return 0xFF;
        }
    }
}
