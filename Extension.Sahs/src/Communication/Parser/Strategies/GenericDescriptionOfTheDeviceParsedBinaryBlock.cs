/*
 * Result type for the device-description block. BlockId is fixed to GenericDescriptionOfTheDevice,
 * and ParsedModel is set once in the constructor, which throws ArgumentNullException for a null
 * model.
 */
using System;
using Extension.Elvotix.Description.Binary.Models;

namespace Extension.Elvotix.Communication.Parser.Strategies
{
    public class GenericDescriptionOfTheDeviceParsedBinaryBlock : IParsedBinaryBlock
    {
        public BinaryBlockId BlockId
        {
            get { return BinaryBlockId.GenericDescriptionOfTheDevice; }
        }

        public IParsedModel ParsedModel { get; private set; }


        public GenericDescriptionOfTheDeviceParsedBinaryBlock(GenericDescriptionParsedModel parsedModel)
        {
            if(parsedModel == null) throw new ArgumentNullException("parsedModel cannot be null");

            ParsedModel = parsedModel;
        }
    }
}
