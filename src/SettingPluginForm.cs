/*
 * A dialog where the user ticks purchased tools by category and exports a plugin configuration. On
 * Load it posts session values to a purchased-tools endpoint, builds one CheckBox per distinct
 * keytools, and shows only the tools whose loai equals currentType, which the arrow buttons cycle
 * through 1 to 3. DOWNLOAD fetches the account's server IP list and writes a .dat file, where each
 * line passes through SuperEncrypt and sits among random filler lines, plus a plain .txt copy
 * beside it. It then stores the entered key in Config.ini.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace SOLRAVIK
{
    public partial class SettingPluginForm : Form
    {
        /// <summary>
        /// Win32 writer for the Settings section of Config.ini; it creates the file when it does
        /// not exist.
        /// </summary>
        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        private readonly string iniPath = Path.Combine(Application.StartupPath, "Config.ini");
        /// <summary>
        /// The caller supplies this delegate; it takes a text key and a default text and is called
        /// as soon as the constructor runs, so it must not be null.
        /// </summary>
        private readonly Func<string, string, string> Lang;

        private TextBox txtSecurityKey;
        private Button btnGenerate, btnClose, btnPrevType, btnNextType;
        private Label lblTypeTitle;
        private Panel panelTools;

        /// <summary>
        /// Selected category, kept within 1..3 by the arrow handlers; it filters both the displayed
        /// checkboxes and the exported plugin lines.
        /// </summary>
        private int currentType = 1;
        private List<PurchasedTool> purchasedTools = new List<PurchasedTool>();
        /// <summary>
        /// One CheckBox per keytools value, reused across category switches so that ticks survive
        /// paging; tools that share a keytools share one box.
        /// </summary>
        private Dictionary<string, CheckBox> toolChecks = new Dictionary<string, CheckBox>();

        public SettingPluginForm(string securityKey, Func<string, string, string> lang)
        {
            InitializeComponent();
            Lang = lang;

            Text = Lang("STR_PLUGIN_SETTING", "PLUGIN SETTING");
            Icon = Properties.Resources.logo;
            Font = new Font("Segoe UI", 9F);
            Size = new Size(400, 500);
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;

            // The controls are created here, before Load fires, so the asynchronous fetch in the
            // Load handler has panelTools and lblTypeTitle to render into.
            BuildUI(securityKey);

            this.Paint += SettingPluginForm_Paint;
        }

        private void SettingPluginForm_Paint(object sender, PaintEventArgs e)
        {
            using (Pen borderPen = new Pen(Color.FromArgb(220, 220, 220), 1))
            {
                int m = 10;
                // Subtracting 2m+1 leaves equal margins: for a client width W the rectangle spans
                // x = 10 to W - 11, which is 10 pixels from the last column W - 1.
                e.Graphics.DrawRectangle(borderPen, m, m, ClientSize.Width - (m * 2) - 1, ClientSize.Height - (m * 2) - 1);
            }

            string title = Lang("STR_PLUGIN_SETTING", "PLUGIN SETTING");
            using (Font titleFont = new Font("Segoe UI", 16, FontStyle.Bold))
            {
                var sz = TextRenderer.MeasureText(title, titleFont);
                // Centers the title by its measured width; integer division can shift it left by
                // half a pixel.
                e.Graphics.DrawString(title, titleFont, Brushes.RoyalBlue, (ClientSize.Width - sz.Width) / 2, 35);
            }
        }

        private void BuildUI(string securityKey)
        {
            var lblKeyTitle = new Label
            {
                Text = Lang("STR_SECURITY_KEY", "Security Key:"),
                Location = new Point(35, 90),
                AutoSize = true
            };
            txtSecurityKey = new TextBox
            {
                Location = new Point(140, 88),
                Size = new Size(210, 25),
                Font = new Font("Consolas", 10F),
                Text = securityKey
            };

            btnPrevType = new Button
            {
                Text = "<",
                Location = new Point(35, 130),
                Size = new Size(45, 30),
                FlatStyle = FlatStyle.Flat,
                BackColor = Color.Gainsboro,
                Cursor = Cursors.Hand
            };

            lblTypeTitle = new Label
            {
                Text = GetTypeName(currentType),
                Location = new Point(90, 136),
                Size = new Size(200, 22),
                TextAlign = ContentAlignment.MiddleCenter,
                Font = new Font("Segoe UI", 10, FontStyle.Bold),
                ForeColor = Color.RoyalBlue
            };

            btnNextType = new Button
            {
                Text = ">",
                Location = new Point(305, 130),
                Size = new Size(45, 30),
                FlatStyle = FlatStyle.Flat,
                BackColor = Color.Gainsboro,
                Cursor = Cursors.Hand
            };

            panelTools = new Panel
            {
                Location = new Point(35, 175),
                Size = new Size(315, 210),
                AutoScroll = true,
                BorderStyle = BorderStyle.FixedSingle
            };

            btnGenerate = new Button
            {
                Text = "DOWNLOAD",
                Location = new Point(140, 405),
                Size = new Size(100, 32),
                BackColor = Color.RoyalBlue,
                ForeColor = Color.White,
                FlatStyle = FlatStyle.Flat,
                Cursor = Cursors.Hand
            };

            btnClose = new Button
            {
                Text = "CLOSE",
                Location = new Point(250, 405),
                Size = new Size(100, 32),
                BackColor = Color.Gainsboro,
                FlatStyle = FlatStyle.Flat,
                Cursor = Cursors.Hand
            };

            btnPrevType.Click += (s, e) =>
            {
                currentType--;
                // Wraps around: going back from 1 gives 3, and going forward from 3 gives 1.
                if (currentType < 1) currentType = 3;
                RenderCurrentType();
            };

            btnNextType.Click += (s, e) =>
            {
                currentType++;
                if (currentType > 3) currentType = 1;
                RenderCurrentType();
            };

            // The key is trimmed before validation, so a key of spaces only counts as empty.
            btnGenerate.Click += async (s, e) =>
            {
                await HandleSecurityDownload(txtSecurityKey.Text.Trim(), btnGenerate);
            };

            btnClose.Click += (s, e) => Close();

            Controls.Add(lblKeyTitle);
            Controls.Add(txtSecurityKey);
            Controls.Add(btnPrevType);
            Controls.Add(lblTypeTitle);
            Controls.Add(btnNextType);
            Controls.Add(panelTools);
            Controls.Add(btnGenerate);
            Controls.Add(btnClose);
        }

        /// <summary>
        /// An async void handler; network errors do not reach it, because LoadPurchasedToolsAsync
        /// catches them and returns an empty list.
        /// </summary>
        private async void SettingPluginForm_Load(object sender, EventArgs e)
        {
            await LoadAndRenderTools();
        }

        private async Task LoadAndRenderTools()
        {
            // The placeholder stays visible while the request is awaited; RenderCurrentType clears
            // it afterwards.
            panelTools.Controls.Clear();
            panelTools.Controls.Add(new Label
            {
                Text = "Loading...",
                Location = new Point(15, 15),
                AutoSize = true,
                ForeColor = Color.Gray
            });

            // An arrow click during the await renders the initial empty list; purchasedTools and
            // toolChecks are then refilled with no await between, so each key looked up in
            // RenderCurrentType exists.
            purchasedTools = await LoadPurchasedToolsAsync();

            toolChecks.Clear();

            foreach (var tool in purchasedTools)
            {
                if (string.IsNullOrWhiteSpace(tool.keytools))
                    continue;
                // A duplicate keytools keeps the first CheckBox; new boxes start ticked.
                if (!toolChecks.ContainsKey(tool.keytools))
                    toolChecks.Add(tool.keytools, new CheckBox { Tag = tool.keytools, Checked = true });
            }

            RenderCurrentType();
        }

        private void RenderCurrentType()
        {
            lblTypeTitle.Text = GetTypeName(currentType);
            // Controls.Clear removes the boxes without disposing them, so the same CheckBox
            // objects, with their Checked state, can be added again later.
            panelTools.Controls.Clear();

            int y = 15;
            bool has = false;

            foreach (var tool in purchasedTools)
            {
                if (tool.loai != currentType)
                    continue;

                if (string.IsNullOrWhiteSpace(tool.keytools))
                    continue;

                has = true;

                // This lookup cannot miss: every tool with a non-blank keytools was given an entry
                // in LoadAndRenderTools.
                var cb = toolChecks[tool.keytools];
                cb.Text = GetToolName(tool);
                cb.Location = new Point(15, y);
                cb.Size = new Size(260, 24);
                cb.AutoSize = false;

                panelTools.Controls.Add(cb);
                // Rows are 30 pixels apart in a 24-pixel-high box; the panel's AutoScroll handles
                // lists taller than 210 pixels.
                y += 30;
            }

            // Also shown when a category has no tools; this message is a fixed literal and does
            // not go through Lang.
            if (!has)
            {
                panelTools.Controls.Add(new Label
                {
                    Text = "Không có sản phẩm",
                    Location = new Point(15, 15),
                    AutoSize = true,
                    ForeColor = Color.Gray
                });
            }
        }

        /// <summary>
        /// Exports only the tools of the category visible at click time, as keytools → 1 when
        /// ticked and 0 otherwise. For example, category 2 with "a" ticked and "b" cleared gives
        /// {a:1, b:0}, and checked tools of categories 1 and 3 are left out.
        /// </summary>
        private Dictionary<string, int> BuildPluginConfig()
        {
            var dict = new Dictionary<string, int>();

            foreach (var tool in purchasedTools)
            {
                if (tool.loai != currentType)
                    continue;

                if (string.IsNullOrWhiteSpace(tool.keytools))
                    continue;

                dict[tool.keytools] =
                    (toolChecks.ContainsKey(tool.keytools) && toolChecks[tool.keytools].Checked)
                    ? 1 : 0;
            }

            return dict;
        }

        /// <summary>
        /// Any value outside 1..3 falls back to the label of type 1.
        /// </summary>
        private string GetTypeName(int type)
        {
            if (type == 1) return "IGCN";
            if (type == 2) return "DV-TEAM";
            if (type == 3) return "MUDEVS";
            return "IGCN";
        }

        /// <summary>
        /// Unlike GetLanguageString it does not normalize, so only an exact "en" or "cn" selects
        /// another name; a blank translated name falls back to ten_vi.
        /// </summary>
        private string GetToolName(PurchasedTool tool)
        {
            string lang = (RuntimeState.CurrentLanguage ?? "vi").ToLowerInvariant();

            if (lang == "en") return string.IsNullOrWhiteSpace(tool.ten_en) ? tool.ten_vi : tool.ten_en;
            if (lang == "cn") return string.IsNullOrWhiteSpace(tool.ten_cn) ? tool.ten_vi : tool.ten_cn;

            return tool.ten_vi;
        }

        /// <summary>
        /// XORs each UTF-8 byte with 0x5F and encodes the result as Base64; for example 'A' (0x41)
        /// becomes 0x1E. Applying the XOR again restores the bytes.
        /// </summary>
        private string SolravikEncrypt(string text)
        {
            byte[] b = Encoding.UTF8.GetBytes(text ?? "");
            for (int i = 0; i < b.Length; i++) b[i] ^= 0x5F;
            return Convert.ToBase64String(b);
        }

        private async Task<List<PurchasedTool>> LoadPurchasedToolsAsync()
        {
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    // The 15-second timeout applies to this client only; the IP request in
                    // HandleSecurityDownload keeps the HttpClient default.
                    client.Timeout = TimeSpan.FromSeconds(15);

                    // The signature is the lowercase MD5 of the local date as yyyyMMdd plus a
                    // fixed string, so it changes at local midnight.
                    string sig = SecurityUtils.PortalHash(
                        DateTime.Now.ToString("yyyyMMdd") + "<SIGNATURE_SECRET>"
                    );

                    client.DefaultRequestHeaders.Add("X-SOLRAVIK-Signature", sig);

                    // Email, token and HWID are sent as p1 to p3 after SolravikEncrypt, while the
                    // language goes in plain text as "l".
                    var values = new Dictionary<string, string>
                    {
                        { "p1", SolravikEncrypt(RuntimeState.Email ?? "") },
                        { "p2", SolravikEncrypt(RuntimeState.ToolToken ?? "") },
                        { "p3", SolravikEncrypt(RuntimeState.HWID ?? "") },
                        { "l", RuntimeState.CurrentLanguage ?? "vi" }
                    };

                    var content = new FormUrlEncodedContent(values);
                    string apiUrl = DomainHelper.BuildUrl("/admin/dataload-ajax/datatable/getmypurchased");

                    var res = await client.PostAsync(apiUrl, content);
                    string json = await res.Content.ReadAsStringAsync();

                    var response = JsonConvert.DeserializeObject<PurchasedResponse>(json);

                    // A null body, ok set to false or a missing data list all yield an empty list;
                    // JSON errors, timeouts and network errors do too, through the catch. The
                    // dialog then shows its "no products" label instead of an error.
                    if (response == null || !response.ok || response.data == null)
                        return new List<PurchasedTool>();

                    return response.data;
                }
            }
            catch
            {
                return new List<PurchasedTool>();
            }
        }

        /// <summary>
        /// Differs from SecurityUtils.PortalHash: this one returns uppercase hex, and null or empty
        /// input hashes the empty string instead of returning "".
        /// </summary>
        private string PortalHash(string input)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] inputBytes = Encoding.UTF8.GetBytes(input ?? "");
                byte[] hashBytes = md5.ComputeHash(inputBytes);

                StringBuilder sb = new StringBuilder();
                foreach (byte b in hashBytes)
                    sb.Append(b.ToString("X2"));

                return sb.ToString();
            }
        }

        /// <summary>
        /// Encodes one line for the .dat file. Each UTF-8 byte is XORed with the key byte at its
        /// position, then rotated left by 3 bits. The whole array is reversed, a 0xAF marker is put
        /// first, and three random bytes follow each data byte before Base64. To read it back, skip
        /// the marker, take every fourth byte, reverse them, rotate each right by 3 and XOR with
        /// the key at its position.
        /// </summary>
        private string SuperEncrypt(string text)
        {
            // The key is 32 uppercase hex characters, so the XOR pattern repeats every 32 bytes.
            string dynamicKey = PortalHash("<MASTER_KEY>");
            byte[] data = Encoding.UTF8.GetBytes(text ?? "");
            byte[] keyBytes = Encoding.UTF8.GetBytes(dynamicKey);
            Random rnd = new Random();

            for (int i = 0; i < data.Length; i++)
            {
                data[i] = (byte)(data[i] ^ keyBytes[i % keyBytes.Length]);
                // The shift promotes the byte to int and the cast keeps the low 8 bits, giving a
                // true 8-bit rotation: 0x81 becomes 0x0C.
                data[i] = (byte)((data[i] << 3) | (data[i] >> 5));
            }

            // The reversal comes after the XOR, so key positions refer to the order of the bytes
            // before reversing.
            Array.Reverse(data);

            List<byte> obfuscated = new List<byte>();
            obfuscated.Add(0xAF);
            for (int i = 0; i < data.Length; i++)
            {
                obfuscated.Add(data[i]);
                // n input bytes give 1 + 4n output bytes; "[KEYAPP]" has 8 bytes, giving 33 bytes
                // and 44 Base64 characters.
                byte[] junk = new byte[3];
                rnd.NextBytes(junk);
                obfuscated.AddRange(junk);
            }

            return Convert.ToBase64String(obfuscated.ToArray());
        }

        private async Task HandleSecurityDownload(string inputKey, Button btn)
        {
            if (string.IsNullOrEmpty(inputKey))
            {
                MessageBox.Show(Lang("STR_SEC_EMPTY", "Vui lòng nhập Khóa bảo mật!"), Lang("STR_NOTIFY", "Thông báo"));
                return;
            }

            // The button stays disabled for the whole operation so that a second click cannot
            // start a parallel download; the finally block enables it again.
            btn.Enabled = false;
            btn.Text = Lang("STR_DOWNLOAD_ING", "DOWNLOADING...");

            try
            {
                List<string> ipList = new List<string>();

                using (HttpClient client = new HttpClient())
                {
                    // This request sends email, token and HWID as plain form fields, with no
                    // signature header.
                    var values = new Dictionary<string, string>
                    {
                        { "email", RuntimeState.Email },
                        { "toolstoken", RuntimeState.ToolToken },
                        { "hwid", RuntimeState.HWID }
                    };

                    var content = new FormUrlEncodedContent(values);
                    string apiUrl = DomainHelper.BuildUrl("/admin/dataload-ajax/datatable/getipserver");

                    var response = await client.PostAsync(apiUrl, content);
                    string result = await response.Content.ReadAsStringAsync();

                    // The reply is parsed as text, not JSON: whatever lies between the first '['
                    // and the last ']' is split on commas and stripped of quotes. For example,
                    // {"ok":true,"data":["a","b"]} yields a and b.
                    if (result.Contains("\"ok\":true"))
                    {
                        int start = result.IndexOf("[") + 1;
                        int end = result.LastIndexOf("]");

                        if (start > 0 && end > start)
                        {
                            string allIps = result.Substring(start, end - start);
                            string[] rawIps = allIps.Split(',');

                            foreach (var raw in rawIps)
                            {
                                string cleanIp = raw.Replace("\"", "").Trim();
                                if (!string.IsNullOrEmpty(cleanIp))
                                    ipList.Add(cleanIp);
                            }
                        }
                    }
                    else
                    {
                        // Each error code from the server gets its own message, and the method
                        // returns before any file is written.
                        if (result.Contains("NO_IP_REGISTERED"))
                        {
                            MessageBox.Show(
                                Lang("STR_NO_IP_FOUND", "Tài khoản của bạn chưa đăng ký gói IP Server. Vui lòng liên hệ Admin!"),
                                Lang("STR_NOTICE", "Thông báo"),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning
                            );
                        }
                        else if (result.Contains("INVALID_TOKEN"))
                        {
                            MessageBox.Show(
                                Lang("STR_TOKEN_EXPIRED", "Phiên làm việc hết hạn hoặc thiết bị không hợp lệ!"),
                                Lang("STR_NOTICE", "Thông báo"),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error
                            );
                        }
                        else
                        {
                            MessageBox.Show(
                                Lang("STR_SEC_API_ERR", "Lỗi kết nối máy chủ!"),
                                Lang("STR_NOTICE", "Thông báo"),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error
                            );
                        }

                        return;
                    }
                }

                // This is reached when ok is true but no IP was parsed, for example an empty
                // array.
                if (ipList.Count == 0)
                {
                    MessageBox.Show(
                        Lang("STR_SEC_API_ERR", "Tài khoản chưa có IP Server hoặc Token hết hạn!"),
                        Lang("STR_NOTICE", "Thông báo")
                    );
                    return;
                }

                // Built before the save dialog opens, from the category selected at this moment.
                var pluginConfig = BuildPluginConfig();

                using (SaveFileDialog sfd = new SaveFileDialog())
                {
                    sfd.Filter = "Data files (*.dat)|*.dat";
                    sfd.FileName = "plugin.dat";
                    sfd.Title = Lang("STR_SEC_SAVE_TITLE", "Chọn nơi lưu cấu hình");

                    if (sfd.ShowDialog() == DialogResult.OK)
                    {
                        // The .dat and .txt files receive the uppercase MD5 of the key, while
                        // Config.ini receives the raw key.
                        string hashedKeyForDat = PortalHash(inputKey);
                        // The .txt copy goes next to the .dat with the same base name, such as
                        // plugin.dat → plugin.txt, and replaces any existing file without a
                        // prompt.
                        string txtPath = Path.ChangeExtension(sfd.FileName, ".txt");

                        using (StreamWriter sw = new StreamWriter(sfd.FileName, false, Encoding.UTF8))
                        using (StreamWriter swTxt = new StreamWriter(txtPath, false, Encoding.UTF8))
                        {
                            Random rnd = new Random();

                            // 50 filler lines, each the Base64 of 20 to 49 random bytes (Next
                            // excludes its upper bound), come before the real lines.
                            for (int i = 0; i < 50; i++)
                            {
                                byte[] fakeBytes = new byte[rnd.Next(20, 50)];
                                rnd.NextBytes(fakeBytes);
                                sw.WriteLine(Convert.ToBase64String(fakeBytes));
                            }

                            // Both files get their sections in the same order: [KEYAPP] with the
                            // key line, [IPSERVER] with one IP: line per address, then [ADDPLUGIN]
                            // with keytools:0 or keytools:1 lines.
                            sw.WriteLine(SuperEncrypt("[KEYAPP]"));
                            sw.WriteLine(SuperEncrypt("Key:" + hashedKeyForDat));
                            swTxt.WriteLine("[KEYAPP]");
                            swTxt.WriteLine("Key:" + hashedKeyForDat);

                            sw.WriteLine(SuperEncrypt("[IPSERVER]"));
                            swTxt.WriteLine("[IPSERVER]");

                            foreach (string ip in ipList)
                            {
                                sw.WriteLine(SuperEncrypt("IP:" + ip));
                                swTxt.WriteLine("IP:" + ip);
                            }

                            sw.WriteLine(SuperEncrypt("[ADDPLUGIN]"));
                            swTxt.WriteLine("[ADDPLUGIN]");

                            foreach (var item in pluginConfig)
                            {
                                sw.WriteLine(SuperEncrypt(item.Key + ":" + item.Value));
                                swTxt.WriteLine(item.Key + ":" + item.Value);
                            }

                            // 20 trailing filler lines of 10 to 29 random bytes each close the
                            // .dat file.
                            for (int i = 0; i < 20; i++)
                            {
                                byte[] fakeBytes = new byte[rnd.Next(10, 30)];
                                rnd.NextBytes(fakeBytes);
                                sw.WriteLine(Convert.ToBase64String(fakeBytes));
                            }
                        }

                        // Runs only after both writers have closed without error; cancelling the
                        // dialog writes nothing.
                        WritePrivateProfileString("Settings", "SecurityKey", inputKey, iniPath);

                        MessageBox.Show(
                            Lang("STR_SEC_SUCCESS", "Tạo file cấu hình thành công!"),
                            Lang("STR_SUCCESS", "Thành công")
                        );
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including network, parse and file errors, ends up here with only
                // its message shown.
                MessageBox.Show(Lang("STR_ERR", "Lỗi: ") + ex.Message);
            }
            finally
            {
                btn.Enabled = true;
                // Restores the fixed English label, whatever the current language.
                btn.Text = "DOWNLOAD";
            }
        }

        /// <summary>
        /// Json.NET fills these properties from the reply fields with the same names.
        /// </summary>
        private class PurchasedResponse
        {
            public bool ok { get; set; }
            public string message { get; set; }
            public List<PurchasedTool> data { get; set; }
        }

        private class PurchasedTool
        {
            public string id { get; set; }
            public string ten_vi { get; set; }
            public string ten_en { get; set; }
            public string ten_cn { get; set; }
            public string keytools { get; set; }
            public string ngaymua { get; set; }
            /// <summary>
            /// Category number compared with currentType; keytools is the key written into the
            /// plugin section.
            /// </summary>
            public int loai { get; set; }
        }
    }
}
