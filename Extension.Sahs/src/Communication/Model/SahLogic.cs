/*
 * Holds the logic parameter values of one channel as a list of decoded entries, each keyed by a
 * handle. Three constructors fill the list differently: from raw byte blocks in parameter-index
 * order, from batched read results filtered by the indexes each batch reports, or later, as the
 * service raises its channel-parameters event. In every path, each parameter's byte width comes
 * from its datapoint length in bits divided by 8, and 2- and 4-byte values are assembled
 * big-endian. The typed properties then look values up by handle, and `NecessarySahLogic` carries
 * only a channel index and logic mode.
 */
using Extension.Elvotix.Communication.Responses;
using Extension.Elvotix.Communication.Responses.Parameters;
using Extension.Elvotix.Utils;
using Extension.Elvotix.Communication.Model.Parameters;
using Extension.Elvotix.Communication.Services.Interfaces;
using Extension.Elvotix.Model;
using System;
using Enum = System.Enum;
using System.Collections.Generic;
using System.Linq;
using Extension.Elvotix.Description.Models;

namespace Extension.Elvotix.Communication.Model
{
    public class SahLogic : Extension.Elvotix.Communication.Model.IParameterModelBase<Parameters.SahLogicParameter, Handle.SahLogicParameterHandle>
    {
        /// <summary>
        /// Backing store for every decoded value; lookups return the first entry with a matching
        /// handle, and the event handler replaces entries rather than appending duplicates.
        /// </summary>
        private List<SahLogicParameter> _parameters = new List<SahLogicParameter>();
        private readonly ISahLogicService _sahLogicService;
        private readonly Function _function;
        private readonly int _operationsPerChannel;

        /// <summary>
        /// Raised with true once an event for this channel has been fully applied.
        /// </summary>
        public event EventHandler<bool> SahLogicUpdated;

        /// <summary>
        /// Set once by whichever constructor runs; the event handler uses it to ignore other
        /// channels.
        /// </summary>
        public ushort ChannelIndex { get; }

        /// <summary>
        /// Each property below reads the list at call time, so it fails through GetParameter until
        /// its handle has been loaded.
        /// </summary>
        public FunctionLogicMode FunctionLogicMode => (FunctionLogicMode)(byte)GetParameter(Handle.SahLogicParameterHandle.PID_SAHLOGIC_FUNCTION_LOGIC).Value;
        public ThresholdType ThresholdType => (ThresholdType)(byte)GetParameter(Handle.SahLogicParameterHandle.PID_SAHLOGIC_THRESHOLD_TYPE).Value;
        public byte UpperThreshold1 => (byte)GetParameter(Handle.SahLogicParameterHandle.PID_SAHLOGIC_THRESHOLD_1_HIGH).Value;
        public byte LowerThreshold1 => (byte)GetParameter(Handle.SahLogicParameterHandle.PID_SAHLOGIC_THRESHOLD_1_LOW).Value;
        public byte UpperThreshold2 => (byte)GetParameter(Handle.SahLogicParameterHandle.PID_SAHLOGIC_THRESHOLD_2_HIGH).Value;
        public byte LowerThreshold2 => (byte)GetParameter(Handle.SahLogicParameterHandle.PID_SAHLOGIC_THRESHOLD_2_LOW).Value;
        /// <summary>
        /// Threshold widths differ by number: 1 and 2 are bytes, 3, 4, 7, 8 and 9 are ushorts, and
        /// 5, 6, 10 and 11 are uints.
        /// </summary>
        public ushort UpperThreshold3 => (ushort)GetParameter(Handle.SahLogicParameterHandle.PID_SAHLOGIC_THRESHOLD_3_HIGH).Value;
        public ushort LowerThreshold3 => (ushort)GetParameter(Handle.SahLogicParameterHandle.PID_SAHLOGIC_THRESHOLD_3_LOW).Value;
        public ushort UpperThreshold4 => (ushort)GetParameter(Handle.SahLogicParameterHandle.PID_SAHLOGIC_THRESHOLD_4_HIGH).Value;
        public ushort LowerThreshold4 => (ushort)GetParameter(Handle.SahLogicParameterHandle.PID_SAHLOGIC_THRESHOLD_4_LOW).Value;
        public uint UpperThreshold5 => (uint)GetParameter(Handle.SahLogicParameterHandle.PID_SAHLOGIC_THRESHOLD_5_HIGH).Value;
        public uint LowerThreshold5 => (uint)GetParameter(Handle.SahLogicParameterHandle.PID_SAHLOGIC_THRESHOLD_5_LOW).Value;
        public uint UpperThreshold6 => (uint)GetParameter(Handle.SahLogicParameterHandle.PID_SAHLOGIC_THRESHOLD_6_HIGH).Value;
        public uint LowerThreshold6 => (uint)GetParameter(Handle.SahLogicParameterHandle.PID_SAHLOGIC_THRESHOLD_6_LOW).Value;
        public ushort UpperThreshold7 => (ushort)GetParameter(Handle.SahLogicParameterHandle.PID_SAHLOGIC_THRESHOLD_7_HIGH).Value;
        public ushort LowerThreshold7 => (ushort)GetParameter(Handle.SahLogicParameterHandle.PID_SAHLOGIC_THRESHOLD_7_LOW).Value;
        public ushort UpperThreshold8 => (ushort)GetParameter(Handle.SahLogicParameterHandle.PID_SAHLOGIC_THRESHOLD_8_HIGH).Value;
        public ushort LowerThreshold8 => (ushort)GetParameter(Handle.SahLogicParameterHandle.PID_SAHLOGIC_THRESHOLD_8_LOW).Value;
        public ushort UpperThreshold9 => (ushort)GetParameter(Handle.SahLogicParameterHandle.PID_SAHLOGIC_THRESHOLD_9_HIGH).Value;
        public ushort LowerThreshold9 => (ushort)GetParameter(Handle.SahLogicParameterHandle.PID_SAHLOGIC_THRESHOLD_9_LOW).Value;
        public uint UpperThreshold10 => (uint)GetParameter(Handle.SahLogicParameterHandle.PID_SAHLOGIC_THRESHOLD_10_HIGH).Value;
        public uint LowerThreshold10 => (uint)GetParameter(Handle.SahLogicParameterHandle.PID_SAHLOGIC_THRESHOLD_10_LOW).Value;
        public uint UpperThreshold11 => (uint)GetParameter(Handle.SahLogicParameterHandle.PID_SAHLOGIC_THRESHOLD_11_HIGH).Value;
        public uint LowerThreshold11 => (uint)GetParameter(Handle.SahLogicParameterHandle.PID_SAHLOGIC_THRESHOLD_11_LOW).Value;
        public ThresholdResult ResultIfUpperThresholdIsExceeded => (ThresholdResult)(byte)GetParameter(Handle.SahLogicParameterHandle.PID_SAHLOGIC_SEND_THRESHOLD_HIGH).Value;
        public ushort MinDurationOfOvershoot => (ushort)GetParameter(Handle.SahLogicParameterHandle.PID_SAHLOGIC_TIME_THRESHOLD_HIGH).Value;
        public ThresholdResult ResultIfLowerThresholdIsDroppedBelow => (ThresholdResult)(byte)GetParameter(Handle.SahLogicParameterHandle.PID_SAHLOGIC_SEND_THRESHOLD_LOW).Value;
        public ushort MinDurationOfUndershoot => (ushort)GetParameter(Handle.SahLogicParameterHandle.PID_SAHLOGIC_TIME_THRESHOLD_LOW).Value;
        public byte IsMonitorRangeBetweenThresholdsActive => (byte)GetParameter(Handle.SahLogicParameterHandle.PID_SAHLOGIC_THRESHOLD_IN_BETWEEN_ACTIVE).Value;
        public ushort MinimumDwellTimeBetweenThresholds => (ushort)GetParameter(Handle.SahLogicParameterHandle.PID_SAHLOGIC_TIME_THRESHOLD_MIDDLE).Value;
        /// <summary>
        /// Convert.ToBoolean yields true for any nonzero stored value.
        /// </summary>
        public bool IsChangeThresholdMireRenActive => Convert.ToBoolean(GetParameter(Handle.SahLogicParameterHandle.PID_SAHLOGIC_CHANGE_THRESHOLD_MIREREN_TOOL).Value);
        public bool IsInverResult => Convert.ToBoolean(GetParameter(Handle.SahLogicParameterHandle.PID_SAHLOGIC_INVERT).Value);

        /// <summary>
        /// These checks let callers of the event-driven instance avoid reading a property before
        /// its value has arrived.
        /// </summary>
        public bool IsThresholdTypeLoaded => IsParameterLoaded(Handle.SahLogicParameterHandle.PID_SAHLOGIC_THRESHOLD_TYPE);
        public bool IsResultIfUpperThresholdIsExceededLoaded => IsParameterLoaded(Handle.SahLogicParameterHandle.PID_SAHLOGIC_SEND_THRESHOLD_HIGH);
        public bool IsMinDurationOfOvershootLoaded => IsParameterLoaded(Handle.SahLogicParameterHandle.PID_SAHLOGIC_TIME_THRESHOLD_HIGH);
        public bool IsResultIfLowerThresholdIsDroppedBelowLoaded => IsParameterLoaded(Handle.SahLogicParameterHandle.PID_SAHLOGIC_SEND_THRESHOLD_LOW);
        public bool IsMinDurationOfUndershootLoaded => IsParameterLoaded(Handle.SahLogicParameterHandle.PID_SAHLOGIC_TIME_THRESHOLD_LOW);
        public bool IsMonitorRangeBetweenThresholdsActiveLoaded => IsParameterLoaded(Handle.SahLogicParameterHandle.PID_SAHLOGIC_THRESHOLD_IN_BETWEEN_ACTIVE);
        public bool IsMinimumDwellTimeBetweenThresholdsLoaded => IsParameterLoaded(Handle.SahLogicParameterHandle.PID_SAHLOGIC_TIME_THRESHOLD_MIDDLE);
        public bool IsInvertResultLoaded => IsParameterLoaded(Handle.SahLogicParameterHandle.PID_SAHLOGIC_INVERT);

        /// <summary>
        /// Builds both handle names from the number, so 3 checks PID_SAHLOGIC_THRESHOLD_3_HIGH and
        /// PID_SAHLOGIC_THRESHOLD_3_LOW; a number with no matching enum member makes Enum.Parse
        /// throw.
        /// </summary>
        public bool IsThresholdLoadeed(int threshold)
        {
            var High = (Handle.SahLogicParameterHandle)Enum.Parse(typeof(Handle.SahLogicParameterHandle), $"PID_SAHLOGIC_THRESHOLD_{threshold}_HIGH");
            var Low = (Handle.SahLogicParameterHandle)Enum.Parse(typeof(Handle.SahLogicParameterHandle), $"PID_SAHLOGIC_THRESHOLD_{threshold}_LOW");
            return IsParameterLoaded(High) && IsParameterLoaded(Low);
        }
        /// <summary>
        /// Decodes blocks that together hold every function parameter in ascending index order; the
        /// channel index is bytes 2 and 3 of the first block.
        /// </summary>
        public SahLogic(List<byte[]> allData, Function function)
        {
            var first = allData[0];
            ChannelIndex = BigEndian.Create(first[2], first[3]);
            // Drops the 4-byte header of each block and joins the payloads into one byte stream.
            var cleared = allData.Select(x => x.Skip(4)).SelectMany(x => x).ToList();

            // The stream is read in this order, so it must match the order the device sends the
            // values in.
            var functionParameters = function.Parameters.All().OrderBy(x => x.Index).ToList();

            var position = 0;
            int length;

            foreach (var parameter in functionParameters)
            {
                // Datapoint length is in bits, so 8 gives 1 byte, 16 gives 2 and 32 gives 4.
                length = parameter.ParameterInfo.DatapointTypeInfo.Length / 8;
                var parameterHandle = (Handle.SahLogicParameterHandle)Enum.Parse(typeof(Handle.SahLogicParameterHandle), parameter.ParameterInfo.Handle);
                switch (length)
                {
                    // Worked example: widths 1, 2 and 4 are read at positions 0, 1 and 3, leaving
                    // the position at 7.
                    case 1:
                        _parameters.Add(new SahLogicParameter(parameterHandle, cleared.Skip(position).First(), parameter.Index));
                        break;
                    case 2:
                        var toUShortData = cleared.Skip(position).Take(length).ToList();
                        ushort threshold16Bit = BigEndian.Create(toUShortData[0], toUShortData[1]);
                        _parameters.Add(new SahLogicParameter(parameterHandle, threshold16Bit, parameter.Index));
                        break;
                    case 4:
                        var toUIntData = cleared.Skip(position).Take(length).ToList();
                        uint threshold32Bit = BigEndian.Create(toUIntData[0], toUIntData[1], toUIntData[2], toUIntData[3]);
                        _parameters.Add(new SahLogicParameter(parameterHandle, threshold32Bit, parameter.Index));
                        break;
                }

                // Runs for every parameter, so a width other than 1, 2 or 4 adds no entry but
                // still moves past its bytes.
                position += length;
            }
        }

        /// <summary>
        /// Builds from batched read results in which only the parameters listed in each batch's
        /// ParameterIndexes carry data.
        /// </summary>
        public SahLogic(List<ReadAllChannelParametersArgs> readAllChannelParametersArgs, Function function)
        {
            // Taken from the first batch, so an empty list makes First throw.
            ChannelIndex = readAllChannelParametersArgs.First().ChannelIndex;
            var functionParameters = function.Parameters.All().OrderBy(x => x.Index).ToList();

            // Batches are put in BatchIndex order before their payloads, minus 4 header bytes
            // each, are joined.
            var cleared = readAllChannelParametersArgs.OrderBy(x => x.BatchIndex).Select(x => x.Data).Select(x => x.Skip(4)).SelectMany(x => x).ToList();
            // All reported indexes merged and sorted ascending; the payload is consumed on the
            // assumption that values appear in this same order.
            var parameterIndexes = readAllChannelParametersArgs.Select(x => x.ParameterIndexes).SelectMany(x => x).OrderBy(x => x).ToList();

            foreach (var parameter in functionParameters)
            {
                // The string Index is parsed as hex, so "0A" matches reported index 10; a
                // parameter that is not the next reported index is skipped without consuming any
                // bytes.
                if (parameterIndexes.FirstOrDefault() != Convert.ToByte(parameter.Index, 16)) continue;

                var length = parameter.ParameterInfo.DatapointTypeInfo.Length / 8;
                var parameterHandle = (Handle.SahLogicParameterHandle)Enum.Parse(typeof(Handle.SahLogicParameterHandle), parameter.ParameterInfo.Handle);
                // Each length check guards against a short payload; if it fails, no entry is
                // added, but the bytes and index are still consumed below.
                if (length == 1 && cleared.Count >= 1)
                {
                    _parameters.Add(new SahLogicParameter(parameterHandle, cleared.First(), parameter.Index));
                }
                if (length == 2 && cleared.Count >= 2)
                {
                    var toUShortData = cleared.Take(length).ToList();
                    ushort threshold16Bit = BigEndian.Create(toUShortData[0], toUShortData[1]);
                    _parameters.Add(new SahLogicParameter(parameterHandle, threshold16Bit, parameter.Index));
                }
                if (length == 4 && cleared.Count >= 4)
                {
                    var toUIntData = cleared.Take(length).ToList();
                    uint threshold32Bit = BigEndian.Create(toUIntData[0], toUIntData[1], toUIntData[2], toUIntData[3]);
                    _parameters.Add(new SahLogicParameter(parameterHandle, threshold32Bit, parameter.Index));

                }
                // Consumes this parameter's bytes and its reported index, so the next match starts
                // at the front of both lists.
                cleared = cleared.Skip(length).ToList();
                parameterIndexes = parameterIndexes.Skip(1).ToList();
            }
        }

        /// <summary>
        /// Starts empty and fills only as the service reports this channel; every typed property
        /// throws until its value has arrived.
        /// </summary>
        public SahLogic(ISahLogicService sahLogicService, Function function, ushort channelIndex, int operationsPerChannel)
        {
            ChannelIndex = channelIndex;
            _sahLogicService = sahLogicService;
            _function = function;
            _operationsPerChannel = operationsPerChannel;
            // Subscribed for the life of this object; no unsubscribe is shown in this class.
            _sahLogicService.ChannelParametersEvent += SahLogicService_ChannelParametersEvent;
        }

        /// <summary>
        /// Applies one read result, decoding the reported indexes in the order the event lists them
        /// rather than sorted.
        /// </summary>
        private void SahLogicService_ChannelParametersEvent(object sender, ReadAllChannelParametersArgs readAllChannelParametersArgs)
        {
            if (readAllChannelParametersArgs.ChannelIndex != this.ChannelIndex) return;

            // Unlike the constructors, the function's parameters are not sorted here, because each
            // one is found by index lookup instead.
            var functionParameters = _function.Parameters.All().ToList();
            var parameterIndexes = readAllChannelParametersArgs.ParameterIndexes.ToList();
            var data = readAllChannelParametersArgs.Data.Skip(4).ToList();

            for (int i = 0; i < parameterIndexes.Count(); i++)
            {
                var parameterIndex = parameterIndexes[i];
                // Index strings are parsed as hex for the match; a reported index with no matching
                // function parameter makes First throw and stops the update.
                var parameter = functionParameters.First(x => Convert.ToByte(x.Index, 16) == parameterIndex);
                var parameterHandle = (Handle.SahLogicParameterHandle)Enum.Parse(typeof(Handle.SahLogicParameterHandle), parameter.ParameterInfo.Handle);

                var length = parameter.ParameterInfo.DatapointTypeInfo.Length / 8;
                if (length == 1 && data.Count >= 1)
                {
                    // Removing first keeps at most one entry per handle, so a repeated event
                    // overwrites the old value instead of shadowing it.
                    _parameters.RemoveAll(x => x.Handle == parameterHandle);
                    _parameters.Add(new SahLogicParameter(parameterHandle, data.First(), parameter.Index));
                }
                if (length == 2 && data.Count >= 2)
                {
                    _parameters.RemoveAll(x => x.Handle == parameterHandle);
                    var toUShortData = data.Take(length).ToList();
                    ushort threshold16Bit = BigEndian.Create(toUShortData[0], toUShortData[1]);
                    _parameters.Add(new SahLogicParameter(parameterHandle, threshold16Bit, parameter.Index));
                }
                if (length == 4 && data.Count >= 4)
                {
                    _parameters.RemoveAll(x => x.Handle == parameterHandle);
                    var toUIntData = data.Take(length).ToList();
                    uint threshold32Bit = BigEndian.Create(toUIntData[0], toUIntData[1], toUIntData[2], toUIntData[3]);
                    _parameters.Add(new SahLogicParameter(parameterHandle, threshold32Bit, parameter.Index));
                }
                // Advances past this parameter's bytes even when the length check above failed,
                // keeping later values aligned.
                data = data.Skip(length).ToList();
            }
            // Raised only after every reported index has been processed, so handlers see a
            // consistent set.
            SahLogicUpdated?.Invoke(this, true);
        }

        /// <summary>
        /// Returns the first entry with this handle; LINQ First throws InvalidOperationException
        /// when the handle has not been loaded, so check IsParameterLoaded when that is possible.
        /// </summary>
        public SahLogicParameter GetParameter(Handle.SahLogicParameterHandle sahLogicParameterHandle)
        {
            return _parameters.First(x => x.Handle == sahLogicParameterHandle);
        }

        public bool IsParameterLoaded(Handle.SahLogicParameterHandle sahLogicParameterHandle)
        {
            return _parameters.Any(x => x.Handle == sahLogicParameterHandle);
        }

        /// <summary>
        /// Returns the backing list rather than a copy, so entries the event handler adds later
        /// appear in it.
        /// </summary>
        public IEnumerable<Extension.Elvotix.Communication.Model.Parameters.IParameter> GetParameters()
        {
            return _parameters;
        }
    }

    /// <summary>
    /// Minimal channel summary that carries only the channel index and the logic mode, without the
    /// full parameter list.
    /// </summary>
    public class NecessarySahLogic
    {
        public ushort ChannelIndex { get; }

        public FunctionLogicMode FunctionLogicMode { get; }

        public NecessarySahLogic(ushort channelIndex, byte sahFunctionLogic)
        {
            ChannelIndex = channelIndex;
            // The raw byte is cast directly, so a value with no named FunctionLogicMode member is
            // kept as an unnamed enum value.
            FunctionLogicMode = (FunctionLogicMode)sahFunctionLogic;
        }
    }
}
