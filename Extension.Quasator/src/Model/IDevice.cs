/*
 * Device implements this contract, so view models can request resets and output switching without
 * building bus operations themselves.
 */
using lanleLor.Quasator.Utils;
using System;
using System.Collections.Generic;

namespace lanleLor.Quasator.Model
{
    public interface IDevice
    {
        void EnableReset(bool enable);

        void ResetMeters();

        void StartMeter(QuasatorProperties.MeterSymbol meterSymbol);

        void SwitchOutput(CommunicationObject communicationObject, bool desiredState, Action<IEnumerable<byte>> actionCallbackOnSwitchState);
    }

    public enum StartStopMode
    {
        Start = 0,

        Stop = 1
    }
}
