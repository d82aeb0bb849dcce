/*
 * Holds one property-type/length/data entry of a flexible file and validates it during
 * construction. A constructed instance therefore has a known property type, a length equal to the
 * fixed size its type requires (where there is one), and a data array of exactly that length. The
 * constructor converts the type byte first, then stores the length and the data, and only then
 * runs CheckDataLength, which needs all three.
 */
using System;

namespace Extension.Elvotix.Communication.Parser.FlexibleFileFormat
{
    public class DataTriplet
    {
        /// <summary>
        /// Marker that GetExpectedDataLength returns for variable-length types; -1 can never equal
        /// a real length, so it can't be mistaken for a fixed size.
        /// </summary>
        private const int AllDataLengthsAreAvalible = -1;

        public PropertyType PropertyType { get; }
        public int DataLength { get; }
        public byte[] Data { get; }
        
        public DataTriplet(byte propertyType, int dataLengthBytes, byte[] data)
        {
            PropertyType = CalculatePropertyType(propertyType);
            DataLength = dataLengthBytes;
            Data = data;

            CheckDataLength();
        }

        private PropertyType CalculatePropertyType(byte propertyType)
        {
            try
            {
                return (PropertyType) propertyType;
            }
            catch
            {
                throw new ArgumentException("Poperty type of data block is not known.");
            }
        }

        /// <summary>
        /// Runs two checks in order: the declared length against the type's fixed size, then the
        /// declared length against the bytes actually present. A FileType entry declaring 3 fails
        /// the first check; a CRC16 entry declaring 2 but holding only 1 byte passes the first and
        /// fails the second.
        /// </summary>
        private void CheckDataLength()
        {
            int expectedDataLength = GetExpectedDataLength(PropertyType);
            bool dataLengthIsInvalid = DataLength != expectedDataLength && expectedDataLength != AllDataLengthsAreAvalible;

            if (dataLengthIsInvalid)
            {
                throw new ArgumentException(string.Format("{0} is not expected data length for {1}", DataLength, PropertyType));
            }

            if (DataLength != Data.Length)
            {
                throw new ArgumentException(string.Format("{0} must be same as {1}", DataLength, "Length"));
            }
        }

        /// <summary>
        /// Gives the fixed data size in bytes for each property type, or the marker value when any
        /// size is allowed.
        /// </summary>
        private int GetExpectedDataLength(PropertyType propertyType)
        {
            switch (propertyType)
            {
                case PropertyType.CRC16:
                case PropertyType.FirmwareVersion:
                case PropertyType.FileType:
                    return 2;

                case PropertyType.Payload:
                case PropertyType.ManufacturerString:
                case PropertyType.DescriptionString:
                case PropertyType.GenericDeviceDescriptionLayout:
                case PropertyType.GenericDeviceDescriptionValues:
                case PropertyType.MCBPayload:
                    return AllDataLengthsAreAvalible;

                case PropertyType.ManufacturerAndDeviceId:
                case PropertyType.UniqueFirmwareId:
                    return 4;

                case PropertyType.TargetId:
                case PropertyType.BinaryBlockId:                
                case PropertyType.GenericDeviceDescriptionVersion:
                    return 1;

                case PropertyType.MCBDescription:
                    return 14;
                 
                // Reached for any value outside the enum, such as a type byte of 0x0F or higher,
                // because all 15 members have a case above.
                default:
                    throw new ArgumentException(string.Format("{0} is not know property type.", propertyType));
            }
        }
    }
}
