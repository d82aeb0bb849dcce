/*
 * Checks a downloaded update package against the checksum the update server publishes for it
 * (SHA-256, hexadecimal).
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace lanleLor.Update
{
    public class UpdateValidator
    {
        public static string ComputeChecksum(string file)
        {
            using (var sha = SHA256.Create())
            using (var stream = File.OpenRead(file))
            {
                return BitConverter.ToString(sha.ComputeHash(stream)).Replace("-", string.Empty);
            }
        }

        public bool Validate(string file, string checksum)
        {
            return !string.IsNullOrEmpty(checksum) && string.Equals(ComputeChecksum(file), checksum.Trim(), StringComparison.OrdinalIgnoreCase);
        }
    }
}
