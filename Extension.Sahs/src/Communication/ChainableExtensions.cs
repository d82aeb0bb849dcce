/*
 * Function property calls written with the protocol's own names: the instruction (the function
 * property called) and the execution mode (the object it belongs to), as the services name them.
 */
using System;
using System.Collections.Generic;
using lanleLor.Communication.PropertiesGenerator;

namespace Extension.Elvotix.Communication
{
    public static class ChainableExtensions
    {
        public static IChainable InvokeFunctionProperty(this IChainable chain, byte instruction, byte executionMode, IEnumerable<byte> data, Action<byte[]> responseAction, int sleepTimeAfterExecution = 0)
        {
            return chain.InvokeFunctionProperty(instruction, executionMode, data, responseAction, sleepTimeAfterExecution);
        }
    }
}
