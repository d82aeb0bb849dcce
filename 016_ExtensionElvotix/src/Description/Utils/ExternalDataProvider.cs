using System;
using System.Collections.Generic;
using System.Xml;
using Extension.Elvotix.Description.Binary.Layout.BinaryTags.Models;
using Extension.Elvotix.Description.Models;

namespace Extension.Elvotix.Description.Utils
{
    public class ExternalDataProvider : IExternalDataProvider
    {
        private readonly IXmlFileStreamProvider _xmlInfoProvider;
        private readonly IExternalDataSerilaizer _externalDataSerilaizer;
        private readonly Lazy<IEnumerable<FunctionInfo>> _functionInfos;
        private readonly Lazy<BinaryTagsInfo> _binaryTagInfo;

        public ExternalDataProvider(IXmlFileStreamProvider xmlInfoProvider, IExternalDataSerilaizer externalDataSerilaizer)
        {
            _xmlInfoProvider = xmlInfoProvider;
            _externalDataSerilaizer = externalDataSerilaizer;
            _functionInfos = new Lazy<IEnumerable<FunctionInfo>>(() => LoadFunctionInfos());
            _binaryTagInfo = new Lazy<BinaryTagsInfo>(() => LoadBinaryTagInfo());
        }

        private XmlReader ProvideXmlReader(XmlCommonInfoFile xmlCommonInfoFile)
        {
            var commonFileStream = _xmlInfoProvider.ProvideCommonFileStream(xmlCommonInfoFile);
            var functionXmlReader = XmlReader.Create(commonFileStream);
            functionXmlReader.MoveToContent();

            return functionXmlReader;
        }

        private IEnumerable<FunctionInfo> LoadFunctionInfos()
        {
            var functionXmlReader = ProvideXmlReader(XmlCommonInfoFile.Functions);
            return _externalDataSerilaizer.SerializeFunctionInfo(functionXmlReader);
        }

        public IEnumerable<FunctionInfo> ProvideFunctionInfos()
        {
            return _functionInfos.Value;
        }

        private BinaryTagsInfo LoadBinaryTagInfo()
        {
            var functionXmlReader = ProvideXmlReader(XmlCommonInfoFile.BinaryTags);
            return _externalDataSerilaizer.SerializeBinaryTagsInfo(functionXmlReader);
        }

        public BinaryTagsInfo ProvideBinaryTagInfo()
        {
            return _binaryTagInfo.Value;
        }
    }
}
