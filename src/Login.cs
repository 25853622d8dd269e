/*
 * Runs the sign-in window: it shows a language/server picker, an account form and a read-only
 * hardware ID, and on success publishes the account details to RuntimeState and closes with
 * DialogResult.OK. The chosen server is kept in the Settings section of Config.ini beside the
 * executable and mirrored into DomainHelper.CurrentServer, which Lang reads to pick label text. On
 * load, a saved session from the Auth section is checked against the session endpoint so the user
 * can skip typing credentials. A manual login posts to the login endpoint, and its "OK|token|flag"
 * reply is stored encrypted for that check next time.
 */
using System;
using System.Drawing;
using System.IO;
using System.Management; // Required for HWID
using System.Net.Http;
using System.Security.Cryptography; // Required for MD5
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using SOLRAVIK.Properties;

namespace SOLRAVIK
{
    public class Login : Form
    {
        /// <summary>
        /// Rebuilt through DomainHelper on every access rather than cached.
        /// </summary>
        private string ApiLoginUrl => DomainHelper.BuildUrl("/admin/dataload-ajax/register/checktoolsuser");
        private string ApiSessionUrl => DomainHelper.BuildUrl("/admin/dataload-ajax/register/checktoolssession");

        private Label lblUser, lblPass;
        private TextBox txtUser, txtPass;
        private Button btnLogin, btnRegister;
        private CheckBox chkRemember;
        private LinkLabel linkForgot;
        private Label lblHWID;
        private Panel pnlHWID;
        private TextBox txtHWID;
        private Label btnIconCopy;

        private Label lblServer;
        private ComboBox cboServer;

        /// <summary>
        /// Every profile read and write in this form goes to this one file beside the executable.
        /// </summary>
        private string iniPath = Application.StartupPath + "\\Config.ini";

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Win32 INI reader: copies the value of section/key into retVal, or def when the key or
        /// file is missing, cut to size characters.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        private static extern int GetPrivateProfileString(string section, string key, string def, System.Text.StringBuilder retVal, int size, string filePath);

        /// <summary>
        /// Win32 INI writer; passing a null key deletes the whole section, which SaveToolsSession
        /// relies on.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        /// <summary>
        /// Builds the controls first, because every later step writes to them. The hardware ID is
        /// filled in here and computed again in Login_Load.
        /// </summary>
        public Login()
        {
            InitializeComponent();

            RuntimeState.Initialize();

            ApplyStaticInterface();

            // Read the server from Config.ini
            LoadServerFromConfig();
            LoadServerLanguage();

            txtHWID.Text = GetEncryptedHWID();
            this.Paint += new PaintEventHandler(Login_Paint);
        }

        /// <summary>
        /// Picks a column from the string array stored under key: 0 for vn/vi, 2 for cn/zh, 1 for
        /// anything else, including a null server. For example, " VN " trims and lowercases to
        /// "vn", giving index 0. A missing key, or an array too short for the index, returns
        /// fallback.
        /// </summary>
        internal static string Lang(string key, string fallback = "")
        {
            string server = (DomainHelper.CurrentServer ?? "en").Trim().ToLowerInvariant();

            int index = 1;
            if (server == "vn" || server == "vi")
                index = 0;
            else if (server == "cn" || server == "zh")
                index = 2;

            if (LangStore.Data.ContainsKey(key))
            {
                string[] values = LangStore.Data[key];
                if (values.Length > index)
                    return values[index];
            }

            return fallback;
        }

        /// <summary>
        /// Builds the device ID from the C: drive's volume serial number, read through WMI, with a
        /// fixed suffix appended. The ASCII bytes are hashed with MD5 and written as 32 lowercase
        /// hex characters. Any failure, such as WMI being unavailable or no C: drive, returns a
        /// fixed placeholder string instead.
        /// </summary>
        private string GetEncryptedHWID()
        {
            try
            {
                string volumeSerial = "";
                using (ManagementObject disk = new ManagementObject("win32_logicaldisk.deviceid=\"C:\""))
                {
                    disk.Get();
                    volumeSerial = disk["VolumeSerialNumber"].ToString();
                }
                using (MD5 md5 = MD5.Create())
                {
                    byte[] inputBytes = Encoding.ASCII.GetBytes(volumeSerial + "_SOLRAVIK_2026");
                    byte[] hashBytes = md5.ComputeHash(inputBytes);
                    StringBuilder sb = new StringBuilder();
                    foreach (byte b in hashBytes) sb.Append(b.ToString("X2"));
                    return sb.ToString().ToLower();
                }
            }
            catch { return "unknown_device_hash"; }
        }

        // =========================================================
        // SERVER / LANGUAGE 
        // =========================================================

        private void LoadServerLanguage()
        {
            // The handler is detached while the list is rebuilt, so that setting SelectedIndex
            // does not write Config.ini or reapply labels mid-setup. Detaching the one designer
            // subscription and adding it back leaves exactly one handler.
            cboServer.SelectedIndexChanged -= cboServer_SelectedIndexChanged;

            cboServer.Items.Clear();
            cboServer.Items.Add("English");
            cboServer.Items.Add("Việt Nam");
            cboServer.Items.Add("中国");

            // The combo order (English, Việt Nam, 中国) differs from Lang's column order, so vn maps
            // to combo index 1 but to language column 0.
            string cs = (DomainHelper.CurrentServer ?? "en").ToLowerInvariant();

            if (cs == "vn" || cs == "vi")
                cboServer.SelectedIndex = 1;
            else if (cs == "cn" || cs == "zh")
                cboServer.SelectedIndex = 2;
            else
                cboServer.SelectedIndex = 0;

            cboServer.SelectedIndexChanged += new EventHandler(cboServer_SelectedIndexChanged);
        }

        /// <summary>
        /// Called at startup and again after each server change, so that every translatable label
        /// follows the current server. The lblServer check lets it run even without the server
        /// label.
        /// </summary>
        private void ApplyStaticInterface()
        {
            this.Font = new Font("Segoe UI", 9F);
            this.Text = Lang("STR_LOGIN_TITLE", "SYSTEM LOGIN");
            this.Icon = Resources.logo;

            lblUser.Text = Lang("STR_USER", "Account:");
            lblPass.Text = Lang("STR_PASS", "Password:");
            lblHWID.Text = Lang("STR_HWID", "HWID:");

            btnLogin.Text = Lang("STR_BTN_LOGIN", "LOGIN");
            btnRegister.Text = Lang("STR_BTN_REGISTER", "REGISTER");

            chkRemember.Text = Lang("STR_REMEMBER", "Remember me");
            linkForgot.Text = Lang("STR_FORGOT", "Forgot Password?");

            if (lblServer != null)
                lblServer.Text = Lang("STR_SERVER", "Server:");
        }

        /// <summary>
        /// Draws a light-grey frame inset 10 px on every side. With the 310-pixel-wide client area
        /// its width is 310 - 20 - 1 = 289, the -1 keeping the right and bottom edges visible. The
        /// title is fixed English text, centred horizontally at y = 35.
        /// </summary>
        private void Login_Paint(object sender, PaintEventArgs e)
        {
            using (Pen pen = new Pen(Color.FromArgb(220, 220, 220), 1))
            {
                int m = 10;
                e.Graphics.DrawRectangle(pen, m, m, this.ClientSize.Width - m * 2 - 1, this.ClientSize.Height - m * 2 - 1);
            }

            string title = "LOGIN";
            using (var fBold = new Font("Segoe UI", 16, FontStyle.Bold))
            {
                Size titleSize = TextRenderer.MeasureText(title, fBold);
                e.Graphics.DrawString(title, fBold, Brushes.RoyalBlue, (this.ClientSize.Width - titleSize.Width) / 2, 35);
            }
        }

        /// <summary>
        /// The 20-character buffer is ample for the three accepted codes. A missing file or key
        /// yields the default "en", and any other value, including "vi" or "zh", is also forced to
        /// "en".
        /// </summary>
        private string ReadServerFromConfig()
        {
            var sb = new System.Text.StringBuilder(20);
            GetPrivateProfileString("Settings", "Server", "en", sb, sb.Capacity, iniPath);

            string server = sb.ToString().Trim().ToLowerInvariant();

            if (server != "vn" && server != "cn" && server != "en")
                server = "en";

            return server;
        }

        /// <summary>
        /// Normalises exactly as ReadServerFromConfig does, so the file only ever holds vn, cn or
        /// en. Updating CurrentServer here is what makes later Lang calls switch language.
        /// </summary>
        private void SaveServerToConfig(string server)
        {
            server = (server ?? "en").Trim().ToLowerInvariant();

            if (server != "vn" && server != "cn" && server != "en")
                server = "en";

            WritePrivateProfileString("Settings", "Server", server, iniPath);
            DomainHelper.CurrentServer = server;
        }

        /// <summary>
        /// Turns the combo position back into a server code. A missing combo or no selection (-1)
        /// both give "en".
        /// </summary>
        private string ReadServerFromCombo()
        {
            if (cboServer == null) return "en";

            if (cboServer.SelectedIndex == 1) return "vn";
            if (cboServer.SelectedIndex == 2) return "cn";

            return "en";
        }

        private void LoadServerFromConfig()
        {
            string server = ReadServerFromConfig();
            DomainHelper.CurrentServer = server;

            if (server == "vn")
                cboServer.SelectedItem = "Vietnam";
            else if (server == "cn")
                cboServer.SelectedItem = "China";
            else
                cboServer.SelectedItem = "English";
        }

        /// <summary>
        /// Persists the choice immediately, then relabels the controls. Invalidate is needed so
        /// that Login_Paint redraws the frame and title.
        /// </summary>
        private void cboServer_SelectedIndexChanged(object sender, EventArgs e)
        {
            string selected = ReadServerFromCombo();
            SaveServerToConfig(selected);

            ApplyStaticInterface();
            this.Invalidate();
        }

        /// <summary>
        /// Deletes the Login and ToolsAuth sections outright, so only the Auth section holds a
        /// session. Email and token are stored through SecureConfig.Encrypt. Without "remember",
        /// the session expires 30 minutes after now, in local time. For example, a login at
        /// 14:05:00 stores an ExpiresAt 30 minutes later, at 14:35:00. With "remember", ExpiresAt
        /// is blanked, and Login_Load then skips the expiry check.
        /// </summary>
        private void SaveToolsSession(string email, string token, string hwid, bool remember)
        {
            WritePrivateProfileString("Login", null, null, iniPath);
            WritePrivateProfileString("ToolsAuth", null, null, iniPath);

            WritePrivateProfileString("Auth", "Email", SecureConfig.Encrypt(email), iniPath);
            WritePrivateProfileString("Auth", "Token", SecureConfig.Encrypt(token), iniPath);

            WritePrivateProfileString("Auth", "Remember", remember ? "1" : "0", iniPath);

            if (!remember)
            {
                string expiry = DateTime.Now.AddMinutes(30).ToString("yyyy-MM-dd HH:mm:ss");
                WritePrivateProfileString("Auth", "ExpiresAt", expiry, iniPath);
            }
            else
            {
                WritePrivateProfileString("Auth", "ExpiresAt", "", iniPath);
            }
        }

        /// <summary>
        /// Blanks every key in the Auth, Login and ToolsAuth sections and sets their Remember flags
        /// to "0", instead of deleting them. It then empties the in-memory RuntimeState identity,
        /// although CanUseTools is set back to true.
        /// </summary>
        private void ClearToolsSession()
        {
            WritePrivateProfileString("Auth", "Email", "", iniPath);
            WritePrivateProfileString("Auth", "Token", "", iniPath);
            WritePrivateProfileString("Auth", "Remember", "0", iniPath);
            WritePrivateProfileString("Auth", "ExpiresAt", "", iniPath);

            WritePrivateProfileString("Login", "User", "", iniPath);
            WritePrivateProfileString("Login", "Pass", "", iniPath);
            WritePrivateProfileString("Login", "Remember", "0", iniPath);

            WritePrivateProfileString("ToolsAuth", "Email", "", iniPath);
            WritePrivateProfileString("ToolsAuth", "Token", "", iniPath);
            WritePrivateProfileString("ToolsAuth", "HWID", "", iniPath);
            WritePrivateProfileString("ToolsAuth", "Remember", "0", iniPath);
            WritePrivateProfileString("ToolsAuth", "ExpiresAt", "", iniPath);

            RuntimeState.Email = "";
            RuntimeState.ToolToken = "";
            RuntimeState.HWID = "";
            RuntimeState.CanUseTools = true;
        }

        /// <summary>
        /// All out values are set first, so callers get defaults even when this returns early
        /// because Config.ini is absent. Remember is true only for the exact text "1". ExpiresAt is
        /// parsed only for non-remembered sessions, and text that fails to parse leaves
        /// DateTime.MinValue. The result is true only when both decrypted values are non-empty.
        /// </summary>
        private bool TryReadSavedSession(out string email, out string token, out string savedHwid, out bool remember, out DateTime expiresAt)
        {
            email = "";
            token = "";
            savedHwid = "";
            remember = false;
            expiresAt = DateTime.MinValue;

            if (!System.IO.File.Exists(iniPath)) return false;
            var sbEmail = new System.Text.StringBuilder(2048);
            var sbToken = new System.Text.StringBuilder(4096);
            var sbRememberFlag = new System.Text.StringBuilder(10);
            var sbExpiresAt = new System.Text.StringBuilder(255);

            GetPrivateProfileString("Auth", "Email", "", sbEmail, sbEmail.Capacity, iniPath);
            GetPrivateProfileString("Auth", "Token", "", sbToken, sbToken.Capacity, iniPath);
            GetPrivateProfileString("Auth", "Remember", "0", sbRememberFlag, sbRememberFlag.Capacity, iniPath);
            GetPrivateProfileString("Auth", "ExpiresAt", "", sbExpiresAt, sbExpiresAt.Capacity, iniPath);

            email = SecureConfig.Decrypt(sbEmail.ToString().Trim());
            token = SecureConfig.Decrypt(sbToken.ToString().Trim());
            remember = (sbRememberFlag.ToString() == "1");

            if (!remember && !string.IsNullOrWhiteSpace(sbExpiresAt.ToString()))
            {
                DateTime.TryParse(sbExpiresAt.ToString(), out expiresAt);
            }

            return !string.IsNullOrEmpty(email) && !string.IsNullOrEmpty(token);
        }

        /// <summary>
        /// Posts the saved email, token and the current hardware ID with a 20-second timeout. The
        /// reply counts as valid only on a 2xx status whose body starts with "OK|" in any letter
        /// case. The third field decides tool access: "OK|abc|0" gives (true, false), and "OK|abc"
        /// gives (true, true). A network error, a timeout or a bad reply all return (false, false).
        /// </summary>
        private async Task<(bool ok, bool canUseTools)> CheckToolsSessionAsync(string email, string token, string hwid)
        {
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    client.Timeout = TimeSpan.FromSeconds(20);

                    var values = new System.Collections.Generic.Dictionary<string, string>
                    {
                        { "email", email },
                        { "toolstoken", token },
                        { "hwid", hwid }
                    };

                    var content = new FormUrlEncodedContent(values);
                    HttpResponseMessage response = await client.PostAsync(ApiSessionUrl, content);
                    string result = await response.Content.ReadAsStringAsync();

                    result = (result ?? "").Trim();

                    if (!response.IsSuccessStatusCode) return (false, false);
                    if (!result.StartsWith("OK|", StringComparison.OrdinalIgnoreCase)) return (false, false);

                    var parts = result.Split('|');
                    bool canUseTools = true;

                    if (parts.Length > 2)
                        canUseTools = parts[2].Trim() == "1";

                    return (true, canUseTools);
                }
            }
            catch
            {
                return (false, false);
            }
        }

        private async void btnLogin_Click(object sender, EventArgs e)
        {
            // The server choice is saved before the request, so a login that fails still keeps the
            // chosen server.
            SaveServerToConfig(ReadServerFromCombo());

            string user = txtUser.Text.Trim();
            string pass = txtPass.Text.Trim();
            string hwid = txtHWID.Text.Trim();

            // Both inputs are trimmed first, so whitespace-only entries are rejected here too.
            if (string.IsNullOrEmpty(user) || string.IsNullOrEmpty(pass))
            {
                MessageBox.Show("Please enter your username and password.", "Login Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Disabling both buttons stops a second request while this one is awaited; the finally
            // block turns them back on on every path.
            btnLogin.Enabled = false;
            btnRegister.Enabled = false;
            btnLogin.Text = "AUTHENTICATING...";

            try
            {
                using (HttpClient client = new HttpClient())
                {
                    client.Timeout = TimeSpan.FromSeconds(20);

                    var values = new System.Collections.Generic.Dictionary<string, string>
                    {
                        { "email", user },
                        { "matkhau", pass },
                        { "hwid", hwid }
                    };

                    var content = new FormUrlEncodedContent(values);
                    HttpResponseMessage response = await client.PostAsync(ApiLoginUrl, content);
                    string result = await response.Content.ReadAsStringAsync();

                    result = (result ?? "").Trim();

                    // The reply splits on '|': field 1 is the tool token, and field 2 set to "1"
                    // grants tool access, with a missing field meaning access. For example,
                    // "OK|t9|1" gives token "t9" and access.
                    if (response.IsSuccessStatusCode && result.StartsWith("OK|", StringComparison.OrdinalIgnoreCase))
                    {
                        string[] parts = result.Split('|');
                        string toolToken = parts.Length > 1 ? parts[1].Trim() : "";
                        bool canUseTools = parts.Length > 2 ? parts[2].Trim() == "1" : true;

                        if (string.IsNullOrEmpty(toolToken))
                        {
                            MessageBox.Show("Invalid server response.", "Login Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }

                        // The session is written to disk before RuntimeState, and both happen
                        // before Close, so the next form sees the new identity.
                        SaveToolsSession(user, toolToken, hwid, chkRemember.Checked);

                        RuntimeState.Email = user;
                        RuntimeState.ToolToken = toolToken;
                        RuntimeState.HWID = hwid;
                        RuntimeState.CanUseTools = canUseTools;

                        DialogResult = DialogResult.OK;
                        Close();
                    }
                    else
                    {
                        // A reply containing '|' shows its second field. For example,
                        // "ERR|Expired" shows "Expired", while a reply without '|' is shown whole,
                        // and an empty one shows "Access denied.".
                        string errorMsg = "Access denied.";
                        if (!string.IsNullOrWhiteSpace(result))
                            errorMsg = result.Contains("|") ? result.Split('|')[1] : result;

                        MessageBox.Show(errorMsg, "Access Denied", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Network Error: " + ex.Message, "System Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                btnLogin.Enabled = true;
                btnRegister.Enabled = true;
                btnLogin.Text = "LOGIN";
            }
        }

        /// <summary>
        /// Hides this form while the registration dialog is open and shows it again afterwards. On
        /// success it fills in the registered email and clears the password, ready for a normal
        /// login.
        /// </summary>
        private void btnRegister_Click(object sender, EventArgs e)
        {
            SaveServerToConfig(ReadServerFromCombo());

            this.Hide();
            using (Register regForm = new Register())
            {
                DialogResult result = regForm.ShowDialog();
                this.Show();
                this.Activate();

                if (result == DialogResult.OK)
                {
                    if (!string.IsNullOrWhiteSpace(regForm.RegisteredEmail))
                        txtUser.Text = regForm.RegisteredEmail;

                    txtPass.Text = "";
                    txtPass.Focus();
                }
            }
        }

        /// <summary>
        /// The copy "button" is a Label docked in the HWID panel; it copies nothing while the text
        /// is empty.
        /// </summary>
        private void btnCopy_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(txtHWID.Text))
            {
                Clipboard.SetText(txtHWID.Text);
                MessageBox.Show("Hardware ID (HWID) copied to clipboard!", "Notice");
            }
        }

        private void linkForgot_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SaveServerToConfig(ReadServerFromCombo());

            using (ForgotPasswordForm forgotForm = new ForgotPasswordForm())
            {
                forgotForm.ShowDialog();
            }
        }

        /// <summary>
        /// Auto-login path. A non-remembered session with a missing, unparsable or past expiry is
        /// wiped without any server call. Otherwise the token is checked against the hardware ID
        /// computed now, not the saved one, so a session only works on the machine that computes
        /// the same hash.
        /// </summary>
        private async void Login_Load(object sender, EventArgs e)
        {
            string currentHwid = GetEncryptedHWID();
            txtHWID.Text = currentHwid;

            if (!TryReadSavedSession(out string email, out string token, out string savedHwid, out bool remember, out DateTime expiresAt))
                return;

            if (!remember && (expiresAt == DateTime.MinValue || DateTime.Now > expiresAt))
            {
                ClearToolsSession();
                return;
            }

            btnLogin.Enabled = false;
            btnRegister.Enabled = false;
            btnLogin.Text = "AUTHENTICATING...";

            var sessionResult = await CheckToolsSessionAsync(email, token, currentHwid);

            // On success, the form closes with OK just as a manual login does, so Program goes
            // straight on to the main form.
            if (sessionResult.ok)
            {
                RuntimeState.Email = email;
                RuntimeState.ToolToken = token;
                RuntimeState.HWID = currentHwid;
                RuntimeState.CanUseTools = sessionResult.canUseTools;

                DialogResult = DialogResult.OK;
                Close();
            }
            else
            {
                // A rejected session is erased, and the saved email is left in the account box so
                // only the password needs typing.
                ClearToolsSession();

                btnLogin.Enabled = true;
                btnRegister.Enabled = true;
                btnLogin.Text = "LOGIN";

                txtUser.Text = email;
                txtPass.Text = "";
                txtPass.Focus();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the fixed 310×375 dialog and wires the event handlers, including the server
        /// combo's, which LoadServerLanguage later swaps out. Most texts set here are replaced by
        /// ApplyStaticInterface.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblUser = new Label();
            this.lblPass = new Label();
            this.txtUser = new TextBox();
            this.txtPass = new TextBox();
            this.btnLogin = new Button();
            this.btnRegister = new Button();
            this.chkRemember = new CheckBox();
            this.linkForgot = new LinkLabel();
            this.lblHWID = new Label();
            this.pnlHWID = new Panel();
            this.btnIconCopy = new Label();
            this.txtHWID = new TextBox();
            this.lblServer = new Label();
            this.cboServer = new ComboBox();

            this.pnlHWID.SuspendLayout();
            this.SuspendLayout();

            this.lblUser.AutoSize = true;
            this.lblUser.Location = new Point(28, 124);
            this.lblUser.Name = "lblUser";
            this.lblUser.Size = new Size(58, 13);
            this.lblUser.TabIndex = 6;
            this.lblUser.Text = "Username:";

            this.lblPass.AutoSize = true;
            this.lblPass.Location = new Point(28, 168);
            this.lblPass.Name = "lblPass";
            this.lblPass.Size = new Size(56, 13);
            this.lblPass.TabIndex = 5;
            this.lblPass.Text = "Password:";

            this.txtUser.Font = new Font("Segoe UI", 10F);
            this.txtUser.Location = new Point(90, 118);
            this.txtUser.Name = "txtUser";
            this.txtUser.Size = new Size(186, 25);
            this.txtUser.TabIndex = 1;

            this.txtPass.Font = new Font("Segoe UI", 10F);
            this.txtPass.Location = new Point(90, 162);
            this.txtPass.Name = "txtPass";
            this.txtPass.Size = new Size(186, 25);
            this.txtPass.TabIndex = 2;
            this.txtPass.UseSystemPasswordChar = true;

            this.btnLogin.BackColor = Color.FromArgb(13, 110, 253);
            this.btnLogin.Cursor = Cursors.Hand;
            this.btnLogin.FlatAppearance.BorderSize = 0;
            this.btnLogin.FlatStyle = FlatStyle.Flat;
            this.btnLogin.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            this.btnLogin.ForeColor = Color.White;
            this.btnLogin.Location = new Point(31, 297);
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.Size = new Size(117, 45);
            this.btnLogin.TabIndex = 5;
            this.btnLogin.Text = "LOGIN";
            this.btnLogin.UseVisualStyleBackColor = false;
            this.btnLogin.Click += new EventHandler(this.btnLogin_Click);

            this.btnRegister.BackColor = Color.FromArgb(25, 135, 84);
            this.btnRegister.Cursor = Cursors.Hand;
            this.btnRegister.FlatAppearance.BorderSize = 0;
            this.btnRegister.FlatStyle = FlatStyle.Flat;
            this.btnRegister.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            this.btnRegister.ForeColor = Color.White;
            this.btnRegister.Location = new Point(159, 297);
            this.btnRegister.Name = "btnRegister";
            this.btnRegister.Size = new Size(117, 45);
            this.btnRegister.TabIndex = 6;
            this.btnRegister.Text = "REGISTER";
            this.btnRegister.UseVisualStyleBackColor = false;
            this.btnRegister.Click += new EventHandler(this.btnRegister_Click);

            this.chkRemember.AutoSize = true;
            this.chkRemember.Location = new Point(31, 262);
            this.chkRemember.Name = "chkRemember";
            this.chkRemember.Size = new Size(94, 17);
            this.chkRemember.TabIndex = 3;
            this.chkRemember.Text = "Remember me";

            this.linkForgot.AutoSize = true;
            this.linkForgot.Location = new Point(184, 263);
            this.linkForgot.Name = "linkForgot";
            this.linkForgot.Size = new Size(92, 13);
            this.linkForgot.TabIndex = 4;
            this.linkForgot.TabStop = true;
            this.linkForgot.Text = "Forgot Password?";
            this.linkForgot.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkForgot_LinkClicked);

            this.lblHWID.AutoSize = true;
            this.lblHWID.Location = new Point(29, 213);
            this.lblHWID.Name = "lblHWID";
            this.lblHWID.Size = new Size(40, 13);
            this.lblHWID.TabIndex = 8;
            this.lblHWID.Text = "HWID:";

            this.pnlHWID.BackColor = Color.WhiteSmoke;
            this.pnlHWID.BorderStyle = BorderStyle.FixedSingle;
            this.pnlHWID.Controls.Add(this.btnIconCopy);
            this.pnlHWID.Controls.Add(this.txtHWID);
            this.pnlHWID.Location = new Point(91, 207);
            this.pnlHWID.Name = "pnlHWID";
            this.pnlHWID.Size = new Size(186, 25);
            this.pnlHWID.TabIndex = 10;

            this.btnIconCopy.Cursor = Cursors.Hand;
            this.btnIconCopy.Dock = DockStyle.Right;
            this.btnIconCopy.Font = new Font("Segoe UI", 10F);
            this.btnIconCopy.Location = new Point(159, 0);
            this.btnIconCopy.Name = "btnIconCopy";
            this.btnIconCopy.Size = new Size(25, 23);
            this.btnIconCopy.TabIndex = 1;
            this.btnIconCopy.Text = "📋";
            this.btnIconCopy.TextAlign = ContentAlignment.MiddleCenter;
            this.btnIconCopy.Click += new EventHandler(this.btnCopy_Click);

            this.txtHWID.BackColor = Color.WhiteSmoke;
            this.txtHWID.BorderStyle = BorderStyle.None;
            this.txtHWID.Font = new Font("Segoe UI", 8F, FontStyle.Bold);
            this.txtHWID.ForeColor = Color.DimGray;
            this.txtHWID.Location = new Point(5, 4);
            this.txtHWID.Name = "txtHWID";
            this.txtHWID.ReadOnly = true;
            this.txtHWID.Size = new Size(150, 15);
            this.txtHWID.TabIndex = 0;
            this.txtHWID.Text = "GENERATE...";

            // Server
            this.lblServer.AutoSize = true;
            this.lblServer.Location = new Point(28, 78);
            this.lblServer.Name = "lblServer";
            this.lblServer.Size = new Size(41, 15);
            this.lblServer.TabIndex = 99;
            this.lblServer.Text = "Server:";

            this.cboServer.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboServer.FormattingEnabled = true;
            this.cboServer.Font = new Font("Segoe UI", 10F);
            this.cboServer.ItemHeight = 17;
            this.cboServer.Location = new Point(90, 72);
            this.cboServer.Name = "cboServer";
            this.cboServer.Size = new Size(186, 25);
            this.cboServer.TabIndex = 0;
            this.cboServer.SelectedIndexChanged += new EventHandler(this.cboServer_SelectedIndexChanged);

            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.ClientSize = new Size(310, 375);

            this.Controls.Add(this.cboServer);
            this.Controls.Add(this.lblServer);
            this.Controls.Add(this.btnRegister);
            this.Controls.Add(this.pnlHWID);
            this.Controls.Add(this.lblHWID);
            this.Controls.Add(this.linkForgot);
            this.Controls.Add(this.chkRemember);
            this.Controls.Add(this.btnLogin);
            this.Controls.Add(this.txtPass);
            this.Controls.Add(this.txtUser);
            this.Controls.Add(this.lblPass);
            this.Controls.Add(this.lblUser);

            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Login";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "AUTHENTICATION";
            this.Load += new EventHandler(this.Login_Load);

            this.pnlHWID.ResumeLayout(false);
            this.pnlHWID.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
