/*
 * Wraps a raw frame and takes the impulse count from byte index 5, so frames under six bytes
 * cannot be read.
 */
using System;
using Extension.Elvotix.Communication.Args;

namespace Extension.Elvotix.Communication.Args
{
    public class BlinkingNumberOfImpulsesArgs : BaseEventArgs
    {
        public int NumberOfImpulses;

        public BlinkingNumberOfImpulsesArgs(byte[] rawData) : base(rawData)
        {
            NumberOfImpulses = Convert.ToInt32(rawData[5]);
        }
    }
}
