/*
 * Works out an additional function's display status. It first checks that the device is running
 * the function being asked about, then maps the raw status code to ON, OFF, Unavailable or NA.
 */
namespace lanleLor.Talmevio.Services
{
    using System.Diagnostics.CodeAnalysis;

    using Extension.DALI.Model;

    public class AdditionalFunctionStatusProvider
    {
        internal const int SwitchDimActuator = 0x00;

        internal const int Slave = 0x01;

        internal const int Staircase = 0x01;

        internal const int Sequence = 0x02;

        internal const int LightController = 0x03;

        /// <summary>
        /// Casts both enum values to int and hands them to the int overload.
        /// </summary>
        public AdditionalFunctionStatus GetStatus(int status, AdditionalFunction currentFunction, AdditionalFunction expectedFunction)
        {
            return this.GetStatus(status, (int)currentFunction, (int)expectedFunction);
        }

        public AdditionalFunctionStatus GetStatus(int status, int currentFunction, int expectedFunction)
        {
            // A mismatch yields Unavailable before the status code is looked at.
            if (currentFunction != expectedFunction)
            {
                return AdditionalFunctionStatus.Unavailable;
            }

            // Example: with matching functions, status 0x01 gives ON, 0x02 gives OFF, 0x00 gives
            // Unavailable, and 0x03 or any other code gives NA.
            switch (status)
            {
                case SwitchDimActuator:
                    return AdditionalFunctionStatus.Unavailable;
                case Staircase:
                    return AdditionalFunctionStatus.ON;
                case Sequence:
                    return AdditionalFunctionStatus.OFF;
                default:
                    return AdditionalFunctionStatus.NA;
            }
        }
    }
}
