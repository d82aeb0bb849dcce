/*
 * Builds a caption for a disabled input or group of inputs by appending a one-character label or a
 * "first..last" label range derived from 'a' and the given indexes.
 */
using System.Collections.Generic;
using System.Linq;
using lanleLor.Base.ViewModels;
using lanleLor.Utils;

namespace Extension.Hvac.ViewModels;

public class DisabledViewModel : ViewModelBase
{
    public DisabledViewModel(IEnumerable<byte> indexes, string caption)
    {
        // One index gives a single label, and several give a range from the smallest to the
        // largest index. An empty sequence reaches Min and throws InvalidOperationException.
        var captionPrefix = indexes.Count() == 1
            ? 'a'.Offset(indexes.ElementAt(0)).ToString()
            : string.Format(
                "{0}..{1}",
                'a'.Offset(indexes.Min()), 'a'.Offset(indexes.Max()));
        Caption = caption + " " + captionPrefix;
    }

    public DisabledViewModel(byte channel, IEnumerable<byte> indexes, string caption, byte numberOfInputsPerChannel)
    {
        // Indexes are relative to the channel, so they are shifted by the channel's first input:
        // channel 1 with 4 inputs per channel and indexes {0, 2} uses offsets 4 and 6.
        var offset = channel * numberOfInputsPerChannel;
        var captionPrefix = indexes.Count() == 1
            ? 'a'.Offset(offset + indexes.ElementAt(0)).ToString()
            : string.Format("{0}..{1}",
                'a'.Offset(offset + indexes.Min()), 'a'.Offset(offset + indexes.Max()));
        Caption = caption + " " + captionPrefix;
    }
}
