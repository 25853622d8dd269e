/*
 * Produces key-mixed copies of a fixed set of game data files and records which ones were
 * processed. The user fills a list by hand or by choosing a folder. A chosen folder is rescanned
 * every 20 seconds against the required names, and owner drawing colors entries as found, missing
 * or other. Processing reads SecurityKey from Config.ini and XORs and inverts each accepted file
 * with the bytes of the key's MD5 hex text. It then writes a manifest of the processed names,
 * encrypted with AES and signed with HMAC-SHA256, while each add, clear or scan step resets the
 * shared timer, list and found-name set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace SOLRAVIK
{
    public class tools_1 : Form
    {
        /// <summary>
        /// Holds the UTF-8 bytes of the key's 32-character uppercase MD5 hex text, so the XOR pass
        /// repeats every 32 bytes; stays null when Config.ini has no SecurityKey.
        /// </summary>
        private byte[] currentSecretKey;
        /// <summary>
        /// Created on the first folder choice and reused afterwards; stopped by clearing, by adding
        /// files by hand, or by a scan that finds the folder gone.
        /// </summary>
        private Timer folderScanTimer;
        private System.ComponentModel.IContainer components = null;

        public tools_1(string lang = "")
        {
            // Đồng bộ ngôn ngữ từ tham số hoặc RuntimeState
            if (!string.IsNullOrEmpty(lang)) RuntimeState.CurrentLanguage = lang;
            // Languages load before InitializeComponent because the designer code already calls
            // GetLang for the check button's caption.
            RuntimeState.LoadLanguages();

            InitializeComponent();

            // Thiết lập vẽ tùy chỉnh cho danh sách kiểm kê file (Xanh: Đủ, Đỏ: Thiếu)
            listFiles.DrawMode = DrawMode.OwnerDrawFixed;
            // Hooked after InitializeComponent, since listFiles exists only once that has run.
            listFiles.DrawItem += listFiles_DrawItem;
            this.Icon = global::SOLRAVIK.Properties.Resources.logo;
            this.Font = new System.Drawing.Font("Segoe UI", 9F);
            LoadUserSecurityKey();
            // Runs last so the translated captions replace the English texts the designer
            // assigned.
            ApplyLanguage();
        }

        public tools_1() : this(RuntimeState.CurrentLanguage) { }

        private void listFiles_DrawItem(object sender, DrawItemEventArgs e)
        {
            // A negative index arrives when the list has no items, and there is nothing to draw.
            if (e.Index < 0) return;
            e.DrawBackground();
            string item = listFiles.Items[e.Index].ToString();
            string fileName = Path.GetFileName(item).ToLower();
            Color textColor;
            // Colors follow the lowercase file name: for C:\data\Item.bmd the name is item.bmd,
            // drawn green if the last scan found it, red if it is required but not in the found
            // set, and gray for anything outside the required set.
            if (foundRequiredFiles.Contains(fileName)) textColor = Color.Green;
            else if (requiredFiles.Contains(fileName)) textColor = Color.Red;
            else textColor = Color.Gray;
            using (Brush brush = new SolidBrush(textColor)) e.Graphics.DrawString(item, e.Font, brush, e.Bounds);
            e.DrawFocusRectangle();
        }

        private void btnCheckFiles_Click(object sender, EventArgs e) => RefreshRequiredFileList();

        private void RefreshRequiredFileList()
        {
            // A deleted folder also stops the timer, so a folder removed while it is watched shows
            // this message once rather than every 20 seconds.
            if (string.IsNullOrEmpty(selectedFolderPath) || !Directory.Exists(selectedFolderPath))
            {
                folderScanTimer?.Stop();
                MessageBox.Show("Chưa chọn thư mục!");
                return;
            }

            // The list is rebuilt from scratch, so files added by hand before a scan are dropped.
            listFiles.Items.Clear();
            foundRequiredFiles.Clear();
            // Names are keyed in lowercase so matching ignores case, while the value keeps the
            // real path for display and later reading.
            var actualFiles = Directory.GetFiles(selectedFolderPath)
                .ToDictionary(f => Path.GetFileName(f).ToLower(), f => f);

            foreach (var requiredFile in requiredFiles)
            {
                string lowerName = requiredFile.ToLower();
                if (actualFiles.ContainsKey(lowerName))
                {
                    foundRequiredFiles.Add(lowerName);
                    listFiles.Items.Add(actualFiles[lowerName]); // Màu xanh
                }
                else
                {
                    // A missing file is listed only by its bare name, which lets the draw handler
                    // show it in red.
                    listFiles.Items.Add(requiredFile); // Màu đỏ
                }
            }
            UpdateStatus();
            // Forces a redraw so the colors reflect the new found set.
            listFiles.Invalidate();
        }

        private void LoadUserSecurityKey()
        {
            var sb = new System.Text.StringBuilder(255);
            // Returns the empty default when the section or key is absent, and the 255-character
            // buffer caps the value at 254 characters plus the terminator.
            GetPrivateProfileString("Settings", "SecurityKey", "", sb, 255, iniPath);
            string baseKey = sb.ToString();
            if (!string.IsNullOrEmpty(baseKey))
            {
                // Key mã hóa là chuỗi hex MD5 của Security Key
                string finalKey = PortalHash(baseKey);
                // The file key is the UTF-8 bytes of the 32-character hex text, not the 16-byte
                // digest. Processing reads it again, so later edits to Config.ini reach it.
                currentSecretKey = Encoding.UTF8.GetBytes(finalKey);
            }
        }

        private string PortalHash(string input)
        {
            using (var md5 = MD5.Create())
            {
                byte[] data = Encoding.UTF8.GetBytes(input);
                byte[] hash = md5.ComputeHash(data);
                StringBuilder sb = new StringBuilder();
                // X2 gives uppercase hex with two characters per byte, so the 16-byte digest
                // becomes 32 characters.
                foreach (byte b in hash) sb.Append(b.ToString("X2"));
                return sb.ToString();
            }
        }

        private void ApplyLanguage()
        {
            this.Text = GetLang("STR_TOOL1_TITLE", "Mã hóa File Game (IGCN)");
            btnAddFiles.Text = GetLang("STR_ADD_FILES", "Thêm File");
            btnAddFolder.Text = GetLang("STR_ADD_FOLDER", "Thêm Thư Mục");
            btnProcess.Text = GetLang("STR_PROCESS", "BẮT ĐẦU XỬ LÝ");
            btnClear.Text = GetLang("STR_CLEAR", "Xóa Danh Sách");
            btnBrowseOutput.Text = GetLang("STR_BROWSE", "Chọn Nơi Lưu");
            UpdateStatus();
        }
        
        private string GetLang(string key, string def) => RuntimeState.GetLanguageString(key, def);

        private void btnAddFiles_Click(object sender, EventArgs e)
        {
            string filter = $"{GetLang("STR_FILTER_GAME", "Game Files")}|*.bmd;*.mpr|{GetLang("STR_FILTER_ALL", "All Files")}|*.*";
            OpenFileDialog openFileDialog = new OpenFileDialog { Multiselect = true, Filter = filter };
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                // Duplicates are detected only by the exact path string. A list the user changes
                // ends the folder watch until a folder is chosen again, so no scan discards it.
                folderScanTimer?.Stop();
                foreach (var f in openFileDialog.FileNames) if (!listFiles.Items.Contains(f)) listFiles.Items.Add(f);
                UpdateStatus();
            }
        }

        private void btnAddFolder_Click(object sender, EventArgs e)
        {
            using (var folderDialog = new FolderBrowserDialog())
            {
                if (folderDialog.ShowDialog() == DialogResult.OK)
                {
                    // Stored before the refresh and read by every later Tick, so choosing another
                    // folder redirects the watch.
                    selectedFolderPath = folderDialog.SelectedPath;
                    RefreshRequiredFileList();

                    if (folderScanTimer == null)
                    {
                        // Built once and reused so repeated folder choices never attach a second
                        // Tick handler; 20000 ms means a rescan every 20 seconds.
                        folderScanTimer = new Timer { Interval = 20000 };
                        folderScanTimer.Tick += (s, ev) => RefreshRequiredFileList();
                    }
                    folderScanTimer.Start();
                }
            }
        }

        private void btnBrowseOutput_Click(object sender, EventArgs e)
        {
            using (var folderDialog = new FolderBrowserDialog())
                if (folderDialog.ShowDialog() == DialogResult.OK) txtOutputDir.Text = folderDialog.SelectedPath;
        }

        /// <summary>
        /// Stopping the timer keeps the next scan from refilling the cleared list.
        /// </summary>
        private void btnClear_Click(object sender, EventArgs e) { folderScanTimer?.Stop(); listFiles.Items.Clear(); UpdateStatus(); }

        private void btnProcess_Click(object sender, EventArgs e)
        {
            if (listFiles.Items.Count == 0) return;

            // Lấy Key cá nhân từ Config.ini để mã hóa
            System.Text.StringBuilder sb = new System.Text.StringBuilder(255);
            GetPrivateProfileString("Settings", "SecurityKey", "", sb, 255, iniPath);
            string rawKey = sb.ToString();
            List<string> encryptedFileNames = new List<string>();

            // Without a key nothing is written, neither the data files nor the manifest.
            if (string.IsNullOrEmpty(rawKey))
            {
                MessageBox.Show(GetLang("STR_ERR_NO_KEY", "Chưa có Security Key trong Config.ini!"), GetLang("STR_ERROR", "Lỗi"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Tạo MD5 của Key để mã hóa file danh sách
            byte[] baseKeyBytes;
            // One key in two forms: the raw 16-byte digest feeds the manifest's key derivation,
            // while the 32 bytes of its hex text drive the per-file XOR.
            using (var md5 = MD5.Create()) { baseKeyBytes = md5.ComputeHash(Encoding.UTF8.GetBytes(rawKey)); }
            currentSecretKey = Encoding.UTF8.GetBytes(PortalHash(rawKey));

            try
            {
                int count = 0;
                string outputDir = txtOutputDir.Text.Trim();
                foreach (string filePath in listFiles.Items)
                {
                    // Entries with no file at that path are skipped and not counted.
                    if (!File.Exists(filePath)) continue;

                    string fileName = Path.GetFileName(filePath);
                    // LỌC FILE: Chỉ cho phép file có trong danh sách bắt buộc
                    string nameOnly = fileName.ToLower();
                    string ext = Path.GetExtension(filePath).ToLower();

                    // A file must pass both filters, a .bmd or .mpr extension and a lowercase name
                    // in requiredFiles, so Item.BMD qualifies as item.bmd but a renamed copy does
                    // not.
                    if (ext != ".bmd" && ext != ".mpr")
                    {
                        // Nếu không phải .bmd hoặc .mpr, bỏ qua
                        continue;
                    }

                    // Nếu không có trong requiredFiles -> bỏ qua
                    if (!requiredFiles.Contains(nameOnly)) continue;

                    // ĐỌC DỮ LIỆU THÔ
                    byte[] data = File.ReadAllBytes(filePath);

                    // MÃ HÓA IGCN (XOR-NOT)
                    // Áp dụng cho tất cả các file game
                    for (int i = 0; i < data.Length; i++)
                    {
                        // Key byte i mod 32 is XORed in and the result inverted; for example, data
                        // 0x00 with key character '3' (0x33) gives ~0x33 = 0xCC, and the same step
                        // on 0xCC with 0x33 gives back 0x00, so the transform is its own inverse.
                        byte k = currentSecretKey[i % currentSecretKey.Length];
                        data[i] = (byte)~(data[i] ^ k);
                    }


                    // With no output folder the result overwrites the source file in place, since
                    // the name is unchanged.
                    string output = Path.Combine(
                        string.IsNullOrEmpty(outputDir) ? Path.GetDirectoryName(filePath) : outputDir, 
                        fileName
                    );
                    File.WriteAllBytes(output, data);
                    // Luôn lưu tên file đã mã hóa bằng chữ thường
                    encryptedFileNames.Add(fileName.ToLower());
                    count++;
                }

                string msg = $"{GetLang("STR_PROCESS_DONE", "Đã tạo thành công")} {count}";
                // The manifest goes to the output folder, or else beside the first list entry that
                // still exists, falling back to the first entry's folder.
                string outputDirForDat = string.IsNullOrEmpty(outputDir) ? Path.GetDirectoryName(listFiles.Items.Cast<string>().FirstOrDefault(File.Exists) ?? listFiles.Items[0].ToString()) : outputDir;
                // Written after the loop even when count is zero, so it lists exactly this run's
                // names and replaces any earlier manifest in that folder.
                WriteSolravikMuDat(outputDirForDat, encryptedFileNames, baseKeyBytes);
                MessageBox.Show(msg, GetLang("STR_SUCCESS", "Thành công"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                // The list is cleared only on success; after an exception it stays, files written
                // before the failure remain changed, and no manifest is written.
                listFiles.Items.Clear(); UpdateStatus();
            }
            catch (Exception ex) { MessageBox.Show(GetLang("STR_ERR_PROCESS", "Lỗi xử lý") + ": " + ex.Message, GetLang("STR_ERROR", "Lỗi"), MessageBoxButtons.OK, MessageBoxIcon.Error); }
        }

        private void UpdateStatus()
        {
            string fmt = GetLang("STR_STATUS_COUNT", "Số lượng file: {0}");
            lblStatus.Text = string.Format(fmt, listFiles.Items.Count);
        }

        private void tools_1_Load(object sender, EventArgs e) => UpdateStatus();

        private byte[] DeriveKey(byte[] baseKey, byte[] salt, int size)
        {
            // PBKDF2 with HMAC-SHA256 and 50000 iterations, so the same base key, salt and size
            // always give the same bytes.
            using (var kdf = new Rfc2898DeriveBytes(baseKey, salt, 50000, HashAlgorithmName.SHA256))
                return kdf.GetBytes(size);
        }

        private void WriteSolravikMuDat(string outputDir, List<string> encryptedFiles, byte[] rawKey)
        {
            // Chuyển danh sách thành string
            string list = string.Join("\n", encryptedFiles.Select(x => x.ToLower()));
            // Names are joined with a newline and no trailing separator, and an empty list gives
            // zero bytes, which PKCS7 pads to one 16-byte block.
            byte[] plainData = Encoding.UTF8.GetBytes(list);

            // Tạo salt và iv
            byte[] salt = new byte[16];
            byte[] iv = new byte[16];
            using (var rng = RandomNumberGenerator.Create())
            {
                // A fresh random salt and IV for each write, both stored in the file so a reader
                // can rebuild the AES key.
                rng.GetBytes(salt);
                rng.GetBytes(iv);
            }

            // Derive keys
            byte[] aesKey = DeriveKey(rawKey, salt, 32);
            // The HMAC key uses a fixed salt, so unlike the AES key it is the same across runs for
            // a given Security Key.
            byte[] hmacKey = DeriveKey(rawKey, Encoding.UTF8.GetBytes("TSWMU_HMAC_SALT_2026"), 32);

            // Encrypt danh sách file
            byte[] cipher;
            using (var aes = Aes.Create())
            {
                aes.KeySize = 256;
                aes.BlockSize = 128;
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                aes.Key = aesKey;
                aes.IV = iv;

                using (var encryptor = aes.CreateEncryptor())
                {
                    cipher = encryptor.TransformFinalBlock(plainData, 0, plainData.Length);
                }
            }

            // Ghép magic + salt + iv + dữ liệu mã hóa
            byte[] magic = Encoding.ASCII.GetBytes("TSWMU2");
            // Layout is the 6-byte magic, 16-byte salt, 16-byte IV, then ciphertext; for example,
            // the list item.bmd (8 bytes) encrypts to 16 bytes, making the body 54 bytes.
            byte[] body = new byte[magic.Length + salt.Length + iv.Length + cipher.Length];

            Buffer.BlockCopy(magic, 0, body, 0, magic.Length);
            Buffer.BlockCopy(salt, 0, body, magic.Length, salt.Length);
            Buffer.BlockCopy(iv, 0, body, magic.Length + salt.Length, iv.Length);
            Buffer.BlockCopy(cipher, 0, body, magic.Length + salt.Length + iv.Length, cipher.Length);

            // HMAC signature
            byte[] sig;
            // The signature covers magic, salt, IV and ciphertext, so a reader checks it over all
            // but the final 32 bytes before decrypting.
            using (var hmac = new HMACSHA256(hmacKey))
                sig = hmac.ComputeHash(body);

            // Ghi file cuối cùng
            byte[] final = new byte[body.Length + sig.Length];
            // The HMAC's 32 bytes follow the body, so the example above ends at 86 bytes.
            Buffer.BlockCopy(body, 0, final, 0, body.Length);
            Buffer.BlockCopy(sig, 0, final, body.Length, sig.Length);

            File.WriteAllBytes(Path.Combine(outputDir, "tswmu.dat"), final);
        }

        protected override void Dispose(bool disposing)
        {
            // The timer is stopped and disposed here because it was never added to components, so
            // the container would not release it.
            if (disposing && folderScanTimer != null)
            {
                folderScanTimer.Stop();
                folderScanTimer.Dispose();
            }
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        #region Designer generated code
        private void InitializeComponent()
        {
            this.listFiles = new System.Windows.Forms.ListBox();
            this.btnAddFiles = new System.Windows.Forms.Button();
            this.btnAddFolder = new System.Windows.Forms.Button();
            this.btnProcess = new System.Windows.Forms.Button();
            this.btnClear = new System.Windows.Forms.Button();
            this.txtOutputDir = new System.Windows.Forms.TextBox();
            this.btnBrowseOutput = new System.Windows.Forms.Button();
            this.lblStatus = new System.Windows.Forms.Label();
            this.btnCheckFiles = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // btnCheckFiles
            this.btnCheckFiles.Location = new System.Drawing.Point(224, 165);
            this.btnCheckFiles.Name = "btnCheckFiles";
            this.btnCheckFiles.Size = new System.Drawing.Size(100, 30);
            this.btnCheckFiles.TabIndex = 8;
            this.btnCheckFiles.Text = GetLang("STR_CHECK_FILES", "Kiểm tra");
            this.btnCheckFiles.UseVisualStyleBackColor = true;
            this.btnCheckFiles.Click += new System.EventHandler(this.btnCheckFiles_Click);
            // 
            // listFiles
            // 
            this.listFiles.FormattingEnabled = true;
            this.listFiles.Location = new System.Drawing.Point(12, 12);
            this.listFiles.Name = "listFiles";
            this.listFiles.Size = new System.Drawing.Size(460, 147);
            this.listFiles.TabIndex = 0;
            // 
            // btnAddFiles
            // 
            this.btnAddFiles.Location = new System.Drawing.Point(12, 165);
            this.btnAddFiles.Name = "btnAddFiles";
            this.btnAddFiles.Size = new System.Drawing.Size(100, 30);
            this.btnAddFiles.TabIndex = 1;
            this.btnAddFiles.Text = "Add Files";
            this.btnAddFiles.Click += new System.EventHandler(this.btnAddFiles_Click);
            // 
            // btnAddFolder
            // 
            this.btnAddFolder.Location = new System.Drawing.Point(118, 165);
            this.btnAddFolder.Name = "btnAddFolder";
            this.btnAddFolder.Size = new System.Drawing.Size(100, 30);
            this.btnAddFolder.TabIndex = 2;
            this.btnAddFolder.Text = "Add Folder";
            this.btnAddFolder.Click += new System.EventHandler(this.btnAddFolder_Click);
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(372, 165);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(100, 30);
            this.btnClear.TabIndex = 3;
            this.btnClear.Text = "Clear All";
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // txtOutputDir
            // 
            this.txtOutputDir.Location = new System.Drawing.Point(12, 205);
            this.txtOutputDir.Name = "txtOutputDir";
            this.txtOutputDir.Size = new System.Drawing.Size(354, 20);
            this.txtOutputDir.TabIndex = 4;
            // 
            // btnBrowseOutput
            // 
            this.btnBrowseOutput.Location = new System.Drawing.Point(372, 203);
            this.btnBrowseOutput.Name = "btnBrowseOutput";
            this.btnBrowseOutput.Size = new System.Drawing.Size(100, 23);
            this.btnBrowseOutput.TabIndex = 5;
            this.btnBrowseOutput.Text = "Browse";
            this.btnBrowseOutput.Click += new System.EventHandler(this.btnBrowseOutput_Click);
            // 
            // btnProcess
            // 
            this.btnProcess.BackColor = System.Drawing.Color.DodgerBlue;
            this.btnProcess.ForeColor = System.Drawing.Color.White;
            this.btnProcess.Location = new System.Drawing.Point(12, 235);
            this.btnProcess.Name = "btnProcess";
            this.btnProcess.Size = new System.Drawing.Size(460, 40);
            this.btnProcess.TabIndex = 6;
            this.btnProcess.Text = "PROCESS NOW";
            this.btnProcess.UseVisualStyleBackColor = false;
            this.btnProcess.Click += new System.EventHandler(this.btnProcess_Click);
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new System.Drawing.Point(12, 280);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(40, 13);
            this.lblStatus.TabIndex = 7;
            this.lblStatus.Text = "Status";
            // 
            // tools_1
            // 
            this.ClientSize = new System.Drawing.Size(484, 311);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.btnProcess);
            this.Controls.Add(this.btnBrowseOutput);
            this.Controls.Add(this.txtOutputDir);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.btnAddFolder);
            this.Controls.Add(this.btnAddFiles);
            this.Controls.Add(this.listFiles);
            this.Controls.Add(this.btnCheckFiles);
            this.Name = "tools_1";
            this.Load += new System.EventHandler(this.tools_1_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// Reads a value from an INI file through kernel32; used for the SecurityKey setting.
        /// </summary>
        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern int GetPrivateProfileString(string section, string key, string def, System.Text.StringBuilder retVal, int size, string filePath);

        // Các thành phần UI
        private System.Windows.Forms.ListBox listFiles;
        private System.Windows.Forms.Button btnAddFiles;
        private System.Windows.Forms.Button btnAddFolder;
        private System.Windows.Forms.Button btnProcess;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.TextBox txtOutputDir;
        private System.Windows.Forms.Button btnBrowseOutput;
        private System.Windows.Forms.Label lblStatus;
        /// <summary>
        /// Config.ini beside the executable, read at construction and again on each processing run.
        /// </summary>
        private string iniPath = System.IO.Path.Combine(Application.StartupPath, "Config.ini");

        // Thuộc tính cho kiểm tra file game
        private string selectedFolderPath = "";
        private System.Windows.Forms.Button btnCheckFiles;
        /// <summary>
        /// Lowercase names of required files found by the last scan, cleared and refilled on every
        /// refresh and read by the draw handler.
        /// </summary>
        private readonly HashSet<string> foundRequiredFiles = new HashSet<string>();
        /// <summary>
        /// 27 lowercase names, 26 of them .bmd plus lang.mpr; callers lowercase the other side
        /// because this array's Contains is case-sensitive.
        /// </summary>
        private readonly string[] requiredFiles = new string[] {
            "arcabattlescript.bmd", "excellentcommonoption.bmd", "excellentwingoption.bmd", "helpdata.bmd",
            "infotooltip.bmd", "infotooltiptext.bmd", "item.bmd", "itemleveltooltip.bmd", "itemsetoptiontext.bmd",
            "itemtooltip.bmd", "itemtooltiptext.bmd", "movereq.bmd", "muunrenderinfo.bmd", "npcdialogue.bmd",
            "playguide.bmd", "quest.bmd", "questwords.bmd", "serverlist.bmd", "skill.bmd", "skilltooltiptext.bmd",
            "socketitem.bmd", "statoption.bmd", "statoptiontext.bmd", "serverinfo.bmd", "ruudshopviewinfo.bmd",
            "mix.bmd", "lang.mpr"
        };
    }
}
