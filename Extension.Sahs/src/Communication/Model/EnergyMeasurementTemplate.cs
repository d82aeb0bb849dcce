/*
 * Decodes a channel's energy measurement template from raw parameter read blocks, using the device
 * description's parameter list to decide which value sits at which byte offset. The constructor
 * takes the channel index from the first block's header. It strips every block's four-byte header
 * and walks the remaining bytes in parameter Index order, storing one typed parameter per 1-, 2-
 * or 4-byte value. The read-only properties then look values up by handle through GetParameter and
 * turn them into enums or flags.
 */
using Extension.Elvotix.Utils;
using Extension.Elvotix.Communication.Model;
using Extension.Elvotix.Communication.Model.Parameters;
using Extension.Elvotix.Communication.Responses.Parameters;
using Extension.Elvotix.Description.Models;
using Extension.Elvotix.Utils;
using Extension.Elvotix.Communication.Model.Handle;
using Extension.Elvotix.Communication.Model.Parameters;
using Extension.Elvotix.Model.Energy;
using System;
using Enum = System.Enum;
using System.Collections.Generic;
using System.Linq;

namespace Extension.Elvotix.Communication.Model
{
    public class EnergyMeasurementTemplate : IParameterModelBase<EnergyMeasurementTemplateParameter, EnergyMeasurementTemplateParameterHandle>
    {
        #region Private Members

        /// <summary>
        /// Filled once by the constructor and never changed afterwards; every property and
        /// GetParameter read from this list.
        /// </summary>
        private List<EnergyMeasurementTemplateParameter> _parameters;

        #endregion

        #region Public Properties

        public ushort ChannelIndex { get; }
        /// <summary>
        /// The stored Value is narrowed to byte before the enum cast, so only its low byte selects
        /// the unit.
        /// </summary>
        public LoadMonitoringMeasurementUnit MeasurementUnit => (LoadMonitoringMeasurementUnit)(byte)GetParameter(EnergyMeasurementTemplateParameterHandle.PID_ENERGY_MEASUREMENT_TEMPLATE_MEASUREMENT_UNIT_1).Value;
        public MonitoringOption MonitoringOption => (MonitoringOption)(byte)GetParameter(EnergyMeasurementTemplateParameterHandle.PID_ENERGY_MEASUREMENT_TEMPLATE_MONITORING_OPTION).Value;
        public EnergyUnit EnergyUnit => (EnergyUnit)(byte)GetParameter(EnergyMeasurementTemplateParameterHandle.PID_ENERGY_MEASUREMENT_TEMPLATE_ENERGY_VALUE_UNITS).Value;

        /// <summary>
        /// Convert.ToBoolean turns any nonzero value into true. Like every property here, it throws
        /// if the template lacks the parameter, because GetParameter uses First.
        /// </summary>
        public bool IsPowerCalculationFunctionEnabled => Convert.ToBoolean(GetParameter(EnergyMeasurementTemplateParameterHandle.PID_ENERGY_MEASUREMENT_TEMPLATE_POWER_CALCULATION).Value);
        public bool IsEnergyConsumptionFunctionEnabled => Convert.ToBoolean(GetParameter(EnergyMeasurementTemplateParameterHandle.PID_ENERGY_MEASUREMENT_TEMPLATE_ENERGY_CONSUMPTION).Value);
        public bool IsMonitorLoadStatusFunctionEnabled => Convert.ToBoolean(GetParameter(EnergyMeasurementTemplateParameterHandle.PID_ENERGY_MEASUREMENT_TEMPLATE_MONITOR_LOAD_STATUS).Value);
        public bool IsContactSupervisionFunctionEnabled => Convert.ToBoolean(GetParameter(EnergyMeasurementTemplateParameterHandle.PID_ENERGY_MEASUREMENT_TEMPLATE_CONTACT_SUPERVISON).Value);
        public bool IsIntermediateMeterEnabled => Convert.ToBoolean(GetParameter(EnergyMeasurementTemplateParameterHandle.PID_ENERGY_MEASUREMENT_TEMPLATE_INTERMEDIATE_METERS).Value);
        public bool IsAssignedToGroup1 => Convert.ToBoolean(GetParameter(EnergyMeasurementTemplateParameterHandle.PID_ENERGY_MEASUREMENT_TEMPLATE_GROUP_ASSIGN_1).Value);
        public bool IsAssignedToGroup2 => Convert.ToBoolean(GetParameter(EnergyMeasurementTemplateParameterHandle.PID_ENERGY_MEASUREMENT_TEMPLATE_GROUP_ASSIGN_2).Value);
        public bool IsAssignedToGroup3 => Convert.ToBoolean(GetParameter(EnergyMeasurementTemplateParameterHandle.PID_ENERGY_MEASUREMENT_TEMPLATE_GROUP_ASSIGN_3).Value);
        public bool IsAssignedToGroup4 => Convert.ToBoolean(GetParameter(EnergyMeasurementTemplateParameterHandle.PID_ENERGY_MEASUREMENT_TEMPLATE_GROUP_ASSIGN_4).Value);
        /// <summary>
        /// True when either of the two change-via-mireren parameters is nonzero.
        /// </summary>
        public bool IsChangeThresholdMirerenActive => Convert.ToBoolean(GetParameter(EnergyMeasurementTemplateParameterHandle.PID_ENERGY_MEASUREMENT_TEMPLATE_CHANGE_VIA_MIREREN).Value) || Convert.ToBoolean(GetParameter(EnergyMeasurementTemplateParameterHandle.PID_ENERGY_MEASUREMENT_TEMPLATE_CHANGE_VIA_MIREREN_1).Value);

        #endregion

        #region Constructor

        public EnergyMeasurementTemplate(List<byte[]> allData, Extension.Elvotix.Description.Models.Function function)
        {
            _parameters = new List<EnergyMeasurementTemplateParameter>();

            // Only the first block supplies the channel index, read big-endian from its bytes 2
            // and 3; for example, bytes 0x00 0x05 give channel 5.
            var channelParameterData = allData[0];
            ChannelIndex = BigEndian.Create(channelParameterData[2], channelParameterData[3]);

            // The first four bytes of each block are dropped as a header, and the remaining
            // payloads are joined in list order into one stream, so the blocks must be passed in
            // sequence.
            var bytesToRead = allData.Select(x => x.Skip(4)).SelectMany(x => x).ToList();

            // Values are expected in the stream in ascending parameter Index order, so this sort
            // is what lines each parameter up with its bytes.
            var parameters = function.Parameters.All().OrderBy(x => x.Index).ToList();

            var bytesCount = 0;
            var length = 0;
            foreach (var parameter in parameters)
            {
                // Bit width becomes a byte count by integer division, so 16 bits gives 2 and 32
                // gives 4. A width that yields any other count adds no parameter here.
                length = parameter.ParameterInfo.DatapointTypeInfo.Length / 8;

                // Enum.Parse throws if the description's handle name has no matching enum member.
                var parameterHandle = Enum.Parse(typeof(EnergyMeasurementTemplateParameterHandle), parameter.ParameterInfo.Handle) as EnergyMeasurementTemplateParameterHandle?;

                if (length == 1)
                {
                    _parameters.Add(new EnergyMeasurementTemplateParameter((EnergyMeasurementTemplateParameterHandle)parameterHandle, bytesToRead.Skip(bytesCount).First(), parameter.Index));
                }
                if (length == 2)
                {
                    var tmpBytes = bytesToRead.Skip(bytesCount).Take(length).ToList();
                    var value = BigEndian.Create(tmpBytes[0], tmpBytes[1]);
                    _parameters.Add(new EnergyMeasurementTemplateParameter((EnergyMeasurementTemplateParameterHandle)parameterHandle, value, parameter.Index));
                }
                if (length == 4)
                {
                    var tmpBytes = bytesToRead.Skip(bytesCount).Take(length).ToList();
                    var value = BigEndian.Create(tmpBytes[0], tmpBytes[1], tmpBytes[2], tmpBytes[3]);
                    _parameters.Add(new EnergyMeasurementTemplateParameter((EnergyMeasurementTemplateParameterHandle)parameterHandle, value, parameter.Index));
                }

                // The offset advances even when no parameter was added, which keeps every later
                // parameter aligned with its bytes.
                bytesCount += length;
            }
        }

        #endregion

        #region Public Members

        public EnergyMeasurementTemplateParameter GetParameter(EnergyMeasurementTemplateParameterHandle EnergyMeasurementTemplateParameterHandle)
        {
            // Throws InvalidOperationException when no stored parameter has this handle.
            return _parameters.First(x => x.Handle == EnergyMeasurementTemplateParameterHandle);
        }

        public IEnumerable<Extension.Elvotix.Communication.Model.Parameters.IParameter> GetParameters()
        {
            return _parameters;
        }

        #endregion
    }
}
