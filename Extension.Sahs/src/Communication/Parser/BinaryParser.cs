/*
 * Reads a stream into a flexible-file structure and finds the first data triplet marked as a
 * binary block id. It asks the injected strategy factory for the strategy matching that id. All
 * triplets, including the block id triplet, then go to that strategy, which produces the parsed
 * block. The constructor rejects a null reader or a null factory.
 */
using System;
using System.IO;
using System.Linq;
using Extension.Elvotix.Communication.Parser.FlexibleFileFormat;
using Extension.Elvotix.Communication.Parser.Strategies;

namespace Extension.Elvotix.Communication.Parser
{
    public class BinaryParser : IBinaryParser
    {
        private readonly IFlexibleFileFormatReader _flexibleFileFormatReader;
        private readonly IParsingStrategyFactory _parsingStrategyFactory;

        public BinaryParser(IFlexibleFileFormatReader flexibleFileFormatReader, IParsingStrategyFactory parsingStrategyFactory)
        {
            if (flexibleFileFormatReader == null)
                throw new ArgumentNullException("flexibleFileFormatReader");

            if (parsingStrategyFactory == null)
                throw new ArgumentNullException("parsingStrategyFactory");

            this._flexibleFileFormatReader = flexibleFileFormatReader;
            this._parsingStrategyFactory = parsingStrategyFactory;
        }

        public IParsedBinaryBlock Parse(Stream stream)
        {
            FlexibleFile flexibleFileFormat = this._flexibleFileFormatReader.Read(stream);

            // FirstOrDefault gives null when the file has no block id triplet, and
            // CreateParsingFlexibleFileStrategy then throws ArgumentNullException, so parsing
            // stops before any strategy runs.
            var blockIdTriplet = flexibleFileFormat.DataTriplets.FirstOrDefault(x => x.PropertyType == PropertyType.BinaryBlockId);

            IParsingFlexibleFileStrategy parsingStrategy = this.CreateParsingFlexibleFileStrategy(blockIdTriplet);

            return parsingStrategy.Parse(flexibleFileFormat.DataTriplets);
        }

        private IParsingFlexibleFileStrategy CreateParsingFlexibleFileStrategy(DataTriplet blockIdTriplet)
        {
            if (blockIdTriplet == null)
            {
                throw new ArgumentNullException("blockIdTriplet cannot be null");
            }

            if (blockIdTriplet.PropertyType != PropertyType.BinaryBlockId)
            {
                throw new ArgumentException("Incorrect type of blockIdTriplet");
            }

            // Only the first byte of the triplet's Data chooses the strategy; it is cast directly
            // to the BinaryBlockId enum.
            return this._parsingStrategyFactory.Create((BinaryBlockId)blockIdTriplet.Data[0]);
        }
    }
}
