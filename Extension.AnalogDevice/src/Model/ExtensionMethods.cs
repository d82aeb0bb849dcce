/*
 * Builds operation names from an Operation value by appending indices and extra information after
 * dots; for example, Operation.ReadThresholdData.Render(2, 1) gives ReadThresholdData.2.1.
 */
namespace lanleLor.AnalogDevice.Model
{
    public static class ExtensionMethods
    {
        public static string Render(this Operation operation) => operation.ToString();

        public static string Render(this Operation operation, byte index) => $"{operation}.{index}";

        public static string Render(this Operation operation, byte primaryIndex, byte secondaryIndex) => $"{operation}.{primaryIndex}.{secondaryIndex}";

        public static string Render(this Operation operation, byte index, byte secondaryIndex, object additionalInformation) => $"{operation}.{index}.{secondaryIndex}.{additionalInformation}";
    }
}
