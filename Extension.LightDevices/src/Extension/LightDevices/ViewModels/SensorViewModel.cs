/*
 * Shows the reading of one light sensor: the owner writes a raw byte into Value, which is stored
 * as percent text in RenderedValue and announced through PropertyChanged for binding.
 */
using System.Runtime.CompilerServices;
using Extension.DALI.Localization;
using lanleLor.GUI.Annotations;
using lanleLor.Utils;

namespace Extension.LightDevices.ViewModels
{
    public class SensorViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        private string _renderedValue;

        public byte SensorIndex { get; }

        public SensorViewModel(byte sensorIndex)
        {
            SensorIndex = sensorIndex;
            // Uses the index unchanged, so index 2 shows as the localized sensor word followed by
            // 2, unlike the one-based output rows.
            SensorName = $"{LocalizableStrings.Messages["Sensor"]} {sensorIndex}";
        }

        public string SensorName { get; }
        /// <summary>
        /// Write-only: only the percent text is kept, not the raw byte.
        /// </summary>
        internal byte Value { set => RenderedValue = value.RenderToPercents(); }

        public string RenderedValue
        {
            get { return _renderedValue; }
            set { _renderedValue = value; OnPropertyChanged(); }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
