/*
 * Builds one column label per available output of a device, and a shutter output gets a single
 * label paired with the following output.
 */
using System.Collections.Generic;
using System.Linq;
using Extension.Elvotix.Devices;
using lanleLor.Utils;

namespace Extension.Elvotix.ViewModels.Overview
{
    public class OutputLabelsRow : OverviewRowBase
    {
        public IEnumerable<string> OutputLabels { get; }

        public OutputLabelsRow(SasDevice device, string header) : base(device, header)
        {
            //a row for indicating the numbers of outputs or zones of roller blinds
            OutputLabels=CreateOutputLabels(device).ToArray();
        }

        private IEnumerable<string> CreateOutputLabels(SasDevice device)
        {
            var availableOutputs = device.GetAvailableOutputs();
            foreach (var output in availableOutputs)
            {
                var cfg = device.GetOutputConfiguration(output);
                // Any configuration other than Shutter, Switching included, gets a single-output
                // label.
                if (cfg != Model.OutputConfiguration.Shutter)
                    yield return (('A'.Offset(output)).ToString());
                else
                    yield return ($"{'A'.Offset(output)}/{'A'.Offset(output + 1)}");
            }
        } 
    }
}
