/*
 * Decodes a controller-parameter telegram into proportional and integral components for heating
 * and cooling, then raises change notifications for their display texts. Before Initialize
 * receives data, all values are zero and all texts are null.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using lanleLor.GUI.Annotations;

namespace Extension.Hvac.Model
{
    public class ControllerComponents : INotifyPropertyChanged
    {
        #region Properties
        public double PComponentHeating { get; private set; }
        public UInt16 IComponentHeating { get; private set; }
        public double PComponentCooling { get; private set; }
        public UInt16 IComponentCooling { get; private set; }

        public string PComponentHeatingRendered { get; private set; }
        public string IComponentHeatingRendered { get; private set; }
        public string PComponentCoolingRendered { get; private set; }
        public string IComponentCoolingRendered { get; private set; }
        #endregion Properties

        /// <summary>
        /// Raw proportional values are signed hundredths, so a raw 150 becomes 1.5 and displays as
        /// "1.5 K".
        /// </summary>
        public const double TemperatureScallingFactor = 0.01;
        /// <summary>
        /// A public mutable field that is read only while rendering, so changing it affects only
        /// later Initialize calls.
        /// </summary>
        public string Unit = "K";
        public const byte NumberOfSecondsInMinute = 60;

        public void Initialize(byte[] data)
        {
            // Bytes 1 to 8 are needed, and byte 0 is not read. Null or short data keeps the
            // previous values and raises no notifications.
            if (data == null || data.Length < 9)
            {
                return;
            }
            // BitConverter follows the machine's byte order, which is little-endian on usual
            // Windows hardware, so byte 1 is the low byte of the first value.
            PComponentHeating = BitConverter.ToInt16(data, 1) * TemperatureScallingFactor;
            IComponentHeating = BitConverter.ToUInt16(data, 3);
            PComponentCooling = BitConverter.ToInt16(data, 5) * TemperatureScallingFactor;
            IComponentCooling = BitConverter.ToUInt16(data, 7);
            PComponentHeatingRendered = $"{PComponentHeating:F1} {Unit}";
            // Integral values are shown unscaled, with a minute unit.
            IComponentHeatingRendered = $"{IComponentHeating} min";
            PComponentCoolingRendered = $"{PComponentCooling:F1} {Unit}";
            IComponentCoolingRendered = $"{IComponentCooling} min";
            // Only the rendered texts raise notifications, so bindings to the numeric properties
            // are not refreshed.
            OnPropertyChanged(nameof(PComponentCoolingRendered));
            OnPropertyChanged(nameof(IComponentCoolingRendered));
            OnPropertyChanged(nameof(PComponentHeatingRendered));
            OnPropertyChanged(nameof(IComponentHeatingRendered));
        }

        #region OnPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion OnPropertyChanged
    }
}
