/*
 * Shows a user's account details and recharge options in a control that fills its parent with a
 * two-column table: account information on the left 60% and payment content on the right 40%. The
 * constructor stores a localization callback and a font callback, then calls BuildUI. BuildUI
 * draws the frame with a loading label, awaits GetAccountInfo's form POST, and then replaces the
 * label with the parsed fields, a status badge, the HWID and a row of four payment buttons. Each
 * button restyles the row and calls a Show method that clears and refills pnlBankContent, the
 * panel all payment views share. Icons come either from embedded resources or from inline SVG
 * paths rendered through the Svg library.
 */
using System;
using Svg;
using System.IO;
using System.Net;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Reflection;
using System.Diagnostics;
using System.Windows.Forms;
using Guna.UI2.WinForms;
using System.Globalization;
using System.Collections.Generic;
using System.Windows.Forms.VisualStyles;
using Newtonsoft.Json;
using System.Management;
using System.Drawing.Printing;
using System.Net.Http;
using System.Threading.Tasks;
namespace SOLRAVIK
{
    public class TaiKhoan : UserControl
    {
        /// <summary>
        /// Holds the server's account id, used by BuildPayContent to build payment codes. BuildUI
        /// overwrites the initial "0" with data[8] before it creates any payment button, so every
        /// code built from a click carries the server value.
        /// </summary>
        private string accountId = "0";
        /// <summary>
        /// Created once in BuildUI and never replaced; each Show method clears it and adds its own
        /// controls, so only the most recently chosen payment view is visible.
        /// </summary>
        private Panel pnlBankContent;
        /// <summary>
        /// Called with a string key and a fallback text, and returns the text to display; every
        /// label in the control goes through it.
        /// </summary>
        private Func<string, string, string> Lang;
        /// <summary>
        /// Called here only with true, for the two group captions and the recharge title.
        /// </summary>
        private Func<bool, Font> GetCurrentFont;

        public TaiKhoan(
            Func<string, string, string> lang,
            Func<bool, Font> getCurrentFont)
        {
            Lang = lang;
            GetCurrentFont = getCurrentFont;

            Dock = DockStyle.Fill;

            // BuildUI is async void, so the constructor returns as soon as the frame and loading
            // label are built, before the account request finishes.
            BuildUI();
        }
        /// <summary>
        /// Maps the four names in BuildUI's apps array to button icons; any other name returns
        /// null, and the button then shows text only.
        /// </summary>
        private Image GetPayIcon(string name)
        {
            if (name == "SEPAY")
                return BootstrapIcon("sepay");

            else if (name == "WECHAT")
            {
                var img = BootstrapIcon("Wechat");
                // WeChat's icon arrives from BootstrapIcon as a 40×40 render of the embedded SVG
                // and is redrawn into a 50×50 canvas, stretched to 46×46 from the top-left corner.
                return ResizeImageWithOffset(img, 50, 50, 0, 0);
            }

            else if (name == "QQPAY")
                return BootstrapIcon("tencent-qq");

            else if (name == "PAYPAL")
                return BootstrapIcon("Paypal");

            return null;
        }
        /// <summary>
        /// Returns a new w×h bitmap with img stretched to (w - 4)×(h - 4) at the given offset. With
        /// 50, 50, 0, 0 the image covers 46×46 and leaves a 4-pixel strip on the right and bottom.
        /// </summary>
        private Image ResizeImageWithOffset(Image img, int w, int h, int offsetX, int offsetY)
        {
            var bmp = new Bitmap(w, h);

            using (var g = Graphics.FromImage(bmp))
            {
                // Clearing to transparent keeps the strip left uncovered by DrawImage see-through
                // on the button.
                g.Clear(Color.Transparent);

                g.DrawImage(img, offsetX, offsetY, w - 4, h - 4);
            }

            return bmp;
        }
        /// <summary>
        /// Name matching is exact and case-sensitive, so "Wechat" and "sepay" here differ from the
        /// upper-case names GetPayIcon uses. Two names return a rendered embedded resource at once.
        /// The others select an inline path that SvgIconToImage fills in dark red at 20×20.
        /// </summary>
        private Image BootstrapIcon(string name)
        {
            string svg = "";

            if (name == "sepay")
                return LoadSvgFromResource("SOLRAVIK.images.logo-sepay.svg", 25, 25);

            if (name == "Paypal")
                svg = "<path d=\"M14.06 3.713c.12-1.071-.093-1.832-.702-2.526C12.628.356 11.312 0 9.626 0H4.734a.7.7 0 0 0-.691.59L2.005 13.509a.42.42 0 0 0 .415.486h2.756l-.202 1.28a.628.628 0 0 0 .62.726H8.14c.429 0 .793-.31.862-.731l.025-.13.48-3.043.03-.164.001-.007a.35.35 0 0 1 .348-.297h.38c1.266 0 2.425-.256 3.345-.91q.57-.403.993-1.005a4.94 4.94 0 0 0 .88-2.195c.242-1.246.13-2.356-.57-3.154a2.7 2.7 0 0 0-.76-.59l-.094-.061ZM6.543 8.82a.7.7 0 0 1 .321-.079H8.3c2.82 0 5.027-1.144 5.672-4.456l.003-.016q.326.186.548.438c.546.623.679 1.535.45 2.71-.272 1.397-.866 2.307-1.663 2.874-.802.57-1.842.815-3.043.815h-.38a.87.87 0 0 0-.863.734l-.03.164-.48 3.043-.024.13-.001.004a.35.35 0 0 1-.348.296H5.595a.106.106 0 0 1-.105-.123l.208-1.32z\"/>";

            if (name == "tencent-qq")
                svg =
            "<path d=\"M11.727 6.719c0-.022.01-.375.01-.557 0-3.070-1.45-6.156-5.015-6.156S1.708 3.092 1.708 6.162c0 .182.01.535.01.557l-.72 1.795a26 26 0 0 0-.534 1.508c-.68 2.187-.46 3.093-.292 3.113.36.044 1.401-1.647 1.401-1.647 0 .979.504 2.256 1.594 3.179-.408.126-.907.319-1.228.556-.29.213-.253.43-.201.518.228.386 3.92.246 4.985.126 1.065.12 4.756.26 4.984-.126.052-.088.088-.305-.2-.518-.322-.237-.822-.43-1.23-.557 1.09-.922 1.594-2.2 1.594-3.178 0 0 1.041 1.69 1.401 1.647.168-.02.388-.926-.292-3.113a26 26 0 0 0-.534-1.508l-.72-1.795ZM9.773 5.53a.1.1 0 0 1-.009.096c-.109.159-1.554.943-3.033.943h-.017c-1.48 0-2.925-.784-3.034-.943a.1.1 0 0 1-.018-.055q0-.022.01-.04c.13-.287 1.43-.606 3.042-.606h.017c1.611 0 2.912.319 3.042.605m-4.32-.989c-.483.022-.896-.529-.922-1.229s.344-1.286.828-1.308c.483-.022.896.529.922 1.23.027.7-.344 1.286-.827 1.307Zm2.538 0c-.484-.022-.854-.607-.828-1.308.027-.7.44-1.25.923-1.23.483.023.853.608.827 1.309-.026.7-.439 1.251-.922 1.23ZM2.928 8.99q.32.063.639.117v2.336s1.104.222 2.21.068V9.363q.49.027.937.023h.017c1.117.013 2.474-.136 3.786-.396.097.622.151 1.386.097 2.284-.146 2.45-1.6 3.99-3.846 4.012h-.091c-2.245-.023-3.7-1.562-3.846-4.011-.054-.9 0-1.663.097-2.285\"/>";

            if (name == "Wechat")
                return LoadSvgFromResource(
        "SOLRAVIK.images.wechat.svg",
        40,
        40
    );


            // Both path elements are concatenated and drawn together. This icon and "check" are
            // swapped in and out on the copy field in ShowPaymentBox.
            if (name == "copy")
                svg =
            "<path d='M10 1.5v1h-6a1.5 1.5 0 0 0-1.5 1.5v8h-1A1.5 1.5 0 0 1 0 10.5v-6A1.5 1.5 0 0 1 1.5 3h6A1.5 1.5 0 0 1 9 4.5v1z'/>" +
            "<path d='M3.5 4A1.5 1.5 0 0 0 2 5.5v6A1.5 1.5 0 0 0 3.5 13h6A1.5 1.5 0 0 0 11 11.5v-6A1.5 1.5 0 0 0 9.5 4h-6z'/>";

            if (name == "check")
                svg =
            "<path d='M13.485 1.929a.75.75 0 0 1 0 1.06l-7.5 7.5a.75.75 0 0 1-1.06 0l-3-3a.75.75 0 1 1 1.06-1.06L5.5 8.939l6.97-6.97a.75.75 0 0 1 1.015-.04z'/>";

            // Names with no inline path leave svg unset, so the method returns null instead of
            // rendering an icon with no shapes.
            if (string.IsNullOrEmpty(svg))
                return null;

            return SvgIconToImage(
                svg,
                Color.DarkRed,
                20,
                20
            );
        }
        /// <summary>
        /// Resource names are the full manifest names (root namespace, folder and file joined by
        /// dots). A missing resource shows a message box and returns null, so callers get no image
        /// instead of an exception.
        /// </summary>
        private Image LoadSvgFromResource(
    string resourceName,
    int w,
    int h)
        {
            Assembly asm = Assembly.GetExecutingAssembly();

            using (Stream stream =
                asm.GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                {
                    MessageBox.Show(
                        "Không tìm thấy: " +
                        resourceName
                    );

                    return null;
                }

                // Parsing and Draw both happen inside the using block because SvgDocument.Open
                // reads the stream, which is disposed when the block ends.
                var svg =
                    SvgDocument.Open<SvgDocument>(stream);

                return svg.Draw(
                    w,
                    h
                );
            }
        }
        /// <summary>
        /// Wraps innerPath in an svg element with a 0 0 16 16 viewBox and the colour as its fill,
        /// so paths without their own fill take that colour. The result is rasterized at
        /// width×height.
        /// </summary>
        private Image SvgIconToImage(
    string innerPath,
    Color color,
    int width,
    int height)
        {
            // ColorTranslator.ToHtml gives a string usable as an SVG fill value, either a colour
            // name or a #RRGGBB code.
            string html = ColorTranslator.ToHtml(color);

            string svg =
                "<svg xmlns='http://www.w3.org/2000/svg' " +
                $"width='{width}' height='{height}' " +
                $"fill='{html}' viewBox='0 0 16 16'>" +
                innerPath +
                "</svg>";

            var doc = SvgDocument.FromSvg<SvgDocument>(svg);

            doc.Width = width;
            doc.Height = height;

            return doc.Draw(width, height);
        }
        /// <summary>
        /// Works in two phases. First it builds the whole layout with a loading label and adds it
        /// to the control. Then it awaits the server reply and, on resuming, fills accountBody or
        /// shows an error.
        /// </summary>
        private async void BuildUI()
        {
            // Clearing first means a repeated call replaces the layout instead of stacking a
            // second table on top of it.
            Controls.Clear();

            TableLayoutPanel tableLayout =
     new TableLayoutPanel();

            tableLayout.Dock = DockStyle.Fill;

            // One row at 100% height and two columns at 60% and 40% of the width, filled at (0,0)
            // and (1,0) below.
            tableLayout.ColumnCount = 2;
            tableLayout.RowCount = 1;

            tableLayout.ColumnStyles.Add(
                new ColumnStyle(SizeType.Percent, 60F)
            );

            tableLayout.ColumnStyles.Add(
                new ColumnStyle(SizeType.Percent, 40F)
            );

            tableLayout.RowStyles.Add(
                new RowStyle(SizeType.Percent, 100F)
            );
            tableLayout.Padding =
    new Padding(
        12,
        10,
        12,
        8
    );
            GroupBox groupAccount = new GroupBox();
            // The spaces on each side keep the caption text away from the group box's frame line.
            groupAccount.Text =
                "  " +
                Lang("STR_ACCOUNT", "ACCOUNT") +
                "  ";

            groupAccount.ForeColor = Color.DarkRed;
            groupAccount.Font = GetCurrentFont(true);

            groupAccount.Dock = DockStyle.Fill;

            groupAccount.Padding =
     new Padding(15, 20, 15, 10);

            groupAccount.BackColor = Color.White;

            // All account content is placed in this panel, so clearing it after the reply removes
            // the loading label in one step.
            Panel accountBody = new Panel();
            accountBody.Dock = DockStyle.Fill;
            accountBody.BackColor = Color.White;

            Label lblLoading = new Label
            {
                Text = Lang("STR_LOADING", "Loading account information..."),
                AutoSize = true,
                Location = new Point(20, 25),
                ForeColor = Color.Gray,
                Font = new Font("Segoe UI", 9F, FontStyle.Italic)
            };

            accountBody.Controls.Add(lblLoading);
            groupAccount.Controls.Add(accountBody);

            // ===== BANKING =====
            GroupBox groupBanking = new GroupBox();
            // The banking group has no caption of its own. Its title is lblRechargeTitle, which is
            // added before pnlBankContent and so sits above it in z-order where the two overlap.
            groupBanking.Text = "";

            groupBanking.ForeColor = Color.DarkRed;
            groupBanking.Font = GetCurrentFont(true);

            groupBanking.Dock = DockStyle.Fill;
            groupBanking.Padding =
     new Padding(15, 20, 15, 10);
            groupBanking.BackColor = Color.White;

            // Fixed at 220×280 and not docked. ShowPaymentBox centres its controls against this
            // Width: for example, a 165-pixel QR box lands at x = (220 - 165) / 2 = 27.
            pnlBankContent = new Panel
            {
                Location = new Point(15, 0),
                Size = new Size(220, 280)
            };
            Label lblRechargeTitle = new Label();

            lblRechargeTitle.Text =
                Lang("STR_RECHARGE", "NẠP TIỀN");

            lblRechargeTitle.AutoSize = false;

            lblRechargeTitle.TextAlign =
                System.Drawing.ContentAlignment.MiddleCenter;

            lblRechargeTitle.ForeColor =
                Color.DarkRed;

            lblRechargeTitle.Font =
                GetCurrentFont(true);

            // A negative y places the label partly above the group box's client area, next to the
            // top frame line.
            lblRechargeTitle.Location =
                new Point(15, -5);

            lblRechargeTitle.Size =
                new Size(220, 25);

            groupBanking.Controls.Add(
                lblRechargeTitle
            );


            groupBanking.Controls.Add(pnlBankContent);
            tableLayout.Controls.Add(
    groupAccount,
    0,
    0
);

            tableLayout.Controls.Add(
                groupBanking,
                1,
                0
            );

            // Adding the table before the await makes the frame and loading text appear while the
            // request is still running.
            Controls.Add(tableLayout);

            // In a WinForms handler the await resumes on the UI thread, so the code after it can
            // change accountBody directly.
            string[] data = await GetAccountInfo();

            accountBody.Controls.Clear();

            // null covers every failure in GetAccountInfo: network error, timeout, non-success
            // status or a reply not starting with "OK|". A reply with fewer than 9 fields would
            // make data[8] throw, so it gets its own message. Fields beyond the ninth are ignored.
            if (data == null || data.Length < 9)
            {
                Label err = new Label
                {
                    Text = data == null
                        ? Lang("STR_ACC_LOAD_ERR", "Failed to load account information.")
                        : Lang("STR_ACC_INVALID", "Invalid account data returned from server."),
                    AutoSize = true,
                    Location = new Point(20, 25),
                    ForeColor = Color.Firebrick,
                    Font = new Font("Segoe UI", 9F, FontStyle.Bold)
                };

                accountBody.Controls.Add(err);
                return;
            }

            // SERVER TRẢ:
            // OK|FULLNAME|EMAIL|MONEY|HETHAN|TRANGTHAI|BLOCK|HWID|ID
            string hoten = data[1].Trim();
            string email = data[2].Trim();
            string money = data[3].Trim();
            string hethan = data[4].Trim();
            string trangthai = data[5].Trim();
            string block = data[6].Trim();
            string hwid = data[7].Trim();
            // Stored in the field rather than a local because BuildPayContent reads it later, when
            // a WeChat or QQ button is clicked.
            accountId = data[8].Trim();

            string statusText = Lang("STR_ACC_ACTIVE", "Active");
            Color statusColor = Color.SeaGreen;

            // block takes priority over trangthai. For example, block "1" with trangthai "0" gives
            // Locked in red. block "0" with trangthai "1" gives Active in green. block "0" with
            // any trangthai other than "1" gives Inactive in orange.
            if (block == "1")
            {
                statusText = Lang("STR_ACC_LOCKED", "Locked");
                statusColor = Color.Firebrick;
            }
            else if (trangthai != "1")
            {
                statusText = Lang("STR_ACC_INACTIVE", "Inactive");
                statusColor = Color.DarkOrange;
            }

            // Titles sit at x 20 and values at x 105, with rows 25 pixels apart starting at y 0.
            // The bold 10-point values (name and balance) are lifted 3 pixels against the 9-point
            // titles.
            int leftTitleX = 20;
            int leftValueX = 105;

            int y = 0;
            int rowGap = 25;

            accountBody.Controls.Add(
    CreateInfoTitleLabel(
        Lang("STR_ACC_FULLNAME", "Full Name"),
        leftTitleX,
        y
    )
);

            accountBody.Controls.Add(
                CreateInfoValueLabel(
                    hoten,
                    leftValueX,
                    y - 3,
                    Color.Black,
                    true
                )
            );

            y += rowGap;

            accountBody.Controls.Add(
                CreateInfoTitleLabel(
                    Lang("STR_ACC_EMAIL", "Email"),
                    leftTitleX,
                    y
                )
            );

            accountBody.Controls.Add(
                CreateInfoValueLabel(
                    email,
                    leftValueX,
                    y
                )
            );

            y += rowGap;

            accountBody.Controls.Add(
                CreateInfoTitleLabel(
                    Lang("STR_ACC_BALANCE", "Balance"),
                    leftTitleX,
                    y
                )
            );

            // The balance is shown exactly as received with " $" appended; it is never parsed as a
            // number, so any text the server sends is displayed.
            accountBody.Controls.Add(
                CreateInfoValueLabel(
                    money + " $",
                    leftValueX,
                    y - 3,
                    Color.DarkGreen,
                    true
                )
            );

            y += rowGap;

            accountBody.Controls.Add(
                CreateInfoTitleLabel(
                    Lang("STR_ACC_EXPIRE", "Expire Date"),
                    leftTitleX,
                    y
                )
            );

            // An empty or whitespace-only expiry is shown as the localized no-expiration text
            // instead of a blank.
            accountBody.Controls.Add(
                CreateInfoValueLabel(
                    string.IsNullOrWhiteSpace(hethan)
                        ? Lang("STR_ACC_NOEXPIRE", "No expiration")
                        : hethan,
                    leftValueX,
                    y
                )
            );

            y += rowGap;

            accountBody.Controls.Add(
                CreateInfoTitleLabel(
                    Lang("STR_ACC_STATUS", "Status"),
                    leftTitleX,
                    y
                )
            );

            Panel pnlStatus = CreateStatusBadge(statusText, statusColor);
            pnlStatus.Location = new Point(leftValueX, y - 2);
            accountBody.Controls.Add(pnlStatus);

            // This step is 38 instead of 25 to leave room for the 18-pixel badge. Traced, the rows
            // land at y 0, 25, 50, 75 and 100, the HWID row at 138, and flowSupport at 178.
            y += 38;

            accountBody.Controls.Add(
                CreateInfoTitleLabel(
                    Lang("STR_ACC_HWID", "HWID"),
                    leftTitleX,
                    y
                )
            );

            // A read-only text box instead of a label lets the user select and copy the HWID. The
            // monospaced font keeps its characters evenly spaced.
            TextBox txtHwid = new TextBox();
            txtHwid.Location = new Point(leftValueX, y - 2);
            txtHwid.Size = new Size(220, 23);
            txtHwid.ReadOnly = true;
            txtHwid.BorderStyle = BorderStyle.FixedSingle;
            txtHwid.BackColor = Color.WhiteSmoke;
            txtHwid.Text = hwid;
            txtHwid.Font = new Font("Consolas", 8.5F, FontStyle.Regular);
            accountBody.Controls.Add(txtHwid);

            // The buttons are 84 + 95 + 84 + 84 = 347 pixels wide before margins. With
            // WrapContents set to false below, they stay in one row inside this 380-pixel panel.
            FlowLayoutPanel flowSupport = new FlowLayoutPanel();
            flowSupport.Location = new Point(-2, y + 40);
            flowSupport.Size = new Size(380, 110);
            flowSupport.BackColor = Color.Transparent;

            // These names set the button order and are also the keys for both GetPayIcon and the
            // click dispatch below, so a new entry needs a branch in each.
            string[] apps = new string[]
   {
    "SEPAY",
    "WECHAT",
    "QQPAY",
    "PAYPAL"
   };
            // Every click handler captures this list so it can reset its siblings. It is filled as
            // the loop runs, but all four buttons are in it before any click can happen.
            List<Guna2Button> buttons = new List<Guna2Button>();
            foreach (string app in apps)
            {
                Guna2Button btn = new Guna2Button();
                btn.Text = app;
                btn.Size = new Size(
    app == "WECHAT" ? 95 : 84,
    36
);
                btn.BorderRadius = 8;
                btn.FillColor = Color.White;
                btn.ForeColor = Color.DarkRed;
                btn.BorderThickness = 1;
                btn.BorderColor = Color.DarkRed;
                btn.Font = new Font("Segoe UI", 8.5F, FontStyle.Bold);
                btn.Cursor = Cursors.Hand;

                // GetPayIcon can return null, for example when an embedded resource is missing.
                // The button then shows only its text.
                btn.Image = GetPayIcon(app);
                btn.ImageAlign = HorizontalAlignment.Left;
                btn.TextAlign = HorizontalAlignment.Left;

                btn.HoverState.FillColor = Color.FromArgb(220, 240, 255);

                btn.HoverState.BorderColor = Color.DeepSkyBlue;

                // Each handler captures its own app and btn, because C# creates a new foreach
                // variable per iteration. The handler resets all buttons to the unselected
                // colours, highlights this one in blue, and then opens the matching payment view.
                btn.Click += (s, e) =>
                {
                    foreach (var b in buttons)
                    {
                        b.FillColor = Color.White;
                        b.ForeColor = Color.DarkRed;
                        b.BorderColor = Color.DarkRed;
                    }

                    btn.FillColor = Color.FromArgb(0, 120, 215);
                    btn.ForeColor = Color.White;
                    btn.BorderColor = Color.FromArgb(0, 120, 215);
                    // Each Show method clears pnlBankContent before adding controls, so switching
                    // methods never leaves controls from the previous view behind.
                    if (app == "SEPAY")
                        ShowSeaPay();

                    else if (app == "WECHAT")
                        ShowWechat();

                    else if (app == "QQPAY")
                        ShowQQPay();
                    else if (app == "PAYPAL")
                        ShowPaypal();
                };
                buttons.Add(btn);
                flowSupport.Controls.Add(btn);
            }

            flowSupport.WrapContents = false;
            accountBody.Controls.Add(flowSupport);
        }
        /// <summary>
        /// With showOpenApp false and no qrResource, ShowPaymentBox draws only the centred title
        /// label for SEPAY.
        /// </summary>
        private void ShowSeaPay()
        {
            ShowPaymentBox(
                "SEPAY",
                "SEPAY recharge information",
                "Account: SOLRAVIK\n" +
                "Content: Your email\n" +
                "Status: Auto processing",
                false
            );
        }

        /// <summary>
        /// Replaces the payment panel with an amount field preset to 10 and a pay button. The click
        /// builds a self-submitting HTML form in a temp file and opens it with the shell, so the
        /// system's default handler posts the form to the deposit URL.
        /// </summary>
        private void ShowPaypal()
        {
            pnlBankContent.Controls.Clear();

            Label lblAmount = new Label
            {
                Text = Lang("STR_PAYPAL_AMOUNT", "Enter amount (USD)"),
                AutoSize = true,
                Location = new Point(20, 20),
                ForeColor = Color.DarkRed,
                Font = new Font("Segoe UI", 9F, FontStyle.Bold)
            };

            TextBox txtAmount = new TextBox();
            txtAmount.Location = new Point(20, 45);
            txtAmount.Size = new Size(180, 25);
            txtAmount.Text = "10";

            Guna2Button btnPay = new Guna2Button();
            btnPay.Text = Lang("STR_PAYPAL_PAY", "Pay with PayPal");
            btnPay.Size = new Size(180, 36);
            btnPay.Location = new Point(20, 80);
            btnPay.BorderRadius = 8;
            btnPay.FillColor = Color.FromArgb(0, 112, 186);
            btnPay.ForeColor = Color.White;
            btnPay.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            btnPay.Click += (s, e) =>
            {
                // A comma is turned into a dot before an invariant-culture parse. For example,
                // "12,5" becomes "12.5", parses to 12.5 and is sent as "12.50". Text that doesn't
                // parse, zero and negative amounts all stop here with a message.
                string amountText = txtAmount.Text.Trim().Replace(",", ".");
                decimal amount;
                if (!decimal.TryParse(amountText, NumberStyles.Number, CultureInfo.InvariantCulture, out amount) || amount <= 0)
                {
                    MessageBox.Show(Lang("STR_PAYPAL_AMOUNT_INVALID", "Please enter a valid amount"));
                    return;
                }

                // The button is disabled while the file is written and launched. The finally block
                // re-enables it and restores its text whether or not an exception occurred.
                btnPay.Enabled = false;
                btnPay.Text = Lang("STR_PAYPAL_OPENING", "Opening PayPal...");

                try
                {
                    // The language code is upper-cased, and "VI" is sent as "VN" in the setlang
                    // query parameter.
                    string setlang = RuntimeState.CurrentLanguage.ToUpper();
                    if (setlang == "VI")
                        setlang = "VN";

                    string payUrl =
                        DomainHelper.BuildUrl("/paypaldeposit?setlang=" + setlang);

                    // The body's onload handler submits the form as soon as the page loads. The
                    // amount is always formatted with two decimals in invariant culture. Email,
                    // token and HWID are HTML-encoded so quotes in them cannot end the value
                    // attribute.
                    string html =
@"
                    <html>
                    <head><meta charset='utf-8'></head>
                    <body onload='document.getElementById(""f"").submit();'>
                    <form id='f' method='post' action='" + payUrl + @"'>
                    <input type='hidden' name='amount' value='" + amount.ToString("0.00", CultureInfo.InvariantCulture) + @"'>
                    <input type='hidden' name='email' value='" + WebUtility.HtmlEncode(RuntimeState.Email) + @"'>
                    <input type='hidden' name='toolstoken' value='" + WebUtility.HtmlEncode(RuntimeState.ToolToken) + @"'>
                    <input type='hidden' name='hwid' value='" + WebUtility.HtmlEncode(RuntimeState.HWID) + @"'>
                    </form>
                    </body>
                    </html>";

                    // A "N"-format Guid (32 hex digits, no dashes) gives each click its own file,
                    // so repeated payments never overwrite one another.
                    string filePath = Path.Combine(
                        Path.GetTempPath(),
                        "paypaldeposit_" + Guid.NewGuid().ToString("N") + ".html"
                    );

                    File.WriteAllText(filePath, html, Encoding.UTF8);

                    // UseShellExecute must be true to open a document by its file association; the
                    // .html file itself is not an executable.
                    Process.Start(new ProcessStartInfo
                    {
                        FileName = filePath,
                        UseShellExecute = true
                    });
                }
                catch (Exception ex)
                {
                    MessageBox.Show(Lang("STR_PAYPAL_OPEN_ERROR", "PayPal open error: ") + ex.Message);
                }
                finally
                {
                    btnPay.Enabled = true;
                    btnPay.Text = Lang("STR_PAYPAL_PAY", "Pay with PayPal");
                }
            };

            pnlBankContent.Controls.Add(lblAmount);
            pnlBankContent.Controls.Add(txtAmount);
            pnlBankContent.Controls.Add(btnPay);
        }

        /// <summary>
        /// Shows the embedded WeChat QR image, a copyable payment code with the "WEID" prefix, and
        /// a button that launches an app URL through the shell. ShowQQPay differs only in the QR
        /// resource and the code prefix.
        /// </summary>
        private void ShowWechat()
        {
            ShowPaymentBox(
                "",
                "",
                "",
                true,
                "tencent://message/?uin=10000001",
                "SOLRAVIK.images.wechat.jpg",
                BuildPayContent("WECHAT")
            );
        }

        private void ShowQQPay()
        {
            ShowPaymentBox(
                "",
                "",
                "",
                true,
                "tencent://message/?uin=10000001",
                "SOLRAVIK.images.qq.jpg",
                BuildPayContent("QQPAY")
            );
        }
        /// <summary>
        /// Builds the prefix, then accountId, a dash, and the local time as month, day, hour
        /// (24-hour) and minute, two digits each. For example, WECHAT with accountId "42" gives
        /// "WEID42-" followed by 8 digits. Any type other than "WECHAT" gets the "QQID" prefix.
        /// </summary>
        private string BuildPayContent(string type)
        {
            string id = type == "WECHAT" ? "WEID" : "QQID";

            return
                id +
                accountId +
                "-" +
                DateTime.Now.ToString("MMddHHmm");
        }
        /// <summary>
        /// Clears the shared panel and rebuilds it from the arguments. A title label spans the
        /// panel's width. A QR box is added only when qrResource is non-empty. The copy field and
        /// open button are added only when showOpenApp is true and a QR box exists.
        /// </summary>
        private void ShowPaymentBox(
    string title,
    string subtitle,
    string body,
    bool showOpenApp = false,
    string appUrl = "",
    string qrResource = "",
    string payContent = "")
        {
            // pnlBankContent is created in BuildUI's synchronous part, so it is null only if this
            // runs before BuildUI has built the layout.
            if (pnlBankContent == null)
                return;

            pnlBankContent.Controls.Clear();

            Label lblTitle = new Label();
            lblTitle.Text = title;
            lblTitle.AutoSize = false;
            lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            lblTitle.Location = new Point(0, 5);
            lblTitle.Size = new Size(pnlBankContent.Width, 24);
            lblTitle.ForeColor = Color.DarkRed;
            lblTitle.Font = new Font("Segoe UI", 12F, FontStyle.Bold);

            pnlBankContent.Controls.Add(lblTitle);

            PictureBox picQr = null;

            if (!string.IsNullOrEmpty(qrResource))
            {
                picQr = new PictureBox();
                picQr.Size = new Size(165, 165);
                picQr.Location = new Point((pnlBankContent.Width - picQr.Width) / 2, 20);
                picQr.SizeMode = PictureBoxSizeMode.Zoom;

                var asm = Assembly.GetExecutingAssembly();

                // A missing resource leaves the picture box in place with no image, unlike
                // LoadSvgFromResource, which shows a message.
                using (var stream = asm.GetManifestResourceStream(qrResource))
                {
                    if (stream != null)
                        picQr.Image = Image.FromStream(stream);
                }

                pnlBankContent.Controls.Add(picQr);
            }
            if (showOpenApp && picQr != null)
            {
                Guna2TextBox txtContent = new Guna2TextBox();

                txtContent.Text = payContent;
                txtContent.ReadOnly = true;

                txtContent.Size = new Size(180, 32);

                // Traced against the 220-pixel panel: x = (220 - 180) / 2 = 20, and y =
                // picQr.Bottom + 5 = 20 + 165 + 5 = 190.
                txtContent.Location = new Point(
        (pnlBankContent.Width - txtContent.Width) / 2,
        picQr.Bottom + 5
    );

                txtContent.BorderRadius = 6;

                txtContent.FillColor = Color.White;

                txtContent.Font =
                    new Font("Segoe UI", 9F);

                txtContent.IconRight = BootstrapIcon("copy");

                txtContent.IconRightSize =
                    new Size(16, 16);

                txtContent.Cursor =
                    Cursors.Hand;

                // Clipboard.SetText throws on an empty string. The callers here always pass a code
                // from BuildPayContent, which always contains a prefix and a dash.
                txtContent.IconRightClick +=
                    (s, e) =>
                    {
                        Clipboard.SetText(
                            txtContent.Text
                        );

                        txtContent.IconRight =
                            BootstrapIcon("check");

                        // This is the System.Windows.Forms Timer, whose Tick runs on the UI
                        // thread, so the handler can set IconRight directly. Each click creates
                        // its own timer, which swaps the check icon back to copy after 1000 ms and
                        // then stops.
                        Timer t =
                            new Timer();

                        t.Interval = 1000;

                        t.Tick += (s2, e2) =>
                        {
                            txtContent.IconRight =
                                BootstrapIcon("copy");

                            t.Stop();
                        };

                        t.Start();
                    };

                pnlBankContent.Controls.Add(
                    txtContent
                );
                Guna2Button btnOpen = new Guna2Button();
                // WeChat and QQ both use the same label key for this button.
                btnOpen.Text = Lang(
    "STR_OPEN_QQAPP",
    "Mở QQAPP"
);
                btnOpen.Size = new Size(130, 36);

                // Centred at x = (220 - 130) / 2 = 45, and placed 8 pixels below the copy field,
                // at y = 190 + 32 + 8 = 230.
                btnOpen.Location = new Point(
        (pnlBankContent.Width - btnOpen.Width) / 2,
        txtContent.Bottom + 8
    );

                btnOpen.BorderRadius = 8;
                btnOpen.FillColor = Color.DarkRed;
                btnOpen.ForeColor = Color.White;
                btnOpen.Font = new Font("Segoe UI", 9F, FontStyle.Bold);

                // appUrl is a URL with a custom scheme launched through the shell. Any exception,
                // for example when no application is registered for that scheme, shows the
                // localized app-error message.
                btnOpen.Click += (s, e) =>
                {
                    try
                    {
                        Process.Start(new ProcessStartInfo
                        {
                            FileName = appUrl,
                            UseShellExecute = true
                        });
                    }
                    catch
                    {
                        MessageBox.Show(
                        Lang(
                        "STR_APP_NOT_FOUND",
                        "Lỗi mở APP"
                    )
                        );
                    }
                };

                pnlBankContent.Controls.Add(btnOpen);
            }
        }
        /// <summary>
        /// POSTs the session's email, tool token and HWID from RuntimeState as a URL-encoded form,
        /// with a 20-second timeout. It returns the reply split on '|' only when the status is a
        /// success and the trimmed body starts with "OK|", ignoring case. Every other outcome,
        /// thrown exceptions included, returns null, so BuildUI cannot tell the causes apart.
        /// </summary>
        private async Task<string[]> GetAccountInfo()
        {
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    client.Timeout = TimeSpan.FromSeconds(20);

                    string url = DomainHelper.BuildUrl("/admin/dataload-ajax/register/gettoolsaccountinfo");

                    var values = new Dictionary<string, string>
            {
                { "action", "gettoolsaccountinfo" },
                { "email", RuntimeState.Email },
                { "toolstoken", RuntimeState.ToolToken },
                { "hwid", RuntimeState.HWID }
            };

                    var content = new FormUrlEncodedContent(values);

                    HttpResponseMessage response = await client.PostAsync(url, content);

                    // The body is read before the status check. Trimming lets a reply with leading
                    // or trailing whitespace or line breaks still match the prefix.
                    string result =
                        (await response.Content.ReadAsStringAsync() ?? "").Trim();

                    if (!response.IsSuccessStatusCode)
                        return null;

                    if (!result.StartsWith("OK|", StringComparison.OrdinalIgnoreCase))
                        return null;

                    // Split keeps empty entries, so a blank field still holds its position. For
                    // example, an empty expiry stays at index 4 as an empty string, and data[0] is
                    // the "OK" marker.
                    return result.Split(new char[] { '|' });
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Grey, bold 9-point auto-sized label used for every left-hand title in the account list.
        /// </summary>
        private Label CreateInfoTitleLabel(string text, int x, int y)
        {
            return new Label()
            {
                Text = text,
                AutoSize = true,
                Location = new Point(x, y),
                ForeColor = Color.FromArgb(90, 90, 90),
                Font = new Font(
                    "Segoe UI",
                    9F,
                    FontStyle.Bold
                )
            };
        }

        /// <summary>
        /// A null color falls back to black. bold switches both the size and the style: 10-point
        /// bold, or 9-point regular.
        /// </summary>
        private Label CreateInfoValueLabel(
            string text,
            int x,
            int y,
            Color? color = null,
            bool bold = false)
        {
            return new Label()
            {
                Text = text,
                AutoSize = true,
                Location = new Point(x, y),
                ForeColor = color ?? Color.Black,
                Font = new Font(
                    "Segoe UI",
                    bold ? 10F : 9F,
                    bold
                        ? FontStyle.Bold
                        : FontStyle.Regular
                )
            };
        }

        /// <summary>
        /// A 130×18 panel in the status colour with a docked, centred white label. The caller sets
        /// its Location.
        /// </summary>
        private Panel CreateStatusBadge(string text, Color backColor)
        {
            Panel panel = new Panel();
            panel.Size = new Size(130, 18);
            panel.BackColor = backColor;

            Label lbl = new Label();
            lbl.Text = text;
            lbl.Dock = DockStyle.Fill;
            lbl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            lbl.ForeColor = Color.White;
            lbl.Font = new Font("Segoe UI", 8.5F, FontStyle.Bold);

            panel.Controls.Add(lbl);
            return panel;
        }

        /// <summary>
        /// Sets the control's Name and attaches TaiKhoan_Load to the Load event.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            Name = "TaiKhoan";
            Load += TaiKhoan_Load;
            ResumeLayout(false);
        }

        private void TaiKhoan_Load(object sender, EventArgs e)
        {
        }
    }
}
