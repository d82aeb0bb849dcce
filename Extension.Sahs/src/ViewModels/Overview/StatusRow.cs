/*
 * An overview row of Status values: one cell per enabled output, each filled by the given
 * initializer. It only fixes ValuesRow's type parameter to Status.
 */
namespace Extension.Elvotix.ViewModels.Overview
{
    using Devices;

    using lanleLor.Base;

    using System.Collections.Generic;

    public class StatusRow : ValuesRow<Status>
    {
        public StatusRow(
            SasDevice device,
            string header,
            IEnumerable<byte> enabledOutputs,
            System.Func<int, Status> valueInitializer,
            RowCategory rowCategory)
            : base(device, header, enabledOutputs, valueInitializer, rowCategory)
        {
        }
    }
}
