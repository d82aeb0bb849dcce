/*
 * Holds a whole HVAC device configuration and is generic over the manual-operation, channel and
 * para-controller part types. The constructor creates every part and fixes Size as the byte total
 * of the general part, the manual-operation part and all channels. Initialize walks those parts in
 * that order through one shared ref offset, and each part reads its bytes and advances the offset.
 * The two setpoint configurations raise PropertyChanged when they are replaced.
 */
using lanleLor.Base.Interfaces.Communication;
using lanleLor.GUI.Annotations;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Extension.Hvac.Interfaces;
using Extension.Hvac.Model.Enums;

namespace Extension.Hvac.Model.Configuration
{

    public abstract class HvacDeviceConfiguration<TMc, TCc, TPc, TSc> : IHvacDeviceConfiguration, INotifyPropertyChanged
        where TMc : ManualOperationConfiguration, new() where TCc : IHvacChannelConfiguration, new() where TPc : IParaControllerConfiguration, new()
        where TSc : ParaSetpointConfiguration, new()
    {
        private SetpointConfiguration _heatingSetpointsConfiguration;
        private SetpointConfiguration _coolingSetpointsConfiguration;

        /// <summary>
        /// Size is computed once in the constructor. With ManualOperationConfiguration (4 bytes),
        /// general size G and two channels of size S each, it is G + 4 + 2S.
        /// </summary>
        public int Size { get; }

        /// <summary>
        ///     The heating setpoints configuration.
        /// </summary>
        public SetpointConfiguration HeatingSetPointsConfiguration
        {
            get => _heatingSetpointsConfiguration;
            set
            {
                _heatingSetpointsConfiguration = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        ///     The cooling setpoints configuration.
        /// </summary>
        public SetpointConfiguration CoolingSetPointsConfiguration
        {
            get => _coolingSetpointsConfiguration;
            set
            {
                _coolingSetpointsConfiguration = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        ///     Configuration object for the controller components.
        /// </summary>
        public ControllerComponents ControllerComponents { get; }

        /// <summary>
        ///     Configuration object for the actuating values.
        /// </summary>
        public ActuatingValues ActuatingValues { get; }

        public GeneralConfiguration GeneralConfiguration { get; }

        public ManualOperationConfiguration ManualOperationConfiguration { get; }

        public IEnumerable<IHvacChannelConfiguration> ChannelsConfigurations { get; }

        public TPc ParaControllerConfigurationImpl { get; }

        protected HvacDeviceConfiguration(byte numberOfChannels)
        {
            // These setters already raise PropertyChanged here, before anyone can subscribe, so
            // OnPropertyChanged has to tolerate a null handler.
            HeatingSetPointsConfiguration = new SetpointConfiguration(HeatingOrCoolingMode.Heating);
            CoolingSetPointsConfiguration = new SetpointConfiguration(HeatingOrCoolingMode.Cooling);
            ControllerComponents = new ControllerComponents();
            ActuatingValues = new ActuatingValues();
            GeneralConfiguration = new GeneralConfiguration();
            ManualOperationConfiguration = new TMc();
            ParaControllerConfigurationImpl = new TPc();
            // Creates numberOfChannels separate TCc instances. ToArray keeps those same objects,
            // because re-enumerating a lazy Select would create fresh, uninitialized channels each
            // time. A count of 0 gives an empty list.
            ChannelsConfigurations = Enumerable.Repeat(0, numberOfChannels).Select(ch => (IHvacChannelConfiguration)new TCc()).ToArray();

            // ParaControllerConfigurationImpl, the setpoint configurations, ControllerComponents
            // and ActuatingValues are not counted in this total.
            Size = GeneralConfiguration.Size + ManualOperationConfiguration.Size + ChannelsConfigurations.Sum(cc => cc.Size);
        }

        /// <summary>
        /// The order must match the byte layout: the general part, then manual operation, then each
        /// channel in list order. Afterwards offset points just past the last channel, and the
        /// para-controller part is not read here.
        /// </summary>
        public void Initialize(IHvacDevice device, byte[] rawData, ref int offset)
        {
            GeneralConfiguration.Initialize(device, rawData, ref offset);
            ManualOperationConfiguration.Initialize(device, rawData, ref offset);

            foreach (var channel in ChannelsConfigurations)
            {
                channel.Initialize(device, rawData, ref offset);
            }
        }
        #region notification handling

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the PropertyChanged event.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The null-conditional invoke skips raising the event when there are no subscribers.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
