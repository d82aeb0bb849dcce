/*
 * Decodes the received parameter bytes of one switching channel into typed values and sixteen
 * scene records. Either constructor walks the function description's parameters in Index order,
 * takes each one's byte width from its datapoint length, cuts that many bytes from a payload built
 * by concatenating the received frames after their first four bytes, and stores a
 * SwitchingParameter under the handle named in the description. The typed properties and the
 * Scenes list then look values up by handle through GetParameter, so every handle they use must
 * have been decoded.
 */
using Extension.Elvotix.Communication.Model;
using Extension.Elvotix.Communication.Responses.Parameters;
using Extension.Elvotix.Description.Models;
using Extension.Elvotix.Utils;
using Extension.Elvotix.Communication.Model.Handle;
using Extension.Elvotix.Communication.Model.Parameters;
using System;
using IParameter = Extension.Elvotix.Description.Models.IParameter;
using Enum = System.Enum;
using System.Collections.Generic;
using System.Linq;

namespace Extension.Elvotix.Communication.Model
{
    /// <summary>
    /// Each decoded value is boxed as byte, ushort or uint depending on its width, and the
    /// properties below unbox it with a fixed cast, so a property only works when the description
    /// gives its handle the matching width: a (byte) cast on a stored ushort throws
    /// InvalidCastException.
    /// </summary>
    public class Switching : IParameterModelBase<SwitchingParameter, SwitchingParameterHandle>
    {
        /// <summary>
        /// Decoded parameters in the order they were added, which follows the description's Index
        /// order; lookups return the first entry with a given handle.
        /// </summary>
        List<SwitchingParameter> _parameters { get; }

        public ushort ChannelIndex { get; }
        /// <summary>
        /// Each property reads through GetParameter on every access with no caching, and a handle
        /// absent from _parameters throws InvalidOperationException. Enum-typed properties unbox a
        /// byte and cast it to the enum without any range check, so an unexpected device value
        /// yields an undefined enum member.
        /// </summary>
        public Extension.Elvotix.Model.Shutter.OutputBehaviorMode OutputBehaviorMode => (Extension.Elvotix.Model.Shutter.OutputBehaviorMode)(byte)GetParameter(SwitchingParameterHandle.PID_SAHSWITCH_CHANNEL_OUTPUT_BEHAVIOUR).Value;
        public Extension.Elvotix.Model.Shutter.StatusSwitchMode StatusSwitchMode => (Extension.Elvotix.Model.Shutter.StatusSwitchMode)(byte)GetParameter(SwitchingParameterHandle.PID_SAHSWITCH_CHANNEL_OBJECT_VALUE).Value;
        public Extension.Elvotix.Model.SwitchingTimeFunction TimeFunction => (Extension.Elvotix.Model.SwitchingTimeFunction)(byte)GetParameter(SwitchingParameterHandle.PID_SAHSWITCH_CHANNEL_TIME_FUNCTION).Value;
        public byte InternalLogicThreshold => (byte)GetParameter(SwitchingParameterHandle.PID_SAHSWITCH_CHANNEL_LOGIC_IF_ACTIV).Value;
        /// <summary>
        /// Convert.ToBoolean on the boxed number gives true for any nonzero value, so these flags
        /// work whatever width the value was decoded with.
        /// </summary>
        public bool IsFunctionSafetyEnabled => Convert.ToBoolean(GetParameter(SwitchingParameterHandle.PID_SAHSWITCH_CHANNEL_SECURITY_ACTIVE).Value);
        public bool IsFunctionLoadSheddingEnabled => Convert.ToBoolean(GetParameter(SwitchingParameterHandle.PID_SAHSWITCH_CHANNEL_LOAD_SHEDDING).Value);
        public bool IsFunctionScenesEnabled => Convert.ToBoolean(GetParameter(SwitchingParameterHandle.PID_SAHSWITCH_CHANNEL_SCENES_ACTIVATED).Value);
        public Extension.Elvotix.Model.ActionSafetyPriority ActionPriority1 => (Extension.Elvotix.Model.ActionSafetyPriority)(byte)GetParameter(SwitchingParameterHandle.PID_SAHSWITCH_CHANNEL_ACTION_PRIORITY_1).Value;
        public Extension.Elvotix.Model.ActionSafetyPriority ActionPriority2 => (Extension.Elvotix.Model.ActionSafetyPriority)(byte)GetParameter(SwitchingParameterHandle.PID_SAHSWITCH_CHANNEL_ACTION_PRIORITY_2).Value;
        public Extension.Elvotix.Model.ActionSafetyPriority ActionPriority3 => (Extension.Elvotix.Model.ActionSafetyPriority)(byte)GetParameter(SwitchingParameterHandle.PID_SAHSWITCH_CHANNEL_ACTION_PRIORITY_3).Value;
        public Extension.Elvotix.Model.Shutter.ForcedOperationMode EnableForcedOperation => (Extension.Elvotix.Model.Shutter.ForcedOperationMode)(byte)GetParameter(SwitchingParameterHandle.PID_SAHSWITCH_CHANNEL_ENABLE_FORCED_OPERATION).Value;
        public Extension.Elvotix.Model.ActionBlockingMode ActionBlockingMode => (Extension.Elvotix.Model.ActionBlockingMode)(byte)GetParameter(SwitchingParameterHandle.PID_SAHSWITCH_CHANNEL_ACTION_BLOCKING).Value;
        /// <summary>
        /// Two-byte values: the handle must be described with a 16-bit datapoint so the stored
        /// object is a ushort.
        /// </summary>
        public ushort SwitchingDelayOn => (ushort)GetParameter(SwitchingParameterHandle.PID_SAHSWITCH_CHANNEL_SWITCHING_DELAY_ON).Value;
        public ushort SwitchingDelayOff => (ushort)GetParameter(SwitchingParameterHandle.PID_SAHSWITCH_CHANNEL_SWITCHING_DELAY_OFF).Value;
        public ushort TimeStaircase => (ushort)GetParameter(SwitchingParameterHandle.PID_SAHSWITCH_CHANNEL_TIME_STAIRCASE).Value;
        public byte RetriggerStaircaseOptions => (byte)GetParameter(SwitchingParameterHandle.PID_SAHSWITCH_CHANNEL_RETRIGGER_STAIRCASE_OPTIONS).Value;
        public byte NumberOfWarnings => (byte)GetParameter(SwitchingParameterHandle.PID_SAHSWITCH_CHANNEL_NUMR_OFWARNINGS).Value;
        public ushort WarningTime => (ushort)GetParameter(SwitchingParameterHandle.PID_SAHSWITCH_CHANNEL_WARNING_TIME).Value;
        public ushort BlinkingTimeOn => (ushort)GetParameter(SwitchingParameterHandle.PID_SAHSWITCH_CHANNEL_BLINKING_TIME_ON).Value;
        public ushort BlinkingTimeOff => (ushort)GetParameter(SwitchingParameterHandle.PID_SAHSWITCH_CHANNEL_BLINKING_TIME_OFF).Value;
        public byte NumberOfImpulses => (byte)GetParameter(SwitchingParameterHandle.PID_SAHSWITCH_CHANNEL_NUMR_OF_PULSES).Value;
        public Extension.Elvotix.Model.BlinkingMode BlinkingMode => (Extension.Elvotix.Model.BlinkingMode)(byte)GetParameter(SwitchingParameterHandle.PID_SAHSWITCH_CHANNEL_BLINKING_ACTIV).Value;
        public bool BlockedViaObject => Convert.ToBoolean(GetParameter(SwitchingParameterHandle.PID_SAHSWITCH_CHANNEL_DISABLE_STAIRCASE_FUNCTION).Value);
        public bool IsChangeStaircaseTimeMirerenActive => Convert.ToBoolean(GetParameter(SwitchingParameterHandle.PID_SAHSWITCH_CHANNEL_CHANGE_STAIRCASE_TIME_MIREREN).Value);
        public bool IsLoadSheddingChangeViaMirerenActive => Convert.ToBoolean(GetParameter(SwitchingParameterHandle.PID_SAHSWITCH_CHANNEL_CHANGE_VIA_MIREREN).Value);
        public bool UseBasicSettingsTemplate => Convert.ToBoolean(GetParameter(SwitchingParameterHandle.PID_SAHSWITCH_CHANNEL_USE_TEMPLATE).Value);
        public bool UseSafetyTemplate => Convert.ToBoolean(GetParameter(SwitchingParameterHandle.PID_SAHSWITCH_CHANNEL_USE_TEMPLATE_1).Value);
        public bool UseOnOffDelayTemplate => Convert.ToBoolean(GetParameter(SwitchingParameterHandle.PID_SAHSWITCH_CHANNEL_USE_TEMPLATE_2).Value);
        public bool UseStaircaseLightingTemplate => Convert.ToBoolean(GetParameter(SwitchingParameterHandle.PID_SAHSWITCH_CHANNEL_USE_TEMPLATE_3).Value);
        public bool UseFlashingTemplate => Convert.ToBoolean(GetParameter(SwitchingParameterHandle.PID_SAHSWITCH_CHANNEL_USE_TEMPLATE_4).Value);
        public bool UseSceneAssignmentsTemplate => Convert.ToBoolean(GetParameter(SwitchingParameterHandle.PID_SAHSWITCH_CHANNEL_USE_TEMPLATE_5).Value);
        public bool UseLoadSheddingTemplate => Convert.ToBoolean(GetParameter(SwitchingParameterHandle.PID_SAHSWITCH_CHANNEL_USE_TEMPLATE_LS).Value);
        public bool EnableCentralSwitching => Convert.ToBoolean(GetParameter(SwitchingParameterHandle.PID_SAHSWITCH_CHANNEL_ENABLE_CENTRAL_SWITCHING).Value);
        /// <summary>
        /// Sixteen entries with scene indexes 1 to 16, built at the end of either constructor.
        /// </summary>
        public List<SwitchingScene> Scenes { get; }

        /// <summary>
        /// Builds from raw frames in which each frame's parameter bytes begin after four leading
        /// bytes and parameters follow back to back in description order, with no gaps.
        /// </summary>
        public Switching(List<byte[]> allData, Function function)
        {
            _parameters = new List<SwitchingParameter>();

            // The channel index comes from bytes 2 and 3 of the first frame, so allData must hold
            // at least one frame of four or more bytes.
            byte[] channelIndex = allData[0];
            ChannelIndex = BigEndian.Create(channelIndex[2], channelIndex[3]);

            // Concatenates every frame after its four leading bytes into one buffer; frames are
            // taken in list order, so the caller must supply them in sequence.
            List<byte> parameters = allData
                .Select(x => x.Skip(4))
                .SelectMany(x => x)
                .ToList();

            // Sorts the description parameters by their Index strings, compared as text, and drops
            // the first one, which is never read from the buffer; the rest are decoded in this
            // order.
            List<IParameter> allVariableParameters = function.Parameters
                .All()
                .OrderBy(x => x.Index)
                .Skip(1)
                .ToList();

            // offset is the read position in the concatenated buffer; it advances by each
            // parameter's width whether or not a value was stored.
            int length = 0;
            int offset = 0;
            foreach (IParameter parameter in allVariableParameters)
            {
                // Datapoint length is in bits: 8 gives 1 byte, 16 gives 2, 32 gives 4. Other
                // widths, such as 24 (3 bytes), store nothing but still move the offset, and
                // anything under 8 bits gives 0 and moves nothing.
                length = parameter.ParameterInfo.DatapointTypeInfo.Length / 8;

                // The description's handle text must name a SwitchingParameterHandle member
                // exactly, or Enum.Parse throws ArgumentException.
                SwitchingParameterHandle handle = (SwitchingParameterHandle)Enum.Parse(typeof(SwitchingParameterHandle), parameter.ParameterInfo.Handle);

                // A one-byte value is stored as a boxed byte; First throws if offset has passed
                // the end of the buffer.
                if (length == 1)
                {
                    _parameters.Add(new SwitchingParameter(handle, parameters.Skip(offset).First(), parameter.Index));
                }
                // The two bytes at offset go to BigEndian.Create to form a ushort; if fewer than
                // two remain, byteArray[1] throws ArgumentOutOfRangeException.
                if (length == 2)
                {
                    List<byte> byteArray = parameters.Skip(offset).Take(length).ToList();
                    ushort parameterValue = BigEndian.Create(byteArray[0], byteArray[1]);
                    _parameters.Add(new SwitchingParameter(handle, parameterValue, parameter.Index));
                }
                // Four bytes form a uint the same way; a short buffer throws on indexing.
                if (length == 4)
                {
                    List<byte> byteArray = parameters.Skip(offset).Take(length).ToList();
                    uint parameterValue = BigEndian.Create(byteArray[0], byteArray[1], byteArray[2], byteArray[3]);
                    _parameters.Add(new SwitchingParameter(handle, parameterValue, parameter.Index));
                }
                // Moving past this parameter's bytes keeps the next parameter aligned with its own
                // data.
                offset += length;
            }

            // Scene handles are built by name, e.g. i = 0 gives
            // PID_SAHSWITCH_CHANNEL_ASSIGN_SCENE_NO_1, so the enum needs members numbered 1 to 16
            // for each kind, and each must have been decoded above or GetParameter throws.
            Scenes = new List<SwitchingScene>();
            for (var i = 0; i < 16; i++)
            {
                SwitchingParameter useScene = GetParameter((SwitchingParameterHandle)Enum.Parse(typeof(SwitchingParameterHandle), $"PID_SAHSWITCH_CHANNEL_USE_SCENE_{i + 1}"));
                SwitchingParameter assignScene = GetParameter((SwitchingParameterHandle)Enum.Parse(typeof(SwitchingParameterHandle), $"PID_SAHSWITCH_CHANNEL_ASSIGN_SCENE_NO_{i + 1}"));
                SwitchingParameter sceneDelay = GetParameter((SwitchingParameterHandle)Enum.Parse(typeof(SwitchingParameterHandle), $"PID_SAHSWITCH_CHANNEL_SCENE_DELAY_{i + 1}"));
                SwitchingParameter scenePosition = GetParameter((SwitchingParameterHandle)Enum.Parse(typeof(SwitchingParameterHandle), $"PID_SAHSWITCH_CHANNEL_SCENE_POSITION_{i + 1}"));
                // The casts require the assigned scene number and position to be 8-bit values and
                // the delay a 16-bit value; any other width throws InvalidCastException on
                // unboxing.
                Scenes.Add(new SwitchingScene(i + 1, (byte)assignScene.Value, (ushort)sceneDelay.Value, (byte)scenePosition.Value));
            }
        }

        /// <summary>
        /// Builds from batched read responses that may cover only part of the description; the code
        /// treats each response's ParameterIndexes as the indexes whose values appear in its Data,
        /// and matches bytes to them in ascending index order.
        /// </summary>
        public Switching(List<ReadAllChannelParametersArgs> readAllChannelParametersArgs, Function function)
        {
            _parameters = new List<SwitchingParameter>();

            // The channel index is taken from whichever response is first in the list, before any
            // sorting by BatchIndex.
            ChannelIndex = readAllChannelParametersArgs.First().ChannelIndex;

            // Unlike the raw-frame constructor, no parameter is dropped here; every description
            // parameter is a candidate for matching.
            List<IParameter> allParameters = function.Parameters.All().OrderBy(x => x.Index).ToList();
            // Payload bytes of all responses in BatchIndex order, each without its first four
            // bytes.
            List<byte> parameterBuffer = readAllChannelParametersArgs.OrderBy(x => x.BatchIndex).Select(x => x.Data).Select(x => x.Skip(4)).SelectMany(x => x).ToList();
            // All received indexes pooled and sorted ascending; the loop consumes them from the
            // front.
            List<byte> indexes = readAllChannelParametersArgs.Select(x => x.ParameterIndexes).SelectMany(x => x).OrderBy(x => x).ToList();

            // Matching walks both lists together. Example: received indexes {3, 1} sort to [1, 3];
            // description parameters 01 (8 bits), 02 and 03 (16 bits) give 01 the first buffer
            // byte, skip 02 without consuming anything, and give 03 the next two bytes.
            foreach (IParameter parameter in allParameters)
            {
                // The description Index is parsed as hex into a byte, so an Index above FF throws
                // OverflowException. Once indexes is empty FirstOrDefault yields 0, so only a
                // parameter whose Index parses to 0 can still match.
                if (indexes.FirstOrDefault() != Convert.ToByte(parameter.Index, 16))
                    continue;

                int length = parameter.ParameterInfo.DatapointTypeInfo.Length / 8;

                SwitchingParameterHandle handle = (SwitchingParameterHandle)Enum.Parse(typeof(SwitchingParameterHandle), parameter.ParameterInfo.Handle);

                // With these count guards a value is left out when the buffer runs short, and a
                // later property or scene lookup for that handle then throws.
                if (length == 1 && parameterBuffer.Count >= 1)
                {
                    _parameters.Add(new SwitchingParameter(handle, parameterBuffer.First(), parameter.Index));
                }

                if (length == 2 && parameterBuffer.Count >= 2)
                {
                    List<byte> byteArray = parameterBuffer.Take(length).ToList();
                    ushort parameterValue = BigEndian.Create(byteArray[0], byteArray[1]);
                    _parameters.Add(new SwitchingParameter(handle, parameterValue, parameter.Index));
                }

                if (length == 4 && parameterBuffer.Count >= 4)
                {
                    List<byte> byteArray = parameterBuffer.Take(length).ToList();
                    uint parameterValue = BigEndian.Create(byteArray[0], byteArray[1], byteArray[2], byteArray[3]);
                    _parameters.Add(new SwitchingParameter(handle, parameterValue, parameter.Index));
                }

                // The buffer and the index list advance after every matched parameter even when no
                // value was stored, including widths other than 1, 2 or 4.
                parameterBuffer = parameterBuffer.Skip(length).ToList();
                indexes = indexes.Skip(1).ToList();
            }

            // The same sixteen scene records as in the other constructor; each scene handle must
            // have matched a received index, or GetParameter throws.
            Scenes = new List<SwitchingScene>();
            for (var i = 0; i < 16; i++)
            {
                SwitchingParameter assignScene = GetParameter((SwitchingParameterHandle)Enum.Parse(typeof(SwitchingParameterHandle), $"PID_SAHSWITCH_CHANNEL_ASSIGN_SCENE_NO_{i + 1}"));
                SwitchingParameter sceneDelay = GetParameter((SwitchingParameterHandle)Enum.Parse(typeof(SwitchingParameterHandle), $"PID_SAHSWITCH_CHANNEL_SCENE_DELAY_{i + 1}"));
                SwitchingParameter scenePosition = GetParameter((SwitchingParameterHandle)Enum.Parse(typeof(SwitchingParameterHandle), $"PID_SAHSWITCH_CHANNEL_SCENE_POSITION_{i + 1}"));
                Scenes.Add(new SwitchingScene(i + 1, (byte)assignScene.Value, (ushort)sceneDelay.Value, (byte)scenePosition.Value));
            }
        }

        /// <summary>
        /// Returns the first parameter with the handle; throws InvalidOperationException when none
        /// was decoded.
        /// </summary>
        public SwitchingParameter GetParameter(SwitchingParameterHandle switchingParameterHandle)
        {
            return _parameters.First(x => x.Handle == switchingParameterHandle);
        }

        /// <summary>
        /// Returns the backing list itself, typed by its full name because the IParameter alias in
        /// this file points to the description model interface, not the communication one.
        /// </summary>
        public IEnumerable<Extension.Elvotix.Communication.Model.Parameters.IParameter> GetParameters()
        {
            return _parameters;
        }
    }
}
