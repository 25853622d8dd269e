/*
 * Builds a two-column view: the left side shows the current user's purchased tools as cards, and
 * the right side shows download links grouped by type. The constructor initializes runtime state,
 * builds the layout with a loading label, and then starts a sequential load. Purchased tools load
 * first, behind a debugger and DNS check that can end the process, and download links load second.
 * Both loaders post identity values from RuntimeState to server endpoints, deserialize the JSON
 * into the nested model classes, and marshal UI changes back through Invoke. A card's button
 * checks the hardware ID again and opens a tool form chosen by the key the server sent.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json;
using System.Runtime.InteropServices;
using System.Text;

namespace SOLRAVIK
{
    public class PurchasedToolsView : UserControl
    {
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString", CharSet = CharSet.Unicode)]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        /// <summary>
        /// Native check for an attached debugger, used in RunSecurityCheck alongside the managed
        /// Debugger.IsAttached test.
        /// </summary>
        [DllImport("kernel32.dll", ExactSpelling = true, SetLastError = true)]
        private static extern bool IsDebuggerPresent();

        private string iniPath = Path.Combine(Application.StartupPath, "Config.ini");
        /// <summary>
        /// Holds either the tool cards or the shared status label; each purchased-tools load clears
        /// it and fills it again.
        /// </summary>
        private FlowLayoutPanel flowLayout;
        private FlowLayoutPanel dlScroll;
        /// <summary>
        /// One label is reused for loading, empty, auth-failure and connection-error messages, so
        /// every branch that clears flowLayout must add it back.
        /// </summary>
        private Label lblStatus;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// RuntimeState.Initialize must run first because GetLang in InitCustomComponents reads
        /// language strings from it. The Task from LoadDataFromServer is not awaited, so the
        /// constructor returns while the requests run, and results arrive later through Invoke.
        /// </summary>
        public PurchasedToolsView()
        {
            RuntimeState.Initialize();
            InitCustomComponents();
            LoadDataFromServer();
        }

        /// <summary>
        /// The download request starts only after the purchased-tools request has finished or
        /// failed. Each loader catches its own exceptions, so a failure in the first does not stop
        /// the second.
        /// </summary>
        private async Task LoadDataFromServer()
        {
            await LoadPurchasedToolsFromServer();
            await LoadDownloadLinksFromServer();
        }

        // --- Các hàm bảo mật và ngôn ngữ ---
        private void RunSecurityCheck()
        {
            // When a managed debugger is attached the method returns at once, so neither the
            // native debugger test nor the DNS test runs.
            if (Debugger.IsAttached) return;

            try
            {
                if (IsDebuggerPresent())
                {
                    string title = GetLang("STR_ERR_DEBUGGER", "Security Violation: Debugger Detected!");
                    MessageBox.Show(title, "FATAL ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Process.GetCurrentProcess().Kill();
                    return;
                }

                string domain = DomainHelper.Domain();
                IPAddress[] ips = Dns.GetHostAddresses(domain);

                foreach (var ip in ips)
                {
                    string ipStr = ip.ToString();
                    if (ipStr == "127.0.0.1" || ipStr == "::1" || ipStr.StartsWith("192.168") || ipStr.StartsWith("10.0"))
                    {
                        string msg = GetLang("STR_ERR_PROXY", "Security Violation: Proxy/Redirection Detected!");
                        MessageBox.Show(msg, "FATAL ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        Process.GetCurrentProcess().Kill();
                        return;
                    }
                }
            }
            catch { Process.GetCurrentProcess().Kill(); }
        }

        /// <summary>
        /// XORs each UTF-8 byte with 0x5F and base64-encodes the result; null or empty input gives
        /// "". For example, "A" (0x41) becomes byte 0x1E, which encodes as "Hg==".
        /// </summary>
        private string SecurePayload(string data)
        {
            if (string.IsNullOrEmpty(data)) return "";
            byte[] bytes = Encoding.UTF8.GetBytes(data);
            for (int i = 0; i < bytes.Length; i++) bytes[i] ^= 0x5F;
            return Convert.ToBase64String(bytes);
        }

        private string GetLang(string key, string fallback = "")
        {
            return RuntimeState.GetLanguageString(key, fallback);
        }

        private string GetCurrentLanguageCode()
        {
            // A null language falls back to "vi", and the result is trimmed and lowercased, so "
            // EN " becomes "en".
            return (RuntimeState.CurrentLanguage ?? "vi").Trim().ToLowerInvariant();
        }

        private string GetCurrentLanguageColumn()
        {
            // Anything other than "en" or "cn", including "vi" and unknown codes, maps to "VN".
            switch (GetCurrentLanguageCode())
            {
                case "en": return "EN";
                case "cn": return "CN";
                default: return "VN";
            }
        }

        /// <summary>
        /// Reformats a parsable date by language; "2024-03-05" gives "03/05/2024" for en,
        /// "2024-03-05" for cn and "05/03/2024" otherwise. An unparsable or null input is returned
        /// unchanged.
        /// </summary>
        private string FormatDateByLang(string dateStr)
        {
            if (DateTime.TryParse(dateStr, out DateTime parsed))
            {
                string lang = GetCurrentLanguageCode();

                if (lang == "en")
                    return parsed.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);

                if (lang == "cn")
                    return parsed.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

                return parsed.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
            }

            return dateStr;
        }

        // --- Logic Tải Dữ Liệu ---
        private async Task LoadPurchasedToolsFromServer()
        {
            // Runs before every purchased-tools request and may terminate the process before any
            // network call.
            RunSecurityCheck();
            try
            {
                using (var hc = new HttpClient())
                {
                    hc.Timeout = TimeSpan.FromSeconds(15);
                    // The header hashes today's local date as yyyyMMdd plus a fixed string, so its
                    // value changes at local midnight and the server must derive the same value.
                    string sig = SecurityUtils.PortalHash(DateTime.Now.ToString("yyyyMMdd") + "PORTAL_SECRET_PLACEHOLDER");
                    hc.DefaultRequestHeaders.Add("X-SOLRAVIK-Signature", sig);

                    // The identity fields go through SecurePayload, and the language code is sent
                    // as plain text.
                    var vals = new Dictionary<string, string> {
                        { "p1", SecurePayload(RuntimeState.Email ?? "") },
                        { "p2", SecurePayload(RuntimeState.ToolToken ?? "") },
                        { "p3", SecurePayload(RuntimeState.HWID ?? "") },
                        { "l", GetCurrentLanguageCode() }
                    };

                    var res = await hc.PostAsync(DomainHelper.BuildUrl("/admin/dataload-ajax/datatable/getmypurchased"), new FormUrlEncodedContent(vals));
                    // Any status other than 200 ends the process instead of showing an error.
                    if (res.StatusCode != HttpStatusCode.OK) { Process.GetCurrentProcess().Kill(); return; }

                    string content = await res.Content.ReadAsStringAsync();
                    var apiRes = JsonConvert.DeserializeObject<ApiResponse>(content);

                    // The response can arrive after the control is disposed or before its handle
                    // exists, and Invoke would throw in either case. In both cases the results are
                    // dropped and the loading text stays as it was.
                    if (IsDisposed || !IsHandleCreated) return;
                    Invoke(new MethodInvoker(() => {
                        // Clear also removes lblStatus, which is why the empty and failure
                        // branches add it back.
                        flowLayout.Controls.Clear();
                        if (apiRes != null && apiRes.ok) {
                            lblStatus.Visible = false;
                            if (apiRes.data != null && apiRes.data.Count > 0) {
                                foreach (var t in apiRes.data) flowLayout.Controls.Add(CreateToolCard(t));
                            } else {
                                lblStatus.Text = GetLang("STR_NO_TOOLS", "Bạn chưa sở hữu phần mềm nào.");
                                lblStatus.Visible = true;
                                flowLayout.Controls.Add(lblStatus);
                            }
                        } else {
                            lblStatus.Text = GetLang("STR_AUTH_FAILED", "Xác thực thất bại!");
                            lblStatus.Visible = true;
                            // On a null or not-ok response the panel is disabled, and nothing in
                            // this control enables it again.
                            flowLayout.Enabled = false;
                            flowLayout.Controls.Add(lblStatus);
                        }
                    }));
                }
            } catch {
                if (IsDisposed || !IsHandleCreated) return;
                Invoke(new MethodInvoker(() => {
                    flowLayout.Controls.Clear();
                    lblStatus.Text = GetLang("STR_CONNECT_ERR", "Lỗi kết nối!");
                    lblStatus.Visible = true;
                    flowLayout.Controls.Add(lblStatus);
                }));
            }
        }

        /// <summary>
        /// Unlike the purchased-tools load, this one sends plain fields without a signature header,
        /// ignores the status code, and swallows every error, leaving the download column empty.
        /// </summary>
        private async Task LoadDownloadLinksFromServer()
        {
            try
            {
                using (var hc = new HttpClient())
                {
                    hc.Timeout = TimeSpan.FromSeconds(15);
                    string url = DomainHelper.BuildUrl("/admin/dataload-ajax/datatable/download");
                    
                    var vals = new Dictionary<string, string> { 
                        { "email", RuntimeState.Email ?? "" }, 
                        { "toolstoken", RuntimeState.ToolToken ?? "" }, 
                        { "hwid", RuntimeState.HWID ?? "" } 
                    };

                    var res = await hc.PostAsync(url, new FormUrlEncodedContent(vals));
                    string json = await res.Content.ReadAsStringAsync();
                    var apiRes = JsonConvert.DeserializeObject<DownloadResponse>(json);
                    // The column changes only for an ok response with data; otherwise it stays as
                    // it was.
                    if (apiRes != null && apiRes.ok && apiRes.data != null)
                    {
                        if (IsDisposed || !IsHandleCreated) return;
                        Invoke(new MethodInvoker(() => {
                            dlScroll.Controls.Clear();
                            // Only items with trangthai 1 are shown. Types 0, 1 and 2 map to three
                            // fixed group titles in that order, other types are dropped, and a
                            // group with no items is not added.
                            var valid = apiRes.data.Where(x => x.trangthai == 1).ToList();
                            if (valid.Any(x => x.type == 0)) dlScroll.Controls.Add(CreateDownloadGroup("IGCN", valid.Where(x => x.type == 0).ToList()));
                            if (valid.Any(x => x.type == 1)) dlScroll.Controls.Add(CreateDownloadGroup("DV-TEAM", valid.Where(x => x.type == 1).ToList()));
                            if (valid.Any(x => x.type == 2)) dlScroll.Controls.Add(CreateDownloadGroup("MUDEVS", valid.Where(x => x.type == 2).ToList()));
                        }));
                    }
                }
            } catch { }
        }

        // --- Giao diện UI ---
        private void InitCustomComponents()
        {
            this.Dock = DockStyle.Fill; this.BackColor = Color.White; this.Padding = new Padding(10);
            // Two columns split 68/32: purchased tools on the left and downloads on the right.
            var main = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 1 };
            main.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 68F));
            main.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 32F));

            var left = CreateSectionFrame(GetLang("STR_MY_PURCHASED", "MY PURCHASED TOOLS"));
            flowLayout = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true, BackColor = Color.White, Padding = new Padding(10, 25, 10, 10), WrapContents = true };
            lblStatus = new Label { Text = GetLang("STR_LOADING", "Đang tải..."), Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Font = new Font("Segoe UI", 9F, FontStyle.Italic), ForeColor = Color.Gray, AutoSize = false, Width = 300, Height = 80 };
            flowLayout.Controls.Add(lblStatus);
            left.Controls.Add(flowLayout);

            var right = CreateSectionFrame(GetLang("STR_DOWNLOAD", "DOWNLOAD"));
            dlScroll = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true, Padding = new Padding(10, 25, 10, 10) };
            right.Controls.Add(dlScroll);

            main.Controls.Add(left, 0, 0); main.Controls.Add(right, 1, 0);
            this.Controls.Add(main);
        }

        /// <summary>
        /// The border is drawn from y=8, and the white-backed title label at y=0 sits over it,
        /// leaving a gap in the line. BringToFront keeps the label above the painted frame.
        /// </summary>
        private Panel CreateSectionFrame(string title)
        {
            var outer = new Panel { Dock = DockStyle.Fill, Padding = new Padding(3, 15, 3, 3), Margin = new Padding(5) };
            var lbl = new Label { Text = title?.ToUpper() ?? "", AutoSize = true, Location = new Point(20, 0), Font = new Font("Segoe UI", 9F, FontStyle.Bold), ForeColor = Color.DodgerBlue, BackColor = Color.White };
            outer.Paint += (s, e) => {
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                using (var pen = new Pen(Color.DodgerBlue, 1))
                {
                    e.Graphics.DrawRoundedRectangle(pen, 0, 8, outer.Width - 1, outer.Height - 9, 8);
                }
            };
            outer.Controls.Add(lbl); lbl.BringToFront();
            return outer;
        }

        private Control CreateDownloadGroup(string groupName, List<DownloadItem> items)
        {
            // Uses the same title-over-border layout: the border panel starts at y=8 and the white
            // title at y=0 covers its top edge.
            var container = new Panel { Width = 170, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, Margin = new Padding(0, 0, 0, 25) };
            var lblTitle = new Label { Text = groupName, Location = new Point(10, 0), AutoSize = true, Font = new Font("Segoe UI", 8F, FontStyle.Bold), BackColor = Color.White };

            var borderPanel = new Panel { Location = new Point(0, 8), Width = 165, MinimumSize = new Size(165, 40), AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, Padding = new Padding(0, 15, 0, 10) };
            borderPanel.Paint += (s, e) => {
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                using (var pen = new Pen(Color.LightGray, 1))
                {
                    e.Graphics.DrawRoundedRectangle(pen, 0, 0, borderPanel.Width - 1, borderPanel.Height - 1, 5);
                }
            };

            // Rows start at y=20 and step 22, so the third item sits at y=64; auto-size lets the
            // border panel grow to fit them.
            int curY = 20;
            foreach (var item in items) {
                var dot = new Label { Text = "•", Location = new Point(12, curY), AutoSize = true, Font = new Font("Arial", 9F, FontStyle.Bold) };
                var l = new Label { Text = item.title, Location = new Point(25, curY), AutoSize = true, Font = new Font("Segoe UI", 8F, FontStyle.Underline), ForeColor = Color.DodgerBlue, Cursor = Cursors.Hand };
                // Only absolute http or https links are opened, through the shell; other links do
                // nothing, and launch errors are ignored.
                l.Click += (s, e) => { try { if (IsWebLink(item.link)) Process.Start(new ProcessStartInfo(item.link) { UseShellExecute = true }); } catch { } };
                borderPanel.Controls.Add(dot); borderPanel.Controls.Add(l); curY += 22;
            }
            container.Controls.Add(lblTitle); container.Controls.Add(borderPanel);
            lblTitle.BringToFront(); return container;
        }

        private static bool IsWebLink(string link)
        {
            return Uri.TryCreate(link, UriKind.Absolute, out Uri uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        private Panel CreateToolCard(PurchasedTool tool)
        {
            var card = new Panel { Size = new Size(195, 150), Padding = new Padding(5) };
            var inner = new Panel { Dock = DockStyle.Fill };
            inner.Paint += (s, e) => ControlPaint.DrawBorder(e.Graphics, inner.ClientRectangle, Color.LightGray, ButtonBorderStyle.Solid);

            string lang = GetCurrentLanguageCode();
            // "en" and "cn" choose their own names, and every other code uses ten_vi; a null name
            // shows as an empty title.
            string toolName = lang == "en" ? tool.ten_en :
                              lang == "cn" ? tool.ten_cn :
                              tool.ten_vi;

            var lT = new Label { Text = toolName?.ToUpper() ?? "", Location = new Point(8, 8), Size = new Size(175, 35), Font = new Font("Segoe UI", 8F, FontStyle.Bold), ForeColor = Color.DodgerBlue };
            // Only the purchase date comes from the server data; the duration line always shows
            // the permanent text and the version is a literal.
            var lN = new Label { 
                Text = "📅 " + FormatDateByLang(tool.ngaymua) + "\n" +
                       "⏳ " + GetLang("STR_PERMANENT", "Vĩnh viễn") + "\n" +
                       "📦 Ver: 1.0.0.1", 
                Location = new Point(8, 40), Size = new Size(175, 45), Font = new Font("Segoe UI", 7F), ForeColor = Color.DimGray 
            };
            var b = new Button { Text = GetLang("STR_OPEN_TOOL", "MỞ TOOL"), Location = new Point(8, 85), Size = new Size(170, 32), FlatStyle = FlatStyle.Flat, BackColor = Color.Blue, ForeColor = Color.White, Font = new Font("Segoe UI", 8F, FontStyle.Bold), Cursor = Cursors.Hand };
            // The handler captures this card's tool, so each button opens its own entry.
            b.FlatAppearance.BorderSize = 0; b.Click += (s, e) => OpenSpecificTool(tool);
            inner.Controls.Add(lT); inner.Controls.Add(lN); inner.Controls.Add(b);
            card.Controls.Add(inner); return card;
        }

        private void OpenSpecificTool(PurchasedTool tool)
        {
            // Recomputes the hardware ID and compares it with the one stored at login; a mismatch
            // stops any tool from opening.
            if (SecurityUtils.GetEncryptedHWID() != RuntimeState.HWID) { MessageBox.Show(GetLang("STR_HWID_CHANGED", "Thiết bị không hợp lệ!"), "SECURITY"); return; }
            // The key is trimmed and lowercased before it is compared with the two fixed values,
            // so case and surrounding spaces from the server do not matter. Any other key shows an
            // error that includes the key.
            string key = (tool.keytools ?? "").Trim().ToLower();
            string currentLang = GetCurrentLanguageCode();
            // Writes the normalized code back so that the tool form receives the trimmed,
            // lowercased language.
            RuntimeState.SetCurrentLanguage(currentLang);

            if (key == "5e81aa44351ba17cf22c7c449047d993821131ba") { tools_1 f1 = new tools_1(RuntimeState.CurrentLanguage); f1.Show(); }
            else if (key == "de5018304ff9fd9bf194562e40f9d1b5212dee3c") { tools_2 f2 = new tools_2(RuntimeState.CurrentLanguage); f2.Show(); }
            else { string msg = GetLang("STR_AUTH_FAILED", "Xác thực tài khoản thất bại!"); MessageBox.Show(msg + "\nKey: " + key, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error); }
        }

        /// <summary>
        /// Each of these shows only a message box naming a tool; neither opens a form.
        /// </summary>
        private void OpenTool_1() { MessageBox.Show(GetLang("STR_OPENING", "Đang mở") + " : MU TOOLS PREMIUM V1", "SOLRAVIK"); }
        private void OpenTool_2() { MessageBox.Show(GetLang("STR_OPENING", "Đang mở") + " : MU AUTO RESET V2", "SOLRAVIK"); }

        private void PurchasedToolsView_Load(object sender, EventArgs e) { }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only when called from Dispose() and only if it was
            // created; the base class then releases the child controls.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-style setup that sets an 800x450 default size and attaches the empty Load
        /// handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "PurchasedToolsView";
            this.Size = new Size(800, 450);
            this.Load += new EventHandler(this.PurchasedToolsView_Load);
            this.ResumeLayout(false);
        }

        // --- Models ---
        public class ApiResponse { public bool ok { get; set; } public string message { get; set; } public List<PurchasedTool> data { get; set; } }
        /// <summary>
        /// Property names match the JSON fields as they stand. ngaymua stays a string and is parsed
        /// later by FormatDateByLang, and keytools is normalized before comparison.
        /// </summary>
        public class PurchasedTool { public string id { get; set; } public string ten_vi { get; set; } public string ten_en { get; set; } public string ten_cn { get; set; } public string ngaymua { get; set; } public string keytools { get; set; } }
        public class DownloadResponse { public bool ok { get; set; } public List<DownloadItem> data { get; set; } }
        /// <summary>
        /// trangthai and type drive the filtering and grouping in LoadDownloadLinksFromServer.
        /// </summary>
        public class DownloadItem { public int id { get; set; } public string title { get; set; } public int type { get; set; } public string link { get; set; } public int trangthai { get; set; } }
    }

    public static class GraphicsExtensions
    {
        /// <summary>
        /// Adds four quarter-circle arcs of diameter 2×radius clockwise from the top-left corner,
        /// and CloseFigure joins them with straight edges. For radius 8 at (0,8) with width 300 and
        /// height 200, the arc squares start at (0,8), (284,8), (284,192) and (0,192).
        /// </summary>
        public static void DrawRoundedRectangle(this Graphics g, Pen pen, int x, int y, int width, int height, int radius)
        {
            using (GraphicsPath path = new GraphicsPath())
            {
                int diameter = radius * 2;
                path.AddArc(x, y, diameter, diameter, 180, 90);
                path.AddArc(x + width - diameter, y, diameter, diameter, 270, 90);
                path.AddArc(x + width - diameter, y + height - diameter, diameter, diameter, 0, 90);
                path.AddArc(x, y + height - diameter, diameter, diameter, 90, 90);
                path.CloseFigure();
                g.DrawPath(pen, path);
            }
        }
    }
}
