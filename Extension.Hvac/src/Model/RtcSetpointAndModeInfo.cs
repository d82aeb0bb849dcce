/*
 * Decodes a reading of at least seven bytes into channel, instance, room temperature, setpoint,
 * operating mode and heating or cooling mode. Raw temperatures are signed 16-bit values, and a
 * marker value stands for "unavailable".
 */
namespace Extension.Hvac.Model
{
    using System;
    using System.Linq;

    public class RtcSetpointAndModeInfo
    {
        /// <summary>
        /// The raw value 0x7FFF (32767) marks a temperature as unavailable, for both the room
        /// temperature and the setpoint.
        /// </summary>
        private const short TemperatureUnavailableMagicValue = 0x7FFF;

        public byte Channel { get; }

        public byte Instance { get; }

        public short CurrentRoomTemperature { get; }

        public string CurrentRoomTemperatureUserFriendly { get; }

        public bool CurrentRoomTeperatureAvailable { get; }

        public double SetPointTemperature { get; }

        public bool SetPointTemperatureAvailable { get; }

        public OperatingMode OperatingMode { get; }

        public HeatingOrCoolingMode HeatingCoolingMode { get; }

        public RtcSetpointAndModeInfo(byte channel, byte instance, byte[] rawData)
        {
            // With fewer than seven bytes even Channel and Instance stay 0, because they are
            // assigned only after this check.
            if (rawData == null || rawData.Length < 7)
            {
                return;
            }

            this.Channel = channel;
            this.Instance = instance;
            // The room temperature is kept raw, without scaling; only the display text below is
            // scaled.
            this.CurrentRoomTemperature = BitConverter.ToInt16(rawData, 1);

            this.CurrentRoomTeperatureAvailable = this.CurrentRoomTemperature != TemperatureUnavailableMagicValue;

            var setPointTemperature = BitConverter.ToInt16(rawData, 3);

            if (setPointTemperature == TemperatureUnavailableMagicValue)
            {
                this.SetPointTemperature = 0;
            }
            else
            {
                this.SetPointTemperatureAvailable = true;
                // Scaled by 0.01; for example, raw 2150 gives 21.5. An unavailable setpoint keeps
                // 0 and leaves the availability flag false.
                this.SetPointTemperature = setPointTemperature * 0.01f;
            }

            this.OperatingMode = (OperatingMode)rawData[5];
            this.HeatingCoolingMode = (HeatingOrCoolingMode)rawData[6];
            // Re-reads bytes 1 and 2, the same value as CurrentRoomTemperature, to build the
            // display text. For example, raw 2234 renders as 22.3 °C with one decimal using the
            // current culture's separator, and 0x7FFF renders as "--".
            var curRoomTemperatureRawData = rawData.Skip(1).Take(2).ToArray();
            var curRoomTemperature = BitConverter.ToInt16(curRoomTemperatureRawData, 0);

            if (curRoomTemperature == TemperatureUnavailableMagicValue)
            {
                this.CurrentRoomTemperatureUserFriendly = "--";
            }
            else
            {
                var convertedValue = curRoomTemperature * 0.01f;
                this.CurrentRoomTemperatureUserFriendly = $"{convertedValue:F1} °C";
            }
        }
    }
}
