/*
 * Exposes the sensor readings of several data sources by index for binding. Any SensorValue change
 * on any source refreshes every property, so indexer bindings read their values again.
 */
namespace lanleLor.Talmevio.ViewModels.LightController
{
    using System.ComponentModel;
    using System.Linq;
    using lanleLor.Base.Interfaces;
    using lanleLor.Base.ViewModels;

    public class SensorValuesViewModel : ViewModelBase
    {
        private readonly IData[] _dataExt;

        public SensorValuesViewModel(IData[] dataExt)
        {
            this._dataExt = dataExt;
            this._dataExt.ToList().ForEach(i => ((INotifyPropertyChanged)i.Read).PropertyChanged += this.OnReadChanged);
        }

        private void OnReadChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName != "SensorValue")
            {
                return;
            }

            this.RefreshAllProperties();
        }

        /// <summary>
        /// Tells bindings that every property, the indexer included, may have changed.
        /// </summary>
        private void RefreshAllProperties()
        {
            this.OnPropertyChanged(string.Empty);
        }

        /// <summary>
        /// An index at or past the array length returns null instead of throwing.
        /// </summary>
        public int? this[int i] => i >= this._dataExt.Length ? null : this._dataExt[i].Read.SensorValue;
    }
}
