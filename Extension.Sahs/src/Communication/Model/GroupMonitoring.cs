/*
 * Decodes a channel's group monitoring parameters from raw read blocks into typed parameters, with
 * the device description deciding each value's width and handle. One constructor takes ordered
 * blocks that hold every scalar parameter back to back and skips array parameters. The other takes
 * partial reads, each listing the parameter indexes it answered, and decodes only those
 * parameters. Both strip a four-byte header from each block. The properties then read values by
 * handle through GetParameter.
 */
using Extension.Elvotix.Communication.Model;
using Extension.Elvotix.Communication.Model.Parameters;
using Extension.Elvotix.Communication.Responses.Parameters;
using Extension.Elvotix.Description.Models;
using Extension.Elvotix.Utils;
using Extension.Elvotix.Communication.Model.Parameters;
using Extension.Elvotix.Communication.Model.Handle;
using System;
using Enum = System.Enum;
using System.Collections.Generic;
using System.Linq;
using Extension.Elvotix.Utils;
using Extension.Elvotix.Interfaces;
using Extension.Elvotix.Model.Energy;

namespace Extension.Elvotix.Communication.Model
{
    public class GroupMonitoring : IParameterModelBase<GroupMonitoringParameter, GroupMonitoringParameterHandle>
    {
        #region Private Members

        /// <summary>
        /// Built only by the constructors, so depending on which one ran, it holds either every
        /// scalar parameter or just the requested ones.
        /// </summary>
        private List<GroupMonitoringParameter> _parameters;

        #endregion

        #region Public Properties

        public ushort ChannelIndex { get; }

        /// <summary>
        /// Value is narrowed to byte before the enum cast. Like the other properties, this throws
        /// if the parameter was not decoded.
        /// </summary>
        public MonitoringOption MonitoringOption => (MonitoringOption)(byte)GetParameter(GroupMonitoringParameterHandle.PID_GROUP_MONITORING_MONITORING_OPTION).Value;

        public LoadMonitoringMeasurementUnit MeasurementUnit => (LoadMonitoringMeasurementUnit)(byte)GetParameter(GroupMonitoringParameterHandle.PID_GROUP_MONITORING_MEASUREMENT_UNIT_1).Value;

        public bool IsEnergyConsumptionFunctionEnabled => Convert.ToBoolean(GetParameter(GroupMonitoringParameterHandle.PID_GROUP_MONITORING_ENABLE_ENERGY_CONSUMPTION).Value);

        public bool IsMonitorLoadStatusFunctionEnabled => Convert.ToBoolean(GetParameter(GroupMonitoringParameterHandle.PID_GROUP_MONITORING_MONITOR_LOAD_STATUS).Value);

        public bool IsChangeThresholdMirerenActive => Convert.ToBoolean(GetParameter(GroupMonitoringParameterHandle.PID_GROUP_MONITORING_CHANGE_VIA_MIREREN).Value);

        #endregion

        #region Constructor

        public GroupMonitoring(List<byte[]> allData, Extension.Elvotix.Description.Models.Function function)
        {
            _parameters = new List<GroupMonitoringParameter>();

            var channelParameterData = allData[0];
            // The channel index is read big-endian from bytes 2 and 3 of the first block only.
            ChannelIndex = BigEndian.Create(channelParameterData[2], channelParameterData[3]);

            var bytesToRead = allData.Select(x => x.Skip(4)).SelectMany(x => x).ToList();

            var parameters = function.Parameters.All().OrderBy(x => x.Index).ToList();

            var bytesCount = 0;
            var length = 0;
            foreach (var parameter in parameters)
            {
                // Array parameters are skipped and consume no bytes, so the stream must contain
                // only scalar values.
                if (parameter is Extension.Elvotix.Description.Models.ParameterArray) continue;

                // Integer division turns bits into bytes, so 8 gives 1, 16 gives 2 and 32 gives 4.
                // Other results add nothing but still advance the offset.
                length = parameter.ParameterInfo.DatapointTypeInfo.Length / 8;

                var parameterHandle = Enum.Parse(typeof(GroupMonitoringParameterHandle), parameter.ParameterInfo.Handle) as GroupMonitoringParameterHandle?;

                if (length == 1)
                {
                    _parameters.Add(new GroupMonitoringParameter((GroupMonitoringParameterHandle)parameterHandle, bytesToRead.Skip(bytesCount).First(), parameter.Index));
                }
                if (length == 2)
                {
                    var tmpBytes = bytesToRead.Skip(bytesCount).Take(length).ToList();
                    var value = BigEndian.Create(tmpBytes[0], tmpBytes[1]);
                    _parameters.Add(new GroupMonitoringParameter((GroupMonitoringParameterHandle)parameterHandle, value, parameter.Index));
                }
                if (length == 4)
                {
                    var tmpBytes = bytesToRead.Skip(bytesCount).Take(length).ToList();
                    var value = BigEndian.Create(tmpBytes[0], tmpBytes[1], tmpBytes[2], tmpBytes[3]);
                    _parameters.Add(new GroupMonitoringParameter((GroupMonitoringParameterHandle)parameterHandle, value, parameter.Index));
                }

                bytesCount += length;
            }
        }

        /// <summary>
        /// Builds the model from partial reads. Each argument carries a data block plus the
        /// parameter indexes it answered, so parameters that were not requested are left out of the
        /// model.
        /// </summary>
        public GroupMonitoring(List<ReadAllChannelParametersArgs> readAllChannelParametersArgs, Extension.Elvotix.Description.Models.Function function)
        {
            _parameters = new List<GroupMonitoringParameter>();

            // The channel index is taken from the first argument only, not from the block bytes.
            ChannelIndex = readAllChannelParametersArgs.First().ChannelIndex;

            var parameters = function.Parameters.All().OrderBy(x => x.Index).ToList();

            // Blocks are ordered by BatchIndex, stripped of their four-byte header and
            // concatenated, so the byte stream follows batch order rather than list order.
            var allData = readAllChannelParametersArgs.OrderBy(x => x.BatchIndex).Select(x => x.Data).Select(x => x.Skip(4)).SelectMany(x => x).ToList();
            // All answered indexes are merged and sorted ascending to match the ascending walk
            // over the description's parameters.
            var requestedParameters = readAllChannelParametersArgs.Select(x => x.ParameterIndexes).SelectMany(x => x).OrderBy(x => x).ToList();

            foreach (var parameter in parameters)
            {
                // The description's Index is parsed as hex and compared with the next requested
                // index. For example, with requests [0x01, 0x03] and parameters 00 to 03,
                // parameters 00 and 02 are skipped without consuming bytes, while 01 and 03 read
                // the next values in turn.
                if (requestedParameters.FirstOrDefault() != Convert.ToByte(parameter.Index, 16)) continue;

                var length = parameter.ParameterInfo.DatapointTypeInfo.Length / 8;

                var parameterHandle = Enum.Parse(typeof(GroupMonitoringParameterHandle), parameter.ParameterInfo.Handle) as GroupMonitoringParameterHandle?;

                // A value is added only when enough bytes remain. A short tail drops that
                // parameter, but its request and width are still consumed below.
                if (length == 1 && (allData.Count >= 1))
                {
                    _parameters.Add(new GroupMonitoringParameter((GroupMonitoringParameterHandle)parameterHandle, allData.First(), parameter.Index));
                }
                if (length == 2 && (allData.Count >= 2))
                {
                    var tmpBytes = allData.Take(length).ToList();
                    var value = BigEndian.Create(tmpBytes[0], tmpBytes[1]);
                    _parameters.Add(new GroupMonitoringParameter((GroupMonitoringParameterHandle)parameterHandle, value, parameter.Index));
                }
                if (length == 4 && (allData.Count >= 4))
                {
                    var tmpBytes = allData.Take(length).ToList();
                    var value = BigEndian.Create(tmpBytes[0], tmpBytes[1], tmpBytes[2], tmpBytes[3]);
                    _parameters.Add(new GroupMonitoringParameter((GroupMonitoringParameterHandle)parameterHandle, value, parameter.Index));
                }

                // The consumed bytes and the matched index are removed together, so the next match
                // starts at the following value.
                allData = allData.Skip(length).ToList();
                requestedParameters = requestedParameters.Skip(1).ToList();
            }
        }

        #endregion

        #region Public Members

        public GroupMonitoringParameter GetParameter(GroupMonitoringParameterHandle GroupMonitoringParameterHandle)
        {
            // Throws InvalidOperationException if the handle was not decoded, which can happen
            // after a partial read.
            return _parameters.First(x => x.Handle == GroupMonitoringParameterHandle);
        }

        public IEnumerable<Extension.Elvotix.Communication.Model.Parameters.IParameter> GetParameters()
        {
            return _parameters;
        }

        #endregion
    }
}
