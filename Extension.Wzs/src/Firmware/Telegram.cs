/*
 * Holds one bus telegram: the half of a line it carries, its type and its payload bytes, compared
 * by content rather than by reference.
 */
using System;
using System.Linq;

namespace lanleLor.Wzs.Firmware
{
    public class Telegram
    {
        public FirmwareBlockPart FirmwareBlockPart { get; private set; }
        public TelegramType TelegramType { get; private set; }
        public Byte[] Data { get; private set; }

        public Telegram(FirmwareBlockPart firmwareBlockPart, TelegramType telegramType, byte[] data)
        {
            FirmwareBlockPart = firmwareBlockPart;
            TelegramType = telegramType;
            Data = data;
        }

        protected bool Equals(Telegram other)
        {
            // Payloads are compared byte by byte, and a null payload on either side makes this
            // false. Equals(object) still returns true first for the same instance.
            if (Data == null || other.Data == null)
            {
                return false;
            }
                
            return Data.SequenceEqual(other.Data) && FirmwareBlockPart == other.FirmwareBlockPart && TelegramType == other.TelegramType;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // The runtime types must match exactly, so a subclass instance never equals a plain
            // Telegram.
            if (obj.GetType() != this.GetType())
            {
                return false;
            }
            return Equals((Telegram) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = 0;
                if (Data != null)
                {
                    foreach (byte value in Data)
                    {
                        // For payload {1, 2}: 0*31+1 = 1, then 1*31+2 = 33. Overflow wraps because
                        // of unchecked.
                        hashCode = (hashCode * 31) + value;
                    }
                }
                hashCode = (hashCode * 397) ^ (int) FirmwareBlockPart;
                hashCode = (hashCode * 397) ^ (int) TelegramType;
                return hashCode;
            }
        }

        public override string ToString()
        {
            // Renders the payload as 0x-prefixed two-digit hex joined by commas, for example
            // 0x00,0xC0; a null payload throws here.
            return string.Join(",", Data.Select(b => "0x" + b.ToString("X2")));
        }
    }
}
