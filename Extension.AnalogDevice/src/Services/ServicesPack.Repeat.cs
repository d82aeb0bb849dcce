/*
 * Groups the conversion, scaling, threshold and value-setting services into one object so they can
 * be passed together. Each constructor fills a different subset of the getter-only properties, and
 * any property left unset stays null.
 */
using lanleLor.AnalogDevice.Interfaces;

namespace lanleLor.AnalogDevice.Services
{
    public class ServicesPack
    {
        public IConversionService ConversionService { get; }
        public IScallingService ScallingService { get; }
        public IThresholdValueSetter ThresholdValueSetter { get; }
        public IAnalogDeviceValueSetter AnalogDeviceValueSetter { get; }

        /// <summary>
        /// Only ConversionService is set here, so the other three properties remain null.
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
        /// The threshold and value setters come in the opposite order to the three-argument
        /// constructor; the chained call passes each to its matching parameter before
        /// ScallingService is set.
        /// </summary>
        public ServicesPack(IConversionService conversionService, IScallingService scallingService,
            IThresholdValueSetter thresholdValueSetter, IAnalogDeviceValueSetter analogDeviceValueSetter)
            : this(conversionService, analogDeviceValueSetter, thresholdValueSetter)
        {
            ScallingService = scallingService;
        }
    }
}
