/*
 * Hash helpers. PortalHash returns the lowercase hex MD5 of UTF-8 text, and GetEncryptedHWID
 * builds a device id by hashing the C: volume serial number, read through WMI, with a fixed
 * suffix.
 */
using System;
using System.Management;
using System.Security.Cryptography;
using System.Text;

namespace SOLRAVIK
{
    public static class SecurityUtils
    {
        public static string PortalHash(string input)
        {
            // Null or empty input returns "" rather than the hash of an empty string.
            if (string.IsNullOrEmpty(input)) return "";
            using (MD5 md5 = MD5.Create())
            {
                byte[] inputBytes = Encoding.UTF8.GetBytes(input);
                byte[] hashBytes = md5.ComputeHash(inputBytes);

                StringBuilder sb = new StringBuilder();
                foreach (byte b in hashBytes)
                {
                    // "X2" writes two uppercase hex digits per byte, so the 16 hash bytes become
                    // 32 characters, which are then lowercased.
                    sb.Append(b.ToString("X2"));
                }
                return sb.ToString().ToLower();
            }
        }

        public static string GetEncryptedHWID()
        {
            try
            {
                string serial = "";
                using (ManagementObject mo = new ManagementObject("win32_logicaldisk.deviceid=\"C:\""))
                {
                    mo.Get();
                    serial = mo["VolumeSerialNumber"].ToString();
                }
                // Any WMI failure, including a missing serial, returns the fixed fallback string
                // instead of a hash.
                return PortalHash(serial + "_SOLRAVIK_2026");
            }
            catch { return "unknown_device_hash"; }
        }
    }
}
