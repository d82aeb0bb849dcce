/*
 * Extension methods that turn raw device bytes, and one int, into the plugin's enum types, and map
 * two of those enums to a display Status. The byte conversions are plain casts, so a value the
 * enum does not name still converts without error and comes back as an unnamed enum value.
 */
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.Base;
using lanleLor.Utils;

namespace lanleLor.AnalogDevice
{
    public static class AnalogDeviceConverters
    {
        /// <summary>
        /// No range check: any byte converts, including values that match no AnalogInstanceUse
        /// member.
        /// </summary>
        public static AnalogInstanceUse ToInstanceUse(this byte value)
        {
            return (AnalogInstanceUse) value;
        }
        
        public static AnalogNoYes ToNoYes(this byte value)
        {
            return (AnalogNoYes) value;
        }
        
        /// <summary>
        /// Same unchecked cast as the other byte converters.
        /// </summary>
        public static AnalogChannelIdentifier ToChannelIdentifier(this byte value) => (AnalogChannelIdentifier)value;

        public static AnalogObjectDataType ToObjectDataType(this byte value)
        {
            return (AnalogObjectDataType)value;
        } 
        
        public static AnalogSignalType ToSignalType(this byte value)
        {
            return (AnalogSignalType)value;
        }

        public static AnalogInputFilterType ToInputFilterType(this byte value)
        {
            return (AnalogInputFilterType)value;
        }

        public static AnalogObjectSendMode ToObjectSendMode(this byte value)
        { 
            return (AnalogObjectSendMode)value; 
        }


        public static AnalogFactorOutputValue ToFactorOutputValue(this byte value)
        {
            return (AnalogFactorOutputValue)value;
        }
        

        public static AnalogWireResistanceCompensation ToWireResistanceCompensation(this byte value)
        {
            return (AnalogWireResistanceCompensation)value;
        }

        public static AnalogKTYSensorType ToKTYSensorType(this byte value)
        {
            return (AnalogKTYSensorType)value;
        }

        /// <summary>
        /// The member name keeps the enum's spelling, Inputlevel.
        /// </summary>
        public static AnalogActiveRelayInputlevel ToActiveRelayInputlevel(this byte value)
        {
            return (AnalogActiveRelayInputlevel)value;
        }

        public static AnalogSendType ToSendType(this byte value)
        {
            return (AnalogSendType)value;
        }

        public static AnalogObjectType ToObjectType(this byte value)
        {
            return (AnalogObjectType)value;
        }

        /// <summary>
        /// The method name is spelled ToArithemticOperation, and callers must use that spelling.
        /// </summary>
        public static AnalogArithmeticOperationType ToArithemticOperation(this byte value)
        {
            return (AnalogArithmeticOperationType)value;
        }


        public static AnalogCompareOperationType ToCompareOperation(this byte value)
        {
            return (AnalogCompareOperationType)value;
        }

        public static AnalogFunctiontype ToFunctionType(this byte value)
        {
            return (AnalogFunctiontype)value;
        }

        public static AnalogError ToError(this byte value)
        {
            return (AnalogError)value;
        }

        public static AnalogProgress ToProgress(this byte value)
        {
            return (AnalogProgress)value;
        }

        /// <summary>
        /// The method name is spelled ToTresholdState, and callers must use that spelling.
        /// </summary>
        public static AnalogThresholdState ToTresholdState(this byte value)
        {
            return (AnalogThresholdState)value;
        }

        /// <summary>
        /// Only InUse maps to StatusIsOk; every other value, including undefined raw values, maps
        /// to StatusIsOff.
        /// </summary>
        public static Status ToStatus(this AnalogInstanceUse value)
        {
            return value == AnalogInstanceUse.InUse ? Status.StatusIsOk : Status.StatusIsOff;
        }

        /// <summary>
        /// Only Yes maps to StatusIsOk; No and any undefined value map to StatusIsOff.
        /// </summary>
        public static Status ToStatus(this AnalogNoYes value)
        {
            return value == AnalogNoYes.Yes ? Status.StatusIsOk : Status.StatusIsOff;
        }

        public static AnalogDSTActive ToDSTActive(this byte value)
        {
            return (AnalogDSTActive) value;
        }

        public static AnalogGPSDataQuality ToGPSQuality(this byte value)
        {
            return (AnalogGPSDataQuality)value;
        }

        public static AnalogDetectedSensorType ToDetectedSensorType(this byte value)
        {
            return (AnalogDetectedSensorType)value;
        }

        /// <summary>
        /// The only converter that takes an int, so values wider than a byte convert without
        /// truncation.
        /// </summary>
        public static AnalogTime ToTime(this int value)
        {
            return (AnalogTime)value;
        }
    }
}
