/*
 * Maps item types to localized labels, to device or group checks, and to the two-way group/device
 * split.
 */
using Extension.DALI.Model;
using Extension.DALI.Localization;

namespace Extension.DALI.ExtensionMethods
{
    public static class ItemTypeExtensionMethods
    {
        public static string Render(this ItemType itemType)
        {
            // Instance and Device both render with the same Device2 label, and any value not
            // listed falls through to an empty string.
            switch (itemType)
            {
                case ItemType.Instance:
                    return LocalizableStrings.Messages["Device2"].ToString();
                case ItemType.Group:
                    return LocalizableStrings.Messages["GroupCapitalLetter"].ToString();
                case ItemType.Device:
                    return LocalizableStrings.Messages["Device2"].ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Instance counts as a device here, which matches how it is rendered.
        /// </summary>
        public static bool IsDevice(this ItemType itemType)
        {
            return itemType == ItemType.Device || itemType == ItemType.Instance;
        }

        public static bool IsGroup(this ItemType itemType)
        {
            return itemType == ItemType.Group;
        }

        /// <summary>
        /// Every value other than Group, including Instance and any unlisted value, maps to Device.
        /// </summary>
        public static GroupOrDevice ToGroupOrDevice(this ItemType itemType)
        {
            if(itemType is ItemType.Group)
            {
                return GroupOrDevice.Group;
            }

            return GroupOrDevice.Device;
        }
    }
}
