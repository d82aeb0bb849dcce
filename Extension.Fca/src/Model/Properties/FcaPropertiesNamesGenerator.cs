/*
 * Derives the channel numbers of each channel kind from the device descriptor and builds
 * per-channel property names, each made of a fixed prefix, an underscore and the channel number.
 * FcaModel reads configurations under these names and routes change notifications by the same
 * prefixes, so a prefix changed here must also be changed there.
 */
using System.Collections.Generic;
using System.Linq;
using lanleLor.AnalogDevice;
using JetBrains.Annotations;

namespace lanleLor.Fca.Model.Properties
{
    public class FcaPropertiesNamesGenerator : AnalogDevicePropertiesNamesGenerator<FcaDeviceDescriptor>, IFcaPropertiesNamesGenerator
    {
        /// <summary>
        /// The descriptor counts must be non-negative, and NumberOfFanOrOutputChannels must be at
        /// least one, because Enumerable.Range throws here on a negative count.
        /// </summary>
        public FcaPropertiesNamesGenerator([NotNull] FcaDeviceDescriptor analogInputDeviceDescriptor) 
        {
            ValveDeviceChannels = Enumerable.Range(0, analogInputDeviceDescriptor.NumberOfValveDeviceChannels).Select(i => (byte) i);
            FanOrOutputChannels = Enumerable.Range(0, analogInputDeviceDescriptor.NumberOfFanOrOutputChannels).Select(i => (byte) i);
            // Fans take every fan-or-output channel except the last; for example, 4 fan-or-output
            // channels give FanChannels 0, 1, 2.
            FanChannels = Enumerable.Range(0, FanOrOutputChannels.Count() - 1).Select(i => (byte) i);
            // Output and binary input channel numbers are fixed and do not depend on the
            // descriptor.
            OutputChannels = new byte[] {0, 1, 2, 3};
            BinaryInputChannels = new byte[] {0, 1, 2};
 	    }

        #region Channels
        public IEnumerable<byte> ValveDeviceChannels { get; private set; }
       
        public IEnumerable<byte> FanChannels { get; private set; }

        public IEnumerable<byte> FanOrOutputChannels { get; private set; }
	  
        public IEnumerable<byte> OutputChannels { get; private set; }

        public IEnumerable<byte> BinaryInputChannels { get; private set; }
        #endregion
        #region Generators
        /// <summary>
        /// For example, channel 2 gives "SetReadIdAndReadValveChannelConfiguration_2", the exact
        /// key FcaModel looks up.
        /// </summary>
        public string CreateReadValveChannelConfigurationPropertyName(byte channelNumber)
        {
            return string.Format("{0}_{1}", "SetReadIdAndReadValveChannelConfiguration", channelNumber);
        }

        public string CreateFanConfigurationPropertyName(byte channelNumber)
        {
            return string.Format("{0}_{1}", "SetReadIdAndFanConfiguration", channelNumber);
        }

        public string CreateBinaryInputConfigurationPropertyName(byte channelNumber)
        {
            return string.Format("{0}_{1}", "SetReadInAndReadBinaryInputConfiguration", channelNumber);
        }

        /// <summary>
        /// The data names begin with the prefixes FcaModel checks with StartsWith, so every channel
        /// number reaches the same handler branch.
        /// </summary>
        public string CreateFanDataPropertyName(byte channelNumber)
        {
            return string.Format("{0}_{1}", "SetReadIdAndReadFanData", channelNumber);
        }

        public string CreateOutputDataPropertyName(byte channelNumber)
        {
            return string.Format("{0}_{1}", "SetReadIdAndReadOutputData", channelNumber);
        }

        public string CreateFanOrOutputConfigurationPropertyName(byte channelNumber)
        {
            return string.Format("{0}_{1}", "SetReadIdAndFanOrOutputConfiguration", channelNumber);
        }

        public string CreateReadValveChannelDataPropertyName(byte channelNumber)
        {
            return string.Format("{0}_{1}", "SetReadIdAndReadValveChannelData", channelNumber);
        }

        public string CreateReadBinaryInputDataPropertyName(byte channelNumber)
        {
            return string.Format("{0}_{1}", "SetReadIdAndReadBinaryInputChannelData", channelNumber);
        }
        #endregion
    }
}
