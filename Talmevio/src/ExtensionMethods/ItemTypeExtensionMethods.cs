/*
 * Helpers that sort an ItemType into device or group and render it as localized text.
 * EmergencyLight counts as a device throughout: it renders as the device text, IsDevice returns
 * true for it, and ToGroupOrDevice maps it to Device.
 */
using Extension.DALI.Localization;
using Extension.DALI.Model;

namespace lanleLor.Talmevio.ExtensionMethods
{
    public static class ItemTypeExtensionMethods
    {
        public static string Render(this ItemType itemType)
        {
            switch (itemType)
            {
                case ItemType.Device:
                    return LocalizableStrings.Messages["Device2"].ToString();
                case ItemType.Group:
                    return LocalizableStrings.Messages["GroupCapitalLetter"].ToString();
                case ItemType.EmergencyDevice:
                    return LocalizableStrings.Messages["Device2"].ToString();
                default:
                    // Values not listed render as an empty string.
                    return string.Empty;
            }
        }

        public static bool IsDevice(this ItemType itemType)
        {
            return itemType == ItemType.Device || itemType == ItemType.EmergencyDevice;
        }

        public static bool IsGroup(this ItemType itemType)
        {
            return itemType == ItemType.Group;
        }

        public static GroupOrDevice ToGroupOrDevice(this ItemType itemType)
        {
            // Every value other than Group, including any unlisted one, maps to Device.
            return itemType == ItemType.Group ? GroupOrDevice.Group : GroupOrDevice.Device;
        }
    }
}
