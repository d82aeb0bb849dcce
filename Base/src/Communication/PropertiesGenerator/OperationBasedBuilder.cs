/*
 * Starts a new ChainElement for every chain, so one builder instance serves any number of
 * operations.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using Knx.Bus.Common;
using System;
using System.Collections.Generic;

namespace lanleLor.Communication.PropertiesGenerator
{
    /// <summary>
    /// Each method forwards its arguments unchanged, in the same order, to a ChainElement made for
    /// that call and returns what that element's method returns; the builder keeps no state of its
    /// own between calls.
    /// </summary>
    public class OperationBasedBuilder : IBuilder
    {
        public IChainable WriteProperty(byte propertyNumber, byte objectId, byte[] value, PropertyDataType type = default(PropertyDataType), byte startIndex = 1)
        {
            return new ChainElement().WriteProperty(propertyNumber, objectId, value, type, startIndex);
        }

        public IChainable ReadProperty(byte propertyNumber, byte objectId, byte numberOfElements, PropertyDataType type = default(PropertyDataType), byte startIndex = 1)
        {
            return new ChainElement().ReadProperty(propertyNumber, objectId, numberOfElements, type, startIndex);
        }

        public IChainable ReadProperty(byte propertyNumber, byte objectId, byte numberOfElements, PropertyDataType type, Action<byte[]> resultHandler, byte startIndex = 1)
        {
            return new ChainElement().ReadProperty(propertyNumber, objectId, numberOfElements, type, resultHandler, startIndex);
        }

        /// <summary>
        /// The third and fourth positions are minlength and numofbytes here, not numberOfElements
        /// and type as in the other overloads, so an argument list meant for one overload silently
        /// fits another only when named arguments are used.
        /// </summary>
        public IChainable ReadProperty(byte propertyNumber, byte objectId, Action<byte[]> handler = null, byte minlength = 1, byte numofbytes = 1)
        {
            return new ChainElement().ReadProperty(propertyNumber, objectId, handler, minlength, numofbytes);
        }

        public IChainable ReadMemory(uint startAddress, int count, Action<IEnumerable<byte>> resultHandler)
        {
            return new ChainElement().ReadMemory(startAddress, count, resultHandler);
        }

        public IChainable InvokeFunctionProperty(byte propertyNumber, byte objectId, IEnumerable<byte> data, Action<byte[]> resultHandler = null, int sleepTimeAfterExecution = 0)
        {
            return new ChainElement().InvokeFunctionProperty(propertyNumber, objectId, data, resultHandler, sleepTimeAfterExecution);
        }

        /// <summary>
        /// The default values declared here apply only when the call is made through an
        /// OperationBasedBuilder variable; through IBuilder or IChainable the interface's defaults
        /// apply, which are the same 3 polls and 100 ms.
        /// </summary>
        public IChainable Pooling(byte propertyNumber, byte objectId, byte numberOfElements, PropertyDataType type, byte startIndex, Func<byte[], bool> endPoolingCondition, int maxNumberOfPoolings = 3, int delayBetwenPoolings = 100)
        {
            return new ChainElement().Pooling(propertyNumber, objectId, numberOfElements, type, startIndex, endPoolingCondition, maxNumberOfPoolings, delayBetwenPoolings);
        }

        /// <summary>
        /// Called directly on the builder, Build starts from a ChainElement to which no step has
        /// been added through the builder.
        /// </summary>
        public DeviceInfoProperty Build(string name, ExecutionMode executionMode = ExecutionMode.OneTime)
        {
            return new ChainElement().Build(name, executionMode);
        }

        /// <summary>
        /// Like Build, this builds from a fresh ChainElement, so an operation made this way carries
        /// no steps added through the builder.
        /// </summary>
        public IOperation BuildOperation(string name, Func<byte[], bool> treatDataAsValid = null, Action<byte[]> dataHandler = null)
        {
            return new ChainElement().BuildOperation(name, treatDataAsValid, dataHandler);
        }
    }
}
