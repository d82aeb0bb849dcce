/*
 * Decodes one channel's switching template from a list of received byte frames, using the function
 * description to know which parameters the frames hold and in what order. The constructor reads
 * the channel index from the first frame's header, joins the payloads of every frame, and walks
 * the sorted parameter list, taking each value from a running byte offset. It then builds sixteen
 * scenes out of the decoded parameters. The typed properties and GetParameters all read from the
 * same parameter list the constructor fills, so they only work after construction succeeds.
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
using IParameter = Extension.Elvotix.Communication.Model.Parameters.IParameter;

namespace Extension.Elvotix.Communication.Model
{
    /// <summary>
    /// Every typed property below looks its value up again on each access; none of them caches a
    /// value.
    /// </summary>
    public class SwitchingTemplate : IParameterModelBase<SwitchingTemplateParameter, SwitchingTemplateParameterHandle>
    {
        /// <summary>
        /// Filled once by the constructor in ascending parameter Index order. GetParameter and
        /// GetParameters read it afterwards.
        /// </summary>
        private List<SwitchingTemplateParameter> _parameters { get; }


        /// <summary>
        /// Taken from bytes 2 and 3 of the first frame's header, passed to BigEndian.Create in that
        /// order.
        /// </summary>
        public ushort ChannelIndex { get; }

        /// <summary>
        /// Each property casts the stored Value to its wire width before converting it to the enum.
        /// Enum values that no member defines pass through unchanged.
        /// </summary>
        public Extension.Elvotix.Model.Shutter.OutputBehaviorMode OutputBehaviorMode => (Extension.Elvotix.Model.Shutter.OutputBehaviorMode)((byte)GetParameter(SwitchingTemplateParameterHandle.PID_SAHSWITCH_CHANNEL_TEMPLATE_OUTPUT_BEHAVIOUR).Value);

        public Extension.Elvotix.Model.Shutter.StatusSwitchMode StatusSwitchMode => (Extension.Elvotix.Model.Shutter.StatusSwitchMode)((byte)GetParameter(SwitchingTemplateParameterHandle.PID_SAHSWITCH_CHANNEL_TEMPLATE_OBJECT_VALUE).Value);

        public ushort TimeStaircase => (ushort)(GetParameter(SwitchingTemplateParameterHandle.PID_SAHSWITCH_CHANNEL_TEMPLATE_TIME_STAIRCASE).Value);

        public byte RetriggerStaircaseOptions => (byte)(GetParameter(SwitchingTemplateParameterHandle.PID_SAHSWITCH_CHANNEL_TEMPLATE_RETRIGGER_STAIRCASE_OPTIONS).Value);

        public byte NumberOfWarnings => (byte)(GetParameter(SwitchingTemplateParameterHandle.PID_SAHSWITCH_CHANNEL_TEMPLATE_NUMR_OFWARNINGS).Value);

        public ushort WarningTime => (ushort)(GetParameter(SwitchingTemplateParameterHandle.PID_SAHSWITCH_CHANNEL_TEMPLATE_WARNING_TIME).Value);

        public Extension.Elvotix.Model.ActionSafetyPriority ActionPriority1 => (Extension.Elvotix.Model.ActionSafetyPriority)((byte)GetParameter(SwitchingTemplateParameterHandle.PID_SAHSWITCH_CHANNEL_TEMPLATE_ACTION_PRIORITY_1).Value);

        public Extension.Elvotix.Model.ActionSafetyPriority ActionPriority2 => (Extension.Elvotix.Model.ActionSafetyPriority)((byte)GetParameter(SwitchingTemplateParameterHandle.PID_SAHSWITCH_CHANNEL_TEMPLATE_ACTION_PRIORITY_2).Value);

        public Extension.Elvotix.Model.ActionSafetyPriority ActionPriority3 => (Extension.Elvotix.Model.ActionSafetyPriority)((byte)GetParameter(SwitchingTemplateParameterHandle.PID_SAHSWITCH_CHANNEL_TEMPLATE_ACTION_PRIORITY_3).Value);

        public Extension.Elvotix.Model.Shutter.ForcedOperationMode EnableForcedOperation => (Extension.Elvotix.Model.Shutter.ForcedOperationMode)((byte)GetParameter(SwitchingTemplateParameterHandle.PID_SAHSWITCH_CHANNEL_TEMPLATE_ENABLE_FORCED_OPERATION).Value);

        public Extension.Elvotix.Model.ActionBlockingMode ActionBlockingMode => (Extension.Elvotix.Model.ActionBlockingMode)((byte)GetParameter(SwitchingTemplateParameterHandle.PID_SAHSWITCH_CHANNEL_TEMPLATE_ACTION_BLOCKING).Value);

        public ushort SwitchingDelayOn => (ushort)(GetParameter(SwitchingTemplateParameterHandle.PID_SAHSWITCH_CHANNEL_TEMPLATE_SWITCHING_DELAY_ON).Value);
        public ushort SwitchingDelayOff => (ushort)(GetParameter(SwitchingTemplateParameterHandle.PID_SAHSWITCH_CHANNEL_TEMPLATE_SWITCHING_DELAY_OFF).Value);

        public Extension.Elvotix.Model.BlinkingMode BlinkingMode => (Extension.Elvotix.Model.BlinkingMode)((byte)GetParameter(SwitchingTemplateParameterHandle.PID_SAHSWITCH_CHANNEL_TEMPLATE_BLINKING_ACTIV).Value);

        public ushort BlinkingTimeOn => (ushort)GetParameter(SwitchingTemplateParameterHandle.PID_SAHSWITCH_CHANNEL_TEMPLATE_BLINKING_TIME_ON).Value;

        public ushort BlinkingTimeOff => (ushort)GetParameter(SwitchingTemplateParameterHandle.PID_SAHSWITCH_CHANNEL_TEMPLATE_BLINKING_TIME_OFF).Value;

        public byte NumberOfImpulses => (byte)GetParameter(SwitchingTemplateParameterHandle.PID_SAHSWITCH_CHANNEL_TEMPLATE_NUMR_OF_PULSES).Value;

        /// <summary>
        /// Convert.ToBoolean gives true for any non-zero value, so 1, 2 and 255 all read as true.
        /// </summary>
        public bool BlockedViaObject => Convert.ToBoolean(GetParameter(SwitchingTemplateParameterHandle.PID_SAHSWITCH_CHANNEL_TEMPLATE_DISABLE_STAIRCASE_FUNCTION).Value);

        public bool IsChangeStaircaseTimeMirerenActive => Convert.ToBoolean(GetParameter(SwitchingTemplateParameterHandle.PID_SAHSWITCH_CHANNEL_TEMPLATE_CHANGE_STAIRCASE_TIME_MIREREN).Value);

        public bool IsLoadSheddingChangeViaMirerenActive => Convert.ToBoolean(GetParameter(SwitchingTemplateParameterHandle.PID_SAHSWITCH_CHANNEL_TEMPLATE_CHANGE_VIA_MIREREN).Value);

        /// <summary>
        /// Always holds exactly sixteen scenes, numbered 1 to 16.
        /// </summary>
        public List<SwitchingScene> Scenes { get; }

        /// <summary>
        /// Throws if allData is empty, if a handle name is not a SwitchingTemplateParameterHandle
        /// member, or if the payload is too short for the described parameters.
        /// </summary>
        public SwitchingTemplate(List<byte[]> allData, Function function)
        {
            _parameters = new List<SwitchingTemplateParameter>();
            var header = allData[0];
            ChannelIndex = BigEndian.Create(header[2], header[3]);

            // The first four bytes of every frame are dropped, so payloads split over several
            // frames read as one continuous stream. For example, frames of 10 and 8 bytes give 6 +
            // 4 = 10 data bytes.
            var data = allData.Select(x => x.Skip(4)).SelectMany(x => x).ToList();

            // The lowest-Index parameter is skipped and is never read from the payload. The others
            // must appear in the stream in ascending Index order.
            var parameters = function.Parameters.All().OrderBy(x => x.Index).Skip(1).ToList();

            var dynamicLength = 0;
            var index = 0;
            foreach (var parameter in parameters)
            {
                // The datapoint length is in bits and is divided with integer division, so 16 bits
                // gives 2 bytes and 12 bits gives 1 byte.
                dynamicLength = parameter.ParameterInfo.DatapointTypeInfo.Length / 8;
                // Enum.Parse matches the description's handle string against the enum member names
                // and throws ArgumentException when a name has no match.
                var handle = (SwitchingTemplateParameterHandle)Enum.Parse(typeof(SwitchingTemplateParameterHandle), parameter.ParameterInfo.Handle);

                // Only widths of 1, 2 and 4 bytes produce a parameter. Any other width, such as 3,
                // adds nothing, but the offset still moves forward by that width.
                if (dynamicLength == 1)
                {
                    _parameters.Add(new SwitchingTemplateParameter(handle, data.Skip(index).First(), parameter.Index));
                }
                if (dynamicLength == 2)
                {
                    var bytes = data.Skip(index).Take(dynamicLength).ToList();
                    var value = BigEndian.Create(bytes[0], bytes[1]);
                    _parameters.Add(new SwitchingTemplateParameter(handle, value, parameter.Index));
                }
                if (dynamicLength == 4)
                {
                    var bytes = data.Skip(index).Take(dynamicLength).ToList();
                    var value = BigEndian.Create(bytes[0], bytes[1], bytes[2], bytes[3]);
                    _parameters.Add(new SwitchingTemplateParameter(handle, value, parameter.Index));
                }
                // The offset moves forward by the width whether or not a value was stored. For
                // example, widths 1, 2, 4 put the next parameter at offset 7.
                index += dynamicLength;
            }


            Scenes = new List<SwitchingScene>();
            // Scene handles are built from their names, so members numbered 1 to 16 must exist for
            // each of the three name patterns. GetParameter throws if any of them was not decoded.
            for (int i = 0; i < 16; i++)
            {
                var assign = GetParameter((SwitchingTemplateParameterHandle)Enum.Parse(typeof(SwitchingTemplateParameterHandle), $"PID_SAHSWITCH_CHANNEL_TEMPLATE_ASSIGN_SCENE_NO_{i + 1}"));
                var scenedelay = GetParameter((SwitchingTemplateParameterHandle)Enum.Parse(typeof(SwitchingTemplateParameterHandle), $"PID_SAHSWITCH_CHANNEL_TEMPLATE_SCENE_DELAY_{i + 1}"));
                var position = GetParameter((SwitchingTemplateParameterHandle)Enum.Parse(typeof(SwitchingTemplateParameterHandle), $"PID_SAHSWITCH_CHANNEL_TEMPLATE_SCENE_POSITION_{i + 1}"));
                Scenes.Add(new SwitchingScene(i + 1, (byte)assign.Value, (ushort)scenedelay.Value, (byte)position.Value));
            }
        }

        /// <summary>
        /// Searches the list in order and returns the first match. A handle that was never decoded
        /// makes First throw InvalidOperationException.
        /// </summary>
        public SwitchingTemplateParameter GetParameter(SwitchingTemplateParameterHandle switchingTemplateParameterHandle)
        {
            return _parameters.First(x => x.Handle == switchingTemplateParameterHandle);
        }


        /// <summary>
        /// Returns the internal list itself, not a copy, viewed through the IParameter interface.
        /// </summary>
        public IEnumerable<IParameter> GetParameters()
        {
            return _parameters;
        }

    }
}
