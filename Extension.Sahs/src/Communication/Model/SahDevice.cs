/*
 * Decodes raw byte frames into a list of typed parameters, where the layout comes from the
 * function's parameter list sorted by Index. The constructor reads the channel index from the
 * first frame's header. It then walks one shared byte stream, taking each parameter's width from
 * its datapoint length in turn. GetParameter and GetParameters only read the list the constructor
 * built.
 */
using System.Collections.Generic;
using System.Linq;
using Extension.Elvotix.Communication.Model;
using Extension.Elvotix.Communication.Model.Parameters;
using Extension.Elvotix.Description.Models;
using Extension.Elvotix.Utils;
using Extension.Elvotix.Communication.Model.Handle;
using Extension.Elvotix.Communication.Model.Parameters;

namespace Extension.Elvotix.Communication.Model
{
    public class SahDevice : IParameterModelBase<SahDeviceParameter, SahDeviceParameterHandle>
    {
        private List<SahDeviceParameter> _parameters;

        public ushort ChannelIndex { get; }

        public SahDevice(List<byte[]> allData, Function function)
        {
            _parameters = new List<SahDeviceParameter>();
            // The channel index comes from bytes 2 and 3 of the first frame alone, so allData
            // needs at least one array of at least four bytes.
            var filledData = allData[0];
            ChannelIndex = BigEndian.Create(filledData[2], filledData[3]);
            // The first four bytes of every frame are dropped and the remaining payloads are
            // joined in list order into one stream. Parameter offsets are counted across frame
            // boundaries as if all the data came in a single frame.
            var danger = allData.Select(x => x.Skip(4)).SelectMany(x => x).ToList();
            var parameterInfos = function.Parameters.All().OrderBy(x => x.Index).ToList();

            var dataIndex = 0;
            var lastIndex = 0;

            foreach (var item in parameterInfos)
            {
                // The width in bytes is the datapoint length divided by 8 using integer division,
                // so a length of 16 gives 2 bytes and a length of 12 gives 1 byte.
                dataIndex = item.ParameterInfo.DatapointTypeInfo.Length / 8;

                // Enum.Parse throws if the handle string does not name a SahDeviceParameterHandle
                // member.
                var handle = (SahDeviceParameterHandle)
                             System.Enum.Parse(typeof(SahDeviceParameterHandle), item.ParameterInfo.Handle);
                if (dataIndex == 1)
                {
                    _parameters.Add(new SahDeviceParameter(handle, danger.Skip(lastIndex).First(), item.Index));
                }

                if (dataIndex == 2)
                {
                    var data = danger.Skip(lastIndex).Take(dataIndex).ToList();
                    var value = BigEndian.Create(data[0], data[1]);
                    _parameters.Add(new SahDeviceParameter(handle, value, item.Index));
                }

                if (dataIndex == 4)
                {
                    var data = danger.Skip(lastIndex).Take(dataIndex).ToList();
                    var value = BigEndian.Create(data[0], data[1], data[2], data[3]);
                    _parameters.Add(new SahDeviceParameter(handle, value, item.Index));
                }

                // The offset advances even for widths other than 1, 2 or 4, which add no
                // parameter. Widths 1, 2 and 4 in a row start at offsets 0, 1 and 3, and leave the
                // next parameter at 7. Too few bytes makes First throw or data[1] go out of range.
                lastIndex += dataIndex;
            }
        }

        public SahDeviceParameter GetParameter(SahDeviceParameterHandle sahDeviceParameterHandle)
        {
            // First throws when no parameter has this handle; if several share it, the one with
            // the lowest Index is returned.
            return _parameters.First(x => x.Handle == sahDeviceParameterHandle);
        }

        public IEnumerable<Extension.Elvotix.Communication.Model.Parameters.IParameter> GetParameters()
        {
            return _parameters;
        }
    }
}
