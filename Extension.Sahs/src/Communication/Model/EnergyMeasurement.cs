/*
 * Decodes one channel's energy-measurement parameter block from raw response frames into typed
 * parameters keyed by handle, and exposes them through read-only properties. The constructor walks
 * the function's parameter descriptions in index order and slices one joined byte stream by each
 * description's size, so the description order must match the byte layout exactly. Every property
 * is recomputed on each access through GetParameter, which searches the decoded list.
 */
using Extension.Elvotix.Communication.Model;
using Extension.Elvotix.Description.Models;
using Extension.Elvotix.Utils;
using Extension.Elvotix.Communication.Model.Handle;
using Extension.Elvotix.Communication.Model.Parameters;
using Extension.Elvotix.Model.Energy;
using Extension.Elvotix.Model.Shutter;
using System;
using Enum = System.Enum;
using System.Collections.Generic;
using System.Linq;

namespace Extension.Elvotix.Communication.Model
{
    public class EnergyMeasurement : IParameterModelBase<EnergyMeasurementParameter, EnergyMeasurementParameterHandle>
    {
        /// <summary>
        /// Decoded parameters in the order their descriptions were sorted by Index; lookups by
        /// handle take the first match, so a duplicated handle hides later entries.
        /// </summary>
        private List<EnergyMeasurementParameter> _parameters;

        public ushort ChannelIndex { get; }

        /// <summary>
        /// Throws if the unit parameter was not among the decoded ones, because GetParameter uses
        /// First.
        /// </summary>
        public LoadMonitoringMeasurementUnit MeasurementUnit => (LoadMonitoringMeasurementUnit)(byte)GetParameter(EnergyMeasurementParameterHandle.PID_ENERGY_MEASUREMENT_MEASUREMENT_UNIT_1).Value;

        public MonitoringOption MonitoringOption => (MonitoringOption)(byte)GetParameter(EnergyMeasurementParameterHandle.PID_ENERGY_MEASUREMENT_MONITORING_OPTION).Value;
        public CurrentUnit CurrentUnit => (CurrentUnit)(byte)GetParameter(EnergyMeasurementParameterHandle.PID_ENERGY_MEASUREMENT_CURRENT_MEASUREMENT_UNITS).Value;
        public EnergyUnit EnergyUnit => (EnergyUnit)(byte)GetParameter(EnergyMeasurementParameterHandle.PID_ENERGY_MEASUREMENT_ENERGY_VALUE_UNITS).Value;

        /// <summary>
        /// Each flag reads true when its stored value is nonzero, as Convert.ToBoolean does for
        /// numbers.
        /// </summary>
        public bool IsPowerCalculationFunctionEnabled => Convert.ToBoolean(GetParameter(EnergyMeasurementParameterHandle.PID_ENERGY_MEASUREMENT_POWER_CALCULATION).Value);
        public bool IsEnergyConsumptionFunctionEnabled => Convert.ToBoolean(GetParameter(EnergyMeasurementParameterHandle.PID_ENERGY_MEASUREMENT_ENERGY_CONSUMPTION).Value);
        public bool IsMonitorLoadStatusFunctionEnabled => Convert.ToBoolean(GetParameter(EnergyMeasurementParameterHandle.PID_ENERGY_MEASUREMENT_MONITOR_LOAD_STATUS).Value);
        public bool IsContactSupervisionFunctionEnabled => Convert.ToBoolean(GetParameter(EnergyMeasurementParameterHandle.PID_ENERGY_MEASUREMENT_CONTACT_SUPERVISON).Value);
        public bool IsIntermediateMeterEnabled => Convert.ToBoolean(GetParameter(EnergyMeasurementParameterHandle.PID_ENERGY_MEASUREMENT_INTERMEDIATE_METERS).Value);

        public bool UseEnergyConsumptionTemplate => Convert.ToBoolean(GetParameter(EnergyMeasurementParameterHandle.PID_ENERGY_MEASUREMENT_USE_TEMPLATE_2).Value);
        public bool UseLoadMonitoringTemplate => Convert.ToBoolean(GetParameter(EnergyMeasurementParameterHandle.PID_ENERGY_MEASUREMENT_USE_TEMPLATE_3).Value);
        public bool UseContactStatusSupervisionTemplate => Convert.ToBoolean(GetParameter(EnergyMeasurementParameterHandle.PID_ENERGY_MEASUREMENT_USE_TEMPLATE_4).Value);

        public bool IsAssignedToGroup1 => Convert.ToBoolean(GetParameter(EnergyMeasurementParameterHandle.PID_ENERGY_MEASUREMENT_GROUP_ASSIGN_1).Value);
        public bool IsAssignedToGroup2 => Convert.ToBoolean(GetParameter(EnergyMeasurementParameterHandle.PID_ENERGY_MEASUREMENT_GROUP_ASSIGN_2).Value);
        public bool IsAssignedToGroup3 => Convert.ToBoolean(GetParameter(EnergyMeasurementParameterHandle.PID_ENERGY_MEASUREMENT_GROUP_ASSIGN_3).Value);
        public bool IsAssignedToGroup4 => Convert.ToBoolean(GetParameter(EnergyMeasurementParameterHandle.PID_ENERGY_MEASUREMENT_GROUP_ASSIGN_4).Value);

        /// <summary>
        /// Either of two parameters can enable this; the second is looked up only when the first is
        /// zero, so a missing second parameter throws only in that case.
        /// </summary>
        public bool IsChangeThresholdMirerenActive => Convert.ToBoolean(GetParameter(EnergyMeasurementParameterHandle.PID_ENERGY_MEASUREMENT_CHANGE_VIA_MIREREN).Value) || Convert.ToBoolean(GetParameter(EnergyMeasurementParameterHandle.PID_ENERGY_MEASUREMENT_CHANGE_VIA_MIREREN_1).Value);


        /// <summary>
        /// Expects at least one frame; the first frame's bytes 2 and 3 give the channel index, and
        /// every frame contributes its bytes after the fourth to the payload.
        /// </summary>
        public EnergyMeasurement(List<byte[]> allData, Function function)
        {
            _parameters = new List<EnergyMeasurementParameter>();

            var bytes = allData[0];

            ChannelIndex = BigEndian.Create(bytes[2], bytes[3]);

            // Joins frame payloads in list order, so frames must be supplied in sequence for the
            // offsets below to line up; later frames' headers are dropped without being checked.
            var data = allData
                    .Select(x => x.Skip(4))
                .SelectMany(x => x)
                .ToList();
            // Sorting by Index defines the byte layout: for sizes 1, 2, 1 in index order the
            // values start at payload offsets 0, 1 and 3.
            var parameters = function.Parameters
                .All()
                .OrderBy(x => x.Index)
                .ToList();

            var length = 0;
            var dataLength = 0;

            foreach (var parameter in parameters)
            {
                // Bit length converted to whole bytes by integer division, so 16 becomes 2 and a
                // sub-byte length such as 1 becomes 0.
                length = parameter.ParameterInfo.DatapointTypeInfo.Length / 8;

                // The description's handle text must name a member of the handle enum; Enum.Parse
                // throws otherwise.
                var parameterHandle = (EnergyMeasurementParameterHandle)Enum.Parse(typeof(EnergyMeasurementParameterHandle), parameter.ParameterInfo.Handle);

                // A one-byte value is stored as the raw byte; First throws if the payload has run
                // out.
                if (length == 1)
                {
                    _parameters.Add(new EnergyMeasurementParameter(parameterHandle, data.Skip(dataLength).First(), parameter.Index));
                }

                // Two bytes are combined by BigEndian.Create; fewer than two remaining bytes make
                // the index access throw.
                if (length == 2)
                {
                    var valueBytes = data.Skip(dataLength).Take(length).ToList();

                    ushort value = BigEndian.Create(valueBytes[0], valueBytes[1]);

                    _parameters.Add(new EnergyMeasurementParameter(parameterHandle, value, parameter.Index));
                }


                // Sizes other than 1, 2 and 4 create no entry, yet the offset below still advances
                // by their size, so later values stay aligned.
                if (length == 4)
                {
                    var valueBytes = data.Skip(dataLength).Take(length).ToList();

                    uint value = BigEndian.Create(valueBytes[0], valueBytes[1], valueBytes[2], valueBytes[3]);

                    _parameters.Add(new EnergyMeasurementParameter(parameterHandle, value, parameter.Index));
                }

                dataLength += length;
            }
        }

        /// <summary>
        /// Linear search by handle; throws InvalidOperationException when no decoded parameter has
        /// that handle.
        /// </summary>
        public EnergyMeasurementParameter GetParameter(EnergyMeasurementParameterHandle energyMeasurementParameterHandle)
        {
            return _parameters.First(x => x.Handle == energyMeasurementParameterHandle);
        }

        /// <summary>
        /// Returns the internal list itself as the interface type, without copying.
        /// </summary>
        public IEnumerable<Extension.Elvotix.Communication.Model.Parameters.IParameter> GetParameters()
        {
            return _parameters;
        }
    }
}
