/*
 * Builds the grid source for detailed device parameters. Each visible property becomes one row: a
 * first label cell bound to the first data item, then one cell per data item. The cell context
 * type and converter are picked by property name, with fallbacks. The rows are wrapped in a
 * CollectionViewSource that has Group and Index descriptions. Column headers are built separately:
 * a name header followed by consecutive letters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using lanleLor.Base.Interfaces;
using lanleLor.Base.Localization;

namespace lanleLor.Base.ViewModels
{
    public abstract class DetailedParamsViewModelBase : ViewModelBase
    {
        private readonly Dictionary<string, int> _index = new Dictionary<string, int>();
        private readonly Dictionary<string, string> _groups = new Dictionary<string, string>();
        private IDictionary<string, Type> _types;
        private Type _defaultType;
        private List<string> _headersList;
        /// <summary>
        /// The converters by property name, held without naming IValueConverter (a
        /// PresentationFramework type), so that the class loads where that assembly is missing.
        /// </summary>
        private System.Collections.IDictionary _converters;
        private ICollectionView _itemsSource;

        protected DetailedParamsViewModelBase(Func<string, string> labelProvider)
        {
            LabelProvider = labelProvider;
        }

        protected void CreateItemsSource(IEnumerable<DeviceInfoProperty> deviceInfoProperty, IData[] data, IDictionary<string, Type> types, Type defaultType, Dictionary<string, IValueConverter> converters)
        {
            _types = types ?? new Dictionary<string, Type>();
            // Cells without a mapped type fall back to plain text cells.
            _defaultType = defaultType ?? typeof(DefaultGridTextCellContext);
            _converters = converters;

            // Only the filtered names become rows, but every property is added to the group and
            // index maps that CreateInstance reads.
            var list = GetSortedProperties(deviceInfoProperty);
            // Dictionary.Add throws on a name already present, so duplicate property names, or a
            // second call on the same instance, fail here.
            deviceInfoProperty.ToList().ForEach(i => _groups.Add(i.Name, i.Group));
            deviceInfoProperty.ToList().ForEach(i => _index.Add(i.Name, i.GridViewIndex));

            // For each row name, one cell per data item, in array order.
            var dataCellRows = list.Select(i => data.Select(l => CreateInstance(l, i, false)).ToList()).ToList();
            // Puts the label cell from data[0] in front of each row. For example, three properties
            // and two data items give three rows of three cells. When any row exists, an empty
            // data array throws here.
            var rows = list.Select(i => new List<GridCellContext> { CreateInstance(data[0], i, true) }).ToList().Zip(dataCellRows, (n, w) => n.Concat(w).ToList());

            var result = new CollectionViewSource
            {
                Source = rows
            };
            result.GroupDescriptions.Add(new PropertyGroupDescription("Group"));
            result.SortDescriptions.Add(new SortDescription("Group", ListSortDirection.Ascending));
            result.SortDescriptions.Add(new SortDescription("Index", ListSortDirection.Ascending));
            ItemsSource = result.View;
        }

        /// <summary>
        /// Drops "NoChannels" properties and those with GridViewIndex -1, then sorts by index with
        /// zeros last. The second OrderBy replaces the first, so name order survives only as the
        /// stable tie-break between equal indexes.
        /// </summary>
        protected virtual List<string> GetSortedProperties(IEnumerable<DeviceInfoProperty> deviceInfoProperty)
        {
            return deviceInfoProperty
                .Where(t => t.ChannelsAware != "NoChannels" && t.GridViewIndex != -1)
                .OrderBy(n => n.Name)
                .OrderBy(e => e.GridViewIndex, new GridViewIndexComparer())
                .Select(i => i.Name).ToList();
        }

        private GridCellContext CreateInstance(IData data, string propertyName, bool firstColumn)
        {
            // The label column always uses DefaultFirstColumnCellContext. Any other type must
            // derive from GridCellContext and have a public parameterless constructor.
            GridCellContext result = (GridCellContext)Activator.CreateInstance(firstColumn ? typeof(DefaultFirstColumnCellContext) : _types.ContainsKey(propertyName) ? _types[propertyName] : _defaultType);
            result.Name = propertyName;
            result.LocalizedName = LabelProvider(propertyName);
            result.Data = data;
            result.Group = _groups[propertyName];
            result.Index = _index[propertyName];
            // Unlike types, converters has no null fallback in CreateItemsSource, so it must be
            // non-null.
            result.Converter = _converters.Contains(propertyName) ? (IValueConverter)_converters[propertyName] : null;
            return result;
        }

        public Func<string, string> LabelProvider { get; private set; }
        public List<string> HeadersList { get { return _headersList ?? (_headersList = new List<string>()); } set { _headersList = value; OnPropertyChanged(() => HeadersList); } }

        public ICollectionView ItemsSource { get { return _itemsSource; }  set { _itemsSource = value; OnPropertyChanged(() => ItemsSource); } }

        /// <summary>
        /// For example, elements 3 and columnName 'A' add the localized name header, then "A", "B"
        /// and "C".
        /// </summary>
        protected void CreateColumnHeaders(byte elements, char columnName)
        {
            HeadersList.Add(LocalizableStrings.Instance["ColumnNameHeader"]);
            Enumerable.Range(0, elements).ToList().ForEach(item => HeadersList.Add((((char)(columnName + item)) + String.Empty)));
        }
    }

    /// <summary>
    /// Sorts indexes in ascending order but places 0 after every other value, so 0, 2, 1 sorts as
    /// 1, 2, 0.
    /// </summary>
    class GridViewIndexComparer : IComparer<int>
    {
        public int Compare(int x, int y)
        {
            if (x == y)
            {
                return 0;
            }
            
            if (x == 0)
            {
                return 1;
            }

            if (y == 0)
            {
                return -1;
            }

            return x <= y ? -1 : 1;
        }
    }
}
