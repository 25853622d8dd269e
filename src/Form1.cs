/*
 * Builds the application's main window: a header row of six painted label tabs, a main panel whose
 * content is swapped per tab, and a footer line. A 10 ms timer slides two red bars above and below
 * the header toward the hovered tab, or back to the selected one, using the shared position fields
 * that the mouse handlers update. Menu text and fonts come from RuntimeState's language strings.
 * The settings tab saves the chosen language and security key to Config.ini beside the executable
 * and restarts the application. It also reads and registers the account's server IP through
 * form-encoded POSTs built with DomainHelper.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using System.Net.Http;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Guna.UI2.WinForms;

namespace SOLRAVIK
{
    public class Form1 : Form
    {
        /// <summary>
        /// Created in SetupAnimation and never stopped, so it ticks for the life of the form.
        /// </summary>
        private Timer animationTimer;
        /// <summary>
        /// The width equals the 108-pixel spacing between tab X positions (20, 128, 236 … 560), so
        /// the tabs sit edge to edge.
        /// </summary>
        private const int MenuItemWidth = 108;
        private const int MenuItemHeight = 82;
        private const int MenuStartX = 20;
        private const int MenuStartY = 18;
        private const int HeaderHighlightHeight = 4;

        #region ================== WIN API CONFIG ==================
        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        /// <summary>
        /// The file path is fixed at construction: Config.ini in the application's startup folder.
        /// </summary>
        string iniPath = Path.Combine(Application.StartupPath, "Config.ini");
        #endregion

        #region ================== UI MEMBERS ==================
        private Panel highlightTop;
        private Panel highlightBottom;
        private Panel panelHeader, panelMain, panelFooter;
        private Label lblFooter;
        private Label btnHome, btnTools, btnSetting, btnAccount, btnShop, btnEvents;
        #endregion

        #region ================== STATE ==================
        /// <summary>
        /// The tag of the selected tab. It is used both to find that tab's label and as the
        /// language key of its title.
        /// </summary>
        private string currentMenuID = "STR_HOME";
        /// <summary>
        /// Read once in LoadConfig. The language Save button writes this value back, not the
        /// current text of the security textbox.
        /// </summary>
        private string savedSecurityKey = "";
        /// <summary>
        /// An empty value means no language box was clicked since the settings tab was last built.
        /// </summary>
        private string pendingLanguage = "";

        /// <summary>
        /// The bars' current horizontal position as a float, so fractional steps accumulate before
        /// rounding.
        /// </summary>
        private float highlightX = MenuStartX;
        private float targetX = MenuStartX;
        #endregion

        #region ================== FONTS ==================
        /// <summary>
        /// One regular and one bold font per language. GetCurrentFont picks from them by language
        /// code.
        /// </summary>
        private Font fontVN = new Font("Tahoma", 10, FontStyle.Regular);
        private Font fontEN = new Font("Arial", 10, FontStyle.Regular);
        private Font fontCN = new Font("Microsoft YaHei", 10, FontStyle.Regular);

        private Font fontTitleVN = new Font("Tahoma", 11, FontStyle.Bold);
        private Font fontTitleEN = new Font("Arial", 11, FontStyle.Bold);
        private Font fontTitleCN = new Font("Microsoft YaHei", 11, FontStyle.Bold);

        /// <summary>
        /// Pixels moved per timer tick. Going from tab 20 to tab 344 (324 px) takes exactly 18
        /// ticks.
        /// </summary>
        private float highlightSpeed = 18f;
        private float hoverTargetX = MenuStartX;
        private bool isHoveringMenu = false;
        #endregion

        private System.ComponentModel.IContainer components = null;

        public Form1()
        {
            // The steps below must run in this order: InitializeComponent creates panelHeader and
            // the labels that CreateHighlightBars, ApplyLanguage and SetupAnimation all use.
            InitializeComponent();
            this.Icon = SOLRAVIK.Properties.Resources.logo;

            RuntimeState.Initialize();
            LoadConfig();
            CreateHighlightBars();
            ApplyLanguage();
            SetupEvents();
            SetupAnimation();
            ShowHomeWeb();
        }

        private string Lang(string key, string fallback)
        {
            return RuntimeState.GetLanguageString(key, fallback);
        }

        private string GetCurrentLanguageCode()
        {
            // A null language counts as "vi", and the code is trimmed and lower-cased, so " EN "
            // becomes "en".
            return (RuntimeState.CurrentLanguage ?? "vi").Trim().ToLowerInvariant();
        }

        private string GetCurrentLanguageColumn()
        {
            // Any code other than "en" or "cn" falls back to the VN column.
            switch (GetCurrentLanguageCode())
            {
                case "en":
                    return "EN";
                case "cn":
                    return "CN";
                default:
                    return "VN";
            }
        }

        private void CreateHighlightBars()
        {
            // Both bars start over the home tab: the top one sits 4 px above the tabs (y 14) and
            // the bottom one directly below them (y 18 + 82 = 100).
            highlightTop = new Panel();
            highlightTop.Size = new Size(MenuItemWidth, HeaderHighlightHeight);
            highlightTop.BackColor = Color.Red;
            highlightTop.Left = MenuStartX;
            highlightTop.Top = MenuStartY - HeaderHighlightHeight;

            highlightBottom = new Panel();
            highlightBottom.Size = new Size(MenuItemWidth, HeaderHighlightHeight);
            highlightBottom.BackColor = Color.Red;
            highlightBottom.Left = MenuStartX;
            highlightBottom.Top = MenuStartY + MenuItemHeight;

            // The bars are added to panelHeader so they share the tabs' coordinate space.
            // BringToFront keeps them above the labels.
            panelHeader.Controls.Add(highlightTop);
            panelHeader.Controls.Add(highlightBottom);

            highlightTop.BringToFront();
            highlightBottom.BringToFront();

            highlightTop.Enabled = false;
            highlightBottom.Enabled = false;
        }

        private void SetupAnimation()
        {
            // Starts the bars at the selected tab with no motion, so nothing slides on first show.
            Control target = GetButtonByMenuID(currentMenuID);
            if (target != null)
            {
                highlightX = target.Left;
                targetX = target.Left;
                hoverTargetX = target.Left;
            }

            animationTimer = new Timer();
            animationTimer.Interval = 10;

            animationTimer.Tick += (s, e) =>
            {
                // Hovering overrides the selection as the target. When the hover ends, the bars
                // glide back to targetX.
                float useTarget = isHoveringMenu ? hoverTargetX : targetX;
                float distance = useTarget - highlightX;

                // Snaps to the target when it is within one step, so the bar never overshoots or
                // oscillates. For example, at 338 heading to 344 it lands on 344.
                if (Math.Abs(distance) <= highlightSpeed)
                    highlightX = useTarget;
                else
                    highlightX += Math.Sign(distance) * highlightSpeed;

                int finalX = (int)Math.Round(highlightX);

                Control targetBtn = null;

                if (isHoveringMenu)
                {
                    // The hovered tab is found by matching its Left to the truncated hover X. Only
                    // Labels qualify, so the bar Panels themselves are never matched.
                    foreach (Control c in panelHeader.Controls)
                    {
                        if (c is Label && c.Left == (int)hoverTargetX)
                        {
                            targetBtn = c;
                            break;
                        }
                    }
                }
                else
                {
                    targetBtn = GetButtonByMenuID(currentMenuID);
                }

                if (targetBtn != null)
                {
                    if (highlightTop != null)
                    {
                        highlightTop.Left = finalX;
                        // The bars are re-sized to the target tab every tick. They move
                        // horizontally by finalX and take their top and height from the tab.
                        highlightTop.Top = targetBtn.Top - 4;
                        highlightTop.Width = targetBtn.Width;
                    }

                    if (highlightBottom != null)
                    {
                        highlightBottom.Left = finalX;
                        highlightBottom.Top = targetBtn.Bottom;
                        highlightBottom.Width = targetBtn.Width;
                    }
                }
            };

            animationTimer.Start();
        }

        private Control GetButtonByMenuID(string menuID)
        {
            foreach (Control c in panelHeader.Controls)
            {
                // Tabs are identified by the menu ID stored in Tag. A tag with no matching label
                // returns null, and callers then skip the move.
                if (c is Label && c.Tag != null && c.Tag.ToString() == menuID)
                    return c;
            }
            return null;
        }

        private Font GetCurrentFont(bool isTitle = false)
        {
            switch (GetCurrentLanguageCode())
            {
                case "en":
                    return isTitle ? fontTitleEN : fontEN;
                case "cn":
                    return isTitle ? fontTitleCN : fontCN;
                default:
                    return isTitle ? fontTitleVN : fontVN;
            }
        }

        private void LoadConfig()
        {
            try
            {
                // A 255-character buffer. Longer stored keys are cut to fit by
                // GetPrivateProfileString.
                StringBuilder sbKey = new StringBuilder(255);

                // KHÔNG ĐỌC LANGUAGE, CHỈ ĐỌC KEY
                GetPrivateProfileString("Settings", "SecurityKey", "", sbKey, 255, iniPath);
                // Only the key is read here. A missing key yields the empty default, and any
                // failure also leaves it empty.
                savedSecurityKey = sbKey.ToString();
            }
            catch
            {
                savedSecurityKey = "";
            }
        }

        /// <summary>
        /// Both values go to the Settings section, the same one LoadConfig reads the key from.
        /// </summary>
        private void SaveConfig(string lang, string secKey)
        {
            WritePrivateProfileString("Settings", "Language", lang, iniPath);
            WritePrivateProfileString("Settings", "SecurityKey", secKey, iniPath);
        }

        private void ApplyLanguage()
        {
            Font mainFont = GetCurrentFont(false);

            // The two arrays are parallel: each label's tag sits at the same index and doubles as
            // its fallback text when no translation exists.
            Label[] lbls = { btnHome, btnTools, btnSetting, btnAccount, btnShop, btnEvents };
            string[] tags = { "STR_HOME", "STR_TOOLS", "STR_SETTING", "STR_ACCOUNT", "STR_SHOP", "STR_EVENTS" };

            for (int i = 0; i < lbls.Length; i++)
            {
                lbls[i].Font = mainFont;
                lbls[i].Text = Lang(tags[i], tags[i]);
                lbls[i].Invalidate();
            }

            // The footer uses the language font's family at a smaller 9 pt size. A new Font is
            // made on each call.
            lblFooter.Font = new Font(mainFont.FontFamily, 9, FontStyle.Regular);
            lblFooter.Text = Lang("STR_FOOTER", "");

            panelMain.Invalidate();
        }

        private void SetupEvents()
        {
            // These run alongside Menu_Click, which ConfigureMenuButton attached earlier, so a
            // click first moves the highlight state and then swaps the main panel.
            btnHome.Click += (s, e) => ShowHomeWeb();
            btnTools.Click += (s, e) => ShowTools();
            btnSetting.Click += (s, e) => ShowSetting();
            btnAccount.Click += (s, e) => ShowAccount();
            btnShop.Click += (s, e) => ShowShop();
            btnEvents.Click += (s, e) => ShowEvents();

            panelMain.Paint += panelMain_Paint;
        }

        private void Menu_Click(object sender, EventArgs e)
        {
            Label btn = sender as Label;
            if (btn == null) return;

            // The highlight state is set here directly. isHoveringMenu is cleared so the timer
            // heads for the clicked tab rather than the hover target.
            currentMenuID = btn.Tag.ToString();
            targetX = btn.Left;
            hoverTargetX = btn.Left;
            isHoveringMenu = false;

            if (highlightTop != null) highlightTop.BringToFront();
            if (highlightBottom != null) highlightBottom.BringToFront();
        }

        private void Menu_MouseEnter(object sender, EventArgs e)
        {
            Label btn = sender as Label;
            if (btn == null) return;

            // Only the hover target changes. targetX keeps the selected tab so the bars can return
            // to it.
            isHoveringMenu = true;
            hoverTargetX = btn.Left;

            if (highlightTop != null) highlightTop.BringToFront();
            if (highlightBottom != null) highlightBottom.BringToFront();
        }

        private void panelHeader_MouseLeave(object sender, EventArgs e)
        {
            isHoveringMenu = false;

            // The bars go back to the selected tab once the mouse leaves the header.
            Control target = GetButtonByMenuID(currentMenuID);
            if (target != null)
                targetX = target.Left;
        }

        /// <summary>
        /// Each Show* method calls this to record the tab. It sets targetX but not hoverTargetX,
        /// and invalidates the labels so their Paint handlers redraw.
        /// </summary>
        private void SetActiveTab(Label activeBtn, string menuID)
        {
            currentMenuID = menuID;
            targetX = activeBtn.Left;

            Label[] lbls = { btnHome, btnTools, btnSetting, btnAccount, btnShop, btnEvents };
            foreach (Label lbl in lbls) lbl.Invalidate();

            panelHeader.Invalidate();
            panelMain.Invalidate();
        }

        private void Header_Paint(object sender, PaintEventArgs e)
        {
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(33, 0, 51)))
            {
                e.Graphics.FillRectangle(brush, panelHeader.ClientRectangle);
            }
        }

        private void ShowHomeWeb()
        {
            SetActiveTab(btnHome, "STR_HOME");
            // Clearing first keeps at most one content control in panelMain. That also suppresses
            // the placeholder border in panelMain_Paint.
            panelMain.Controls.Clear();

            WebBrowser web = new WebBrowser();
            web.Dock = DockStyle.Fill;
            web.ScriptErrorsSuppressed = true;
            string url = DomainHelper.BuildUrl("/home");

            try
            {
                // Navigation errors are swallowed, so a bad URL leaves an empty browser rather
                // than an exception.
                web.Navigate(url);
            }
            catch
            {
            }

            panelMain.Controls.Add(web);
        }

        private void ShowTools()
        {
            SetActiveTab(btnTools, "STR_TOOLS");

            panelMain.Controls.Clear();

            PurchasedToolsView view = new PurchasedToolsView();
            view.Dock = DockStyle.Fill;

            panelMain.Controls.Add(view);
        }

        private void ShowAccount()
        {
            SetActiveTab(btnAccount, "STR_ACCOUNT");

            panelMain.Controls.Clear();
            // Receives the form's Lang and GetCurrentFont as delegates, so it draws text in the
            // current language.
            TaiKhoan acc = new TaiKhoan(Lang, GetCurrentFont);
            acc.Dock = DockStyle.Fill;

            panelMain.Controls.Add(acc);
        }

        private void ShowShop()
        {
            SetActiveTab(btnShop, "STR_SHOP");

            panelMain.Controls.Clear();

            ShopView shop = new ShopView();
            shop.Dock = DockStyle.Fill;

            panelMain.Controls.Add(shop);
        }

        private void ShowEvents()
        {
            SetActiveTab(btnEvents, "STR_EVENTS");

            panelMain.Controls.Clear();

            ThongBao thongbao = new ThongBao();
            thongbao.Dock = DockStyle.Fill;

            panelMain.Controls.Add(thongbao);
        }

        private void panelMain_Paint(object sender, PaintEventArgs e)
        {
            // The border and title are drawn only when panelMain is empty and the account tab is
            // not selected. Every Show* method adds a child control, so they appear only before
            // content is added.
            if (currentMenuID == "STR_ACCOUNT") return;

            // Nếu đã load WebBrowser hoặc PlaceholderForm thì không vẽ border
            if (panelMain.Controls.Count > 0)
                return;

            Graphics g = e.Graphics;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

            using (Pen dash = new Pen(Color.FromArgb(200, 200, 200), 1))
            {
                Font titleFont = GetCurrentFont(true);
                string text = Lang(currentMenuID, currentMenuID);

                Size sz = System.Windows.Forms.TextRenderer.MeasureText(text, titleFont);

                int borderDistance = 10;
                // The box is inset 10 px on each side. A 700x310 panel gives a box 678 wide and
                // 288 tall.
                int rectW = panelMain.Width - borderDistance * 2 - 2;
                int rectH = panelMain.Height - borderDistance * 2 - 2;

                // Centers the title over the box. With an 80-px-wide title, textX = 10 + 339 − 40
                // = 309, and the top line breaks from 299 to 399.
                int textX = borderDistance + rectW / 2 - sz.Width / 2;

                // Vẽ border kiểu cũ
                g.DrawLine(dash, borderDistance, borderDistance, textX - 10, borderDistance);
                g.DrawLine(dash, textX + sz.Width + 10, borderDistance, borderDistance + rectW, borderDistance);
                g.DrawLine(dash, borderDistance + rectW, borderDistance, borderDistance + rectW, borderDistance + rectH);
                g.DrawLine(dash, borderDistance + rectW, borderDistance + rectH, borderDistance, borderDistance + rectH);
                g.DrawLine(dash, borderDistance, borderDistance + rectH, borderDistance, borderDistance);

                // The title is raised by half its height so it straddles the top border line.
                g.DrawString(text, titleFont, Brushes.Black, textX, borderDistance - sz.Height / 2);
            }
        }


        // Mở web page trong panelMain
        public void OpenWebPage(string url)
        {
            // Replaces the panel content without changing the selected tab or highlight state.
            panelMain.Controls.Clear();

            WebBrowser webBrowser = new WebBrowser();
            webBrowser.Dock = DockStyle.Fill;
            webBrowser.ScriptErrorsSuppressed = true;
            webBrowser.Navigate(url);

            panelMain.Controls.Add(webBrowser);
        }

        #region ================== DISPOSE ==================
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Lays out a 700x450 fixed-size window: the header is docked top at 110 px, the footer
        /// docked bottom at 30 px, and the main panel fills the remaining 310 px. panelMain is
        /// added first so it docks last and fills only the space the header and footer leave. The
        /// six tabs are placed 108 px apart starting at MenuStartX.
        /// </summary>
        private void InitializeComponent()
        {
            panelHeader = new Panel();
            btnEvents = new Label();
            btnShop = new Label();
            btnAccount = new Label();
            btnSetting = new Label();
            btnTools = new Label();
            btnHome = new Label();
            panelMain = new Panel();
            panelFooter = new Panel();
            lblFooter = new Label();
            panelHeader.SuspendLayout();
            panelFooter.SuspendLayout();
            SuspendLayout();
            // 
            // panelHeader
            // 
            panelHeader.BackColor = Color.FromArgb(33, 0, 51);
            panelHeader.Controls.Add(btnEvents);
            panelHeader.Controls.Add(btnShop);
            panelHeader.Controls.Add(btnAccount);
            panelHeader.Controls.Add(btnSetting);
            panelHeader.Controls.Add(btnTools);
            panelHeader.Controls.Add(btnHome);
            panelHeader.Dock = DockStyle.Top;
            panelHeader.Location = new Point(0, 0);
            panelHeader.Name = "panelHeader";
            panelHeader.Size = new Size(700, 110);
            panelHeader.TabIndex = 0;
            panelHeader.Paint += Header_Paint;
            panelHeader.MouseLeave += panelHeader_MouseLeave;
            ConfigureMenuButton(btnHome, "\uE80F", "STR_HOME", MenuStartX);
            ConfigureMenuButton(btnTools, "\uE9F9", "STR_TOOLS", 128);
            ConfigureMenuButton(btnSetting, "\uE713", "STR_SETTING", 236);
            ConfigureMenuButton(btnAccount, "\uE77B", "STR_ACCOUNT", 344);
            ConfigureMenuButton(btnShop, "\uE719", "STR_SHOP", 452);
            ConfigureMenuButton(btnEvents, "\uE7ED", "STR_EVENTS", 560);
            // 
            // panelMain
            // 
            panelMain.BackColor = Color.White;
            panelMain.Dock = DockStyle.Fill;
            panelMain.Location = new Point(0, 110);
            panelMain.Name = "panelMain";
            panelMain.Size = new Size(700, 310);
            panelMain.TabIndex = 1;
            // 
            // panelFooter
            // 
            panelFooter.BackColor = Color.FromArgb(0, 123, 255);
            panelFooter.Controls.Add(lblFooter);
            panelFooter.Dock = DockStyle.Bottom;
            panelFooter.Location = new Point(0, 420);
            panelFooter.Name = "panelFooter";
            panelFooter.Size = new Size(700, 30);
            panelFooter.TabIndex = 2;
            // 
            // lblFooter
            // 
            lblFooter.Dock = DockStyle.Fill;
            lblFooter.ForeColor = Color.White;
            lblFooter.Location = new Point(0, 0);
            lblFooter.Name = "lblFooter";
            lblFooter.Size = new Size(700, 30);
            lblFooter.TabIndex = 0;
            lblFooter.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // Form1
            // 
            AutoScaleDimensions = new SizeF(7F, 16F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(700, 450);
            Controls.Add(panelMain);
            Controls.Add(panelFooter);
            Controls.Add(panelHeader);
            Font = new Font("Tahoma", 9F);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            Name = "Form1";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "SOLRAVIK TOOLS MU";
            panelHeader.ResumeLayout(false);
            panelFooter.ResumeLayout(false);
            ResumeLayout(false);
        }

        private void ConfigureMenuButton(Label btn, string icon, string tag, int x)
        {
            // The tag stored here is both the lookup key for GetButtonByMenuID and the language
            // key the Paint handler draws.
            btn.Size = new Size(MenuItemWidth, MenuItemHeight);
            btn.Location = new Point(x, MenuStartY);
            btn.Tag = tag;
            btn.Text = "";
            btn.Cursor = Cursors.Hand;
            btn.BackColor = Color.White;

            btn.MouseEnter += Menu_MouseEnter;
            btn.Click += Menu_Click;

            // The label is repainted on every Paint event: a white fill, a light border, the icon
            // glyph, then the translated caption. The fonts are created and disposed on each
            // repaint.
            btn.Paint += (s, e) =>
            {
                Graphics g = e.Graphics;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

                using (SolidBrush fill = new SolidBrush(Color.White))
                {
                    g.FillRectangle(fill, 0, 0, btn.Width, btn.Height);
                }

                using (Pen border = new Pen(Color.FromArgb(220, 220, 220)))
                {
                    // The border is inset one pixel from the top and two from the bottom.
                    g.DrawRectangle(border, 0, 1, btn.Width - 1, btn.Height - 3);
                }

                using (Font iconFont = new Font("Segoe MDL2 Assets", 18f, FontStyle.Regular))
                {
                    // The icon occupies y 12–40 and the caption y 45–69. Long translations are cut
                    // with an ellipsis.
                    Rectangle iconRect = new Rectangle(0, 12, btn.Width, 28);
                    TextRenderer.DrawText(g, icon, iconFont, iconRect, Color.FromArgb(135, 135, 135),
                        TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                }

                string label = Lang(tag, tag);
                using (Font labelFont = new Font("Segoe UI", 8.5f, FontStyle.Bold))
                {
                    Rectangle labelRect = new Rectangle(0, 45, btn.Width, 24);
                    TextRenderer.DrawText(g, label, labelFont, labelRect, Color.FromArgb(135, 135, 135),
                        TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter |
                        TextFormatFlags.EndEllipsis);
                }
            };
        }

        private void ShowSetting()
        {
            // Each rebuild of the settings tab discards any unsaved language choice.
            pendingLanguage = "";
            SetActiveTab(btnSetting, "STR_SETTING");

            panelMain.Controls.Clear();

            string currentLang = GetCurrentLanguageColumn();

            GroupBox gbLang = new GroupBox();
            gbLang.Size = new Size(650, 80);
            gbLang.Location = new Point(25, 25);
            gbLang.Font = GetCurrentFont(true);
            gbLang.Text = "  " + Lang("STR_LANG_TITLE", "CẤU HÌNH NGÔN NGỮ") + "  ";

            // The language names use their own language's font regardless of the current language.
            // Each Tag is the language code that gets saved.
            CheckBox chkVN = new CheckBox { Text = "Tiếng Việt", Location = new Point(MenuStartX, 35), AutoSize = true, Tag = "vi", Font = fontVN };
            CheckBox chkEN = new CheckBox { Text = "English", Location = new Point(170, 35), AutoSize = true, Tag = "en", Font = fontEN };
            CheckBox chkCN = new CheckBox { Text = "简体中文", Location = new Point(330, 35), AutoSize = true, Tag = "cn", Font = fontCN };

            CheckBox[] cbs = { chkVN, chkEN, chkCN };
            foreach (CheckBox cb in cbs)
            {
                // A box starts checked only if its code matches the current language, ignoring
                // case.
                cb.Checked = string.Equals(cb.Tag.ToString(), GetCurrentLanguageCode(), StringComparison.OrdinalIgnoreCase);
                cb.Click += (s, e) =>
                {
                    // Clicking any box unchecks all three and checks the clicked one, so the boxes
                    // act as a single choice.
                    foreach (CheckBox c in cbs) c.Checked = false;
                    ((CheckBox)s).Checked = true;
                    pendingLanguage = ((CheckBox)s).Tag.ToString();
                };
            }
            gbLang.Controls.AddRange(cbs);

            Button btnSave = new Button();
            btnSave.Size = new Size(100, 30);
            btnSave.Location = new Point(500, 30);
            btnSave.FlatStyle = FlatStyle.Flat;
            btnSave.BackColor = Color.Gainsboro;
            btnSave.Font = GetCurrentFont(true);
            btnSave.Text = Lang("STR_APPLY", "ÁP DỤNG");

            btnSave.Click += (s, e) =>
            {
                // With no box clicked, the current language is saved again.
                string id = string.IsNullOrEmpty(pendingLanguage) ? GetCurrentLanguageCode() : pendingLanguage;
                SaveConfig(id, savedSecurityKey);
                RuntimeState.SetCurrentLanguage(id);
                // The restart makes the new language take effect from the constructor onward.
                Application.Restart();
            };
            gbLang.Controls.Add(btnSave);

            GroupBox gbSecurity = CreateSecurityGroup();
            GroupBox gbIPServer = CreateIPServerGroup();

            // The three groups stack at y 25, 110 and 200, each 80 tall.
            panelMain.Controls.AddRange(new Control[] { gbLang, gbSecurity, gbIPServer });

            // Not awaited: the tab shows at once, and the IP controls change when the response
            // arrives.
            LoadIPServerAsync(gbIPServer);
        }
        private GroupBox CreateSecurityGroup()
        {
            GroupBox groupBox = new GroupBox();
            groupBox.Size = new Size(650, 80);
            groupBox.Location = new Point(25, 110);
            groupBox.Font = GetCurrentFont(true);
            groupBox.Text = "  " + Lang("STR_SECURITY_CONFIG", "CẤU HÌNH BẢO MẬT") + "  ";

            Label label = new Label { Text = Lang("STR_SECURITY_KEY", "Khóa bảo mật:"), Location = new Point(MenuStartX, 35), AutoSize = true, Font = GetCurrentFont() };
            // Prefilled with the key from Config.ini. Edits here are passed to the plugin form but
            // are not saved.
            TextBox txtSecurityKey = new TextBox { Location = new Point(130, 33), Size = new Size(300, 25), Font = new Font("Consolas", 10), Text = savedSecurityKey };

            Button btnDnlPlugIn = new Button
            {
                Text = Lang("STR_DOWNLOAD", "DOWNLOAD"),
                Location = new Point(500, 28),
                Size = new Size(100, 30),
                FlatStyle = FlatStyle.Flat,
                BackColor = Color.LightSteelBlue,
                Cursor = Cursors.Hand,
                Font = new Font(GetCurrentFont().FontFamily, 9, FontStyle.Bold)
            };
            btnDnlPlugIn.Click += (s, e) =>
            {
                // The trimmed key and the Lang delegate are passed in. The dialog is modal and
                // disposed when it closes.
                using (SettingPluginForm pluginForm = new SettingPluginForm(txtSecurityKey.Text.Trim(), Lang))
                {
                    pluginForm.ShowDialog(this);
                }
            };

            groupBox.Controls.AddRange(new Control[] { label, txtSecurityKey, btnDnlPlugIn });
            return groupBox;
        }

        private GroupBox CreateIPServerGroup()
        {
            GroupBox groupBox = new GroupBox();
            groupBox.Size = new Size(650, 80);
            groupBox.Location = new Point(25, 200);
            groupBox.Font = GetCurrentFont(true);
            groupBox.Text = Lang("STR_IPSERVER", "  IP SERVER  ");

            // The textbox and combo share one position and only one is shown at a time. Their
            // Names let LoadIPServerAsync find them through Controls[name].
            TextBox txtIP = new TextBox { Name = "txtIP", Location = new Point(MenuStartX, 35), Size = new Size(300, 25), Font = new Font("Consolas", 10) };
            ComboBox cbIPList = new ComboBox { Name = "cbIPList", Location = new Point(MenuStartX, 35), Size = new Size(300, 25), Visible = false, DropDownStyle = ComboBoxStyle.DropDownList };
            Button btnAddIP = new Button
            {
                Name = "btnAddIP",
                Text = Lang("STR_ADD_IP", "ADD IP"),
                Location = new Point(500, 32),
                Size = new Size(100, 30),
                FlatStyle = FlatStyle.Flat,
                BackColor = Color.LightGreen,
                Cursor = Cursors.Hand
            };
            // Sends the trimmed text as typed. An empty value is caught inside AddIPServerAsync.
            btnAddIP.Click += async (s, e) => await AddIPServerAsync(txtIP.Text.Trim());

            groupBox.Controls.Add(txtIP);
            groupBox.Controls.Add(cbIPList);
            groupBox.Controls.Add(btnAddIP);

            return groupBox;
        }
        private async void LoadIPServerAsync(GroupBox groupIP)
        {
            // A lookup by name returns null for a missing control. The update step is then
            // skipped.
            TextBox txtIP = groupIP.Controls["txtIP"] as TextBox;
            ComboBox cbIPList = groupIP.Controls["cbIPList"] as ComboBox;
            Button btnAddIP = groupIP.Controls["btnAddIP"] as Button;

            try
            {
                List<string> ips = new List<string>();

                using (HttpClient client = new HttpClient())
                {
                    // The account is identified by the email, tool token and HWID held in
                    // RuntimeState.
                    var values = new Dictionary<string, string>
                    {
                        { "email", RuntimeState.Email },
                        { "toolstoken", RuntimeState.ToolToken },
                        { "hwid", RuntimeState.HWID }
                    };
                    var content = new FormUrlEncodedContent(values);

                    string apiUrl = DomainHelper.BuildUrl("/admin/dataload-ajax/datatable/getipserver");
                    HttpResponseMessage res = await client.PostAsync(apiUrl, content);
                    string result = await res.Content.ReadAsStringAsync();

                    if (result.Contains("["))
                    {
                        int start = result.IndexOf("[") + 1;
                        int end = result.LastIndexOf("]");
                        if (end > start)
                        {
                            string raw = result.Substring(start, end - start);
                            foreach (string s in raw.Split(','))
                            {
                                string ip = s.Replace("\"", "").Trim();
                                if (!string.IsNullOrEmpty(ip)) ips.Add(ip);
                            }
                        }
                    }
                }

                if (txtIP != null && cbIPList != null && btnAddIP != null)
                {
                    // With no IP, the textbox is editable and Add is enabled. With one IP, it is
                    // shown read-only and Add is disabled. With several, the combo lists them with
                    // the first selected.
                    if (ips.Count == 0)
                    {
                        txtIP.Visible = true;
                        txtIP.ReadOnly = false;
                        btnAddIP.Enabled = true;
                        btnAddIP.BackColor = Color.LightGreen;
                        cbIPList.Visible = false;
                    }
                    else if (ips.Count == 1)
                    {
                        txtIP.Visible = true;
                        txtIP.Text = ips[0];
                        txtIP.ReadOnly = true;

                        btnAddIP.Enabled = false;
                        btnAddIP.BackColor = Color.LightGray;

                        cbIPList.Visible = false;
                    }
                    else
                    {
                        cbIPList.Visible = true;
                        cbIPList.Items.Clear();
                        cbIPList.Items.AddRange(ips.ToArray());
                        cbIPList.SelectedIndex = 0;

                        txtIP.Visible = false;

                        btnAddIP.Enabled = false;
                        btnAddIP.BackColor = Color.LightGray;
                    }
                }
            }
            catch { }
        }
        private async Task AddIPServerAsync(string ip)
        {
            if (string.IsNullOrEmpty(ip))
            {
                // Nothing is sent for an empty IP.
                MessageBox.Show(Lang("STR_IP_EMPTY", "Nhập IP trước!"));
                return;
            }

            try
            {
                using (HttpClient client = new HttpClient())
                {
                    var values = new Dictionary<string, string>
                    {
                        { "email", RuntimeState.Email },
                        { "toolstoken", RuntimeState.ToolToken },
                        { "hwid", RuntimeState.HWID },
                        { "ip", ip }
                    };
                    var content = new FormUrlEncodedContent(values);

                    string apiUrl = DomainHelper.BuildUrl("/admin/dataload-ajax/datatable/addipsv");
                    HttpResponseMessage res = await client.PostAsync(apiUrl, content);
                    string result = await res.Content.ReadAsStringAsync();

                    // Case-sensitive substring checks are made in a fixed order, and the first
                    // match picks the message. A response matching none shows the generic failure.
                    if (result.Contains("NO_TOOL_PURCHASED"))
                        MessageBox.Show(Lang("STR_NO_TOOL_PURCHASED", "Chức năng chỉ dành chi khách hàng đã kích hoạt sản phẩm!"));
                    else if (result.Contains("ALREADY_HAS_IP"))
                        MessageBox.Show(Lang("STR_ALREADY_HAS_IP", "Tài khoản đã có IP Server!"));
                    else if (result.Contains("INVALID_IP"))
                        MessageBox.Show(Lang("STR_INVALID_IP", "IP không hợp lệ!"));
                    else if (result.Contains("ok"))
                    {
                        MessageBox.Show(Lang("STR_IP_ADD_OK", "Add IP thành công!"));
                        // Rebuilding the settings tab reloads the IP list, so the newly added IP
                        // appears read-only with Add disabled.
                        ShowSetting();
                    }

                    // Trường hợp IP đã tồn tại toàn hệ thống
                    else if (result.Contains("IP_EXISTS_GLOBAL"))
                        MessageBox.Show(Lang("STR_IP_EXISTS_GLOBAL", "IP này đã được tài khoản khác đăng ký!"));

                    else
                        MessageBox.Show(Lang("STR_IP_ADD_FAIL", "Add IP thất bại!"));
                }
            }
            catch (Exception ex)
            {
                // Network and HTTP exceptions are reported with their message appended to the
                // localized error prefix.
                MessageBox.Show(Lang("STR_ERR", "Lỗi: ") + ex.Message);
            }
        }
    }
}
