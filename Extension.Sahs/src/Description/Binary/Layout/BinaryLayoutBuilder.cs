/*
 * Turns a binary layout stream into a BinaryLayout in two stages. First a
 * BinaryLayoutElementsGenerator, backed by the given external tag data, converts the stream into a
 * sorted list of element nodes. Then a BinaryLayoutXmlFileGenerator renders those nodes as XML
 * text, which the BinaryLayout wraps. Both stages are created here rather than passed in, so the
 * external data provider is the only part a caller can substitute.
 */
using System;
using System.IO;
using Extension.Elvotix.Description.Binary.Layout.Tokens;
using Extension.Elvotix.Description.Binary.Models;
using Extension.Elvotix.Description.Binary.XmlGenerators;
using Extension.Elvotix.Description.Binary.XmlGenerators.Layout;
using Extension.Elvotix.Description.Utils;

namespace Extension.Elvotix.Description.Binary.Layout
{
    public class BinaryLayoutBuilder : ILayoutBuilder
    {
        private readonly IBinaryLayoutElementsGenerator _binaryTokensGenerator;
        private readonly IXmlGenerator _xmlGenerator;

        public BinaryLayoutBuilder(IExternalDataProvider externalDataProvider)
        {
            if(externalDataProvider == null)
            {
                throw new ArgumentNullException("externalDataProvider cannot be null");
            }

            this._binaryTokensGenerator = new BinaryLayoutElementsGenerator(externalDataProvider);
            this._xmlGenerator = new BinaryLayoutXmlFileGenerator();
        }

        public BinaryLayout Build(Stream stream)
        {
            // The generator's iterator disposes the stream when it finishes, so the stream can't
            // be read again after Build.
            var binaryTokenElementsNodes = this._binaryTokensGenerator.Generate(stream);
            var xlmContent = this._xmlGenerator.Generate(binaryTokenElementsNodes);
            return new BinaryLayout(xlmContent);
        }
    }
}
