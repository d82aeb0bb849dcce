/*
 * Decodes a channel's manual-control parameter block from raw frames into parameters keyed by
 * handle. The first frame's bytes 2 and 3 give the channel index, each frame's first four bytes
 * are dropped, and each parameter description, in index order, consumes its byte size from the
 * joined payload.
 */
using Extension.Elvotix.Communication.Model;
using Extension.Elvotix.Description.Models;
using Extension.Elvotix.Utils;
using Extension.Elvotix.Communication.Model.Handle;
using Extension.Elvotix.Communication.Model.Parameters;
using System;
using Enum = System.Enum;
using System.Collections.Generic;
using System.Linq;

namespace Extension.Elvotix.Communication.Model
{
    public class ManualControl : IParameterModelBase<ManualControlParameter, ManualControlParameterHandle>
    {
        private List<ManualControlParameter> _parameters;
        public ushort ChannelIndex { get; }
        /// <summary>
        /// Exposes the raw byte of the enable parameter rather than a flag; the lookup throws if
        /// that parameter was not decoded.
        /// </summary>
        public byte ManualOperationEnabled => (byte)GetParameter(ManualControlParameterHandle.PID_MANUAL_CONTROL_ENABLE_MANUAL_CONTROL).Value;

        public ManualControl(List<byte[]> allData, Function function)
        {
            _parameters = new List<ManualControlParameter>();

            var bytes = allData[0];

            ChannelIndex = BigEndian.Create(bytes[2], bytes[3]);

            var data = allData
                    .Select(x => x.Skip(4))
                .SelectMany(x => x)
                .ToList();
            var parameters = function.Parameters
                .All()
                .OrderBy(x => x.Index)
                .ToList();

            var length = 0;
            var dataLength = 0;

            // Offsets depend on every description in index order, including ones whose size is not
            // 1, 2 or 4 and so add no entry.
            foreach (var parameter in parameters)
            {
                length = parameter.ParameterInfo.DatapointTypeInfo.Length / 8;

                // Enum.Parse throws when the description's handle text is not a member of
                // ManualControlParameterHandle, which aborts construction.
                var parameterHandle = (ManualControlParameterHandle)Enum.Parse(typeof(ManualControlParameterHandle), parameter.ParameterInfo.Handle);

                if (length == 1)
                {
                    _parameters.Add(new ManualControlParameter(parameterHandle, data.Skip(dataLength).First(), parameter.Index));
                }

                if (length == 2)
                {
                    var valueBytes = data.Skip(dataLength).Take(length).ToList();

                    ushort value = BigEndian.Create(valueBytes[0], valueBytes[1]);

                    _parameters.Add(new ManualControlParameter(parameterHandle, value, parameter.Index));
                }


                if (length == 4)
                {
                    var valueBytes = data.Skip(dataLength).Take(length).ToList();

                    uint value = BigEndian.Create(valueBytes[0], valueBytes[1], valueBytes[2], valueBytes[3]);

                    _parameters.Add(new ManualControlParameter(parameterHandle, value, parameter.Index));
                }

                dataLength += length;
            }
        }

        /// <summary>
        /// Returns the first parameter with the handle; throws when none matches.
        /// </summary>
        public ManualControlParameter GetParameter(ManualControlParameterHandle manualControlParameterHandle)
        {
            return _parameters.First(x => x.Handle == manualControlParameterHandle);
        }

        public IEnumerable<Extension.Elvotix.Communication.Model.Parameters.IParameter> GetParameters()
        {
            return _parameters;
        }
    }
}
