/*
 * Output handles for the logic block, Int32 values 0 to 3, starting at zero like its inputs.
 */
using System;

namespace Extension.Elvotix.Communication.Model.Handle
{
    public enum SahLogicOutputHandle : Int32
    {
        AL_SAHLOGIC_STATUS_LOGIC = 0,
        
        AL_SAHLOGIC_STATUS_LOGIC_1 = 1,
        
        AL_SAHLOGIC_THRESHOLD_IN_BETWEEN = 2,
        
		AL_SAHLOGIC_STATUS_THRESHOLD = 3
    }
}
