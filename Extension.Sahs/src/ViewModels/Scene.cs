/*
 * One scene of an output as the scenes view lists it: its number, the scene number assigned,
 * whether it is used, its delay and the value (on/off) or position (height, slats) it recalls.
 */
using System;
using lanleLor.Base.ViewModels;

namespace Extension.Elvotix.ViewModels
{
    public class Scene : ViewModelBase
    {
        private string _assignedValue;
        private string _positionHeight;
        private string _positionSlat;

        public Scene(int number, byte assignedSceneNumber, string onOff, TimeSpan delay)
        {
            Number = number;
            AssignedSceneNumber = assignedSceneNumber;
            OnOff = onOff;
            Delay = delay;
        }

        public int Number { get; }

        public byte AssignedSceneNumber { get; }

        public string OnOff { get; }

        public TimeSpan Delay { get; }

        public string AssignedValue
        {
            get => _assignedValue;
            set
            {
                _assignedValue = value;
                OnPropertyChanged(nameof(AssignedValue));
            }
        }

        public string PositionHeight
        {
            get => _positionHeight;
            set
            {
                _positionHeight = value;
                OnPropertyChanged(nameof(PositionHeight));
            }
        }

        public string PositionSlat
        {
            get => _positionSlat;
            set
            {
                _positionSlat = value;
                OnPropertyChanged(nameof(PositionSlat));
            }
        }
    }
}
