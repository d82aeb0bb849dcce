/*
 * Bindable view state for one scene assignment of a channel: which scene it is, whether it is
 * selected, and its value both as a percentage and as a physical value with a unit. Both rendered
 * texts start as "-" until the matching value is set. Each value setter then rebuilds its text and
 * raises notifications for both the text and the value.
 */
using System.ComponentModel;

namespace lanleLor.Aax.Model
{
    public sealed class AssignedScene : INotifyPropertyChanged
    {
        private const string NotReadValue = "-";

        private bool _isSelected;
        private int _assignedValue;
        private double _assignedPhysicalValue;
        private string _assignedValueRender = NotReadValue;
        private string _assignedPhysicalValueRender = NotReadValue;

        public byte AssignmentIndex { get; }

        public byte SceneNumber { get; }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        public int AssignedValue
        {
            get => _assignedValue;
            internal set
            {
                _assignedValue = value;
                // Right-aligned in three characters, so 50 renders as " 50 %" and 100 as "100 %".
                AssignedValueRender = $"{value,3} %";
                OnPropertyChanged(nameof(AssignedValue));
            }
        }

        public string AssignedValueRender
        {
            get => _assignedValueRender;
            private set
            {
                _assignedValueRender = value;
                OnPropertyChanged(nameof(AssignedValueRender));
            }
        }

        public double AssignedPhysicalValue
        {
            get => _assignedPhysicalValue;
            internal set
            {
                _assignedPhysicalValue = value;
                // Padded to five characters. The unit is read at this moment, so Unit must be set
                // before the physical value, because changing Unit later neither re-renders the
                // text nor notifies.
                AssignedPhysicalValueRender = $"{value,5} {Unit}";
                OnPropertyChanged(nameof(AssignedPhysicalValue));
            }
        }

        public string AssignedPhysicalValueRender
        {
            get => _assignedPhysicalValueRender;
            private set
            {
                _assignedPhysicalValueRender = value;
                OnPropertyChanged(nameof(AssignedPhysicalValueRender));
            }
        }

        public string Unit { get; internal set; }

        public AssignedScene(byte assignmentIndex, byte sceneNumber)
        {
            AssignmentIndex = assignmentIndex;
            SceneNumber = sceneNumber;
            // The unit stays empty until it is set, so a physical value assigned first renders
            // with no unit text.
            Unit = string.Empty;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
