/*
 * Maps a BinaryBlockId to a parsing strategy, creating a new
 * GenericDescriptionOfTheDeviceParsingStrategy on each call and handing each one the single
 * ILayoutBuilder given to the factory. The other four named block ids throw
 * NotImplementedException. Any number outside the enum, such as (BinaryBlockId)0, throws
 * ArgumentException.
 */
using System;
using Extension.Elvotix.Description.Binary.Layout;

namespace Extension.Elvotix.Communication.Parser.Strategies
{
    public class ParsingStrategyFactory : IParsingStrategyFactory
    {
        private readonly ILayoutBuilder _layoutBuilder;

        public ParsingStrategyFactory(ILayoutBuilder layoutBuilder)
        {
            if (layoutBuilder == null) throw new ArgumentNullException(string.Format("{0} cannot be null", layoutBuilder));

            _layoutBuilder = layoutBuilder;
        }

        public IParsingFlexibleFileStrategy Create(BinaryBlockId binaryBlockId)
        {
            switch (binaryBlockId)
            {
                case BinaryBlockId.GenericDescriptionOfTheDevice: return new GenericDescriptionOfTheDeviceParsingStrategy(_layoutBuilder);
                case BinaryBlockId.GenericDescriptionOfTheApplication: throw GenerateBinaryBlockStrategyException(BinaryBlockId.GenericDescriptionOfTheApplication);
                case BinaryBlockId.ErrorMemory: throw GenerateBinaryBlockStrategyException(BinaryBlockId.ErrorMemory);
                case BinaryBlockId.ParameterValues: throw GenerateBinaryBlockStrategyException(BinaryBlockId.ParameterValues);
                case BinaryBlockId.StatisticalInformation: throw GenerateBinaryBlockStrategyException(BinaryBlockId.StatisticalInformation);
                default: throw new ArgumentException("Incorrect binary block Id");
            }
        }

        /// <summary>
        /// Returns the exception instead of throwing it, so the switch arms can use throw and the
        /// compiler sees every branch end.
        /// </summary>
        private System.Exception GenerateBinaryBlockStrategyException(BinaryBlockId binaryBlockId)
        {
            return new NotImplementedException(string.Format("{0} is not implemented.", binaryBlockId));
        }
    }
}
