/*
 * Parses a device-description block from flexible-file triplets. Parse picks the first triplet of
 * each of three property types (version, layout and values) and requires all three to be present.
 * It builds a BinaryLayout from the layout triplet's bytes with the injected ILayoutBuilder, then
 * passes the values triplet and that layout to ProcessValuesBinaryBlock for the result. Any
 * further triplets of the same types are ignored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Extension.Elvotix.Communication.Parser.FlexibleFileFormat;
using Extension.Elvotix.Description.Binary.Layout;
using Extension.Elvotix.Description.Binary.Models;

namespace Extension.Elvotix.Communication.Parser.Strategies
{
    public class GenericDescriptionOfTheDeviceParsingStrategy : IParsingFlexibleFileStrategy
    {
        private readonly ILayoutBuilder _layoutBuilder;

        public GenericDescriptionOfTheDeviceParsingStrategy(ILayoutBuilder layoutBuilder)
        {
            if(layoutBuilder == null ) throw new ArgumentNullException(string.Format("{0} cannot be null", layoutBuilder));

            _layoutBuilder = layoutBuilder;
        }

        public IParsedBinaryBlock Parse(IEnumerable<DataTriplet> flexibleFileDataTriplets)
        {
            // FirstOrDefault yields null when a type is absent, and the completeness check turns
            // that into an ArgumentException; each of these calls enumerates the sequence again.
            DataTriplet versionBinaryBlock = flexibleFileDataTriplets.FirstOrDefault(x => x.PropertyType == PropertyType.GenericDeviceDescriptionVersion);
            DataTriplet layoutBinaryBlock = flexibleFileDataTriplets.FirstOrDefault(x => x.PropertyType == PropertyType.GenericDeviceDescriptionLayout);
            DataTriplet valuesBinaryBlock = flexibleFileDataTriplets.FirstOrDefault(x => x.PropertyType == PropertyType.GenericDeviceDescriptionValues);

            // Has to run before the layout step, which would otherwise dereference a null layout
            // triplet.
            CheckIfBinaryMessageIsComplete(versionBinaryBlock,layoutBinaryBlock, valuesBinaryBlock);
            BinaryLayout binaryInstructionTokens = ProcessLayoutBinaryBlock(layoutBinaryBlock);

            return ProcessValuesBinaryBlock(valuesBinaryBlock, binaryInstructionTokens);
        }

        private BinaryLayout ProcessLayoutBinaryBlock(DataTriplet layoutBinaryBlock)
        {
            // The triplet's Data array is wrapped, not copied, into the MemoryStream handed to the
            // builder.
            return _layoutBuilder.Build(new MemoryStream(layoutBinaryBlock.Data));
        }

        private IParsedBinaryBlock ProcessValuesBinaryBlock(DataTriplet valuesBinaryBlock, BinaryLayout binaryLayout)
        {
            return new GenericDescriptionOfTheDeviceParsedBinaryBlock(null);
        }

        private void CheckIfBinaryMessageIsComplete(DataTriplet versionBinaryBlock, DataTriplet layoutBinaryBlock,
            DataTriplet valuesBinaryBlock)
        {
            if (versionBinaryBlock == null) throw new ArgumentException("Incorrect binary block. Collection does not contain GenericDeviceDescriptionVersion");
            if (layoutBinaryBlock == null) throw new ArgumentException("Incorrect binary block. Collection does not contain GenericDeviceDescriptionLayout");
            if (valuesBinaryBlock == null) throw new ArgumentException("Incorrect binary block. Collection does not contain GenericDeviceDescriptionValues");
        }
    }
}
