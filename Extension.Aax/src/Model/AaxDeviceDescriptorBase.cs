/*
 * Fixes the layout shared by both actuator models: output channels only, zero input, threshold,
 * calculation, logic and logger counts, and one communication object used for both main traffic
 * and analog output. Subclasses supply the output channel count and may set the power-supply flag,
 * which otherwise stays false.
 */
using System;
using lanleLor.AnalogDevice.Interfaces;

namespace lanleLor.Aax.Model
{
    /// <summary>
    /// Represent base descriptor of AA/X devices.
    /// </summary>
    public abstract class AaxDeviceDescriptorBase : IAnalogDeviceDescriptor
    {
        /// <inheritdoc />
        public abstract int NumberOfOutputChannels { get; }

        /// <inheritdoc />
        public bool HasAdditionalPowerySupply { get; protected set; }

        /// <inheritdoc />
        public int NumberOfInputChannels
        {
            get { return 0; }
        }

        /// <inheritdoc />
        public int NumberOfThresholdsPerChannel
        {
            get { return 0; }
        }

        /// <inheritdoc />
        public int NumberOfCalculationInstances
        {
            get { return 0; }
        }

        /// <inheritdoc />
        public int NumberOfLogicInstances
        {
            get { return 0; }
        }

        /// <inheritdoc />
        public int NumberOfLoggerInstances
        {
            get { return 0; }
        }

        /// <inheritdoc />
        public byte MainCommunicationObjectId
        {
            // The extension assigns this value as the ReadConfig property's object identifier.
            get { return 0x5; }
        }

        /// <inheritdoc />
        public byte NumberOfBytesInReadChannelData
        {
            get { return 8; }
        }

        /// <inheritdoc />
        public byte AnalogInputObjectId
        {
            // Throws InvalidOperationException on every read, so callers must not ask these
            // descriptors for an input object.
            get { throw new InvalidOperationException("AA/X devices don't have analog input objects."); }
        }

        /// <inheritdoc />
        public byte AnalogOutputObjectId
        {
            get { return 0x5; }
        }
    }
}
