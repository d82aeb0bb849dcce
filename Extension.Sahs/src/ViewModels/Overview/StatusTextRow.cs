/*
 * Specializes ValuesRow for StatusText values and forwards every constructor argument to the base
 * unchanged, adding no members of its own.
 */
using System;
using System.Collections.Generic;
using Extension.Elvotix.Devices;

namespace Extension.Elvotix.ViewModels.Overview
{
    public class StatusTextRow : ValuesRow<StatusText>
    {
        public StatusTextRow(SasDevice device, string header, IEnumerable<byte> enabledOutputs, Func<int, StatusText> valueInitializer, RowCategory rowCategory) : base(device, header, enabledOutputs, valueInitializer, rowCategory)
        {
        }
    }
}
