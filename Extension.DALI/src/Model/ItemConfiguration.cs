/*
 * Holds the decoded settings of one group or device on one channel. All settings except the
 * emergency flag and name come from a single configuration byte given to the constructor. The low
 * four bits select the additional function, and bits 4 to 6 are on/off flags. Name, IsEnabled and
 * IsEmergencyCapable are set later by the code that owns the instance.
 */
using Extension.DALI.Communication;
using Extension.DALI.Interfaces;
using System;
using System.Reflection;
using Extension.DALI.Attributes;

namespace Extension.DALI.Model
{
    public class ItemConfiguration
    {
        public GroupOrDevice GroupOrDevice { get; }

        public bool IsEnabled { get; set; }

        public byte Channel { get; protected set; }

        public byte Index { get; protected set; }

        public bool IsEmergencyCapable { get; set; }

        public AdditionalFunction AdditionalFunction { get; protected set; }
        public bool BasisBrightnessEnabled { get; protected set; }
        public bool ForceLockEnabled { get; protected set; }
        public bool BurnInEnabled { get; protected set; }

        public string Name { get; set; }
        public bool NameReadIsScheduled { get; internal set; }

        /// <summary>
        /// 0x53 decodes to additional function 3, basis brightness on, force lock off, burn-in on.
        /// Bit 7 is not read. An undefined low nibble is only logged to the console and is still
        /// cast and stored.
        /// </summary>
        public ItemConfiguration(GroupOrDevice groupOrDevice, byte channel, byte itemIndex, byte configurationByte)
        {
            GroupOrDevice = groupOrDevice;

            Channel = channel;
            Index = itemIndex;

            var additionalFunctionPart = configurationByte & 0x0F;
            BasisBrightnessEnabled = (configurationByte & 0x10) == 0x10;
            ForceLockEnabled = (configurationByte & 0x20) == 0x20;
            BurnInEnabled = (configurationByte & 0x40) == 0x40;

            if (!Enum.IsDefined(typeof(AdditionalFunction), additionalFunctionPart))
            {
                Console.WriteLine($@"Value {additionalFunctionPart} is not allowed for additional function on ch: {channel}, dev: {Index}");
            }

            AdditionalFunction = (AdditionalFunction)additionalFunctionPart;
        }

        public override string ToString()
        {
            return $"{GroupOrDevice} {Index} AdditionalFunction: {AdditionalFunction}, ForceLockEnabled: {ForceLockEnabled}, EmergencyCapable: {IsEmergencyCapable}";
        }
    }
}
