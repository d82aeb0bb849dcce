/*
 * Adapts the chain-building interface to one lazily created ChainElement. Property writes,
 * handler-less property reads and Build are forwarded to it. Every member that would need an
 * IOperation, a result handler, a minimum answer length, memory access, function invocation or polling throws
 * NotSupportedException. All calls on one builder instance reach the same ChainElement, so Build
 * works on whatever reads and writes were requested on that instance before it.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Commands;
using Knx.Bus.Common;
using System;
using System.Collections.Generic;

namespace lanleLor.Communication.PropertiesGenerator
{
    [Obsolete]
    public class PropertyBasedBuilder : IBuilder, IChainable
    {
        private ChainElement _chain;

        /// <summary>
        /// Created on first access and kept in _chain, so later calls reuse it rather than starting
        /// a new chain.
        /// </summary>
        private IChainable Chain => _chain ?? (_chain = new ChainElement());

        public IChainable WriteProperty(byte propertyNumber, byte objectId, Byte[] value, PropertyDataType type, byte startIndex = 1)
        {
            return Chain.WriteProperty(propertyNumber, objectId, value, type, startIndex);
        }

        public IChainable ReadProperty(byte propertyNumber, byte objectId, byte numberOfElements, PropertyDataType type, byte startIndex = 1)
        {
            return Chain.ReadProperty(propertyNumber, objectId, numberOfElements, type, startIndex);
        }

        public IChainable ReadProperty(byte propertyNumber, byte objectId, byte numberOfElements, PropertyDataType type, Action<byte[]> resultHandler, byte startIndex = 1)
        {
            // Every handler-based or operation-based member throws, so callers can only use the
            // forwarding members and Build.
            throw new NotSupportedException("This builder does not provide IOperation");
        }

        public IChainable ReadProperty(byte propertyNumber, byte objectId, Action<byte[]> handler, byte minlength, byte numofbytes)
        {
            throw new NotSupportedException("This builder does not provide IOperation");
        }

        public IChainable ReadMemory(uint startAddress, int count, Action<IEnumerable<byte>> resultHandler)
        {
            throw new NotSupportedException("This builder does not provide IOperation");
        }

        public IChainable InvokeFunctionProperty(byte propertyNumber, byte objectId, IEnumerable<byte> data, Action<byte[]> resultHandler, int sleepTimeAfterExecution)
        {
            throw new NotSupportedException("This builder does not provide IOperation");
        }

        public IChainable Pooling(byte propertyNumber, byte objectId, byte numberOfElements, PropertyDataType type, byte startIndex, Func<byte[], bool> endPoolingCondition, int maxNumberOfPoolings = 3, int delayBetwenPoolings = 100)
        {
            throw new NotSupportedException("This builder does not provide IOperation");
        }

        public DeviceInfoProperty Build(string name, ExecutionMode executionMode)
        {
            // Returns what the shared chain builds under the given name and execution mode; if
            // nothing was requested first, the chain is created here empty.
            return Chain.Build(name, executionMode);
        }

        public IOperation BuildOperation(string name, Func<byte[], bool> readVerification, Action<byte[]> dataHandler)
        {
            throw new NotSupportedException("This builder does not provide IOperation");
        }
    }
}
