/*
 * The coupler's reads; the rendered name is the operation's name and the simulated device's key.
 */
namespace lanleLor.Calrono.Models
{
    public enum Operation
    {
        ReadManufacturer,
        ReadMagicNumber,
        ReadDeviceAddress,
        ReadMainLineConfiguration,
        ReadSubLineConfiguration,
        ReadMainLineGroupConfiguration,
        ReadSubLineGroupConfiguration,
        ReadFilterTable
    }

    public static class OperationExtensions
    {
        /// <summary>
        /// "Read.ReadMagicNumber" without an index, "Read.ReadFilterTable3" with index 3.
        /// </summary>
        public static string Render(this Operation operation, int? index = null)
        {
            return $"Read.{operation}{index}";
        }
    }
}
