/*
 * What an editable output view model is built from: caption, unit, range and start value, how it
 * is refreshed, and the actions that write a value to the device and reset (release) it.
 */
using System;

namespace lanleLor.GUI.ViewModels
{
    public class EditableOutputParams<T> where T : struct
    {
        public string Caption { get; set; }

        public string Unit { get; set; }

        public T DefaultValue { get; set; }

        public Refreshtype RefreshType { get; set; }

        public MinMax<T> Range { get; set; }

        public Action<T> WriteValue { get; set; }

        public Action ResetValue { get; set; }
    }
}
