/*
 * Wraps Windows DPAPI through ProtectedData, with a fixed entropy and current-user scope, turning
 * text into Base64 ciphertext and back. Only a process running as the same Windows user can
 * reverse it.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace SOLRAVIK
{
    internal static class SecureConfig
    {
        /// <summary>
        /// Both methods must pass the same entropy bytes; changing them makes values stored earlier
        /// fail to decrypt.
        /// </summary>
        private static readonly byte[] entropy = Encoding.UTF8.GetBytes("SOLRAVIK_2026_SECURE_CFG");

        public static string Encrypt(string text)
        {
            try
            {
                if (string.IsNullOrEmpty(text)) return "";

                byte[] data = Encoding.UTF8.GetBytes(text);

                byte[] encrypted = ProtectedData.Protect(
                    data,
                    entropy,
                    DataProtectionScope.CurrentUser);

                return Convert.ToBase64String(encrypted);
            }
            catch
            {
                return "";
            }
        }

        public static string Decrypt(string text)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(text)) return "";

                byte[] data = Convert.FromBase64String(text);

                byte[] decrypted = ProtectedData.Unprotect(
                    data,
                    entropy,
                    DataProtectionScope.CurrentUser);

                return Encoding.UTF8.GetString(decrypted);
            }
            catch
            {
                // On any failure, such as input that is not Base64 or was protected for another
                // user, the input comes back unchanged, so plain text passes through as it is.
                return text ?? "";
            }
        }
    }
}
