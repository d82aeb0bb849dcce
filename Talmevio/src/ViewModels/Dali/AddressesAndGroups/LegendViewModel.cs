/*
 * A legend sample that behaves as an address tile, always with its converter enabled and no
 * framing errors, plus a dynamic Configuration bag holding seven legend line visibilities. The
 * constructor seeds Line0Visibility to Line6Visibility as Hidden. ShowLineCommand and
 * HideLineCommand then flip one entry by the number passed from the view. Because ExpandoObject
 * raises PropertyChanged, bindings on those keys update when a command runs. AddressWithError
 * supplies a second sample tile in the lamp-failure state.
 */
using System.Collections.Generic;
using System.Dynamic;
using System.Windows;
using System.Windows.Input;
using lanleLor.Talmevio.Communication.Filter;
using lanleLor.Talmevio.ViewModels.Dali.AddressesAndGroups;
using Microsoft.Practices.Prism.Commands;
using Extension.DALI.Interfaces;

namespace lanleLor.Talmevio.ViewModels.Dali.AddressesAndGroups
{
    public class LegendViewModel : DaliAddressViewModel
    {
        private readonly DaliAddressesAndGroupsViewModel _parent;
        private readonly IConfigurationProvider _configurationProvider;
        public dynamic Configuration { get; }
        public ICommand ShowLineCommand { get; }
        public ICommand HideLineCommand { get; }

        public LegendViewModel(byte id, DaliAddressesAndGroupsViewModel addressesAndGroups, IConfigurationProvider configurationProvider,
            INewDaliGenerationCommunicationFilter communicationFilter)
            : base(id, addressesAndGroups, configurationProvider, true, communicationFilter)
        {
            _parent = addressesAndGroups;
            _configurationProvider = configurationProvider;
            Configuration = new ExpandoObject();
            HasConverterEnabled = true;
            HasFramingErrors = false;
            IDictionary<string, object> configuration = (IDictionary<string, object>)Configuration; //because c# does not supoort composite property names for DynamicObject
            // Creates keys Line0Visibility through Line6Visibility; the commands below can only
            // toggle lines the view addresses by these exact names.
            for (var i = 0; i < 7; i++)
            {
                configuration[string.Format("Line{0}Visibility", i)] = Visibility.Hidden;
            }
            // The parameter arrives as a string, so a view passing "3" turns Line3Visibility on. A
            // number outside 0 to 6 adds a new key rather than failing.
            this.ShowLineCommand = new DelegateCommand<string>(ShowLine);
            this.HideLineCommand = new DelegateCommand<string>(HideLine);
        }

        public DaliAddressViewModel AddressWithError
        {
            get
            {
                // Each read builds a new tile with id 15 and no communication filter, so callers
                // never share or keep state between reads.
                return new DaliAddressViewModel(15, this._parent, _configurationProvider, false, null)
                {
                    LampStatus = LampStatus.LampFailure,
                };
            }
        }
        private void ShowLine(string number)
        {
            IDictionary<string, object> configuration = (IDictionary<string, object>)Configuration; //because c# does not supoort composite property names for DynamicObject
            configuration[string.Format("Line{0}Visibility", number)] = Visibility.Visible;
        }
        private void HideLine(string number)
        {
            IDictionary<string, object> configuration = (IDictionary<string, object>)Configuration; //because c# does not supoort composite property names for DynamicObject
            configuration[string.Format("Line{0}Visibility", number)] = Visibility.Hidden;
        }
    }
}
