/*
 * A toggle command flips DisplayNumber between its first and second values, and SelectedViewModel
 * maps the first value to ViewModel1 and every other value to ViewModel2. The output count is read
 * once from the device description in the constructor. ViewModel1 and ViewModel2 are assigned from
 * inside the assembly after construction.
 */
using Extension.DALI.Model;
using lanleLor.Base;
using lanleLor.Base.ViewModels;
using lanleLor.GUI.Controls;
using System;
using System.Windows.Input;

namespace lanleLor.Talmevio.ViewModels
{
    /// <summary>
    /// Helper class to display two viewmodels in respect to DisplayNumber by implementing the switch between them
    /// and also provide ViemModel that is currently selected.
    /// </summary>
    public class ChannelsWithSwitchViewModel : NotifyPropertyChanged
    {
        private DisplayNumber _displayNumber;

        public ViewModelBase ViewModel1 { get; internal set; }
        public ViewModelBase ViewModel2 { get; internal set; }

        
        private NumberOfOutputs _numberOfOutputs;

        public NumberOfOutputs NumberOfOutputs
        {
            get { return _numberOfOutputs; }
            set
            {
                _numberOfOutputs = value;
                OnPropertyChanged(() => NumberOfOutputs);
            }
        }

        public DisplayNumber DisplayNumber
        {
            get
            {
                return _displayNumber;
            }
            set
            {
                // The setter announces only DisplayNumber, not SelectedViewModel or
                // SelectedViewModelNumber.
                _displayNumber = value;
                OnPropertyChanged(() => DisplayNumber);
            }
        }

        public byte SelectedViewModelNumber
        {
            get
            {
                // Taken directly from the underlying value of the DisplayNumber enum.
                return (byte)_displayNumber;
            }
        }

        public ICommand SwitchViewModels { get; }

        public ViewModelBase SelectedViewModel
        {
            get
            {
                if (DisplayNumber == DisplayNumber.First)
                {
                    return ViewModel1;
                }
                else
                {
                    return ViewModel2;
                }    
            }
        }

        public ChannelsWithSwitchViewModel(LightDeviceDescription lightDeviceDescription)
        {
            // Exactly one output gives Single; any other count, including 0 or 2, gives Double.
            NumberOfOutputs = (lightDeviceDescription.DaliParams.NumberOfOutputs == 1) ? NumberOfOutputs.One : NumberOfOutputs.Two;
            SwitchViewModels = new DelegateBasedCommand(() =>
            {
                // Any value other than FirstDisplayNumber toggles to FirstDisplayNumber.
                DisplayNumber = (DisplayNumber == DisplayNumber.First) ? DisplayNumber.Second : DisplayNumber.First;
            });
        }
    }
}
