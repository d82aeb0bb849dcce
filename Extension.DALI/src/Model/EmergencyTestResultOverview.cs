/*
 * Breaks an emergency test result into flags. The first status byte holds which tests or battery
 * request have ended, plus an error bit; the second holds fault and failure bits. A third byte is
 * kept raw as the test's data, and both status bytes stay available as B2 and B3.
 */
namespace Extension.DALI.Model
{
    public class EmergencyTestResultOverview
    {
        public byte RequestedDevice { get; }
        public bool FunctionTestEnded { get; }
        public bool PartialEnduranceTestEnded { get; }
        public bool EnduranceTestEneded { get; }
        public bool TestResultError { get; }
        public bool BatteryRequestEnded { get; }
        public bool ConverterFault { get; }
        public bool BatteryOperatingLifeTooShort { get; }
        public bool BatteryFault { get; }
        public bool LampFault { get; }
        public bool FuncitonalTestTimeout { get; }
        public bool EnduranceTestTimeout { get; }
        public bool FunctionTestNotPassed { get; }
        public bool EnduranceTestNotPassed { get; }
        public byte DataOfRespectiveTestResult { get; }
        public byte B2 { get; }
        public byte B3 { get; }

        /// <summary>
        /// Battery charge the converter measured, as it answers it with the test result.
        /// </summary>
        public byte ActualBatteryCharge { get; }

        /// <summary>
        /// From the test data of a result answer: [status, failures, data of the test, battery charge].
        /// </summary>
        public EmergencyTestResultOverview(byte channel, byte deviceId, byte[] testData)
            : this(deviceId, testData[0], testData[1], testData[2])
        {
            // Battery charge is optional in the answer, so a three-byte array leaves it at 0.
            // Arrays shorter than three bytes already fail in the chained constructor.
            ActualBatteryCharge = testData.Length > 3 ? testData[3] : (byte)0;
        }

        /// <summary>
        /// Bits 5 to 7 of b2 are not read. For example, b3 = 0x48 sets LampFault and
        /// FunctionTestNotPassed.
        /// </summary>
        public EmergencyTestResultOverview(byte deviceId, byte b2, byte b3, byte dataOfRespectiveResultTest)
        {
            B2 = b2;
            B3 = b3;
            RequestedDevice = deviceId;
            FunctionTestEnded = (b2 & 1) == 1;
            PartialEnduranceTestEnded = (b2 & 2) == 2;
            EnduranceTestEneded = (b2 & 4) == 4;
            TestResultError = (b2 & 8) == 8;
            BatteryRequestEnded = (b2 & 16) == 16;
            ConverterFault = (b3 & 1) == 1;
            BatteryOperatingLifeTooShort = (b3 & 2) == 2;
            BatteryFault = (b3 & 4) == 4;
            LampFault = (b3 & 8) == 8;
            FuncitonalTestTimeout = (b3 & 16) == 16;
            EnduranceTestTimeout = (b3 & 32) == 32;
            FunctionTestNotPassed = (b3 & 64) == 64;
            EnduranceTestNotPassed = (b3 & 128) == 128;
            DataOfRespectiveTestResult = dataOfRespectiveResultTest;
        }
    }
}
