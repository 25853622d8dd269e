/*
 * Holds the session values and the current UI language for the whole process, and looks up
 * translated strings. Initialize reads the Language and Server keys from the Settings section of
 * Config.ini, normalizes each to a small fixed set of codes, and stores the server code in
 * DomainHelper.CurrentServer. It then copies the LangStore.Data rows into a table whose keys
 * ignore case. GetLanguageString picks a column of a row by language and falls back to column 0,
 * then to the caller's default.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace SOLRAVIK
{
    internal static class RuntimeState
    {
        /// <summary>
        /// Email, ToolToken and HWID start empty; SettingPluginForm sends all three in its server
        /// requests.
        /// </summary>
        public static string Email = "";
        public static string ToolToken = "";
        public static string HWID = "";
        public static bool CanUseTools = true;
        /// <summary>
        /// GetLanguageString normalizes this value again before use, so a raw value assigned here
        /// still maps to a column.
        /// </summary>
        public static string CurrentLanguage = "vi";

        /// <summary>
        /// Every row stored here has at least three entries: index 0 is "vi", 1 is "en" and 2 is
        /// "cn".
        /// </summary>
        private static readonly Dictionary<string, string[]> LanguageData =
            new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);

        private static readonly string ConfigFilePath =
            Path.Combine(System.Windows.Forms.Application.StartupPath, "Config.ini");

        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern int GetPrivateProfileString(
            string section,
            string key,
            string def,
            StringBuilder retVal,
            int size,
            string filePath
        );

        public static void Initialize()
        {
            LoadCurrentLanguageFromConfig();
            LoadCurrentServerFromConfig();
            LoadLanguages();
        }

        public static void LoadCurrentLanguageFromConfig()
        {
            try
            {
                // A missing file and a missing key both end at Vietnamese, because the API default
                // "VN" also normalizes to "vi".
                if (!File.Exists(ConfigFilePath))
                {
                    CurrentLanguage = "vi";
                    return;
                }

                StringBuilder sb = new StringBuilder(50);
                GetPrivateProfileString("Settings", "Language", "VN", sb, 50, ConfigFilePath);
                string raw = sb.ToString();

                CurrentLanguage = NormalizeLanguage(raw);
            }
            catch
            {
                CurrentLanguage = "vi";
            }
        }

        public static void SetCurrentLanguage(string lang)
        {
            CurrentLanguage = NormalizeLanguage(lang);
        }
        /// <summary>
        /// Server codes differ from language codes: Vietnamese maps to "vn" here but to "vi" in
        /// NormalizeLanguage, and anything unknown, including empty, becomes "en".
        /// </summary>
        private static string NormalizeServer(string server)
        {
            string s = (server ?? "").Trim().ToLowerInvariant();

            if (s == "vn" || s == "vi") return "vn";
            if (s == "cn" || s == "zh") return "cn";
            if (s == "en") return "en";

            return "en";
        }
        public static void LoadCurrentServerFromConfig()
        {
            try
            {
                StringBuilder sb = new StringBuilder(50);

                // There is no existence check here; a missing file makes the API return the
                // default "en".
                GetPrivateProfileString("Settings", "Server", "en", sb, 50, ConfigFilePath);

                DomainHelper.CurrentServer =
                    NormalizeServer(sb.ToString());
            }
            catch
            {
                DomainHelper.CurrentServer = "en";
            }
        }
        /// <summary>
        /// For example, " ZH " trims and lowercases to "zh" and returns "cn", while null or "fr"
        /// returns "vi".
        /// </summary>
        private static string NormalizeLanguage(string lang)
        {
            string x = (lang ?? "").Trim().ToLowerInvariant();

            if (x == "en") return "en";
            if (x == "cn" || x == "zh") return "cn";
            if (x == "vn" || x == "vi") return "vi";

            return "vi";
        }

        public static void LoadLanguages()
        {
            try
            {
                // Clearing first lets a reload replace the table. Rows with fewer than three
                // entries are dropped, so the column index chosen below never goes out of range.
                LanguageData.Clear();

                foreach (var item in LangStore.Data)
                {
                    if (item.Value == null || item.Value.Length < 3)
                        continue;

                    LanguageData[item.Key] = item.Value;
                }
            }
            catch
            {
            }
        }

        public static string GetLanguageString(string key, string defaultText)
        {
            if (string.IsNullOrWhiteSpace(key))
                return defaultText ?? "";

            // Loads lazily when Initialize has not run; if no row was accepted, each call tries
            // the load again.
            if (LanguageData.Count == 0)
                LoadLanguages();

            string[] row;
            if (!LanguageData.TryGetValue(key, out row) || row == null || row.Length == 0)
                return defaultText ?? "";

            // For example, CurrentLanguage "zh" gives index 2; for a row {"A","B",""} column 2 is
            // blank, so "A" from column 0 is returned.
            int index = 0;
            switch (NormalizeLanguage(CurrentLanguage))
            {
                case "en": index = 1; break;
                case "cn": index = 2; break;
                default: index = 0; break;
            }

            if (row.Length > index && !string.IsNullOrWhiteSpace(row[index]))
                return row[index];

            if (row.Length > 0 && !string.IsNullOrWhiteSpace(row[0]))
                return row[0];

            return defaultText ?? "";
        }
    }
}
