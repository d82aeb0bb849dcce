/*
 * Input handles for the logic block, backed by Int32 and numbered from 0 to 35 with no gaps. After
 * the three logic inputs the values form three blocks of eleven: a base threshold, upper limit or
 * lower limit handle, each followed by ten numbered variants.
 */
using System;

namespace Extension.Elvotix.Communication.Model.Handle
{
    public enum SahLogicInputHandle : Int32
    {
        /// <summary>
        /// Numbering starts at 0 here, unlike the device and security enums, so
        /// default(SahLogicInputHandle) is AL_SAHLOGIC_LOGIC_A.
        /// </summary>
        AL_SAHLOGIC_LOGIC_A = 0,
        
        AL_SAHLOGIC_LOGIC_A_1 = 1,
        
        AL_SAHLOGIC_LOGIC_B = 2,
        
        /// <summary>
        /// Threshold variant n has value 3 + n, so THRESHOLD_7 is 3 + 7 = 10.
        /// </summary>
        AL_SAHLOGIC_THRESHOLD = 3,
        
        AL_SAHLOGIC_THRESHOLD_1 = 4,
        
        AL_SAHLOGIC_THRESHOLD_2 = 5,
        
        AL_SAHLOGIC_THRESHOLD_3 = 6,
        
        AL_SAHLOGIC_THRESHOLD_4 = 7,
        
        AL_SAHLOGIC_THRESHOLD_5 = 8,
        
        AL_SAHLOGIC_THRESHOLD_6 = 9,
        
        AL_SAHLOGIC_THRESHOLD_7 = 10,
        
        AL_SAHLOGIC_THRESHOLD_8 = 11,
        
        AL_SAHLOGIC_THRESHOLD_9 = 12,
        
        AL_SAHLOGIC_THRESHOLD_10 = 13,
        
        /// <summary>
        /// Upper limit variant n has value 14 + n; for example UPPERLIMIT_10 is 24.
        /// </summary>
        AL_SAHLOGIC_THRESHOLD_UPPERLIMIT = 14,
        
        AL_SAHLOGIC_THRESHOLD_UPPERLIMIT_1 = 15,
        
        AL_SAHLOGIC_THRESHOLD_UPPERLIMIT_2 = 16,
        
        AL_SAHLOGIC_THRESHOLD_UPPERLIMIT_3 = 17,
        
        AL_SAHLOGIC_THRESHOLD_UPPERLIMIT_4 = 18,
        
        AL_SAHLOGIC_THRESHOLD_UPPERLIMIT_5 = 19,
        
        AL_SAHLOGIC_THRESHOLD_UPPERLIMIT_6 = 20,
        
        AL_SAHLOGIC_THRESHOLD_UPPERLIMIT_7 = 21,
        
        AL_SAHLOGIC_THRESHOLD_UPPERLIMIT_8 = 22,
        
        AL_SAHLOGIC_THRESHOLD_UPPERLIMIT_9 = 23,
        
        AL_SAHLOGIC_THRESHOLD_UPPERLIMIT_10 = 24,
        
        /// <summary>
        /// Lower limit variant n has value 25 + n, ending at 35 for LOWERLIMIT_10.
        /// </summary>
        AL_SAHLOGIC_THRESHOLD_LOWERLIMIT = 25,
        
        AL_SAHLOGIC_THRESHOLD_LOWERLIMIT_1 = 26,
        
        AL_SAHLOGIC_THRESHOLD_LOWERLIMIT_2 = 27,
        
        AL_SAHLOGIC_THRESHOLD_LOWERLIMIT_3 = 28,
        
        AL_SAHLOGIC_THRESHOLD_LOWERLIMIT_4 = 29,
        
        AL_SAHLOGIC_THRESHOLD_LOWERLIMIT_5 = 30,
        
        AL_SAHLOGIC_THRESHOLD_LOWERLIMIT_6 = 31,
        
        AL_SAHLOGIC_THRESHOLD_LOWERLIMIT_7 = 32,
        
        AL_SAHLOGIC_THRESHOLD_LOWERLIMIT_8 = 33,
        
        AL_SAHLOGIC_THRESHOLD_LOWERLIMIT_9 = 34,
        
        AL_SAHLOGIC_THRESHOLD_LOWERLIMIT_10 = 35
        
    }




}
