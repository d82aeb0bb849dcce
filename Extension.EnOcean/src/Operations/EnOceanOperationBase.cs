/*
 * Drives a command-style exchange with an EnOcean gateway through five device properties: a
 * command id, a parameter block, a start flag, a status byte and a result block. Each step builds
 * a fresh property description from one template, queues a read or write on the shared time-driven
 * command queue, and blocks the caller for up to five seconds while it runs. Subclasses write the
 * id and parameters before the start flag, and read the status or result afterwards.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Communication;
using lanleLor.Communication.Commands;
using lanleLor.Communication.Operations;

namespace lanleLor.EnOcean.Operations
{
    public abstract class EnOceanOperationBase : Operation
    {
        private readonly string _name;
        protected internal const int NumberOfElementsToReadPerOperation = 9;

        public const byte ReadResourceTableCommandId = 0x23;
        public const byte StartCommandExecution = 0x01;
        public const byte StopCommandExecution = 0x00;

        protected EnOceanOperationBase(DeviceInfo deviceInfo, DeviceInfoProperty deviceInfoProperty) : base(deviceInfo, deviceInfoProperty)
        {
        }

        protected EnOceanOperationBase(DeviceInfo deviceInfo, DeviceInfoProperty deviceInfoProperty, object value) : base(deviceInfo, deviceInfoProperty, value)
        {
        }

        protected void SetCommandId(IDeviceAccess deviceAccess, byte commandId)
        {
            // The command id is written as a single unsigned char, matching the template's
            // one-element type.
            var setReadOperationId = new WritePropertyCommand(deviceAccess, GetCommandProperty(), 0, 1, commandId);
            TimeDrivenCommandQueue.Instance.Enqueue(setReadOperationId);
            setReadOperationId.WaitForExecution(5000);
        }

        protected void SetParametersForCommand(IDeviceAccess deviceAccess, byte[] parameters)
        {
            // The whole array goes to the char-block property, so its length is set by the caller;
            // the diagnostic operations pass ten bytes.
            var setDeviceId = new WritePropertyCommand(deviceAccess, GetCommandParametersProperty(), 0, 1, parameters);
            TimeDrivenCommandQueue.Instance.Enqueue(setDeviceId);
            setDeviceId.WaitForExecution(5000);
        }

        protected ExecutionResult StartCommand(IDeviceAccess deviceAccess)
        {
            var setStartProperty = new WritePropertyCommand(deviceAccess, GetStartCommandProperty(), 0, 1, StartCommandExecution);
            TimeDrivenCommandQueue.Instance.Enqueue(setStartProperty);
            setStartProperty.WaitForExecution(5000);
            // Only this step's execution result is returned; the results of the earlier writes are
            // not reported to the caller.
            return setStartProperty.Result;
        }

        protected CommandStatus ReadCommandStatus(IDeviceAccess deviceAccess)
        {
            var readCommandResult = new ReadPropertyCommand(deviceAccess, GetCommandStatusProperty(), Mode.Pull, 0);
            TimeDrivenCommandQueue.Instance.Enqueue(readCommandResult);
            readCommandResult.WaitForExecution(5000);
            // The boxed value is unboxed as an int before narrowing, so it must be an int at run
            // time or the cast throws InvalidCastException; only its low byte reaches
            // CommandStatus.
            return (CommandStatus)(byte)(int)readCommandResult.Value;
        }

        protected byte[] ReadResult(IDeviceAccess deviceAccess, out ExecutionResult result)
        {
            var readCommandResult = new ReadPropertyCommand(deviceAccess, GetPropertyWithResult(), Mode.Pull, 0);
            TimeDrivenCommandQueue.Instance.Enqueue(readCommandResult);
            readCommandResult.WaitForExecution(5000);
            result = readCommandResult.Result;
            // Returns the raw block as read and passes the read's execution result out separately,
            // so callers can check it before using the bytes.
            return (byte[])readCommandResult.Value;
        }

        protected DeviceInfoProperty GetCommandProperty()
        {
            var property = GetDeviceInfoPropertyTemplate();
            property.PropertyId = 0xC9;
            return property;
        }

        protected DeviceInfoProperty GetCommandParametersProperty()
        {
            var property = GetDeviceInfoPropertyTemplate();
            property.EibPropertyDataType = "PT_CHAR_BLOCK";
            property.PropertyId = 0xCA;
            return property;
        }

        protected DeviceInfoProperty GetStartCommandProperty()
        {
            var property = GetDeviceInfoPropertyTemplate();
            property.PropertyId = 0xCB;
            return property;
        }

        protected DeviceInfoProperty GetCommandStatusProperty()
        {
            var property = GetDeviceInfoPropertyTemplate();
            property.PropertyId = 0xCC;
            return property;
        }

        protected DeviceInfoProperty GetPropertyWithResult()
        {
            var property = GetDeviceInfoPropertyTemplate();
            property.EibPropertyDataType = "PT_CHAR_BLOCK";
            property.PropertyId = 0xCD;
            return property;
        }

        protected DeviceInfoProperty GetDeviceInfoPropertyTemplate()
        {
            // A new instance is built on every call, so each getter can overwrite PropertyId and
            // the data type without affecting the others.
            return new DeviceInfoProperty
            {
                EibPropertyDataType = "PT_UNSIGNED_CHAR",
                Elements = 0x01,
                Index = 1,
                Group = "Main",
                ObjectId = 0x04,
                Name = _name
            };
        }
    }
}
