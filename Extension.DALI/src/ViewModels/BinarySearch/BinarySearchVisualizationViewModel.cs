/*
 * Keeps 64 cells for the binary search and recolors them each time the search narrows its range.
 */
using System.Collections.Generic;
using System.Linq;

namespace Extension.DALI.ViewModels.BinarySearch
{
    public class BinarySearchVisualizationViewModel
    {
        public List<BinarySearchVisualizationItemViewModel> Items { get; }

        public BinarySearchVisualizationViewModel()
        {
            Items = Enumerable.Range(0, 64).Select(i => new BinarySearchVisualizationItemViewModel(i)).ToList();
        }

        public void Reset()
        {
            for (var i = 0; i < 64; i++)
            {
                Items[i].ItemStatus = ItemStatus.NotUsed;
            }
        }

        /// <summary>
        /// First the previous round is aged: Used cells become Rejected, Rejected cells stay, and
        /// all others return to NotUsed. Then cells start..end inclusive get the new status, so
        /// both bounds must lie in 0..63. For example, marking 0..15 right after 0..31 was Used
        /// leaves 0..15 Used and 16..31 Rejected.
        /// </summary>
        public void MarkStatus(int start, int end, ItemStatus status)
        {
            for (var i = 0; i < 64; i++)
            {
                if (Items[i].ItemStatus == ItemStatus.Used)
                {
                    Items[i].ItemStatus = ItemStatus.Rejected;
                    continue;
                }

                if (Items[i].ItemStatus != ItemStatus.Rejected)
                {
                    Items[i].ItemStatus = ItemStatus.NotUsed; 
                }
            }

            for (var i = start; i <= end; i++)
            {
                Items[i].ItemStatus = status;
            }
        }
    }
}
