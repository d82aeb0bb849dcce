/*
 * Writes valve-channel values to the device as immediate bus operations. Each call encodes the
 * channel with threshold 0 into one header byte and builds a byte payload that starts with fixed
 * operation and property identifiers. The payload is wrapped in a single property 0xCA write on
 * the given object and scheduled on the shared communication controller for immediate execution.
 */
namespace lanleLor.Fca.Model
{
  using System.Collections.Generic;
  using lanleLor.AnalogDevice;
  using lanleLor.AnalogDevice.Interfaces;
  using lanleLor.AnalogDevice.Services;
  using lanleLor.Base.Interfaces;
  using lanleLor.Communication.PropertiesGenerator;
  using Knx.Bus.Common;

  public class FcaValveValueSetter : ValueSetterServiceBase<FcaDeviceDescriptor>, IFcaValveValueSetter
  {
    public FcaValveValueSetter(
      IConversionService conversionService,
      ICommunicationControllerService communicationControllerService,
      FcaDeviceDescriptor analogDeviceDescriptor,
      FcaDeviceInfoPropertiesGenerator fcaDeviceInfoPropertiesGenerator)
      : base(
        conversionService,
        communicationControllerService.ControllerInstance,
        analogDeviceDescriptor)
    {
    }

    public void SetValue(byte channelIndex, object value, byte objectIdx)
    {
      // The value is unboxed directly to byte, so anything other than a boxed byte (an int, for
      // example) throws InvalidCastException; the access type is always exclusive access.
      this.SetValue(channelIndex, (byte)value, AccessType.ExclusiveAccess, objectIdx);
    }

    public void ResetValue(byte channelIndex, byte objectIdx)
    {
      // Uses the same channel and threshold encoding as SetValue.
      byte dataHigh = Utils.EncodeInputChannelAndThresholdNumber(channelIndex, 0);

      const byte OPERATION_ID = 0x32;
      const byte PROPERTY_ID = 0x0B;

      // Uses the same header as SetValue, but 0x00 sits where the access type goes and no value
      // byte follows, giving four bytes instead of five.
      var properties = new List<byte> { OPERATION_ID, PROPERTY_ID, dataHigh, 0x00 };

      var resetValueOperation = new OperationBasedBuilder()
        .WriteProperty(0xCA, objectIdx, properties.ToArray(), PropertyDataType.PT_UNSIGNED_CHAR)
        .BuildOperation("ResetValue");

      this.CommunicationController.ScheduleOperationForImmediateExecution(resetValueOperation);
    }

    public void SetValue(byte channelIndex, object value)
    {
      // Falls back to the descriptor's valve object index when the caller gives no object index.
      this.SetValue(channelIndex, value, this.AnalogDeviceDescriptor.ValveDevicesObjectIndex);
    }

    private void SetValue(byte channelIndex, byte value, AccessType accessType, byte objectIdx)
    {
      byte dataHigh = Utils.EncodeInputChannelAndThresholdNumber(channelIndex, 0);

      const byte OPERATION_ID = 0x32;
      const byte PROPERTY_ID = 0x0B;

      // The payload holds five bytes: operation id, property id, encoded channel, access type,
      // value.
      var properties = new List<byte> { OPERATION_ID, PROPERTY_ID, dataHigh, (byte)accessType, value };

      var resetValueOperation = new OperationBasedBuilder()
        .WriteProperty(0xCA, objectIdx, properties.ToArray(), PropertyDataType.PT_UNSIGNED_CHAR)
        .BuildOperation("SetValue");

      this.CommunicationController.ScheduleOperationForImmediateExecution(resetValueOperation);
    }
  }
}
