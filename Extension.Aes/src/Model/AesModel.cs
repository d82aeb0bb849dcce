/*
 * Holds the data model for this analog input device. The constructor builds the channel
 * configurations, channel information, calculation configurations and a properties filter, then
 * subscribes to change notifications from the read data. When the read RdDevData value changes, it
 * is converted to a byte array and wrapped in a new RdDevData object. That object is stored in the
 * model's own RdDevData property, which raises a change notification.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using lanleLor.AnalogDevice;
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.Interfaces;
using lanleLor.AnalogDevice.Model;
using lanleLor.Base;
using lanleLor.Communication.Interfaces;
using lanleLor.Aes.Model;
using lanleLor.Utils;

namespace lanleLor.Aes.Model
{
    public class AesModel : AnalogDeviceModelBase<AesDeviceDescriptor>, IAesModel
    {
        private RdDevData _rdDevData;

        public AesModel(CommonData commonData, IConversionService conversionService, IAesScallingService aesScallingService, ICommunicationFilterService communicationFilterService)
            : base(commonData, conversionService)
        {
            ScallingService = aesScallingService;
            ChannelsConfigurations = InitializeChannelsConfigurations<StandardAnalogInputChannelConfiguration>(commonData);
            ChannelInformation = new AesChannelInformation(this);
            CalculationConfigurations = InitializeCalulcationConfigurations();
            // The filter receives the same names generator that the base model holds.
            PropertiesFilter = new AesPropertiesFilter(communicationFilterService, AnalogDevicePropertiesNamesGenerator);
            ((INotifyPropertyChanged)Data.Read).PropertyChanged += AesModelPropertyChanged;
        }

        public RdDevData RdDevData
        {
            get => _rdDevData;
            set
            {
                _rdDevData = value;
                OnPropertyChanged(() => RdDevData);
            }
        }

        public IAesPropertiesFilter PropertiesFilter { get; }

        private void AesModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only RdDevData changes are handled here; changes to other read properties are
            // ignored.
            if (e.PropertyName == nameof(RdDevData)) RefreshDevData();
        }

        private void RefreshDevData()
        {
            // A null read value keeps the previous RdDevData and raises no notification.
            if (Data.Read.RdDevData == null) return;

            byte[] cb = ArrayUtils.ConvertToByteArray(Data.Read.RdDevData);
            RdDevData = new RdDevData(cb);
        }
    }
}
