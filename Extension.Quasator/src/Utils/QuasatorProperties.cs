namespace lanleLor.Quasator.Utils
{
    public static class QuasatorProperties
    {
        public static readonly byte[] On = {1,0,0,0 };
        public static readonly byte[] Off = {0,0,0, 0 };
        public static readonly string KWh = "kWh";

        /// <summary>
        /// The meters as the older device interface names them.
        /// </summary>
        public enum MeterSymbol
        {
            A,
            B,
            C,
            Total
        }
    }
}
