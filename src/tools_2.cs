/*
 * A Windows Forms tool that collects game data files into a list and writes a transformed copy of
 * each one. Files come either from a file picker or from scanning a chosen folder against a fixed
 * set of required names. The scan records which required names it found so the owner-drawn list
 * can color them, and it repeats every 20 seconds until adding files by hand, clearing the list or
 * losing the folder stops the timer. Processing rereads SecurityKey from Config.ini, hashes it
 * into a hex string and XORs and inverts every byte with that string. The transform undoes itself,
 * so the same step both adds and strips the .enc suffix.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace SOLRAVIK
{
    public class tools_2 : Form
    {
        #region Native methods
        /// <summary>
        /// Reads a value from an INI file into retVal. If the section or key is absent it returns
        /// def, and values longer than the given size are cut off.
        /// </summary>
        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);
        #endregion

        /// <summary>
        /// Holds the UTF-8 bytes of the 32-character uppercase hex MD5 of the configured key, so it
        /// is 32 bytes long whenever it is set. It stays null until a non-empty key is read.
        /// </summary>
        private byte[] currentSecretKey;
        /// <summary>
        /// Config.ini sits beside the executable. Both LoadUserSecurityKey and btnProcess_Click
        /// read SecurityKey from it.
        /// </summary>
        private string iniPath = Path.Combine(Application.StartupPath, "Config.ini");
        /// <summary>
        /// Created on the first folder pick and reused after that. Each tick rescans
        /// selectedFolderPath, which rebuilds the list.
        /// </summary>
        private Timer folderScanTimer;

        /// <summary>
        /// An empty value means no folder has been chosen. RefreshRequiredFileList refuses to scan
        /// in that case.
        /// </summary>
        private string selectedFolderPath = ""; // Lưu folder đã chọn
        private readonly string[] requiredFiles = new System.String[] // <- khởi tạo từ đầu
        {
            "ExcellentCommonOption.bmd",
            "ExcellentWingOption.bmd",
            "HelpData.bmd",
            "InfoTooltip.bmd",
            "InfoTooltipText.bmd",
            "item.bmd",
            "itemsetoption.bmd",
            "itemsetoption.out.bmd",
            "ItemSetOptionText.bmd",
            "ItemSetType.bmd",
            "ItemToolTip.bmd",
            "ItemTooltipText.bmd",
            "JewelOfHarmonyOption.bmd",
            "JewelOfHarmonySmelt.bmd",
            "MasterSkillTooltip.bmd",
            "MuunInfo.bmd",
            "MuunOption.bmd",
            "MuunRenderInfo.bmd",
            "Quest.bmd",
            "QuestWords.bmd",
            "RuudShopViewInfo.bmd",
            "ServerList.bmd",
            "SkillTooltipText.bmd",
            "SocketItem.bmd",
            "StatOptionText.bmd",
            "lang.mpr"
        };
        /// <summary>
        /// Holds the lower-cased names of required files that the last scan found. It is filled
        /// only by RefreshRequiredFileList and read by listFiles_DrawItem to pick green.
        /// </summary>
        private readonly HashSet<string> foundRequiredFiles = new HashSet<string>();

        #region Designer fields
        private System.ComponentModel.IContainer components = null;
        private ListBox listFiles;
        private Button btnAddFiles;
        private Button btnAddFolder;
        private Button btnProcess;
        private Button btnClear;
        private TextBox txtOutputDir;
        private Button btnBrowseOutput;
        private Label lblStatus;
        private Button btnCheckFiles;
        #endregion

        #region Constructor
        /// <summary>
        /// The language must be set and loaded before InitializeComponent runs, because
        /// InitializeComponent already calls GetLang for the check button's text.
        /// </summary>
        public tools_2(string lang = "")
        {
            if (!String.IsNullOrEmpty(lang)) RuntimeState.CurrentLanguage = lang;
            RuntimeState.LoadLanguages();

            InitializeComponent();

            // Gán listFiles
            this.listFiles.DrawMode = DrawMode.OwnerDrawFixed;
            // Drawing is owner-drawn so each entry can be colored by its scan status; the list's
            // default rendering would show no color.
            this.listFiles.DrawItem += new DrawItemEventHandler(listFiles_DrawItem);

            // Load Icon
            this.Icon = Properties.Resources.logo;

            this.Font = new System.Drawing.Font("Segoe UI", 9F);

            LoadUserSecurityKey();
            ApplyLanguage();
        }

        /// <summary>
        /// Passes the current language back in, so that the first constructor's assignment writes
        /// the same value again.
        /// </summary>
        public tools_2() : this(RuntimeState.CurrentLanguage) { }
        #endregion

        #region FormEvents
        private void listFiles_DrawItem(object sender, DrawItemEventArgs e)
        {
            // Index is -1 when the list is empty, and there is no item to draw.
            if (e.Index < 0) return;

            e.DrawBackground();

            string text = listFiles.Items[e.Index].ToString();
            // Entries may be full paths or bare names. Both reduce to a lower-case file name,
            // which matches the keys in foundRequiredFiles.
            string fileName = Path.GetFileName(text).ToLower();

            Color color;
            // Green means the last scan found it. Red means it is a required name with no file
            // behind it. Gray means anything else, such as a file added by hand that is not on the
            // list.
            if (foundRequiredFiles.Contains(fileName))
                color = Color.Green; // file có trong folder
            else if (requiredFiles.Contains(fileName, StringComparer.OrdinalIgnoreCase))
                color = Color.Red;   // file thiếu
            else
                color = Color.Gray;  // file random

            using (Brush brush = new SolidBrush(color))
            {
                e.Graphics.DrawString(text, e.Font, brush, e.Bounds);
            }

            e.DrawFocusRectangle();
        }

        private void btnCheckFiles_Click(object sender, EventArgs e)
        {
            RefreshRequiredFileList();
        }

        private void RefreshRequiredFileList()
        {
            // Also stops the periodic scan, so a folder that was deleted or renamed does not pop
            // this message every 20 seconds.
            if (string.IsNullOrEmpty(selectedFolderPath) || !Directory.Exists(selectedFolderPath))
            {
                folderScanTimer?.Stop();
                MessageBox.Show("Chưa chọn thư mục!");
                return;
            }

            listFiles.Items.Clear();
            foundRequiredFiles.Clear();

            // Lấy danh sách tất cả file trong folder
            var filesInFolder = Directory.GetFiles(selectedFolderPath);
            // Keys are lower-cased so that lookups against requiredFiles ignore case. For example,
            // ITEM.BMD on disk matches the entry item.bmd.
            var filesDict = filesInFolder.ToDictionary(f => Path.GetFileName(f).ToLower(), f => f);

            // Duyệt theo requiredFiles
            foreach (var req in requiredFiles)
            {
                // The list is rebuilt in requiredFiles order. Files in the folder that are not
                // required are left out entirely.
                string lowerReq = req.ToLower();
                if (filesDict.ContainsKey(lowerReq))
                {
                    foundRequiredFiles.Add(lowerReq);
                    listFiles.Items.Add(filesDict[lowerReq]); // full path
                }
                else
                {
                    // File thiếu
                    listFiles.Items.Add(req);
                }
            }

            UpdateStatus();
            listFiles.Invalidate(); // vẽ lại
        }
        #endregion

        #region Logic Methods
        private void LoadUserSecurityKey()
        {
            StringBuilder retVal = new StringBuilder(255);
            // The buffer holds at most 255 characters. A missing key yields an empty string, which
            // leaves currentSecretKey unchanged.
            GetPrivateProfileString("Settings", "SecurityKey", "", retVal, 255, iniPath);
            string rawKey = retVal.ToString();

            if (!String.IsNullOrEmpty(rawKey))
            {
                string finalCode = PortalHash(rawKey);
                currentSecretKey = Encoding.UTF8.GetBytes(finalCode);
            }
        }

        /// <summary>
        /// Returns the MD5 of the UTF-8 input as 32 uppercase hex digits. Those characters, not the
        /// raw 16 hash bytes, become the key bytes.
        /// </summary>
        private string PortalHash(string input)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] inputBytes = Encoding.UTF8.GetBytes(input);
                byte[] hashBytes = md5.ComputeHash(inputBytes);
                StringBuilder sb = new StringBuilder();
                // X2 writes each byte as two uppercase hex digits, so a hash byte of 0x0A becomes
                // 0A.
                foreach (byte b in hashBytes) sb.Append(b.ToString("X2"));
                return sb.ToString();
            }
        }

        private void ApplyLanguage()
        {
            // The designer's English captions are replaced here by localized text, with Vietnamese
            // fallbacks if the key is missing.
            this.Text = GetLang("STR_TOOL1_TITLE", "Mã hóa File Game (IGCN)");
            btnAddFiles.Text = GetLang("STR_ADD_FILES", "Thêm File");
            btnAddFolder.Text = GetLang("STR_ADD_FOLDER", "Thêm Thư Mục");
            btnProcess.Text = GetLang("STR_PROCESS", "BẮT ĐẦU XỬ LÝ");
            btnClear.Text = GetLang("STR_CLEAR", "Xóa Danh Sách");
            btnBrowseOutput.Text = GetLang("STR_BROWSE", "Chọn Nơi Lưu");
            UpdateStatus();
        }

        private String GetLang(String key, String def)
        {
            return RuntimeState.GetLanguageString(key, def);
        }
        #endregion

        #region Event Handlers
        private void btnAddFiles_Click(object sender, EventArgs e)
        {
            // The first filter entry limits the picker to .bmd, .mpr, .txt and .enc files. The
            // second entry allows any file.
            String filter = String.Format("{0}|*.bmd;*.mpr;*.txt;*.enc|{1}|*.*", GetLang("STR_FILTER_GAME", "Game Files"), GetLang("STR_FILTER_ALL", "All Files"));
            OpenFileDialog ofd = new OpenFileDialog { Multiselect = true, Filter = filter };
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                // Người dùng tự thêm file: dừng quét thư mục để lần quét sau không xóa danh sách này
                folderScanTimer?.Stop();
                foreach (string file in ofd.FileNames)
                    if (!listFiles.Items.Contains(file)) listFiles.Items.Add(file);
                UpdateStatus();
            }
        }

        private void btnAddFolder_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog fbd = new FolderBrowserDialog())
            {
                if (fbd.ShowDialog() == DialogResult.OK)
                {
                    // Every pick replaces the previous folder. The timer keeps a single Tick
                    // handler and simply scans whichever folder is current.
                    selectedFolderPath = fbd.SelectedPath;

                    // Gọi refresh file ngay lập tức
                    RefreshRequiredFileList();

                    // ---------- Khởi tạo timer auto_refresh nếu chưa
                    if (folderScanTimer == null)
                    {
                        // The timer is created only once, so repeated folder picks do not stack
                        // extra Tick handlers.
                        folderScanTimer = new Timer();
                        folderScanTimer.Interval = 20000; // 20 giây
                        folderScanTimer.Tick += (s, ev) => RefreshRequiredFileList();
                    }

                    // Bắt đầu timer
                    folderScanTimer.Start();
                }
            }
        }

        private void btnBrowseOutput_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog fbd = new FolderBrowserDialog())
            {
                if (fbd.ShowDialog() == DialogResult.OK) txtOutputDir.Text = fbd.SelectedPath;
            }
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            // Without stopping the timer, the next tick would refill the list from the folder.
            folderScanTimer?.Stop();
            listFiles.Items.Clear();
            UpdateStatus();
        }

        private void btnProcess_Click(object sender, EventArgs e)
        {
            if (listFiles.Items.Count == 0) return;

            // 1. Lấy Key mới nhất từ Config
            StringBuilder rawKeyBuilder = new StringBuilder(255);
            // The key is read again on every run, so edits to Config.ini take effect without
            // reopening the form.
            GetPrivateProfileString("Settings", "SecurityKey", "", rawKeyBuilder, 255, iniPath);
            string rawKey = rawKeyBuilder.ToString();

            if (String.IsNullOrEmpty(rawKey))
            {
                MessageBox.Show(GetLang("STR_ERR_NO_KEY", "Chưa có Security Key trong Config.ini!"), GetLang("STR_ERROR", "Lỗi"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // 2. CHỐT KEY THỰC THI (Dùng đúng logic Portal)
            string finalCode = PortalHash(rawKey);
            // The key is never empty here: rawKey is non-empty, and its hash always gives 32
            // bytes, so the modulo on the next lines cannot divide by zero.
            currentSecretKey = Encoding.UTF8.GetBytes(finalCode);

            try
            {
                int count = 0;
                string outDir = txtOutputDir.Text.Trim();

                // Entries that do not name an existing file, such as bare names of missing
                // required files, are skipped and not counted.
                foreach (string file in listFiles.Items)
                {
                    if (!File.Exists(file)) continue;

                    byte[] data = File.ReadAllBytes(file);
                    // XOR đồng bộ 100% với Portal.cs
                    for (int i = 0; i < data.Length; i++)
                    {
                        byte k = currentSecretKey[i % currentSecretKey.Length];
                        // ~(d ^ k) applied twice gives d back, so this one transform both encodes
                        // and decodes. For example, with d = 0x41 and k = 0x30, 0x41 ^ 0x30 = 0x71
                        // and ~0x71 = 0x8E. Then 0x8E ^ 0x30 = 0xBE and ~0xBE = 0x41.
                        data[i] = (byte)(~(data[i] ^ k));
                    }

                    string name = Path.GetFileName(file);
                    string ext = Path.GetExtension(file).ToLower();
                    // An .enc input loses that suffix, and anything else gains it. For example,
                    // item.bmd becomes item.bmd.enc and item.bmd.enc becomes item.bmd. A blank
                    // output folder writes the result beside the source file.
                    string path = (ext == ".enc") 
                        ? Path.Combine(String.IsNullOrEmpty(outDir) ? Path.GetDirectoryName(file) : outDir, Path.GetFileNameWithoutExtension(name))
                        : Path.Combine(String.IsNullOrEmpty(outDir) ? Path.GetDirectoryName(file) : outDir, name + ".enc");

                    // An existing file at the target path is overwritten. Any exception ends the
                    // loop, and files already written stay on disk.
                    File.WriteAllBytes(path, data);
                    count++;
                }

                // Hiển thị code để đối soát trực tiếp lên thông báo
                string msg = String.Format("{0} {1}\n{2}: {3}", GetLang("STR_PROCESS_DONE", "Đã tạo thành công"), count, GetLang("STR_CODE_INFO", "Mã"), finalCode);
                MessageBox.Show(msg, GetLang("STR_SUCCESS", "Thành công"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                listFiles.Items.Clear();
                UpdateStatus();
            }
            catch (Exception ex)
            {
                MessageBox.Show(GetLang("STR_ERR_PROCESS", "Lỗi xử lý") + ": " + ex.Message, GetLang("STR_ERROR", "Lỗi"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion

        private void UpdateStatus()
        {
            string fmt = GetLang("STR_STATUS_COUNT", "Số lượng file: {0}");
            // The localized format is expected to contain {0}, which receives the list's item
            // count.
            lblStatus.Text = string.Format(fmt, listFiles.Items.Count);
        }

        private void tools_2_Load(object sender, EventArgs e)
        {
            this.UpdateStatus();
        }

        #region Designer
        protected override void Dispose(bool disposing)
        {
            // The timer was created in code and is not part of components, so it has to be stopped
            // and disposed here.
            if (disposing && folderScanTimer != null)
            {
                folderScanTimer.Stop();
                folderScanTimer.Dispose();
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.listFiles = new ListBox();
            this.btnAddFiles = new Button();
            this.btnAddFolder = new Button();
            this.btnProcess = new Button();
            this.btnClear = new Button();
            this.txtOutputDir = new TextBox();
            this.btnBrowseOutput = new Button();
            this.lblStatus = new Label();
            this.btnCheckFiles = new Button();
            this.SuspendLayout();
            // 
            // btnCheckFiles
            // 
            this.btnCheckFiles.Location = new Point(224, 165);
            this.btnCheckFiles.Name = "btnCheckFiles";
            this.btnCheckFiles.Size = new Size(100, 30);
            this.btnCheckFiles.TabIndex = 8;
            this.btnCheckFiles.Text = GetLang("STR_CHECK_FILES", "Kiểm tra");
            this.btnCheckFiles.UseVisualStyleBackColor = true;
            this.btnCheckFiles.Click += new EventHandler(this.btnCheckFiles_Click);
            // 
            // listFiles
            // 
            this.listFiles.FormattingEnabled = true;
            this.listFiles.Location = new Point(12, 12);
            this.listFiles.Name = "listFiles";
            this.listFiles.Size = new Size(460, 147);
            this.listFiles.TabIndex = 0;
            // 
            // btnAddFiles
            // 
            this.btnAddFiles.Location = new Point(12, 165);
            this.btnAddFiles.Name = "btnAddFiles";
            this.btnAddFiles.Size = new Size(100, 30);
            this.btnAddFiles.TabIndex = 1;
            this.btnAddFiles.Text = "Add Files";
            this.btnAddFiles.Click += new EventHandler(this.btnAddFiles_Click);
            // 
            // btnAddFolder
            // 
            this.btnAddFolder.Location = new Point(118, 165);
            this.btnAddFolder.Name = "btnAddFolder";
            this.btnAddFolder.Size = new Size(100, 30);
            this.btnAddFolder.TabIndex = 2;
            this.btnAddFolder.Text = "Add Folder";
            this.btnAddFolder.Click += new EventHandler(this.btnAddFolder_Click);
            // 
            // btnClear
            // 
            this.btnClear.Location = new Point(372, 165);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new Size(100, 30);
            this.btnClear.TabIndex = 3;
            this.btnClear.Text = "Clear All";
            this.btnClear.Click += new EventHandler(this.btnClear_Click);
            // 
            // txtOutputDir
            // 
            this.txtOutputDir.Location = new Point(12, 205);
            this.txtOutputDir.Name = "txtOutputDir";
            this.txtOutputDir.Size = new Size(354, 20);
            this.txtOutputDir.TabIndex = 4;
            // 
            // btnBrowseOutput
            // 
            this.btnBrowseOutput.Location = new Point(372, 203);
            this.btnBrowseOutput.Name = "btnBrowseOutput";
            this.btnBrowseOutput.Size = new Size(100, 23);
            this.btnBrowseOutput.TabIndex = 5;
            this.btnBrowseOutput.Text = "Browse";
            this.btnBrowseOutput.Click += new EventHandler(this.btnBrowseOutput_Click);
            // 
            // btnProcess
            // 
            this.btnProcess.BackColor = Color.DodgerBlue;
            this.btnProcess.ForeColor = Color.White;
            this.btnProcess.Location = new Point(12, 235);
            this.btnProcess.Name = "btnProcess";
            this.btnProcess.Size = new Size(460, 40);
            this.btnProcess.TabIndex = 6;
            this.btnProcess.Text = "PROCESS NOW";
            this.btnProcess.UseVisualStyleBackColor = false;
            this.btnProcess.Click += new EventHandler(this.btnProcess_Click);
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new Point(12, 280);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new Size(40, 13);
            this.lblStatus.TabIndex = 7;
            this.lblStatus.Text = "Status";
            // 
            // tools_2
            // 
            this.ClientSize = new Size(484, 311);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.btnProcess);
            this.Controls.Add(this.btnBrowseOutput);
            this.Controls.Add(this.txtOutputDir);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.btnAddFolder);
            this.Controls.Add(this.btnAddFiles);
            this.Controls.Add(this.listFiles);
            this.Controls.Add(this.btnCheckFiles);
            this.Name = "tools_2";
            this.Load += new EventHandler(this.tools_2_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
