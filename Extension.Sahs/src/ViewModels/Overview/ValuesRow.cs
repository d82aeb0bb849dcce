/*
 * Overview table rows with one cell per enabled output. The non-generic base stores the shared
 * cell collection and the row category. The generic subclass builds typed cells at construction
 * and later refreshes their values in place, without adding or removing cells.
 */
namespace Extension.Elvotix.ViewModels.Overview
{
    using Devices;

    using lanleLor.Base;

    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    public abstract class ValuesRow : OverviewRowBase
    {
        public RowCategory RowCategory { get; }

        protected ValuesRow(
            SasDevice device,
            string header,
            ObservableCollection<CellContent> cells,
            RowCategory rowCategory)
            : base(device, header)
        {
            Cells = cells;
            RowCategory = rowCategory;
        }

        public ObservableCollection<CellContent> Cells { get; set; }
    }

    public abstract class ValuesRow<T> : ValuesRow
    {
        /// <summary>
        /// Hides the base Cells and casts on every access. A cell of another type in the base
        /// collection throws InvalidCastException when it is reached.
        /// </summary>
        public new IEnumerable<CellContent<T>> Cells => base.Cells.Cast<CellContent<T>>();

        /// <summary>
        /// Creates one cell per enabled output, in the given order, with Value taken from
        /// valueInitializer(output).
        /// </summary>
        protected ValuesRow(
            SasDevice device,
            string header,
            IEnumerable<byte> enabledOutputs,
            System.Func<int, T> valueInitializer,
            RowCategory rowCategory)
            : base(device, header, new ObservableCollection<CellContent>(enabledOutputs.Select(enabledOutput => new CellContent<T>(enabledOutput) { Value = valueInitializer(enabledOutput) })), rowCategory)
        {
        }

        /// <summary>
        /// Only outputs that already have a cell are updated; unknown outputs are skipped. If cells
        /// share an output, only the first one changes.
        /// </summary>
        public void Update(IEnumerable<byte> enabledOutputs, System.Func<int, T> valueInitializer)
        {
            foreach (byte output in enabledOutputs)
            {
                CellContent<T> cell = Cells.FirstOrDefault(x => x.AssociatedOutput == output);
                if (cell == null)
                    continue;

                cell.Value = valueInitializer(output);
            }
        }

        /// <summary>
        /// Like the update above, but it passes windAlarmIndex unchanged as the initializer's
        /// second argument.
        /// </summary>
        public void Update(IEnumerable<byte> enabledOutputs, int windAlarmIndex, System.Func<int, int, T> valueInitializer)
        {
            foreach (byte output in enabledOutputs)
            {
                CellContent<T> cell = Cells.FirstOrDefault(x => x.AssociatedOutput == output);
                if (cell == null)
                    continue;

                cell.Value = valueInitializer(output, windAlarmIndex);
            }
        }

        /// <summary>
        /// Changes only the header's status and text; no cell values are touched.
        /// </summary>
        public void Update(Status status, string text)
        {
            UpdateHeaderStatus(status, text);
        }
    }
}
