/*
 * Holds one decoded switching parameter as produced by Switching: handle, boxed byte, ushort or
 * uint value, and numeric index.
 */
using System;
using Extension.Elvotix.Communication.Model.Parameters;
using Extension.Elvotix.Communication.Model.Handle;

namespace Extension.Elvotix.Communication.Model.Parameters
{
    public class SwitchingParameter : IParameter
    {
        public SwitchingParameterHandle Handle { get; }
        public object Value { get; }
        public ushort Index { get; }

        public SwitchingParameter(SwitchingParameterHandle handle, object value, string index)
        {
            Handle = handle;
            Value = value;
            // Parsed as hexadecimal, so "20" gives 32; invalid text or values above FFFF throw.
            Index = Convert.ToUInt16(index, 16);
        }
    }
}
