/*
 * One chain of device exchanges. Each step is kept as an action on the device access, run in
 * order when the built operation executes; the bytes a read step gets become the chain's last data
 * and go to its handler once the whole chain has run and the operation's verificator accepts the
 * last data. A step that fails (an exception from the device access, an answer shorter than the
 * read's minimum length, or a polling condition never met) ends the operation with an Error
 * result; a timeout ends it with Timeout.
 * Build describes the chain's last property step as a DeviceInfoProperty instead.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication.Operations;
using lanleLor.Utils;
using Knx.Bus.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace lanleLor.Communication.PropertiesGenerator
{
    public class ChainElement : IChainable
    {
        private readonly List<Func<IDeviceAccess, byte[], byte[]>> _steps = new List<Func<IDeviceAccess, byte[], byte[]>>();
        private readonly List<DeviceInfoProperty> _readProperties = new List<DeviceInfoProperty>();
        /// <summary>
        /// The read steps' handlers by the index of their step.
        /// </summary>
        private readonly Dictionary<int, Action<byte[]>> _handlers = new Dictionary<int, Action<byte[]>>();
        /// <summary>
        /// The chain's property exchanges in order, reads and writes.
        /// </summary>
        private readonly List<DeviceInfoProperty> _exchanges = new List<DeviceInfoProperty>();
        private DeviceInfoProperty _lastProperty;

        private static DeviceInfoProperty Property(byte propertyNumber, byte objectId, byte numberOfElements, PropertyDataType type, byte startIndex)
        {
            return new DeviceInfoProperty
            {
                Name = $"Obj{objectId}.Prop{propertyNumber}",
                ObjectId = objectId,
                PropertyId = propertyNumber,
                Elements = numberOfElements,
                EibPropertyDataType = type.ToString(),
                Index = startIndex,
                ChannelsAware = "NoChannels"
            };
        }

        private static byte[] ReadBytes(IDeviceAccess deviceAccess, DeviceInfoProperty property)
        {
            var value = deviceAccess.ReadPropertyValue(property, 0);
            // A plain number of the simulation data ("18", "41153") answers with the bytes it needs.
            if (value is int number && number >= 0)
                return number.ConvertToByteArray().SkipWhile((b, i) => b == 0 && i < 3).ToArray();
            return value?.ConvertToByteArray() ?? new byte[0];
        }

        public IChainable WriteProperty(byte propertyNumber, byte objectId, byte[] value, PropertyDataType type = default(PropertyDataType), byte startIndex = 1)
        {
            var property = Property(propertyNumber, objectId, (byte)value.Length, type, startIndex);
            property.Data = string.Join(",", value);
            _lastProperty = property;
            _exchanges.Add(property);
            _steps.Add((deviceAccess, last) =>
            {
                deviceAccess.WriteProperty(property, 0, value);
                return last;
            });
            return this;
        }

        public IChainable ReadProperty(byte propertyNumber, byte objectId, byte numberOfElements, PropertyDataType type = default(PropertyDataType), byte startIndex = 1)
        {
            return ReadProperty(propertyNumber, objectId, numberOfElements, type, null, startIndex);
        }

        public IChainable ReadProperty(byte propertyNumber, byte objectId, byte numberOfElements, PropertyDataType type, Action<byte[]> resultHandler, byte startIndex = 1)
        {
            return ReadProperty(propertyNumber, objectId, numberOfElements, type, resultHandler, startIndex, 0);
        }

        public IChainable ReadProperty(byte propertyNumber, byte objectId, Action<byte[]> handler = null, byte minlength = 1, byte numofbytes = 1)
        {
            return ReadProperty(propertyNumber, objectId, minlength, PropertyDataType.UnsignedChar, handler, numofbytes, minlength);
        }

        private IChainable ReadProperty(byte propertyNumber, byte objectId, byte numberOfElements, PropertyDataType type, Action<byte[]> resultHandler, byte startIndex, int minlength)
        {
            var property = Property(propertyNumber, objectId, numberOfElements, type, startIndex);
            _lastProperty = property;
            _readProperties.Add(property);
            _exchanges.Add(property);
            if (resultHandler != null)
                _handlers[_steps.Count] = resultHandler;
            _steps.Add((deviceAccess, last) =>
            {
                var data = ReadBytes(deviceAccess, property);
                if (data.Length < minlength)
                    throw new InvalidOperationException($"{property.Name}: {data.Length} bytes read, at least {minlength} expected");
                return data;
            });
            return this;
        }

        public IChainable ReadMemory(uint startAddress, int count, Action<IEnumerable<byte>> resultHandler)
        {
            _steps.Add((deviceAccess, last) =>
            {
                var data = deviceAccess.ReadMemory(startAddress, count);
                resultHandler?.Invoke(data);
                return data;
            });
            return this;
        }

        /// <summary>
        /// Writes the call's data to the function property and reads its answer back.
        /// </summary>
        public IChainable InvokeFunctionProperty(byte propertyNumber, byte objectId, IEnumerable<byte> data, Action<byte[]> resultHandler = null, int sleepTimeAfterExecution = 0)
        {
            var request = data.ToArray();
            var property = Property(propertyNumber, objectId, (byte)request.Length, default(PropertyDataType), 1);
            property.Data = string.Join(",", request);
            _lastProperty = property;
            // The answer is read as a read step, so a simulated device answers it under the
            // operation's name; the call itself is written under the property's own name.
            var answerProperty = Property(propertyNumber, objectId, (byte)request.Length, default(PropertyDataType), 1);
            _readProperties.Add(answerProperty);
            _exchanges.Add(property);
            _exchanges.Add(answerProperty);
            _steps.Add((deviceAccess, last) =>
            {
                deviceAccess.WriteProperty(property, 0, request);
                var answer = ReadBytes(deviceAccess, answerProperty);
                resultHandler?.Invoke(answer);
                if (sleepTimeAfterExecution > 0)
                    Thread.Sleep(sleepTimeAfterExecution);
                return answer;
            });
            return this;
        }

        public IChainable Pooling(byte propertyNumber, byte objectId, byte numberOfElements, PropertyDataType type, byte startIndex, Func<byte[], bool> endPoolingCondition, int maxNumberOfPoolings = 3, int delayBetwenPoolings = 100)
        {
            var property = Property(propertyNumber, objectId, numberOfElements, type, startIndex);
            _lastProperty = property;
            _readProperties.Add(property);
            _exchanges.Add(property);
            _steps.Add((deviceAccess, last) =>
            {
                for (var attempt = 1; ; attempt++)
                {
                    var data = ReadBytes(deviceAccess, property);
                    if (endPoolingCondition(data))
                        return data;
                    if (attempt >= maxNumberOfPoolings)
                        throw new InvalidOperationException($"{property.Name}: condition not met after {attempt} readings");
                    Thread.Sleep(delayBetwenPoolings);
                }
            });
            return this;
        }

        public DeviceInfoProperty Build(string name, ExecutionMode executionMode = ExecutionMode.OneTime)
        {
            MarkDataWrites();
            var property = _lastProperty ?? new DeviceInfoProperty { ChannelsAware = "NoChannels" };
            property.Name = name;
            property.Refresh = executionMode.IsCyclical();
            // A chain that ends in a write builds a property that writes its Data and reads nothing
            // back (a request without a value is otherwise taken for a read); one that ends in a
            // read is read directly.
            property.PropertiesAccess = _lastProperty != null && !_readProperties.Contains(_lastProperty)
                ? (PropertiesAccessModeBase)new WriteOnlyAccess()
                : new PropertiesAccessModeDirect();
            return property;
        }

        public IOperation BuildOperation(string name, Func<byte[], bool> treatDataAsValid = null, Action<byte[]> dataHandler = null)
        {
            // The read steps' properties take the operation's name, as Build names its property:
            // a simulated device answers the chain's reads under that name.
            foreach (var property in _readProperties)
                property.Name = name;
            MarkDataWrites();
            return new ChainOperation(name, _steps.ToList(), new Dictionary<int, Action<byte[]>>(_handlers), treatDataAsValid, dataHandler);
        }

        /// <summary>
        /// A write that nothing in the chain reads after it stores data, which a later read of the
        /// same place gets back (WriteOnly); one followed by a read is a request that the read
        /// answers.
        /// </summary>
        private void MarkDataWrites()
        {
            for (var i = 0; i < _exchanges.Count; i++)
            {
                if (!_readProperties.Contains(_exchanges[i]))
                    _exchanges[i].WriteOnly = !_exchanges.Skip(i + 1).Any(_readProperties.Contains);
            }
        }

        private class ChainOperation : Operation
        {
            private readonly string _name;
            private readonly List<Func<IDeviceAccess, byte[], byte[]>> _steps;
            private readonly Dictionary<int, Action<byte[]>> _handlers;
            private readonly Func<byte[], bool> _treatDataAsValid;
            private readonly Action<byte[]> _dataHandler;

            public ChainOperation(string name, List<Func<IDeviceAccess, byte[], byte[]>> steps, Dictionary<int, Action<byte[]>> handlers, Func<byte[], bool> treatDataAsValid, Action<byte[]> dataHandler)
                : base(null, new DeviceInfoProperty { Name = name, ChannelsAware = "NoChannels" })
            {
                _name = name;
                _steps = steps;
                _handlers = handlers;
                _treatDataAsValid = treatDataAsValid;
                _dataHandler = dataHandler;
            }

            public override string Name => _name;

            public override IEnumerable<IOperationResult> Execute(IDeviceAccess deviceAccess, int channel, double timerRate)
            {
                byte[] data = null;
                var answers = new List<byte[]>();
                try
                {
                    foreach (var step in _steps)
                        answers.Add(data = step(deviceAccess, data));
                    if (_treatDataAsValid != null && !_treatDataAsValid(data))
                        return new[] { new OperationResult(DeviceInfoProperty, data, ExecutionResult.Error) };
                    foreach (var handler in _handlers)
                        handler.Value(answers[handler.Key]);
                }
                catch (TimeoutException)
                {
                    return new[] { OperationResult.GetEmpty(DeviceInfoProperty, OperationResultFailCause.None, ExecutionResult.Timeout) };
                }
                catch (Exception e)
                {
                    return new[] { new OperationResult(DeviceInfoProperty, null, ExecutionResult.Error) { CustomMessageInCaseOfError = e.Message } };
                }

                _dataHandler?.Invoke(data);
                return new[] { new OperationResult(DeviceInfoProperty, data, ExecutionResult.Success) };
            }
        }
    }
}
