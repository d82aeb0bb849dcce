/*
 * The answers of a simulated switch actuator to the tool's function property calls. The device's
 * channels and the parameters of their functions come from the device description shipped with
 * the tool ({range}{outputs}.xml and the parameters file); each channel runs the first function
 * its description names. Answers are [service, length, channel high, channel low, values...];
 * parameters and states read as 0, except what was written (set values, inputs) which reads back.
 * The client session always runs with read and write access.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using lanleLor.Base;

namespace Extension.Elvotix.Simulation
{
    /// <summary>
    /// The order of use is fixed: the constructor reads the description once, and then Register
    /// hooks Answer onto the simulated device. All the properties share one set of written values,
    /// so a write through one property can later be read back through another.
    /// </summary>
    public class FunctionPropertySimulation
    {
        /// <summary>
        /// The kind picks the range letter for the description resource: S for Sas, P for
        /// SasProfessional and H for Sahs.
        /// </summary>
        public enum DeviceKind
        {
            Sas,
            SasProfessional,
            Sahs
        }

        #region Constants

        private const string ResourcePrefix = "Extension.Sahs.Description.Xml.Files.";
        /// <summary>
        /// Register formats each of these bytes in decimal, so 0xD0 is hooked as "Obj0.Prop208".
        /// </summary>
        private const byte DeviceServicesProperty = 0xD0;
        private const byte ChannelServicesProperty = 0xD1;
        private const byte DataWriteProperty = 0xDA;
        private const byte StatesProperty = 0xDF;
        private const byte ExtendedServicesProperty = 0xE3;

        /// <summary>
        /// Service codes repeat across properties. For example, 0x02 is both
        /// RequestClientSessionService and ReadParametersOfChannelsService. That is why Answer
        /// tests the property before it looks at the service.
        /// </summary>
        private const byte RequestClientSessionService = 0x02;
        private const byte ReadClientSessionInfoService = 0x03;
        private const byte ReadSelectedFunctionService = 0x09;
        private const byte ReadParametersService = 0x01;
        private const byte ReadNeededParametersService = 0x06;
        private const byte ReadParametersOfChannelsService = 0x02;
        private const byte ReadStatesOfChannelsService = 0x03;

        /// <summary>
        /// Values a read that the simulation does not know answers with.
        /// </summary>
        private const int DefaultValuesLength = 32;

        #endregion

        /// <summary>
        /// Maps a channel index, parsed from hexadecimal, to the id of the first function the
        /// channel references. The value is null when the channel references none.
        /// </summary>
        private readonly Dictionary<ushort, string> _selectedFunctions = new Dictionary<ushort, string>();
        /// <summary>
        /// Maps a function id to the byte lengths of its parameters, listed in ascending order of
        /// parameter index.
        /// </summary>
        private readonly Dictionary<string, List<int>> _parameterLengths = new Dictionary<string, List<int>>();
        /// <summary>
        /// Maps a (channel, first data byte) pair to the bytes that came after the first two data
        /// bytes of the last write to that pair. Entries are overwritten by later writes and never
        /// removed.
        /// </summary>
        private readonly Dictionary<Tuple<ushort, byte>, byte[]> _writtenValues = new Dictionary<Tuple<ushort, byte>, byte[]>();

        public FunctionPropertySimulation(DeviceKind deviceKind, int numberOfOutputs)
        {
            Kind = deviceKind;
            NumberOfOutputs = numberOfOutputs;
            // This call must come after Kind and NumberOfOutputs are set, because the resource
            // name is built from both.
            ReadDescription();
        }

        public DeviceKind Kind { get; }

        public int NumberOfOutputs { get; }

        public void Register(SimulatedDevice simulatedDevice)
        {
            // A foreach loop gives each iteration its own copy of property. Each handler therefore
            // answers for the property it was registered with, not for the last one in the array.
            foreach (var property in new[] { DeviceServicesProperty, ChannelServicesProperty, DataWriteProperty, StatesProperty, ExtendedServicesProperty })
                simulatedDevice.RegisterFunctionProperty($"Obj0.Prop{property}", request => Answer(property, request));
        }

        /// <summary>
        /// The answer to a call: request is [return code, service, length, channel high, channel low, data...].
        /// </summary>
        public byte[] Answer(byte property, byte[] request)
        {
            // A request shorter than three bytes has no service byte to echo, so it gets an empty
            // answer with no header.
            if (request == null || request.Length < 3)
                return new byte[0];

            var service = request[1];
            // The channel index is big-endian in bytes 3 and 4. For example, bytes 0x00 0x02 give
            // channel 2. A request of three or four bytes counts as channel 0.
            var channelIndex = request.Length >= 5 ? (ushort)((request[3] << 8) | request[4]) : (ushort)0;
            // Data starts at byte 5. When the request is shorter, data is empty.
            var data = request.Skip(5).ToArray();

            if (property == DeviceServicesProperty)
            {
                switch (service)
                {
                    case RequestClientSessionService:
                    case ReadClientSessionInfoService:
                        // This answer is fixed and ignores the request's channel bytes. Its length
                        // byte, 5, counts the five bytes after the four-byte header.
                        return new byte[] { service, 5, 0, 0, 1, (byte)Communication.SessionState.ReadWriteAccessAndSessionIsRunning, 0, 0, 0 };
                    case ReadSelectedFunctionService:
                        // The first data byte gives the maximum answer length, or 0 when there is
                        // no data.
                        return Header(service, channelIndex, SelectedFunctions(channelIndex, data.FirstOrDefault()));
                }
            }

            if (property == ChannelServicesProperty || property == StatesProperty)
            {
                switch (service)
                {
                    // The second data byte is the number of zero bytes to answer. For example,
                    // data [3, 4] yields four zero bytes. With fewer than two data bytes, this
                    // case is skipped and the later branches decide.
                    case ReadParametersService when property == ChannelServicesProperty && data.Length >= 2:
                        return Header(service, channelIndex, new byte[data[1]]);
                    case ReadNeededParametersService when property == ChannelServicesProperty:
                        // Each data byte is a parameter index, and each adds as many zero bytes as
                        // that parameter is long. For example, indexes [1, 2] with lengths [1, 2]
                        // give three bytes.
                        return Header(service, channelIndex, data.SelectMany(index => new byte[ParameterLength(channelIndex, index)]).ToArray());
                    case ReadParametersOfChannelsService when property == ChannelServicesProperty:
                    case ReadStatesOfChannelsService when property == StatesProperty:
                        // ChannelsAnswer receives everything from the channel bytes on, so the
                        // length byte at the end of the request becomes its last element.
                        return ChannelsAnswer(service, request.Skip(3).ToArray());
                }
            }

            // Reached only when no earlier branch returned. A call counts as a write when it goes
            // to DataWriteProperty or when its service byte equals CC8, on any property.
            if (property == DataWriteProperty || service == Communication.CommunicationChannel.CC8)
            {
                // A write with fewer than two data bytes stores nothing, but it is still
                // acknowledged with an empty answer.
                if (data.Length >= 2)
                    _writtenValues[Tuple.Create(channelIndex, data[0])] = data.Skip(2).ToArray();
                return Header(service, channelIndex, new byte[0]);
            }

            // A read whose channel and first data byte match an earlier write gets back exactly
            // the stored bytes.
            if (data.Length >= 1 && _writtenValues.TryGetValue(Tuple.Create(channelIndex, data[0]), out var written))
                return Header(service, channelIndex, written);

            return Header(service, channelIndex, new byte[DefaultValuesLength]);
        }

        #region Helpers

        private static byte[] Header(byte service, ushort channelIndex, byte[] values)
        {
            // The length byte keeps only the low eight bits of the value count, so 256 values
            // would be reported as length 0.
            return new[] { service, (byte)values.Length, (byte)(channelIndex >> 8), (byte)(channelIndex & 0xFF) }.Concat(values).ToArray();
        }

        /// <summary>
        /// The functions of the channels from channelIndex on, as many as fit the answer.
        /// </summary>
        private byte[] SelectedFunctions(ushort channelIndex, byte maxLength)
        {
            // Each function id takes two bytes after the four-byte header. A maxLength of 12 gives
            // (12 − 4) / 2 = 4 channels. Anything below 6, including 0, still gives one channel.
            var count = Math.Max(1, (maxLength - 4) / 2);
            return _selectedFunctions.Keys.Where(x => x >= channelIndex).OrderBy(x => x).Take(count)
                .SelectMany(x =>
                {
                    // A channel with no function answers 0xFFFF. An id such as "1A2B" is parsed as
                    // hexadecimal and sent as 0x1A 0x2B.
                    var id = Convert.ToUInt16(_selectedFunctions[x] ?? "0xFFFF", 16);
                    return new[] { (byte)(id >> 8), (byte)(id & 0xFF) };
                })
                .ToArray();
        }

        /// <summary>
        /// channelsAndIndexes: (channel high, channel low, index) triples and the answer's length
        /// last; each triple gets (length - 2) / triples bytes.
        /// </summary>
        private static byte[] ChannelsAnswer(byte service, byte[] channelsAndIndexes)
        {
            // Seven bytes (two triples plus the length byte) give (7 − 1) / 3 = 2 triples. An
            // answer length of 10 then gives (10 − 2) / 2 = 4 bytes each, so the answer holds
            // eight zero bytes under channel 0.
            var triples = Math.Max(1, (channelsAndIndexes.Length - 1) / 3);
            var answerLength = channelsAndIndexes.LastOrDefault();
            var valueLength = Math.Max(1, (answerLength - 2) / triples);
            return Header(service, 0, new byte[triples * valueLength]);
        }

        private int ParameterLength(ushort channelIndex, byte parameterIndex)
        {
            // Parameter indexes start at 1. An unknown channel, a channel with no function, an
            // unknown function or an index outside 1..count all get a length of 1.
            if (!_selectedFunctions.TryGetValue(channelIndex, out var functionId) || functionId == null
                || !_parameterLengths.TryGetValue(functionId, out var lengths) || parameterIndex < 1 || parameterIndex > lengths.Count)
                return 1;
            return lengths[parameterIndex - 1];
        }

        private void ReadDescription()
        {
            // SasProfessional with 8 outputs loads "DeviceDefinitions.P8.xml" under the resource
            // prefix.
            var range = Kind == DeviceKind.Sas ? "S" : Kind == DeviceKind.SasProfessional ? "P" : "H";
            var assembly = typeof(FunctionPropertySimulation).Assembly;
            var device = Load(assembly, $"{ResourcePrefix}DeviceDefinitions.{range}{NumberOfOutputs}.xml");
            var parameters = Load(assembly, $"{ResourcePrefix}parameters.xml");
            // If either resource is missing, both dictionaries stay empty. Every parameter then
            // counts as one byte, and SelectedFunctions answers no functions.
            if (device == null || parameters == null)
                return;

            // A datapoint length given in bits becomes whole bytes, so 16 gives 2 and anything
            // below 8 gives 0. A duplicate id makes ToDictionary throw.
            var datapointLengths = parameters.Descendants("datapointType").ToDictionary(x => (string)x.Attribute("id"), x => (int)x.Attribute("length") / 8);
            // A parameter whose datapointTypeId is not in datapointLengths makes the dictionary
            // indexer throw KeyNotFoundException.
            var parameterLengths = parameters.Descendants("parameter").ToDictionary(x => (string)x.Attribute("id"), x => datapointLengths[(string)x.Attribute("datapointTypeId")]);

            // Channel indexes are parsed as hexadecimal. If an index appears twice, the later
            // channel overwrites the earlier one.
            foreach (var channel in device.Descendants("channel"))
                _selectedFunctions[Convert.ToUInt16((string)channel.Attribute("index"), 16)] =
                    (string)channel.Elements("functionReference").FirstOrDefault()?.Attribute("id");

            // ParameterLength reads position index − 1, so a list position matches its parameter
            // index only when the indexes run 1, 2, 3 and so on. Parameters missing from
            // parameters.xml count as one byte.
            foreach (var function in device.Descendants("function"))
                _parameterLengths[(string)function.Attribute("id")] = function.Element("parameters").Elements()
                    .OrderBy(x => Convert.ToByte((string)x.Attribute("index"), 16))
                    .Select(x => parameterLengths.TryGetValue((string)x.Attribute("id"), out var length) ? length : 1)
                    .ToList();
        }

        private static XDocument Load(Assembly assembly, string resourceName)
        {
            // A missing resource yields a null stream. The method then returns null instead of
            // parsing.
            using (var stream = assembly.GetManifestResourceStream(resourceName))
                return stream == null ? null : XDocument.Load(stream);
        }

        #endregion
    }
}
