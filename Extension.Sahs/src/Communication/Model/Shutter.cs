/*
 * Decodes one shutter channel's configuration from device response payloads into a list of typed
 * parameters, and exposes those parameters through read-only accessors. Each constructor walks the
 * function description's parameters in index order. It turns each handle name into a
 * ShutterParameterHandle and takes 1, 2 or 4 bytes per parameter from the joined payloads, after
 * dropping each payload's 4-byte header. Once every parameter is stored, the constructor builds
 * sixteen ShutterScene entries from the per-scene use, assign and delay parameters, so those
 * handles must already have been decoded. Every accessor goes through GetParameter, which searches
 * the stored list on each call.
 */
using Extension.Elvotix.Communication.Model;
using Extension.Elvotix.Communication.Model.Parameters;
using System.Collections.Generic;
using Extension.Elvotix.Description.Models;
using System.Linq;
using System;
using Enum = System.Enum;
using Extension.Elvotix.Utils;
using Extension.Elvotix.Communication.Responses.Parameters;
using Extension.Elvotix.Communication.Model.Handle;
using Extension.Elvotix.Communication.Model.Parameters;
using IParameter = Extension.Elvotix.Communication.Model.Parameters.IParameter;
using Extension.Elvotix.Model;


namespace Extension.Elvotix.Communication.Model
{
    /// <summary>
    /// Implements IParameterModelBase over ShutterParameter and ShutterParameterHandle;
    /// GetParameters is the member that hands the decoded list to callers.
    /// </summary>
    public class Shutter : IParameterModelBase<Extension.Elvotix.Communication.Model.Parameters.ShutterParameter, Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle>
    {
        /// <summary>
        /// Filled only by the constructors, in decoding order; lookups take the first match by
        /// handle, so a later duplicate handle is never returned.
        /// </summary>
        private List<Extension.Elvotix.Communication.Model.Parameters.ShutterParameter> _parameters { get; }

        /// <summary>
        /// Taken from bytes 2 and 3 of the first payload in the byte-array constructor, or from the
        /// first ReadAllChannelParametersArgs in the other one.
        /// </summary>
        public ushort ChannelIndex { get; }
        /// <summary>
        /// Always sixteen entries with SceneIndex 1 to 16, built after all parameters are decoded.
        /// </summary>
        public List<Extension.Elvotix.Communication.Model.ShutterScene> Scenes { get; }

        #region Parameters

        /// <summary>
        /// Convert.ToBoolean turns any nonzero number into true, so a stored 2 reads as enabled
        /// just like 1; the same holds for the other bool accessors here.
        /// </summary>
        public bool IsFunctionScenesEnabled => System.Convert.ToBoolean(GetParameter(Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle.PID_SAHSHUTTER_CHANNEL_SCENES_ACTIVATED).Value);

        public bool IsFunctionSunProtectionEnabled => System.Convert.ToBoolean(GetParameter(Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle.PID_SAHSHUTTER_CHANNEL_SUN_PROTECTION_ACTIVE).Value);

        /// <summary>
        /// Reads the same handle as WeatherSafetyAlarm below, but collapses the stored value to
        /// true or false.
        /// </summary>
        public bool IsFunctionWeatherSafetyAlarmsEnabled => System.Convert.ToBoolean(GetParameter(Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle.PID_SAHSHUTTER_CHANNEL_WEATHER_ALARM_ACTIVE).Value);


        /// <summary>
        /// The enum accessors cast through byte, and a C# enum cast does not check that the number
        /// is a defined member, so an unknown value comes back as an unnamed enum value instead of
        /// failing.
        /// </summary>
        private Extension.Elvotix.Model.Shutter.TravelTimeSlatMode _travelTimeSlatMode => (Extension.Elvotix.Model.Shutter.TravelTimeSlatMode)(byte)GetParameter(Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle.PID_SAHSHUTTER_CHANNEL_DET_TRAVEL_TIME_SLAT).Value;
        public ushort _durationOfSlatAdjustment => (ushort)GetParameter(Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle.PID_SAHSHUTTER_CHANNEL_DUR_OF_SLAT_ADJUSMENT).Value;
        public ushort _durationOfTotalSlatAdjustment => (ushort)GetParameter(Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle.PID_SAHSHUTTER_CHANNEL_DUR_OF_TOTAL_SLAT_ADJUST).Value;

        /// <summary>
        /// In TotalDurationForSlatTurning mode the stored total is returned as is; otherwise the
        /// per-step duration is multiplied by SlatSteps and cast back to ushort, which in an
        /// unchecked context wraps, e.g. 300 * 250 = 75000 becomes 9464.
        /// </summary>
        public ushort TotalDurationOfSlatAdjustment => _travelTimeSlatMode == Extension.Elvotix.Model.Shutter.TravelTimeSlatMode.TotalDurationForSlatTurning ? _durationOfTotalSlatAdjustment : (ushort)(_durationOfSlatAdjustment * SlatSteps);

        public Extension.Elvotix.Model.Shutter.ReduceDriveRangeMode ReduceDriveRangeMode => (Extension.Elvotix.Model.Shutter.ReduceDriveRangeMode)(byte)GetParameter(Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle.PID_SAHSHUTTER_CHANNEL_REDUCE_DRIVE_RANGE).Value;

        public Extension.Elvotix.Model.Shutter.PrioritySequenceOfAlarmsMode PrioritySequenceOfAlarms => (Extension.Elvotix.Model.Shutter.PrioritySequenceOfAlarmsMode)(byte)GetParameter(Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle.PID_SAHSHUTTER_CHANNEL_PRIO_ORDER).Value;
        public Extension.Elvotix.Model.Shutter.ForcedOperationMode EnableForcedOperation => (Extension.Elvotix.Model.Shutter.ForcedOperationMode)(byte)GetParameter(Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle.PID_SAHSHUTTER_CHANNEL_ENABLE_FORCED_OP).Value;

        public Extension.Elvotix.Model.Shutter.ReactionOnSunMode ReactionOnSun1Mode => (Extension.Elvotix.Model.Shutter.ReactionOnSunMode)(byte)GetParameter(Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle.PID_SAHSHUTTER_CHANNEL_POS_SUN_1).Value;
        public Extension.Elvotix.Model.Shutter.ReactionOnSunMode ReactionOnSun0Mode => (Extension.Elvotix.Model.Shutter.ReactionOnSunMode)(byte)GetParameter(Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle.PID_SAHSHUTTER_CHANNEL_POS_SUN_0).Value;

        public byte SceneSun1 => (byte)GetParameter(Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle.PID_SAHSHUTTER_CHANNEL_SCENE_SUN_1).Value;
        public byte SceneSun0 => (byte)GetParameter(Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle.PID_SAHSHUTTER_CHANNEL_SCENE_SUN_0).Value;

        public Extension.Elvotix.Model.Shutter.ReactionOnBlockMode ReactionOnBlockMode => (Extension.Elvotix.Model.Shutter.ReactionOnBlockMode)(byte)GetParameter(Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle.PID_SAHSHUTTER_CHANNEL_POS_BLOCKING).Value;

        public Extension.Elvotix.Model.Shutter.OperatingMode OperatingMode => (Extension.Elvotix.Model.Shutter.OperatingMode)(byte)GetParameter(Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle.PID_SAHSHUTTER_CHANNEL_OPERATION_MODE).Value;
        /// <summary>
        /// Raw value of the handle that IsFunctionWeatherSafetyAlarmsEnabled reads as a bool.
        /// </summary>
        public byte WeatherSafetyAlarm => (byte)GetParameter(Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle.PID_SAHSHUTTER_CHANNEL_WEATHER_ALARM_ACTIVE).Value;

        public byte InternalLogicThreshold => (byte)GetParameter(Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle.PID_SAHSHUTTER_CHANNEL_LOGIC_IF_ACTIV).Value;

        public byte PositionHeightForSun1 => (byte)GetParameter(Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle.PID_SAHSHUTTER_CHANNEL_POS_HEIGHT_SUN_1).Value;
        public byte PositionSlatForSun1 => (byte)GetParameter(Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle.PID_SAHSHUTTER_CHANNEL_POS_SLAT_SUN_1).Value;
        public byte PositionHeightForSun0 => (byte)GetParameter(Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle.PID_SAHSHUTTER_CHANNEL_POS_HEIGHT_SUN_0).Value;
        public byte PositionSlatForSun0 => (byte)GetParameter(Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle.PID_SAHSHUTTER_CHANNEL_POS_SLAT_SUN_0).Value;

        public byte AutomaticMode => (byte)GetParameter(Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle.PID_SAHSHUTTER_CHANNEL_SWITCH_TO_AUTOMATIC_MODE).Value;
        public byte DirectMode => (byte)GetParameter(Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle.PID_SAHSHUTTER_CHANNEL_SWITCH_TO_DIRECT_MODE).Value;

        /// <summary>
        /// Multiplier used by TotalDurationOfSlatAdjustment whenever the slat mode is not
        /// TotalDurationForSlatTurning.
        /// </summary>
        public byte SlatSteps => (byte)GetParameter(Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle.PID_SAHSHUTTER_CHANNEL_NUMR_OF_SLAT_TURNS).Value;

        public ushort TravelTimeUp => (ushort)GetParameter(Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle.PID_SAHSHUTTER_CHANNEL_TRAVEL_TIME_UP).Value;

        public ushort TravelTimeDown => (ushort)GetParameter(Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle.PID_SAHSHUTTER_CHANNEL_TRAVEL_TIME_DOWN).Value;

        #region Templates

        public bool UseBasicSettingsTemplate => System.Convert.ToBoolean(GetParameter(Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle.PID_SAHSHUTTER_CHANNEL_USE_TEMPLATE).Value);

        public bool UseDriveTemplate => System.Convert.ToBoolean(GetParameter(Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle.PID_SAHSHUTTER_CHANNEL_USE_TEMPLATE_1).Value);
        public bool UseBlindShutterTemplate => System.Convert.ToBoolean(GetParameter(Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle.PID_SAHSHUTTER_CHANNEL_USE_TEMPLATE_2).Value);
        public bool UseSafetyWeatherAlarmsTemplate => System.Convert.ToBoolean(GetParameter(Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle.PID_SAHSHUTTER_CHANNEL_USE_TEMPLATE_3).Value);
        public bool UseAutomaticSunProtectionTemplate => System.Convert.ToBoolean(GetParameter(Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle.PID_SAHSHUTTER_CHANNEL_USE_TEMPLATE_4).Value);
        public bool UseStatusMessagesTemplate => System.Convert.ToBoolean(GetParameter(Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle.PID_SAHSHUTTER_CHANNEL_USE_TEMPLATE_5).Value);
        public bool UseSceneAssignmentsTemplate => System.Convert.ToBoolean(GetParameter(Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle.PID_SAHSHUTTER_CHANNEL_USE_TEMPLATE_6).Value);

        #endregion

        #region Wind

        public bool EnableWind1 => System.Convert.ToBoolean(GetParameter(Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle.PID_SAHSHUTTER_CHANNEL_ENABLE_WIND_1).Value);
        public bool EnableWind2 => System.Convert.ToBoolean(GetParameter(Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle.PID_SAHSHUTTER_CHANNEL_ENABLE_WIND_2).Value);
        public bool EnableWind3 => System.Convert.ToBoolean(GetParameter(Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle.PID_SAHSHUTTER_CHANNEL_ENABLE_WIND_3).Value);

        #endregion

        #endregion
      
        #region Constructors

        /// <summary>
        /// Expects every described parameter after the first to appear back to back in the payload
        /// bodies, in index order, with no index list telling which ones are present.
        /// </summary>
        public Shutter(List<byte[]> allData, Extension.Elvotix.Description.Models.Function function)
        {
            _parameters = new List<Extension.Elvotix.Communication.Model.Parameters.ShutterParameter>();

            // Only the first payload's header supplies the channel index; an empty list throws
            // here.
            var allDataList = allData[0];
            ChannelIndex = BigEndian.Create(allDataList[2], allDataList[3]);

            // Strips the 4-byte header from every payload and joins the rest into one byte stream,
            // so a multi-byte value may span two payloads.
            var parameterData = allData.Select(x => x.Skip(4)).SelectMany(x => x).ToList();

            //skip 1, first item inside function is a sahs function with data type uint16
            var functionparameters = function.Parameters.All().OrderBy(x => x.Index).Skip(1).ToList();

            // parIndex is the running byte offset into parameterData; e.g. lengths of 8, 16 and 32
            // bits place parameters at offsets 0, 1 and 3, ending at 7.
            int structLength = 0;
            int parIndex = 0;

            foreach (var functionparameter in functionparameters)
            {
                //in bits
                structLength = functionparameter.ParameterInfo.DatapointTypeInfo.Length / 8;
                
                // Enum.Parse needs the description's handle string to name a
                // ShutterParameterHandle member exactly, with matching case; otherwise it throws
                // and construction fails.
                var paramenterHandle = (Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle)Enum.Parse(typeof(Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle), functionparameter.ParameterInfo.Handle);

                if (structLength == 1)
                {
                    // Reads the single byte at the offset; First throws if the stream has already
                    // run out.
                    _parameters.Add(new Extension.Elvotix.Communication.Model.Parameters.ShutterParameter(paramenterHandle, parameterData.Skip(parIndex).First(), functionparameter.Index));
                }

                // Combines the two bytes at the offset with BigEndian.Create; a stream with fewer
                // than two bytes left throws when temp[1] is read.
                if (structLength == 2)
                {
                    var temp = parameterData.Skip(parIndex).Take(structLength).ToList();
                    UInt16 result = BigEndian.Create(temp[0], temp[1]);

                    _parameters.Add(new Extension.Elvotix.Communication.Model.Parameters.ShutterParameter(paramenterHandle, result, functionparameter.Index));
                }

                // Same as the 2-byte case with four bytes; fewer than four remaining bytes throw
                // on indexing.
                if (structLength == 4)
                {
                    var temp = parameterData.Skip(parIndex).Take(structLength).ToList();
                    UInt32 result = BigEndian.Create(temp[0], temp[1], temp[2], temp[3]);

                    _parameters.Add(new Extension.Elvotix.Communication.Model.Parameters.ShutterParameter(paramenterHandle, result, functionparameter.Index));
                }

                // The offset advances by the integer byte length even when no parameter was added,
                // e.g. a 12-bit length moves it by 12 / 8 = 1 byte, and a length under 8 bits does
                // not move it at all.
                parIndex = parIndex + structLength;
            }

            Scenes = new List<Extension.Elvotix.Communication.Model.ShutterScene>();
            // For scene n the handle names are built by appending n; Enum.Parse throws if a name
            // is not a member, and GetParameter throws if that parameter was not decoded.
            for (int i = 0; i < 16; i++)
            {
                var sceneUse = GetParameter((Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle)Enum.Parse(typeof(Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle), $"PID_SAHSHUTTER_CHANNEL_USE_SCENE_{i + 1}"));
                var sceneAssign = GetParameter((Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle)Enum.Parse(typeof(Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle), $"PID_SAHSHUTTER_CHANNEL_ASSIGN_SCENE_NO_{i + 1}"));
                var sceneDelay = GetParameter((Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle)Enum.Parse(typeof(Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle), $"PID_SAHSHUTTER_CHANNEL_SCENE_DELAY_{i + 1}"));

                Scenes.Add(new Extension.Elvotix.Communication.Model.ShutterScene(i + 1, (byte)sceneUse.Value, (byte)sceneAssign.Value, (ushort)sceneDelay.Value));
            }
        }

        /// <summary>
        /// Builds the channel from batched read results in which each batch lists the parameter
        /// indexes its data holds; unlike the other constructor, the first described parameter is
        /// not skipped.
        /// </summary>
        public Shutter(List<ReadAllChannelParametersArgs> readAllChannelParametersArgs, Extension.Elvotix.Description.Models.Function function)
        {
            _parameters = new List<Extension.Elvotix.Communication.Model.Parameters.ShutterParameter>();

            ChannelIndex = readAllChannelParametersArgs.First().ChannelIndex;

            var functionparameters = function.Parameters.All().OrderBy(x => x.Index).ToList();
            // Payload bodies are joined in BatchIndex order after each 4-byte header is dropped.
            var remainingData = readAllChannelParametersArgs.OrderBy(x => x.BatchIndex).Select(x => x.Data).Select(x => x.Skip(4)).SelectMany(x => x).ToList();
            // Requested indexes are flattened and sorted ascending, independent of batch order,
            // and one is consumed per matched parameter.
            var remainingParameterIndexes = readAllChannelParametersArgs.Select(x => x.ParameterIndexes).SelectMany(x => x).OrderBy(x => x).ToList();

            foreach (var functionparameter in functionparameters)
            {
                // Description indexes are hex strings parsed by Convert.ToByte with base 16, e.g.
                // "1A" gives 26. A parameter is decoded only when its index equals the smallest
                // pending index; unmatched ones consume no data, and once the list is empty
                // FirstOrDefault yields the default value.
                if (remainingParameterIndexes.FirstOrDefault() != Convert.ToByte(functionparameter.Index, 16))
                    continue;

                int structLength = 0;

                //in bits
                structLength = functionparameter.ParameterInfo.DatapointTypeInfo.Length / 8;

                var paramenterHandle = (Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle)Enum.Parse(typeof(Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle), functionparameter.ParameterInfo.Handle);

                // Each length check means a parameter with too few bytes left is simply omitted,
                // so a later GetParameter for its handle throws instead of this loop.
                if (structLength == 1 && remainingData.Count >= 1)
                {
                    _parameters.Add(new Extension.Elvotix.Communication.Model.Parameters.ShutterParameter(paramenterHandle, remainingData.First(), functionparameter.Index));
                }

                if (structLength == 2 && remainingData.Count >= 2)
                {
                    var temp = remainingData.Take(structLength).ToList();
                    UInt16 result = BigEndian.Create(temp[0], temp[1]);

                    _parameters.Add(new Extension.Elvotix.Communication.Model.Parameters.ShutterParameter(paramenterHandle, result, functionparameter.Index));
                }

                if (structLength == 4 && remainingData.Count >= 4)
                {
                    var temp = remainingData.Take(structLength).ToList();
                    UInt32 result = BigEndian.Create(temp[0], temp[1], temp[2], temp[3]);

                    _parameters.Add(new Extension.Elvotix.Communication.Model.Parameters.ShutterParameter(paramenterHandle, result, functionparameter.Index));
                }

                // Both cursors advance for every matched parameter, even one that was not added,
                // so a short tail empties the data and every later match is omitted too.
                remainingData = remainingData.Skip(structLength).ToList();
                remainingParameterIndexes = remainingParameterIndexes.Skip(1).ToList();
            }

            Scenes = new List<Extension.Elvotix.Communication.Model.ShutterScene>();
            // Same sixteen-scene build as the byte-array constructor; all 48 scene parameters must
            // have been requested and decoded, or construction throws.
            for (int i = 0; i < 16; i++)
            {
                var sceneUse = GetParameter((Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle)Enum.Parse(typeof(Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle), $"PID_SAHSHUTTER_CHANNEL_USE_SCENE_{i + 1}"));
                var sceneAssign = GetParameter((Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle)Enum.Parse(typeof(Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle), $"PID_SAHSHUTTER_CHANNEL_ASSIGN_SCENE_NO_{i + 1}"));
                var sceneDelay = GetParameter((Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle)Enum.Parse(typeof(Extension.Elvotix.Communication.Model.Handle.ShutterParameterHandle), $"PID_SAHSHUTTER_CHANNEL_SCENE_DELAY_{i + 1}"));

                Scenes.Add(new Extension.Elvotix.Communication.Model.ShutterScene(i + 1, (byte)sceneUse.Value, (byte)sceneAssign.Value, (ushort)sceneDelay.Value));
            }
        }

        #endregion

        #region Functions

        /// <summary>
        /// Linear search on each call; throws InvalidOperationException when no parameter with that
        /// handle was decoded, and returns the earliest one when the handle occurs twice.
        /// </summary>
        public Extension.Elvotix.Communication.Model.Parameters.ShutterParameter GetParameter(ShutterParameterHandle shutterParameterHandle)
        {
            return _parameters.First(x => x.Handle == shutterParameterHandle);
        }

     
        #endregion

        #region IModel

        /// <summary>
        /// Returns the same list instance that the accessors read, not a copy.
        /// </summary>
        public IEnumerable<IParameter> GetParameters()
        {
            return _parameters;
        }

        #endregion
    }
}
