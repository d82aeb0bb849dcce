/*
 * Supplies the info records for functions, binary tags, channels, parameters and pairings, each
 * read from an embedded common XML file. Every read goes through ProvideXmlReader: the stream
 * provider opens the file, an XmlReader is placed on its root element, and the serializer turns it
 * into records. Function infos and binary tags are loaded once, on first request, and then cached.
 * Channel, parameter and pairing infos are read afresh on every call. Parameter and pairing infos
 * are each joined to their datapoint type, read from the same parameters file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Extension.Elvotix.Description.Binary.Layout.BinaryTags.Models;
using Extension.Elvotix.Description.Models;

namespace Extension.Elvotix.Description.Utils
{
    public class ExternalDataProvider : IExternalDataProvider
    {
        private readonly IXmlFileStreamProvider _xmlInfoProvider;
        private readonly IExternalDataSerializer _externalDataSerilaizer;
        /// <summary>
        /// Lazy in its default thread-safety mode runs each loader at most once, even when several
        /// first calls arrive together; later calls get the cached value.
        /// </summary>
        private readonly Lazy<IEnumerable<Models.Info.FunctionInfo>> _functionInfos;
        private readonly Lazy<BinaryTagsInfo> _binaryTagInfo;

        public ExternalDataProvider(IXmlFileStreamProvider xmlInfoProvider, IExternalDataSerializer externalDataSerilaizer)
        {
            _xmlInfoProvider = xmlInfoProvider;
            _externalDataSerilaizer = externalDataSerilaizer;
            _functionInfos = new Lazy<IEnumerable<Models.Info.FunctionInfo>>(() => LoadFunctionInfos());
            _binaryTagInfo = new Lazy<BinaryTagsInfo>(() => LoadBinaryTagInfo());
        }

        private XmlReader ProvideXmlReader(XmlCommonInfoFile xmlCommonInfoFile)
        {
            var commonFileStream = _xmlInfoProvider.ProvideCommonFileStream(xmlCommonInfoFile);
            // CloseInput makes disposing the reader close the resource stream as well.
            var functionXmlReader = XmlReader.Create(commonFileStream, new XmlReaderSettings { CloseInput = true });
            // Skips the declaration and any leading whitespace or comments, leaving the reader on
            // the root element.
            functionXmlReader.MoveToContent();

            return functionXmlReader;
        }

        private IEnumerable<Models.Info.FunctionInfo> LoadFunctionInfos()
        {
            using (var functionXmlReader = ProvideXmlReader(XmlCommonInfoFile.Functions))
            {
                // ToList forces the whole read while the using block still holds the reader open,
                // so the cached list never touches the reader again.
                return _externalDataSerilaizer.SerializeFunctionInfo(functionXmlReader).ToList();
            }
        }

        public IEnumerable<Models.Info.FunctionInfo> ProvideFunctionInfos()
        {
            return _functionInfos.Value;
        }

        private BinaryTagsInfo LoadBinaryTagInfo()
        {
            using (var functionXmlReader = ProvideXmlReader(XmlCommonInfoFile.BinaryTags))
            {
                return _externalDataSerilaizer.SerializeBinaryTagsInfo(functionXmlReader);
            }
        }

        public BinaryTagsInfo ProvideBinaryTagInfo()
        {
            return _binaryTagInfo.Value;
        }

        public IEnumerable<Models.Info.ChannelInfo> ProvideChannelInfos()
        {
            // A fresh reader is opened on each call, so channel infos are re-read every time.
            return _externalDataSerilaizer.SerializeChannelInfo(ProvideXmlReader(XmlCommonInfoFile.Channnels));
        }

        /// <summary>
        /// The parameters' infos, each with its datapoint type (parameters file).
        /// </summary>
        public IEnumerable<Models.Info.ParameterInfo> ProvideParameterInfos()
        {
            // The parameters file is opened twice because each serializer call reads through its
            // own reader. A parameter whose DatapointTypeId matches no datapoint type gets a null
            // DatapointTypeInfo; with duplicate ids, the first match wins.
            var datapointTypes = _externalDataSerilaizer.SerializeDatapointTypeInfo(ProvideXmlReader(XmlCommonInfoFile.Parameters)).ToList();
            var parameterInfos = _externalDataSerilaizer.SerializeParameterInfo(ProvideXmlReader(XmlCommonInfoFile.Parameters)).ToList();
            foreach (var parameterInfo in parameterInfos)
                parameterInfo.DatapointTypeInfo = datapointTypes.FirstOrDefault(x => x.Id == parameterInfo.DatapointTypeId);
            return parameterInfos;
        }

        /// <summary>
        /// The inputs' and outputs' infos, each with its datapoint type (parameters file).
        /// </summary>
        public IEnumerable<Models.Info.PairingInfo> ProvidePairingInfos()
        {
            // Same join as for parameters: the first datapoint type with a matching Id, or null
            // when none matches.
            var datapointTypes = _externalDataSerilaizer.SerializeDatapointTypeInfo(ProvideXmlReader(XmlCommonInfoFile.Parameters)).ToList();
            var pairingInfos = _externalDataSerilaizer.SerializePairingInfo(ProvideXmlReader(XmlCommonInfoFile.Parameters)).ToList();
            foreach (var pairingInfo in pairingInfos)
                pairingInfo.DatapointTypeInfo = datapointTypes.FirstOrDefault(x => x.Id == pairingInfo.DatapointTypeId);
            return pairingInfos;
        }
    }
}
