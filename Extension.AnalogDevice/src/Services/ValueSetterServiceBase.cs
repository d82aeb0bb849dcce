/*
 * Holds the conversion service, communication controller and descriptor that value setters share,
 * plus the two command ids they place in write frames.
 */
namespace lanleLor.AnalogDevice.Services
{
    using lanleLor.AnalogDevice.Interfaces;
    using lanleLor.Base.Interfaces;

    public abstract class ValueSetterServiceBase<T> where T : IAnalogDeviceDescriptor, new()
    {
        /// <summary>
        /// Same values as the command id constants in AnalogDeviceBase; derived setters place them
        /// as the second byte after WrSetValue.
        /// </summary>
        public const byte SetPhysicalInputValueCommandId = 0x0A;
        public const byte SetScaledObjectValueCommandId = 0x0B;
        protected readonly IConversionService ConversionService;
        protected readonly ICommunicationController CommunicationController;
        /// <summary>
        /// Injected through the constructor. In the container set up by AnalogDeviceModuleBase, it
        /// is the per-lifetime-scope instance of T.
        /// </summary>
        protected readonly T AnalogDeviceDescriptor;

        protected ValueSetterServiceBase(IConversionService conversionService, ICommunicationController communicationController, T analogDeviceDescriptor)
        {
            CommunicationController = communicationController;
            AnalogDeviceDescriptor = analogDeviceDescriptor;
            ConversionService = conversionService;
        }
    }
}
