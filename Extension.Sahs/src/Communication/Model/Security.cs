/*
 * Builds security settings for one channel from raw frames, using the same layout walk as the
 * device model. The constructor fills an ordered parameter list from the frame payloads. The named
 * properties then read single entries from that list through GetParameter. Each property looks the
 * value up again on every access, so it reflects the list as it stands. Any property throws if its
 * handle was absent from the function's parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Extension.Elvotix.Communication.Model;
using Extension.Elvotix.Communication.Model.Parameters;
using Extension.Elvotix.Description.Models;
using Extension.Elvotix.Utils;
using Extension.Elvotix.Communication.Model.Handle;
using Extension.Elvotix.Communication.Model.Parameters;
using Extension.Elvotix.Model.Shutter;

namespace Extension.Elvotix.Communication.Model
{
    public class Security : IParameterModelBase<SecurityParameter, SecurityParameterHandle>
    {
        private List<SecurityParameter> _parameters;

        public ushort ChannelIndex { get; }

        /// <summary>
        /// Convert.ToBoolean maps zero to false and any nonzero value to true, so a stored byte of
        /// 2 still reads as activated.
        /// </summary>
        public bool SecurityActivated1 => Convert.ToBoolean(this.GetParameter(SecurityParameterHandle.PID_SAHSECURITY_SECURITY_ACTIVATED_1).Value);
        public bool SecurityActivated2 => Convert.ToBoolean(this.GetParameter(SecurityParameterHandle.PID_SAHSECURITY_SECURITY_ACTIVATED_2).Value);
        public bool SecurityActivated3 => Convert.ToBoolean(this.GetParameter(SecurityParameterHandle.PID_SAHSECURITY_SECURITY_ACTIVATED_3).Value);

        public bool WindActivated1 => Convert.ToBoolean(this.GetParameter(SecurityParameterHandle.PID_SAHSECURITY_WIND_ACTIVATED_1).Value);
        public bool WindActivated2 => Convert.ToBoolean(this.GetParameter(SecurityParameterHandle.PID_SAHSECURITY_WIND_ACTIVATED_2).Value);
        public bool WindActivated3 => Convert.ToBoolean(this.GetParameter(SecurityParameterHandle.PID_SAHSECURITY_WIND_ACTIVATED_3).Value);

        public bool RainActivated => Convert.ToBoolean(this.GetParameter(SecurityParameterHandle.PID_SAHSECURITY_RAIN_ACTIVATED).Value);
        public bool FrostActivated => Convert.ToBoolean(this.GetParameter(SecurityParameterHandle.PID_SAHSECURITY_FROST_ACTIVATED).Value);

        /// <summary>
        /// The stored value is cast to byte first and then to the enum, so a number with no
        /// matching member still yields an unnamed enum value rather than throwing.
        /// </summary>
        public WeatherAlarmsPriorityOrder WeatherAlarmsPriorityOrder =>
            (WeatherAlarmsPriorityOrder) (byte) this.GetParameter(SecurityParameterHandle.PID_SAHSECURITY_PRIO_ORDER).Value;

        public Security(List<byte[]> allData, Function function)
        {
            _parameters = new List<SecurityParameter>();
            var filledData = allData[0];
            ChannelIndex = BigEndian.Create(filledData[2], filledData[3]);
            // The channel index is read from bytes 2 and 3 of the first frame. Every frame's
            // four-byte header is then skipped and the payloads are joined into one stream that
            // all offsets index into.
            var danger = allData.Select(x => x.Skip(4)).SelectMany(x => x).ToList();
            var parameterInfos = function.Parameters.All().OrderBy(x => x.Index).ToList();

            var dataIndex = 0;
            var lastIndex = 0;

            foreach (var item in parameterInfos)
            {
                // The width is the datapoint length over 8 with integer division, so a length of
                // 32 gives 4 bytes and a length under 8 gives 0.
                dataIndex = item.ParameterInfo.DatapointTypeInfo.Length / 8;

                // Enum.Parse throws for a handle string that is not a SecurityParameterHandle
                // member.
                var handle = (SecurityParameterHandle)
                             System.Enum.Parse(typeof(SecurityParameterHandle), item.ParameterInfo.Handle);
                if (dataIndex == 1)
                {
                    _parameters.Add(new SecurityParameter(handle, danger.Skip(lastIndex).First(), item.Index));
                }

                if (dataIndex == 2)
                {
                    var data = danger.Skip(lastIndex).Take(dataIndex).ToList();
                    var value = BigEndian.Create(data[0], data[1]);
                    _parameters.Add(new SecurityParameter(handle, value, item.Index));
                }

                if (dataIndex == 4)
                {
                    var data = danger.Skip(lastIndex).Take(dataIndex).ToList();
                    var value = BigEndian.Create(data[0], data[1], data[2], data[3]);
                    _parameters.Add(new SecurityParameter(handle, value, item.Index));
                }

                // The offset moves on by every width, including widths that add no parameter. A
                // zero width leaves the offset unchanged, so the next parameter reads the same
                // bytes.
                lastIndex += dataIndex;
            }
        }

        public SecurityParameter GetParameter(SecurityParameterHandle securityParameterHandle)
        {
            // This is a linear search that throws when the handle is missing; with duplicate
            // handles the earliest one by Index is returned.
            return _parameters.First(x => x.Handle == securityParameterHandle);
        }

        public IEnumerable<Extension.Elvotix.Communication.Model.Parameters.IParameter> GetParameters()
        {
            return _parameters;
        }
    }
}
