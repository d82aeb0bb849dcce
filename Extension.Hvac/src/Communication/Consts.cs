/*
 * Byte constants for the object and property indices used for HVAC parameter and state access.
 */
namespace Extension.Hvac.Communication
{
    public static class Consts
    {
        public const byte HvacParamObjectIdx = 7;
        public const byte HvacStateObjectIdx = 8;
        public const byte HvacParamPropertyIdx = 204;
        public const byte HvacStatePropertyIdx = 201;
    }
}
