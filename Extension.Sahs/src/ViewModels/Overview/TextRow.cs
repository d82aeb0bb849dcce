/*
 * An overview row of text values: one cell per enabled output, each filled by the initializer. It
 * only fixes ValuesRow's type parameter to string.
 */
namespace Extension.Elvotix.ViewModels.Overview
{
    using Devices;

    using System.Collections.Generic;

    public class TextRow : ValuesRow<string>
    {
        public TextRow(
            SasDevice device,
            string header,
            IEnumerable<byte> enabledOutputs,
            System.Func<int, string> valueItnializer,
            RowCategory rowCategory)
            : base(device, header, enabledOutputs, valueItnializer, rowCategory)
        {
        }
    }
}
