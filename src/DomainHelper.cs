using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace SOLRAVIK
{
    /// <summary>
    /// The portal of the chosen server. Each server code's base address is the key of that code
    /// in the [Servers] section of Config.ini, for example en=http://portal.example:8080.
    /// </summary>
    internal static class DomainHelper
    {
        /// <summary>
        /// The server code: "en", "vn" or "cn".
        /// </summary>
        public static string CurrentServer = "en";

        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        private static string BaseAddress()
        {
            StringBuilder sb = new StringBuilder(255);
            GetPrivateProfileString("Servers", CurrentServer ?? "en", "", sb, 255, Path.Combine(Application.StartupPath, "Config.ini"));
            return sb.ToString().Trim().TrimEnd('/');
        }

        /// <summary>
        /// The host name of the current server's portal.
        /// </summary>
        public static string Domain()
        {
            return new Uri(BaseAddress()).Host;
        }

        public static string BuildUrl(string path)
        {
            return BaseAddress() + path;
        }
    }
}
