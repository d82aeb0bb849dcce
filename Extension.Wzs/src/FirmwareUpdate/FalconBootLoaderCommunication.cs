/*
 * Drives the device's bootloader over the bus by reading and writing properties of object 6
 * through ICommunicationService. Each telegram type maps to its own property id, and a payload's
 * lower half is written from index 1 and its higher half from index 9. The boot state is read back
 * from property 0xCF with a short retry. Write failures are only logged, so callers learn whether
 * a step worked from the next GetBootState call.
 */
using System;

using lanleLor.Communication.Interfaces;
using lanleLor.Communication.Operations;
using lanleLor.Base;
using lanleLor.Base.Interfaces.Communication;
using lanleLor.Base.Logger;
using lanleLor.Wzs.Exceptions;
using lanleLor.Wzs.FirmwareUpdate.States;
using lanleLor.Wzs.Model;
using lanleLor.Wzs.Firmware;

using lanleLor.Utils;
using System.Threading;
using System.Linq;

namespace lanleLor.Wzs.FirmwareUpdate
{
    public class FalconBootLoaderCommunication : IBootLoaderCommunication
    {
        /// <summary>
        /// Pause in milliseconds between boot-state reads while the sensor still reports that it is
        /// busy.
        /// </summary>
        private const int BootStateReadInterval = 1000;//As defined in requirements

        //Definitons of Falcon properties for accessing bootloader
        public const byte BootBaseTelegramPropertyId = 0xC9;
        public const byte NormalTelegramPropertyId = 0xCA;
        public const byte BootEndTelegramPropertyId = 0xCB;
        public const byte BootStartTelegramPropertyId = 0xCE;
        public const byte ShortTelegramPropertyId = 0xD0;
        public const byte BootStateTelegramPropertyId = 0xCF;

        private readonly ICommunicationService _communicationService;
        private readonly DeviceInfo _deviceInfo;

        private readonly Logger _logger = Logger.GetLogger();

        public FalconBootLoaderCommunication(ICommunicationService communicationService, DeviceInfo deviceInfo )
        {
            _communicationService = communicationService;
            _deviceInfo = deviceInfo;
        }

        /// <summary>
        /// Maps a telegram to the property it is written to; any type outside the four handled
        /// throws ArgumentException.
        /// </summary>
        private byte GetPropertyId(Telegram telegram)
        {
            switch (telegram.TelegramType)
            {
                case TelegramType.Normal:
                    return NormalTelegramPropertyId;
                case TelegramType.Short:
                    return ShortTelegramPropertyId;
                case TelegramType.BootBase:
                    return BootBaseTelegramPropertyId;
                case TelegramType.End:
                    return BootEndTelegramPropertyId;
                default:
                    throw new ArgumentException(string.Format("Unknown telegram type: {0}", telegram.TelegramType));
            }
        }

        public BootState GetBootState()
        {
            // Makes at most three reads and returns the first state other than
            // WaitingForSensorResposne. A waiting answer is followed by a one-second sleep, even
            // after the third read, so a silent sensor costs about three seconds plus read time
            // before the exception.
            for (int LoopCount = 0; LoopCount < 3; LoopCount++)
            {
                BootState CurrentBootState = InternalGetBootState();
                if (CurrentBootState != BootState.WaitingForSensorResposne)
                {
                    return CurrentBootState;
                }

                Thread.Sleep(BootStateReadInterval);
            }

            throw new WaitingForSensorResponseException("WES/A is not responding");
        }

        /// <summary>
        /// Reads the seven-element property the code names PID_BOOT_VERSION and passes the first
        /// result's value, converted to bytes, to BootloaderInformation.
        /// </summary>
        public BootloaderInformation ReadVersionInformation()
        {
            var deviceInfo = GetDeviceInfoPropertyTemplate();
            deviceInfo.Name = "PID_BOOT_VERSION";
            deviceInfo.PropertyId = 0xCC;
            deviceInfo.Elements = 7;
            deviceInfo.PropertiesAccess = new PropertiesAccessModeDirect();

            var operation = new DirectReadOperation(new OperationRequest(deviceInfo), deviceInfo: _deviceInfo);
            var propertyReadRequestResults = _communicationService.ExecuteOperation(operation);

            return new BootloaderInformation(ArrayUtils.ConvertToByteArray(propertyReadRequestResults.First().Value));
        }

        public void SendBootStart()
        {
            DeviceInfoProperty deviceInfoProperty = GetDeviceInfoPropertyTemplate();
            deviceInfoProperty.PropertyId = BootStartTelegramPropertyId;
            // The payload is a single byte of value zero, written to the boot-start property.
            GenericWrite(deviceInfoProperty, new byte[1]);
        }

        public void SendTelegram(Telegram telegram)
        {
            var deviceInfoProperty = GetDeviceInfoPropertyTemplate();
            deviceInfoProperty.PropertyId = GetPropertyId(telegram);
            // The element count follows the payload length, which is nine for chunked telegrams.
            deviceInfoProperty.Elements = (byte)telegram.Data.Length;
            // With nine-byte halves, the lower half fills elements 1 to 9 and the higher half
            // fills 10 to 18, so the two telegrams of a line sit side by side in the property.
            deviceInfoProperty.Index = telegram.FirmwareBlockPart == FirmwareBlockPart.Lower ? 1 : 9;

            GenericWrite(deviceInfoProperty, telegram.Data);
        }

        private BootState InternalGetBootState()
        {
            var deviceInfo = GetDeviceInfoPropertyTemplate();

            deviceInfo.PropertyId = BootStateTelegramPropertyId;
            var operation = new DirectReadOperation(new OperationRequest(deviceInfo), deviceInfo: _deviceInfo);
            var propertyReadRequestResults = _communicationService.ExecuteOperation(operation);
            var result = propertyReadRequestResults.First().Value;

            // The read value may come back as a plain int, or as an int or byte array whose first
            // element is used; any other shape throws InvalidOperationException. The cast does not
            // check the number, so a value outside BootState reaches the caller unchanged.
            if (result is int)
            {
                return (BootState)(int)result;
            }
            else if (result is int[] || result is byte[])
            {
                return (BootState)ArrayUtils.ConvertToIntArray(result)[0];
            }
            else
            {
                throw new InvalidOperationException();
            }
        }

        private void GenericWrite(DeviceInfoProperty deviceInfoProperty, object value)
        {
            var operation = new WriteOnlyOperation(new OperationRequest(deviceInfoProperty, value), _deviceInfo);
            var operationResults = _communicationService.ExecuteOperation(operation);
            // Each failed result is logged at info level and otherwise ignored; no exception
            // leaves this method.
            foreach (var operationResult in operationResults)
            {
                if (operationResult.FailCause != OperationResultFailCause.None)
                {
                    _logger.LogInfo("Boot loader operation on property {0} fail cause: {1}", operationResult.Property, operationResult.FailCause);
                }
            }
        }

        private DeviceInfoProperty GetDeviceInfoPropertyTemplate()
        {
            // A fresh object is created on every call, so callers can change its id, index and
            // element count without affecting each other.
            DeviceInfoProperty deviceInfoProperty = new DeviceInfoProperty()
                                                    {
                                                        ObjectId = 0x06,
                                                        EibPropertyDataType = "PT_UNSIGNED_CHAR",
                                                        Index = 1,
                                                        Elements = 1,
                                                        Group = "Boot"
                                                    };
            return deviceInfoProperty;
        }
    }
}
