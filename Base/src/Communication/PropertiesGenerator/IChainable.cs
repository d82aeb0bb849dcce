/*
 * A chain of device exchanges (property writes and reads, function property calls, memory reads,
 * polling) that ends in an operation (BuildOperation) or a property description (Build). Every
 * step returns the chain, so steps are written one after the other.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using Knx.Bus.Common;
using System;
using System.Collections.Generic;

namespace lanleLor.Communication.PropertiesGenerator
{
    public interface IChainable
    {
        IChainable WriteProperty(byte propertyNumber, byte objectId, byte[] value, PropertyDataType type = default(PropertyDataType), byte startIndex = 1);

        IChainable ReadProperty(byte propertyNumber, byte objectId, byte numberOfElements, PropertyDataType type = default(PropertyDataType), byte startIndex = 1);

        IChainable ReadProperty(byte propertyNumber, byte objectId, byte numberOfElements, PropertyDataType type, Action<byte[]> resultHandler, byte startIndex = 1);

        /// <summary>
        /// Reads minlength elements from the element numofbytes on; an answer shorter than minlength
        /// ends the operation with an Error result.
        /// </summary>
        IChainable ReadProperty(byte propertyNumber, byte objectId, Action<byte[]> handler = null, byte minlength = 1, byte numofbytes = 1);

        IChainable ReadMemory(uint startAddress, int count, Action<IEnumerable<byte>> resultHandler);

        IChainable InvokeFunctionProperty(byte propertyNumber, byte objectId, IEnumerable<byte> data, Action<byte[]> resultHandler = null, int sleepTimeAfterExecution = 0);

        IChainable Pooling(byte propertyNumber, byte objectId, byte numberOfElements, PropertyDataType type, byte startIndex, Func<byte[], bool> endPoolingCondition, int maxNumberOfPoolings = 3, int delayBetwenPoolings = 100);

        DeviceInfoProperty Build(string name, ExecutionMode executionMode = ExecutionMode.OneTime);

        /// <summary>
        /// treatDataAsValid decides whether the data read last make the operation a success;
        /// dataHandler receives them.
        /// </summary>
        IOperation BuildOperation(string name, Func<byte[], bool> treatDataAsValid = null, Action<byte[]> dataHandler = null);
    }
}
