/*
 * Builds a hex dump of a device's application memory for a debug tab. The bytes are split into
 * rows of 32, and each row shows two-digit uppercase hex values separated by single spaces. A
 * separate line gives the total byte count. When the device has no application memory, the row
 * list stays empty and MemorySize stays null.
 */
using Extension.Elvotix.Devices;
using System.Collections.Generic;
using System.Linq;

namespace Extension.Elvotix.ViewModels.Memory
{
    public class MemoryTabViewModel : TabViewModel
    {
        public List<MemoryRow> MemoryRows { get; }

        public string MemorySize { get; }

        public MemoryTabViewModel(SasDevice device) : base(device)
        {
            Caption = "Memory debug view";

            MemoryRows = new List<MemoryRow>();

            if (device.ApplicationMemory != null)
            {
                byte[] bytes;

                int itemsConverted = 0;

                // Each pass skips the bytes already converted and takes the next 32. For example,
                // 70 bytes give rows of 32, 32 and 6, and the loop ends when the take returns
                // nothing.
                while ((bytes = device.ApplicationMemory.Skip(itemsConverted).Take(32).ToArray()).Count() > 0)
                {
                    MemoryRows.Add(new MemoryRow
                    {
                        Content = string.Join(" ", bytes.Select(b => b.ToString("X2")))
                    });

                    itemsConverted += bytes.Length;
                }

                // Counts the whole sequence again, so the figure covers every byte and not only
                // the bytes in the last row.
                MemorySize = $"Application memory size: {device.ApplicationMemory.Count()} bytes";
            }
        }
    }
}
