/*
 * Builds one valve channel's settings from its raw configuration record: enum codes and yes/no
 * flags are taken from single bits or bit ranges, and two 16-bit timings from byte pairs read with
 * BitConverter, all at fixed offsets.
 */
using System;
using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.Utils;

namespace lanleLor.Fca.Model.Configuration
{
    public class FcaValveDeviceChannelConfiguration : ChannelConfiguration
    {
        public ValveDeviceType ChannelType { get; }
        public ushort ReversingTimeDelay { get; }
        public AnalogNoYes AutoCalibrationActive { get; }
        public AnalogNoYes SecurityFeatureUnlocked { get; }
        public TypeOfPriority TypeOfPriority1 { get; }
        public AnalogNoYes ComObjValueForPriority1 { get; }
        public TypeOfPriority TypeOfPriority2 { get; }
        public AnalogNoYes ComObjValueForPriority2 { get; }
        public TypeOfPriority TypeOfPriority3 { get; }
        public AnalogNoYes ComObjValueForPriority3 { get; }
        public AnalogNoYes CharacteristicCurveActive { get; }
        public ControlType ControlType { get; }
        public ControlValueUsedAs ControlValueUsedAs { get; }
        public HeatingOrCooling HeatingOrCooling { get; }
        public AnalogNoYes ActivateMonitoringControlValues { get; }
        public AnalogNoYes Purge { get; }
        public byte ValvePartner { get; }
        public ushort CyclicTimeOpenClose { get; }
        
        /// <summary>
        /// No length check is made: BitConverter.ToUInt16 at offset 28 throws for records shorter
        /// than 30 bytes, and ValvePartner needs at least 50.
        /// </summary>
        public FcaValveDeviceChannelConfiguration(byte[] bytes)
        {
            Identifier = (AnalogChannelIdentifier) BitUtils.GetRangeAsByte(bytes[0], 0, 3);
            ChannelType = (ValveDeviceType)bytes[1];
            // Bytes 28 and 29 form the delay in platform byte order, little-endian on common
            // hardware.
            ReversingTimeDelay = BitConverter.ToUInt16(bytes, 28);
            AutoCalibrationActive = BitUtils.GetBitAsByte(bytes[23], 1).ToNoYes();
            SecurityFeatureUnlocked = BitUtils.GetBitAsByte(bytes[8], 1).ToNoYes();
            // The three priority blocks start four bytes apart, at 9, 13 and 17, each with its
            // type in the low bit range and its object value in bit 2.
            TypeOfPriority1 = (TypeOfPriority) BitUtils.GetRangeAsByte(bytes[9], 0, 1);
            ComObjValueForPriority1 = BitUtils.GetBitAsByte(bytes[9], 2).ToNoYes();
            TypeOfPriority2 = (TypeOfPriority)BitUtils.GetRangeAsByte(bytes[13], 0, 1);
            ComObjValueForPriority2 = BitUtils.GetBitAsByte(bytes[13], 2).ToNoYes();
            TypeOfPriority3 = (TypeOfPriority)BitUtils.GetRangeAsByte(bytes[17], 0, 1);
            ComObjValueForPriority3 = BitUtils.GetBitAsByte(bytes[17], 2).ToNoYes();
            CharacteristicCurveActive = BitUtils.GetBitAsByte(bytes[31], 0).ToNoYes();
            // Byte 47 packs several settings: bit 0 the monitoring flag, bit 5 how the control
            // value is used and bit 6 the control type.
            ControlValueUsedAs = (ControlValueUsedAs) BitUtils.GetBitAsByte(bytes[47], 5);
            ControlType = (ControlType) BitUtils.GetBitAsByte(bytes[47], 6);
            ActivateMonitoringControlValues = BitUtils.GetBitAsByte(bytes[47], 0).ToNoYes();
            HeatingOrCooling = (HeatingOrCooling) BitUtils.GetBitAsByte(bytes[48], 1);
            Purge = BitUtils.GetBitAsByte(bytes[40], 0).ToNoYes();
            ValvePartner = bytes[49];
            // Bytes 24 and 25 form the open/close cycle time.
            CyclicTimeOpenClose = BitConverter.ToUInt16(bytes, 24);


        }
    }
}
