/*
 * Bundles the conversion, scaling, threshold-setting and value-setting services so they can be
 * handed on as one object; only the conversion service is set by every constructor.
 */
using lanleLor.AnalogDevice.Interfaces;

// ReSharper disable once CheckNamespace

namespace lanleLor.AnalogDevice.Services
{
    public class ServicesPack
    {
        public IConversionService ConversionService { get; private set; }
        public IScallingService ScallingService { get; private set; }
        public IThresholdValueSetter ThresholdValueSetter { get; private set; }
        public IAnalogDeviceValueSetter AnalogDeviceValueSetter { get; private set; }

        /// <summary>
        /// The scaling service, threshold setter and value setter stay null with this constructor.
        /// </summary>
        public ServicesPack(IConversionService conversionService)
        {
            ConversionService = conversionService;
        }

        public ServicesPack(IConversionService conversionService, IAnalogDeviceValueSetter analogDeviceValueSetter, IThresholdValueSetter thresholdValueSetter)
        {
            ConversionService = conversionService;
            AnalogDeviceValueSetter = analogDeviceValueSetter;
            ThresholdValueSetter = thresholdValueSetter;
        }

        /// <summary>
        /// Chains to the three-service constructor, then adds scaling; here the threshold setter
        /// comes before the value setter, the reverse of that overload.
        /// </summary>
        public ServicesPack(IConversionService conversionService, IScallingService scallingService, IThresholdValueSetter thresholdValueSetter, IAnalogDeviceValueSetter analogDeviceValueSetter)
            : this(conversionService, analogDeviceValueSetter, thresholdValueSetter)
        {
            ScallingService = scallingService;
        }
    }
}
