/*
 * A request to read a property (no value), to write it (a value), or to run a ready operation.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;

namespace lanleLor.Communication.Operations
{
    public class OperationRequest : IOperationRequest
    {
        private string _detailedInformation;

        /// <summary>
        /// This is a property request: a null value makes it a read and any other value a write.
        /// Operation stays null.
        /// </summary>
        public OperationRequest(DeviceInfoProperty deviceInfoProperty, object value = null)
        {
            DeviceInfoProperty = deviceInfoProperty;
            Value = value;
        }

        /// <summary>
        /// This wraps a ready operation. The property is taken from the operation, so it must not
        /// be null, and Value stays null.
        /// </summary>
        public OperationRequest(IOperation operation)
        {
            Operation = operation;
            DeviceInfoProperty = operation.DeviceInfoProperty;
        }

        public DeviceInfoProperty DeviceInfoProperty { get; }

        public object Value { get; }

        public IOperation Operation { get; }

        /// <summary>
        /// The operation's name comes first; for an operation built on a property, that is the
        /// property's name or else its type name.
        /// </summary>
        public string Name => Operation?.Name ?? DeviceInfoProperty?.Name;

        public string DetailedInformation
        {
            // With an operation, the detailed information is kept on the operation itself, so
            // setting it here also changes what the operation reports. Otherwise it is kept in
            // this request.
            get { return Operation != null ? Operation.DetailedInformation : _detailedInformation; }
            set
            {
                if (Operation != null)
                    Operation.DetailedInformation = value;
                else
                    _detailedInformation = value;
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
