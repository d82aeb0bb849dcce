/*
 * A bindable record for one component on a strand: its parent, strand number, name, cable length,
 * power draw, beginning power draw, voltage drop and voltage on the component. Every setter
 * ignores a value equal to the current one and otherwise stores it and raises PropertyChanged with
 * the property's name, so bound views refresh only on a real change. Cable length starts at 1, and
 * its setter silently rejects anything below 1. Clone rebuilds the values through the full
 * constructor and reuses the same Parent object, but StrandNumber is not copied and stays zero.
 */
using System;
using System.ComponentModel;

namespace lanleLor.SBus.Model
{
    public class SBusComponent : ICloneable, INotifyPropertyChanged
    {
        private SBusComponent _parent;
        private int _strandNumber;
        private string _name;
        /// <summary>
        /// Starting at 1 matches the setter's lower bound, so a new component never holds a length
        /// the setter would refuse.
        /// </summary>
        private double _cableLength = 1;
        private double _powerConsumption;
        private double _beginingPowerConsumption;
        private double _voltageDrop;
        private double _voltageOnComponent;

        public SBusComponent Parent
        {
            get => _parent;
            set
            {
                if (_parent == value)
                    return;

                _parent = value;
                OnPropertyChanged(nameof(Parent));
            }
        }

        public int StrandNumber
        {
            get => _strandNumber;
            set
            {
                if (_strandNumber == value)
                    return;

                _strandNumber = value;
                OnPropertyChanged(nameof(StrandNumber));
            }
        }

        public string Name
        {
            get => _name;
            set
            {
                // Ordinal comparison means a change of letter case alone still counts as a change
                // and raises the event.
                if (string.Equals(_name, value, StringComparison.Ordinal))
                    return;

                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public double CableLength
        {
            get => _cableLength;
            set
            {
                if (_cableLength == value)
                    return;

                // Values under 1 are dropped with no error and no notification: setting 0.5 on a
                // new component leaves the length at 1. NaN fails this test too and is dropped.
                if (value >= 1)
                {
                    _cableLength = value;
                    OnPropertyChanged(nameof(CableLength));
                }
            }
        }

        public double PowerConsumption
        {
            get => _powerConsumption;
            set
            {
                if (_powerConsumption == value)
                    return;

                _powerConsumption = value;
                OnPropertyChanged(nameof(PowerConsumption));
            }
        }


        public double BeginingPowerConsumption
        {
            get => _beginingPowerConsumption;
            set
            {
                if (_beginingPowerConsumption == value)
                    return;

                _beginingPowerConsumption = value;
                OnPropertyChanged(nameof(BeginingPowerConsumption));
            }
        }

        public double VoltageDrop
        {
            get => _voltageDrop;
            set
            {
                if (_voltageDrop == value)
                    return;

                _voltageDrop = value;
                OnPropertyChanged(nameof(VoltageDrop));
            }
        }

        public double VoltageOnComponent
        {
            get => _voltageOnComponent;
            set
            {
                if (_voltageOnComponent == value) 
                    return;
                
                _voltageOnComponent = value;
                OnPropertyChanged(nameof(VoltageOnComponent));
            }
        }

        /// <summary>
        /// Leaves cable length at 1 and every other value at zero or null.
        /// </summary>
        public SBusComponent()
        {
            
        }

        /// <summary>
        /// Values go through the setters, so a cableLength under 1 is ignored and the length stays
        /// 1; StrandNumber and Parent are not set here.
        /// </summary>
        public SBusComponent(string name,
            double cableLength,
            double powerConsumption,
            double beginningPowerConsumption,
            double voltageDrop,
            double voltageOnComponent)
        {
            Name = name;
            CableLength = cableLength;
            PowerConsumption = powerConsumption;
            BeginingPowerConsumption = beginningPowerConsumption;
            VoltageDrop = voltageDrop;
            VoltageOnComponent = voltageOnComponent;
        }

        /// <summary>
        /// Shallow copy: Parent points to the same object, StrandNumber is left at zero, and no
        /// PropertyChanged subscribers carry over to the copy.
        /// </summary>
        public object Clone()
        {
            return new SBusComponent(Name, CableLength, PowerConsumption, BeginingPowerConsumption, VoltageDrop, VoltageOnComponent)
            {
                Parent = Parent,
            };
        }

        #region INotifyPropertyChanged Implementation


        /// <summary>
        /// Applies the attribute to the compiler-generated delegate field, so subscribed handlers
        /// are left out when the object is serialized.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
