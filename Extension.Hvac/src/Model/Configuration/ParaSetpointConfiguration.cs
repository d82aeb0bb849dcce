using lanleLor.Base.Interfaces.Communication;
using Knx.Falcon;
using Extension.Hvac.Interfaces;
using Extension.Hvac.Model.Enums;

namespace Extension.Hvac.Model.Configuration
{
    public class ParaSetpointConfiguration : IHvacConfigurationPart
    {

        #region IHvacConfigurationPart

        public virtual int Size { get; } = 28;

        /// <summary>
        /// Initializes the instance from the raw data of the device's configuration data.
        /// These are the 28 bytes which includes component index 50 from 'Get-Value' of indivudal addressing.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="rawData">raw configuration data</param>
        /// <param name="offset">starting index of the configuration data belonging to this configuration part</param>
        public virtual void Initialize(IHvacDevice device, byte[] rawData, ref int offset)
        {
            HvacLogUtils.LogConfigurationBytes(this, rawData, offset, Size);
            HeatingComfortTemperature = rawData[offset + 0];
            CoolingComfortTemperature = rawData[offset + 1];

            ReductionForStandbyHeating = rawData[offset + 2];
            ReductionForEcoHeating = rawData[offset + 3];
            IncreaseForStandbyCooling = rawData[offset + 4];
            IncreaseForEcoCooling = rawData[offset + 5];
            SetpointStandbyHeatingAbsolute = rawData[offset + 6];
            SetpointEconomyHeatingAbsolute = rawData[offset + 7];
            SetpointStandbyCoolingAbsolute = rawData[offset + 8];
            SetpointEconomyCoolingAbsolute = rawData[offset + 9];

            EnabledOperatingModes = (EnabledOperatingModes)((rawData[offset + 17] >> 0) & 0x3);
            SetpointDefinitionAndAdjustment = (SetpointDefinitionAndAdjustment)((rawData[offset + 17] >> 5) & 0x1);

            offset += Size;
        }

        #endregion

        #region Properties
        /// <summary>
        ///     The heating comfort temperature. only used if the ETS parameters have been assigned via the ETS
        /// </summary>
        public byte HeatingComfortTemperature { get; private set; }

        /// <summary>
        ///     The cooling comfort temperature. only used if the ETS parameters have been assigned via the ETS
        /// </summary>
        public byte CoolingComfortTemperature { get; private set; }

        /// <summary>
        ///     The set-back temperature for heating. only used if the ETS parameters have been assigned via the ETS
        /// </summary>
        public byte ReductionForStandbyHeating { get; private set; }

        /// <summary>
        ///     The set-back temperature for heating – Economy. only used if the ETS parameters have been assigned via the ETS
        /// </summary>
        public byte ReductionForEcoHeating { get; private set; }

        /// <summary>
        ///     The set-back temperature for cooling. only used if the ETS parameters have been assigned via the ETS
        /// </summary>
        public byte IncreaseForStandbyCooling { get; private set; }

        /// <summary>
        ///     The set-back temperature for cooling – Economy. only used if the ETS parameters have been assigned via the ETS
        /// </summary>
        public byte IncreaseForEcoCooling { get; private set; }

        /// <summary>
        ///     The setpoint standby heating absolute. only used if the ETS parameters have been assigned via the ETS
        /// </summary>
        public byte SetpointStandbyHeatingAbsolute { get; private set; }

        /// <summary>
        ///     The setpoint economy heating absolute. only used if the ETS parameters have been assigned via the ETS
        /// </summary>
        public byte SetpointEconomyHeatingAbsolute { get; private set; }

        /// <summary>
        ///     The setpoint standby cooling absolute. only used if the ETS parameters have been assigned via the ETS
        /// </summary>
        public byte SetpointStandbyCoolingAbsolute { get; private set; }

        /// <summary>
        ///     The setpoint economy cooling absolute. only used if the ETS parameters have been assigned via the ETS
        /// </summary>
        public byte SetpointEconomyCoolingAbsolute { get; private set; }

        /// <summary>
        ///     The enabled operating modes. only used if the ETS parameters have been assigned via the ETS
        /// </summary>
        public EnabledOperatingModes EnabledOperatingModes { get; private set; }

        /// <summary>
        ///     The setpoint definition and adjustment. only used if the ETS parameters have have been assigned via the ETS
        /// </summary>
        public SetpointDefinitionAndAdjustment SetpointDefinitionAndAdjustment { get; private set; }

        #endregion
    }
}
