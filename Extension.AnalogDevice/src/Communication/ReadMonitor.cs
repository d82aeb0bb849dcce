/*
 * Subscribes to property-change notifications from the Read object of the shared CommonData and
 * writes each changed property name to the console. Start attaches the handler and Stop detaches
 * it, so the two calls must be paired.
 */
using System.ComponentModel;
using lanleLor.Base;

namespace lanleLor.AnalogDevice.Communication
{
    public class ReadMonitor : IReadMonitor
    {
        private readonly CommonData _commonData;

        public ReadMonitor(CommonData commonData)
        {
            _commonData = commonData;
        }

        /// <summary>
        /// Each call adds another subscription, so calling Start twice prints every change twice
        /// until Stop has also been called twice.
        /// </summary>
        public void Start()
        {
            ((INotifyPropertyChanged)_commonData.Read).PropertyChanged += OnReadChanged;
        }

        public void Stop()
        {
            ((INotifyPropertyChanged)_commonData.Read).PropertyChanged -= OnReadChanged;
        }

        private void OnReadChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            System.Console.WriteLine(propertyChangedEventArgs.PropertyName);
        }
    }
}
