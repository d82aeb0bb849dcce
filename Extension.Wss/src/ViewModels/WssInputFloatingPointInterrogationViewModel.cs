/*
 * Adapts the shared floating-contact view model to this device. The constructor passes its
 * arguments on to the base in a different order, sets a localized caption and adds one bindable
 * text property.
 */
using lanleLor.AnalogDevice.Communication.Parsers;
using lanleLor.AnalogDevice.Localization;
using lanleLor.AnalogDevice.ViewModels;
using lanleLor.Base.Device;
using lanleLor.Base.Interfaces;
using lanleLor.Wss.Model;
using Microsoft.Practices.Prism.Events;

namespace lanleLor.Wss.ViewModels
{
    public class WssInputFloatingPointInterrogationViewModel : FloatingPointInterrogation
    { 
        public WssInputFloatingPointInterrogationViewModel(IWssDevice model, ChannelConfiguration channelConfiguration, IHelpDisplayer helpDisplayer)
            : base(channelConfiguration, model, helpDisplayer)
        {
            // CreateViewModel overwrites this caption with the input caption right after
            // construction.
            Caption = LocalizableStrings.Messages["FloatingPointInterrogation"].ToString();
        }

        private string _signalOnIfContact;

        public string SignalOnIfContact
        {
            get { return _signalOnIfContact; }
            set { _signalOnIfContact = value; OnPropertyChanged("SignalOnIfContact"); }
        }
    }
}
