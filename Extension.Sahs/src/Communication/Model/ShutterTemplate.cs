/*
 * Decodes a shutter channel's template parameter block from raw frames, then derives shutter
 * settings and a fixed list of 16 scenes from it. The constructor first slices the joined payload
 * by the size of each parameter description in index order, leaving out the lowest-index
 * description. Only after that does it build Scenes, because scene construction reads decoded
 * parameters through GetParameter. Apart from Scenes and ChannelIndex, the properties recompute
 * from the decoded list on each access, and some combine several parameters instead of returning
 * one value.
 */
using Extension.Elvotix.Communication.Model;
using Extension.Elvotix.Description.Models;
using Extension.Elvotix.Utils;
using Extension.Elvotix.Communication.Model.Handle;
using Extension.Elvotix.Communication.Model.Parameters;
using Extension.Elvotix.Model.Shutter;
using System;
using Enum = System.Enum;
using System.Collections.Generic;
using System.Linq;

namespace Extension.Elvotix.Communication.Model
{
    public class ShutterTemplate : IParameterModelBase<ShutterTemplateParameter, ShutterTemplateParameterHandle>
    {
        private List<ShutterTemplateParameter> _parameters;

        public ushort ChannelIndex { get; }

        /// <summary>
        /// Only used to choose how TotalDurationOfSlatAdjustment is obtained.
        /// </summary>
        private TravelTimeSlatMode _travelTimeSlatMode => (TravelTimeSlatMode)(byte)GetParameter(ShutterTemplateParameterHandle.PID_SAHSHUTTER_CHANNEL_TEMPLATE_DET_TRAVEL_TIME_SLAT).Value;
        /// <summary>
        /// Per-step slat adjustment duration, multiplied by SlatSteps when the mode is not
        /// total-duration.
        /// </summary>
        public ushort _durationOfSlatAdjustment => (ushort)GetParameter(ShutterTemplateParameterHandle.PID_SAHSHUTTER_CHANNEL_TEMPLATE_DUR_OF_SLAT_ADJUSMENT).Value;
        public ushort _durationOfTotalSlatAdjustment => (ushort)GetParameter(ShutterTemplateParameterHandle.PID_SAHSHUTTER_CHANNEL_TEMPLATE_DUR_OF_TOTAL_SLAT_ADJUST).Value;


        /// <summary>
        /// In TotalDurationForSlatTurning mode the stored total is returned as is; otherwise it is
        /// the per-step duration times SlatSteps, e.g. 150 and 4 give 600. The product is narrowed
        /// to ushort, so a result above 65535 does not come through intact.
        /// </summary>
        public ushort TotalDurationOfSlatAdjustment => _travelTimeSlatMode == TravelTimeSlatMode.TotalDurationForSlatTurning ? _durationOfTotalSlatAdjustment : (ushort)(_durationOfSlatAdjustment * SlatSteps);

        public ReduceDriveRangeMode ReduceDriveRangeMode => (ReduceDriveRangeMode)(byte)GetParameter(ShutterTemplateParameterHandle.PID_SAHSHUTTER_CHANNEL_TEMPLATE_REDUCE_DRIVE_RANGE).Value;
        public PrioritySequenceOfAlarmsMode PrioritySequenceOfAlarms => (PrioritySequenceOfAlarmsMode)(byte)GetParameter(ShutterTemplateParameterHandle.PID_SAHSHUTTER_CHANNEL_TEMPLATE_PRIO_ORDER).Value;
        public ForcedOperationMode EnableForcedOperation => (ForcedOperationMode)(byte)GetParameter(ShutterTemplateParameterHandle.PID_SAHSHUTTER_CHANNEL_TEMPLATE_ENABLE_FORCED_OP).Value;
        public ReactionOnSunMode ReactionOnSun1Mode => (ReactionOnSunMode)(byte)GetParameter(ShutterTemplateParameterHandle.PID_SAHSHUTTER_CHANNEL_TEMPLATE_POS_SUN_1).Value;
        public ReactionOnSunMode ReactionOnSun0Mode => (ReactionOnSunMode)(byte)GetParameter(ShutterTemplateParameterHandle.PID_SAHSHUTTER_CHANNEL_TEMPLATE_POS_SUN_0).Value;
        public ReactionOnBlockMode ReactionOnBlockMode => (ReactionOnBlockMode)(byte)GetParameter(ShutterTemplateParameterHandle.PID_SAHSHUTTER_CHANNEL_TEMPLATE_POS_BLOCKING).Value;
        public byte SceneSun1 => (byte)GetParameter(ShutterTemplateParameterHandle.PID_SAHSHUTTER_CHANNEL_TEMPLATE_SCENE_SUN_1).Value;
        public byte SceneSun0 => (byte)GetParameter(ShutterTemplateParameterHandle.PID_SAHSHUTTER_CHANNEL_TEMPLATE_SCENE_SUN_0).Value;
        public byte SlatSteps => (byte)GetParameter(ShutterTemplateParameterHandle.PID_SAHSHUTTER_CHANNEL_TEMPLATE_NUMR_OF_SLAT_TURNS).Value;

        public ushort TravelTimeUp => (ushort)GetParameter(ShutterTemplateParameterHandle.PID_SAHSHUTTER_CHANNEL_TEMPLATE_TRAVEL_TIME_UP).Value;
        public ushort TravelTimeDown => (ushort)GetParameter(ShutterTemplateParameterHandle.PID_SAHSHUTTER_CHANNEL_TEMPLATE_TRAVEL_TIME_DOWN).Value;

        public byte PositionHeightForSun1 => (byte)GetParameter(ShutterTemplateParameterHandle.PID_SAHSHUTTER_CHANNEL_TEMPLATE_POS_HEIGHT_SUN_1).Value;
        public byte PositionSlatForSun1 => (byte)GetParameter(ShutterTemplateParameterHandle.PID_SAHSHUTTER_CHANNEL_TEMPLATE_POS_SLAT_SUN_1).Value;
        public byte PositionHeightForSun0 => (byte)GetParameter(ShutterTemplateParameterHandle.PID_SAHSHUTTER_CHANNEL_TEMPLATE_POS_HEIGHT_SUN_0).Value;
        public byte PositionSlatForSun0 => (byte)GetParameter(ShutterTemplateParameterHandle.PID_SAHSHUTTER_CHANNEL_TEMPLATE_POS_SLAT_SUN_0).Value;
        public byte AutomaticMode => (byte)GetParameter(ShutterTemplateParameterHandle.PID_SAHSHUTTER_CHANNEL_TEMPLATE_SWITCH_TO_AUTOMATIC_MODE).Value;
        public byte DirectMode => (byte)GetParameter(ShutterTemplateParameterHandle.PID_SAHSHUTTER_CHANNEL_TEMPLATE_SWITCH_TO_DIRECT_MODE).Value;
        /// <summary>
        /// Each wind flag is true when its stored value is nonzero.
        /// </summary>
        public bool EnableWind1 => Convert.ToBoolean(GetParameter(ShutterTemplateParameterHandle.PID_SAHSHUTTER_CHANNEL_TEMPLATE_ENABLE_WIND_1).Value);
        public bool EnableWind2 => Convert.ToBoolean(GetParameter(ShutterTemplateParameterHandle.PID_SAHSHUTTER_CHANNEL_TEMPLATE_ENABLE_WIND_2).Value);
        public bool EnableWind3 => Convert.ToBoolean(GetParameter(ShutterTemplateParameterHandle.PID_SAHSHUTTER_CHANNEL_TEMPLATE_ENABLE_WIND_3).Value);

        /// <summary>
        /// Holds 16 entries numbered 1 to 16 once construction succeeds; set only in the
        /// constructor.
        /// </summary>
        public List<ShutterScene> Scenes { get; }

        /// <summary>
        /// Expects at least one frame; the first frame's bytes 2 and 3 give the channel index, and
        /// the bytes after the fourth in every frame are joined into one payload.
        /// </summary>
        public ShutterTemplate(List<byte[]> allData, Function function)
        {
            _parameters = new List<ShutterTemplateParameter>();

            var bytes = allData[0];

            ChannelIndex = BigEndian.Create(bytes[2], bytes[3]);

            var data = allData
                    .Select(x => x.Skip(4))
                .SelectMany(x => x)
                .ToList();
            // Skip(1) drops the lowest-index description, so payload offset 0 holds the value of
            // the second description in index order; without it every value would be read one
            // description off.
            var parameters = function.Parameters
                .All()
                .OrderBy(x => x.Index)
                .Skip(1)
                .ToList();

            var length = 0;
            var dataLength = 0;

            foreach (var parameter in parameters)
            {
                // Whole bytes from the bit length by integer division; sizes other than 1, 2 or 4
                // add no parameter but still advance the offset by that size.
                length = parameter.ParameterInfo.DatapointTypeInfo.Length / 8;

                // Throws when the handle text is not a member of ShutterTemplateParameterHandle.
                var parameterHandle = (ShutterTemplateParameterHandle)Enum.Parse(typeof(ShutterTemplateParameterHandle), parameter.ParameterInfo.Handle);

                if (length == 1)
                {
                    _parameters.Add(new ShutterTemplateParameter(parameterHandle, data.Skip(dataLength).First(), parameter.Index));
                }

                if (length == 2)
                {
                    var valueBytes = data.Skip(dataLength).Take(length).ToList();

                    ushort value = BigEndian.Create(valueBytes[0], valueBytes[1]);

                    _parameters.Add(new ShutterTemplateParameter(parameterHandle, value, parameter.Index));
                }


                if (length == 4)
                {
                    var valueBytes = data.Skip(dataLength).Take(length).ToList();

                    uint value = BigEndian.Create(valueBytes[0], valueBytes[1], valueBytes[2], valueBytes[3]);

                    _parameters.Add(new ShutterTemplateParameter(parameterHandle, value, parameter.Index));
                }

                // The offset accumulates per description, e.g. sizes 1, 2, 2 put the next value at
                // offset 5.
                dataLength += length;
            }

            // Built after decoding because each lookup below needs the parameters already in the
            // list.
            Scenes = new List<ShutterScene>();

            // For scene i+1 the handle names end in that number, 1 to 16; a name missing from the
            // enum makes Enum.Parse throw, and one that was not decoded makes GetParameter throw.
            for (var i = 0; i < 16; i++)
            {
                var scene = GetParameter((ShutterTemplateParameterHandle)Enum.Parse(typeof(ShutterTemplateParameterHandle), $"PID_SAHSHUTTER_CHANNEL_TEMPLATE_USE_SCENE_{i + 1}"));
                var sceneNumber = GetParameter((ShutterTemplateParameterHandle)Enum.Parse(typeof(ShutterTemplateParameterHandle), $"PID_SAHSHUTTER_CHANNEL_TEMPLATE_ASSIGN_SCENE_NO_{i + 1}"));
                var sceneDelay = GetParameter((ShutterTemplateParameterHandle)Enum.Parse(typeof(ShutterTemplateParameterHandle), $"PID_SAHSHUTTER_CHANNEL_TEMPLATE_SCENE_DELAY_{i + 1}"));
                // The use flag and scene number are narrowed to byte and the delay to ushort
                // before the scene is built with its 1-based number.
                Scenes.Add(new ShutterScene(i + 1, (byte)scene.Value, (byte)sceneNumber.Value, (ushort)sceneDelay.Value));
            }
        }

        /// <summary>
        /// Linear search returning the first decoded parameter with the handle; throws when none
        /// exists.
        /// </summary>
        public ShutterTemplateParameter GetParameter(ShutterTemplateParameterHandle ShutterTemplateParameterHandle)
        {
            return _parameters.First(x => x.Handle == ShutterTemplateParameterHandle);
        }

        /// <summary>
        /// Returns the internal list as the interface type rather than a copy.
        /// </summary>
        public IEnumerable<Extension.Elvotix.Communication.Model.Parameters.IParameter> GetParameters()
        {
            return _parameters;
        }

    }
}
