/*
 * Base of the operations: holds the device description, the property it works on and a value
 * (the value to write, or the value last read). Execute runs the operation's commands through the
 * device access and returns one result per property.
 */
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using System.Collections.Generic;

namespace lanleLor.Communication.Operations
{
    public abstract class Operation : IOperation
    {
        private string _caption;

        protected Operation(DeviceInfo deviceInfo, DeviceInfoProperty deviceInfoProperty, object value = null)
        {
            DeviceInfo = deviceInfo;
            DeviceInfoProperty = deviceInfoProperty;
            Value = value;
        }

        public DeviceInfo DeviceInfo { get; }

        public DeviceInfoProperty DeviceInfoProperty { get; protected set; }

        public object Value { get; set; }

        public virtual string Name => DeviceInfoProperty?.Name ?? GetType().Name;

        private string _userFriendlyName;

        /// <summary>
        /// The name shown to the user; the caption unless one is set.
        /// </summary>
        public virtual string UserFriendlyName
        {
            get { return _userFriendlyName ?? Caption; }
            set { _userFriendlyName = value; }
        }

        public string Caption
        {
            get { return _caption ?? Name; }
            set { _caption = value; }
        }

        public string DetailedInformation { get; set; }

        public abstract IEnumerable<IOperationResult> Execute(IDeviceAccess deviceAccess, int channel, double timerRate);

        public override string ToString()
        {
            return Name;
        }
    }
}
