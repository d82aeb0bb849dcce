/*
 * Turns a raw status value from the device into an AdditionalFunctionStatus. The status counts
 * only when the function currently set matches the function the caller asks about; otherwise the
 * result is Inactive. Slave and Staircase share the value 1, so asking for either one matches a
 * current function of 1.
 */
using Extension.DALI.Model;

namespace lanleLor.Talmevio.Services
{
	public class AdditionalFunctionStatusProvider
    {
        internal const int SwitchDimActuator = 0;
        internal const int Slave = 1;
        internal const int Staircase = 1;
        internal const int Sequence = 2;
        internal const int LightController = 3;
        
        public AdditionalFunctionStatus GetStatus(int status, AdditionalFunction currentFunction,
                                                  AdditionalFunction expectedFunction)
        {
            // This casts the enum to int, so AdditionalFunction's numeric values must line up with
            // the constants above.
            return GetStatus(status, (int) currentFunction, (int) expectedFunction);
        }

        public AdditionalFunctionStatus GetStatus(int status, int currentFunction, int expectedFunction)
        {
            if (currentFunction != expectedFunction)
            {
                return AdditionalFunctionStatus.Inactive;
            }
            // Mapping: 0 gives Inactive, 1 Standby, 2 Active, and any other value, such as 5,
            // gives Hidden.
            switch (status)
            {
                case 0:
                    return AdditionalFunctionStatus.Inactive;
                case 1:
                    return AdditionalFunctionStatus.Standby;
                case 2:
                    return AdditionalFunctionStatus.Active;
                default:
                    return AdditionalFunctionStatus.Hidden;
            }
        }
    }
}
