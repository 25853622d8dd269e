/*
 * Shows a scrollable grid of shop products fetched by an HTTP form POST, and lets the user open a
 * detail dialog and buy an item. The constructor initializes RuntimeState, builds one
 * auto-scrolling panel and starts the load. GetShopItemsAsync returns the item list, or an empty
 * list on any failure. LoadShopItemsAsync turns each item whose trangthai is 1 into a card via
 * CreateShopItem and records it in cardList, and UpdateGridLayout positions the cards four per row
 * after loading and on every resize. Both the card button and the detail dialog call
 * BuyProductAsync, and a successful purchase reloads the whole grid from the server.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Net;

namespace SOLRAVIK
{
    public class ShopView : UserControl
    {
        /// <summary>
        /// Hosts every card; it is cleared and refilled on each load, and its AutoScroll lets rows
        /// beyond the visible height be scrolled.
        /// </summary>
        private Panel gridContainer;
		public string logocongty { get; set; }
        /// <summary>
        /// Holds the same cards as gridContainer, in display order; UpdateGridLayout derives each
        /// card's row and column from its index here, so it is cleared together with the panel's
        /// controls.
        /// </summary>
        private List<Panel> cardList = new List<Panel>();
        public ShopView()
        {
            // Runs before the UI is built and loaded, because the list request and the card texts
            // read values from RuntimeState.
            RuntimeState.Initialize();
            BuildUI();
            // The call is not awaited, so the constructor returns while the request is pending and
            // the cards appear when the task resumes.
            LoadShopItemsAsync();
        }

        // H\u00e0m c\u1eaft \u1ea3nh vu\u00f4ng chu\u1ea9n
        private Rectangle GetCenterCropRect(Image img)
        {
            // Yields the largest centered square; for a 400x300 image size is 300, x is 50 and y
            // is 0.
            int size = Math.Min(img.Width, img.Height);
            int x = (img.Width - size) / 2;
            int y = (img.Height - size) / 2;
            return new Rectangle(x, y, size, size);
        }

        private string GetLang(string key, string fallback = "")
        {
            return RuntimeState.GetLanguageString(key, fallback);
        }

        private string GetApiLang()
        {
            // Null falls back to "vi" before trimming and lowercasing; " ZH " maps to "cn", and
            // any code not listed, such as "fr", falls to the default "vi".
            string lang = (RuntimeState.CurrentLanguage ?? "vi").Trim().ToLowerInvariant();
            switch (lang)
            {
                case "en":
                    return "en";
                case "cn":
                case "zh":
                    return "cn";
                case "vi":
                case "vn":
                default:
                    return "vi";
            }
        }

        private void BuildUI()
        {
            this.Dock = DockStyle.Fill;
            this.BackColor = Color.White;
			

            gridContainer = new Panel();
            gridContainer.Dock = DockStyle.Fill;
            gridContainer.AutoScroll = true;
            gridContainer.BackColor = Color.White;
            // Re-running the layout on every resize keeps four columns filling the current width.
            gridContainer.Resize += GridContainer_Resize;

            this.Controls.Add(gridContainer);
        }

        // Gọi API lấy danh sách
        private async Task<List<ShopItemData>> GetShopItemsAsync()
        {
            try
            {
                // A new client is created and disposed for each call, and a request running past
                // 20 seconds throws, which is caught below.
                using (var client = new HttpClient())
                {
                    client.Timeout = TimeSpan.FromSeconds(20);

                    var values = new Dictionary<string, string>
			        {
			            { "lang", GetApiLang() },
			            { "email", RuntimeState.Email ?? "" },
			            { "toolstoken", RuntimeState.ToolToken ?? "" }
			        };

                    var content = new FormUrlEncodedContent(values);
                    string url = DomainHelper.BuildUrl("/admin/dataload-ajax/datatable/getshoplist");

                    var response = await client.PostAsync(url, content);
                    // The body is read before the status check, so a failed response still waits
                    // for its body before returning an empty list.
                    string json = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode) return new List<ShopItemData>();
                    if (string.IsNullOrWhiteSpace(json)) return new List<ShopItemData>();

                    var result = JsonConvert.DeserializeObject<ShopApiResponse>(json);

                    // Both ok being true and a non-null data list are required; anything else
                    // yields an empty grid.
                    if (result == null || !result.ok || result.data == null)
                        return new List<ShopItemData>();

                    return result.data;
                }
            }
            catch
            {
                // Network, timeout and JSON parse errors all end here with an empty list, so a
                // failed load shows an empty grid with no message.
                return new List<ShopItemData>();
            }
        }


        private async Task LoadShopItemsAsync()
        {
            // The old cards are removed before the request starts, so the grid stays empty while
            // the new list loads.
            gridContainer.Controls.Clear();
            cardList.Clear();

            var items = await GetShopItemsAsync();

            foreach (var item in items)
            {
                // Items whose trangthai is anything other than 1 are skipped and get no card.
                if (item.trangthai != 1) continue;

                // khuyenmai is applied as a whole-number percentage with integer division; gia 99
                // and khuyenmai 15 give 99 * 15 / 100 = 14, so the card shows "85 $".
                int finalPrice = item.gia;
                if (item.khuyenmai > 0)
                    finalPrice = item.gia - (item.gia * item.khuyenmai / 100);

                bool bought = item.isOwned == 1;

                var card = CreateShopItem(
                    item.idChinh,
                    item.tieude,
                    item.tomtat,
                    item.noidung,
                    finalPrice.ToString() + " $",
                    item.anhdaidien,item.logocongty,
                    bought
                );
                cardList.Add(card);
                gridContainer.Controls.Add(card);

            }


            // Layout runs once after every card is added, because a card has no size until
            // UpdateGridLayout sets its Bounds.
            UpdateGridLayout();
        }

        private void GridContainer_Resize(object sender, EventArgs e)
        {
            UpdateGridLayout();
        }

        private void UpdateGridLayout()
        {
            // With no cards there is nothing to position.
            if (cardList.Count == 0) return;

            int cols = 4;
            int gap = 10;

            // Subtracts five 10-pixel gaps for four columns; a client width of 850 gives 800 and
            // cards 200 wide, while a width of 300 gives 62, which is raised to 100 so cards run
            // past the edge and the panel scrolls.
            int availableWidth = gridContainer.ClientSize.Width - (gap * (cols + 1));
            int w = availableWidth / cols;
            if (w < 100) w = 100;

            int h = 250;

            // The fifth card (i = 4) lands at column 0, row 1, so x = 10 and y = 10 + 260 = 270.
            for (int i = 0; i < cardList.Count; i++)
            {
                int col = i % cols;
                int row = i / cols;

                int x = gap + (col * (w + gap));
                int y = gap + (row * (h + gap));

                cardList[i].Bounds = new Rectangle(x, y, w, h);
            }
        }


        /// <summary>
        /// Builds a card panel with a painted background, an image with a round logo overlay,
        /// title, summary, price and buy button. Child positions are set in the card's Resize
        /// handler, so they are only placed once UpdateGridLayout gives the card its size.
        /// </summary>
        private Panel CreateShopItem(
		    int id,
		    string title,
		    string summary,
		    string content,
		    string priceText,
		    string imageUrl,string logoUrl,
		    bool isOwned
		)
		{
		    Panel card = new Panel();
		    // The Paint handler below draws the background, so the panel's own color is left
		    // transparent.
		    card.BackColor = Color.Transparent;
		
		    // ===== VẼ CARD =====
		    card.Paint += (s, e) =>
		    {
		        Graphics g = e.Graphics;
		        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
		
		        // Leaves a 3-pixel strip unpainted on the right and bottom edges, and the extra 1
		        // keeps the 1-pixel border inside the panel; a 200-pixel card draws a 196-pixel
		        // rectangle.
		        int offset = 3;
		        int w = card.Width - offset - 1;
		        int h = card.Height - offset - 1;
		
		        // ===== NỀN CARD =====
		        using (SolidBrush backBrush = new SolidBrush(
		            isOwned ? Color.FromArgb(245,245,245) : Color.White))
		        {
		            g.FillRectangle(backBrush, 0, 0, w, h);
		        }
		
		        using (Pen p = new Pen(Color.FromArgb(220, 220, 220), 1f))
		        {
		            g.DrawRectangle(p, 0, 0, w, h);
		        }
		    };

		Panel logoPanel = new Panel();
		logoPanel.Size = new Size(52,52);
		logoPanel.BackColor = Color.Transparent;

		Image logoImage = null;

		// The logo is downloaded synchronously while the card is built; if there is no URL or any
		// step throws, logoImage stays null and only the orange ring is drawn.
		if (!string.IsNullOrWhiteSpace(logoUrl))
		{
		    try
		    {
		        using (var wc = new WebClient())
		        using (var ms = new MemoryStream(wc.DownloadData(logoUrl)))
		        {
		            logoImage = Image.FromStream(ms);
		        }
		    }
		    catch { }
		}

		logoPanel.Paint += (s,e)=>
		{
		    e.Graphics.SmoothingMode =
		        System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
		    e.Graphics.InterpolationMode =
		        System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
		    e.Graphics.PixelOffsetMode =
		        System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
		    e.Graphics.CompositingQuality =
		        System.Drawing.Drawing2D.CompositingQuality.HighQuality;

		    // Inset by 2 pixels and shrunk by 5, so a 52-pixel panel gives a 47x47 circle at (2,2)
		    // with room for the 2-pixel border.
		    Rectangle r = new Rectangle(2,2,logoPanel.Width-5,logoPanel.Height-5);

		    if(logoImage != null)
		    {
		        using(var path = new System.Drawing.Drawing2D.GraphicsPath())
		        {
		            path.AddEllipse(r);
		            // Clipping to the ellipse makes the logo round, and the clip is reset before
		            // the border so the ring is drawn in full.
		            e.Graphics.SetClip(path);
		            e.Graphics.DrawImage(logoImage,r);
		            e.Graphics.ResetClip();
		        }
		    }

		    using(Pen border = new Pen(Color.FromArgb(255,140,0),2))
		    {
		        e.Graphics.DrawEllipse(border,r);
		    }
		};
		
		    // ===== ẢNH =====
		    PictureBox pic = new PictureBox();
			pic.BackColor = Color.White;
		    pic.SizeMode = PictureBoxSizeMode.Zoom;
		
		    if (!string.IsNullOrWhiteSpace(imageUrl))
		    {
		        // LoadAsync fetches the image in the background, so the catch only covers
		        // exceptions thrown by the call itself.
		        try { pic.LoadAsync(imageUrl); }
		        catch { }
		    }
		
		    // ===== TITLE =====
		    Label lblTitle = new Label();
		    lblTitle.Text = title;
		    lblTitle.TextAlign = ContentAlignment.TopCenter;
		    lblTitle.Font = new Font("Segoe UI", 10, FontStyle.Bold);
		    lblTitle.ForeColor = isOwned ? Color.Gray : Color.Black;
		
		    // ===== SUMMARY =====
		    Label lblSummary = new Label();
		    lblSummary.Text = summary;
		    lblSummary.TextAlign = ContentAlignment.TopCenter;
		    lblSummary.Font = new Font("Segoe UI", 8.5f);
		    lblSummary.ForeColor = Color.DimGray;
		    lblSummary.AutoEllipsis = true;
		
		    // ===== PRICE =====
		    Label lblPrice = new Label();
		    // Owned items show the localized owned text in place of the price.
		    lblPrice.Text = isOwned ? GetLang("STR_OWNED", "OWNED") : priceText;
		    lblPrice.TextAlign = ContentAlignment.MiddleLeft;
		    lblPrice.ForeColor = isOwned ? Color.Gray : Color.Blue;
		    lblPrice.Font = new Font("Arial", 11, FontStyle.Bold);
		
		    // ===== CART BUTTON =====
		    Button btnCart = new Button();
		    btnCart.Text = isOwned
		        ? GetLang("STR_ALREADY_PURCHASED", "ALREADY PURCHASED")
		        : GetLang("STR_BUY", "BUY 🛒");
		    btnCart.BackColor = isOwned ? Color.Silver : Color.FromArgb(1, 50, 8);
		    btnCart.ForeColor = isOwned ? Color.DimGray : Color.White;
		    btnCart.Font = new Font("Segoe UI", 8.5f, FontStyle.Bold);
		    btnCart.FlatStyle = FlatStyle.Flat;
		    btnCart.FlatAppearance.BorderSize = 0;
		    btnCart.Cursor = isOwned ? Cursors.Default : Cursors.Hand;
		    // Owned cards get a disabled button and no click handler at all.
		    btnCart.Enabled = !isOwned;

		    if (!isOwned)
		    {
		        btnCart.Click += async (s, e) =>
		        {
		            try
		            {
		                // Disabling the button and showing "..." during the request blocks a
		                // second purchase click.
		                btnCart.Enabled = false;
		                btnCart.Text = "...";

		                bool ok = await BuyProductAsync(id);

		                if (ok)
		                {
		                    // A success rebuilds the entire grid from the server, replacing this
		                    // card with one built from the new owned state.
		                    LoadShopItemsAsync();
		                }
		            }
		            finally
		            {
		                // Runs on success and failure alike, so the button is always restored
		                // after the request.
		                btnCart.Enabled = true;
		                btnCart.Text = GetLang("STR_BUY", "BUY 🛒");
		            }
		        };
		    }

		    // ===== RESIZE LOGIC =====
		    card.Resize += (s, e) =>
		    {
		        // Lays out from the bottom up: the button sits bottom-right and everything above
		        // it is placed relative to it. For a 200x250 card the button is 90x30 at (97,208),
		        // the price at (10,213), the summary at y 168, the title at y 146, and the image
		        // is 180x131 with the logo at (120,71) inside it.
		        int pad = 10;


			    // Button dưới cùng
			    btnCart.Size = new Size((card.Width/2) - pad, 30);
			    btnCart.Location = new Point(
			        card.Width - btnCart.Width - pad - 3,
			        card.Height - btnCart.Height - 12
			    );
			
			    // Price cùng hàng button (trái)
			    lblPrice.Location = new Point(
			        pad,
			        btnCart.Top + 5
			    );
			    lblPrice.Width = btnCart.Left - pad;

				
			    // Summary ở giữa
			    lblSummary.Width = card.Width - pad*2;
			    lblSummary.Height = 35;
			    lblSummary.Location = new Point(
			        pad,
			        btnCart.Top - lblSummary.Height - 5
			    );
			
			    // Title
			    lblTitle.Width = card.Width - pad*2;
			    lblTitle.Height = 20;
			    lblTitle.Location = new Point(
			        pad,
			        lblSummary.Top - lblTitle.Height - 2
			    );
			
			    // Ảnh full phía trên
			    pic.Location = new Point(pad, pad);
			    pic.Width = card.Width - pad*2;
			    pic.Height = lblTitle.Top - pad - 5;

				logoPanel.Location = new Point(
				    pic.Width - logoPanel.Width - 8,
				    pic.Height - logoPanel.Height - 8
				);
				logoPanel.BringToFront();
			
			    // The painted background depends on the card size, so it is repainted after each
			    // resize.
			    card.Invalidate();
		    };

		    // The logo is a child of the image box, so its location is relative to the image and
		    // it sits on top of the picture.
		    pic.Controls.Add(logoPanel);
		    card.Controls.Add(pic);
		    card.Controls.Add(lblTitle);
		    card.Controls.Add(lblSummary);
		    card.Controls.Add(lblPrice);
		    card.Controls.Add(btnCart);

			// Reopens the details with the values captured when the card was built; only the logo,
			// image, title and summary open it, while the buy button keeps its own handler.
			EventHandler openDetail = (s, e) =>
			{
			    ShowProductDetail(
			        id,
			        title,
			        summary,
			        content,
			        priceText,
			        imageUrl,
			        logoUrl,
			        isOwned
			    );
			};

			logoPanel.Click += openDetail;
			pic.Click += openDetail;
			lblTitle.Click += openDetail;
			lblSummary.Click += openDetail;
		
			return card;
		}

		
		/// <summary>
		/// Shows a modal dialog that blocks until it is closed, and then disposes it.
		/// </summary>
		private void ShowProductDetail(int id, string title, string summary, string content, string priceText, string imageUrl, string logoUrl, bool isOwned)
		{
		    Form frm = new Form();
		    frm.StartPosition = FormStartPosition.CenterParent;
		    frm.Size = new Size(800, 500);
		    frm.BackColor = Color.FromArgb(245, 247, 251);
		    frm.FormBorderStyle = FormBorderStyle.FixedDialog;
		    frm.MaximizeBox = false;
		    frm.MinimizeBox = false;
		    frm.Text = GetLang("STR_SHOP", "Shop");

		    // --- Thanh tiêu đề trên cùng ---
		    Panel topBar = new Panel { Dock = DockStyle.Top, Height = 50, Padding = new Padding(20, 0, 20, 0) };

		    Label lblClose = new Label
		    {
		        Text = "\uE80F", // Icon Back chuẩn Windows
		        Font = new Font("Segoe MDL2 Assets", 12F),
		        ForeColor = Color.FromArgb(100, 100, 100),
		        AutoSize = true,
		        Location = new Point(15, 17)
		    };

		    Label lblHeader = new Label
		    {
		        Text = "  >   " + frm.Text,
		        AutoSize = true,
		        Font = new Font("Segoe UI", 10F),
		        ForeColor = Color.DimGray,
		        Location = new Point(35, 16)
		    };

		    topBar.Controls.Add(lblClose);
		    topBar.Controls.Add(lblHeader);

		    // --- Container chính ---
		    Panel container = new Panel
		    {
		        Location = new Point(20, 60),
		        Size = new Size(frm.Width - 25, frm.Height - 110),
		        BackColor = Color.White,
		        Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right
		    };

		    // --- Cột trái: Ảnh ---
		    Panel leftPanel = new Panel { Dock = DockStyle.Left, Width = 260, Padding = new Padding(15) };
		    PictureBox pic = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom };
		    if (!string.IsNullOrWhiteSpace(imageUrl)) { try { pic.LoadAsync(imageUrl); } catch { } }
		    leftPanel.Controls.Add(pic);

		    // --- Cột phải: Thông tin ---
		    Panel rightPanel = new Panel { Dock = DockStyle.Fill, Padding = new Padding(20, 25, 30, 10) };

			Label lblTitle = new Label
		    {
		        Dock = DockStyle.Top,
		        Height = 40,
		        Text = title ?? "",
		        Font = new Font("Segoe UI", 18, FontStyle.Bold),
		        ForeColor = Color.FromArgb(33, 37, 41)
		    };

		    Label lblSummary = new Label
		    {
		        Dock = DockStyle.Top,
		        Height = 55,
		        Text = summary ?? "",
		        Font = new Font("Segoe UI", 10),
		        ForeColor = Color.FromArgb(100, 100, 100)
		    };

		    // The product content is placed inside the body as HTML markup rather than as plain
		    // text.
		    WebBrowser wb = new WebBrowser { Dock = DockStyle.Fill, IsWebBrowserContextMenuEnabled = false, ScriptErrorsSuppressed = true };
		    wb.DocumentText = "<html><body style='font-family:Segoe UI; font-size:14px; color:#444; margin:0;'>" + content + "</body></html>";

		    // --- Bottom Panel: Giá và Nút bấm ---
		    Panel bottomPanel = new Panel { Dock = DockStyle.Bottom, Height = 70 };
		    Panel topLine = new Panel { Dock = DockStyle.Top, Height = 1, BackColor = Color.FromArgb(235, 235, 235) };

		    Button btnPrice = new Button
		    {
		        Text = isOwned ? GetLang("STR_OWNED", "OWNED") : priceText,
		        Size = new Size(100, 45),
		        Location = new Point(0, 20),
		        FlatStyle = FlatStyle.Flat,
		        ForeColor = isOwned ? Color.Gray : Color.FromArgb(0, 123, 255),
		        Font = new Font("Segoe UI", 12, FontStyle.Bold),
		        BackColor = Color.White
		    };
		    btnPrice.FlatAppearance.BorderColor = isOwned ? Color.Gray : Color.FromArgb(0, 123, 255);

		    Button btnAddToCart = new Button
		    {
		        Size = new Size(180, 45),
		        Location = new Point(110, 20),
		        FlatStyle = FlatStyle.Flat,
		        BackColor = isOwned ? Color.Silver : Color.FromArgb(0, 123, 255),
		        ForeColor = isOwned ? Color.DimGray : Color.White,
		        Font = new Font("Segoe UI", 10, FontStyle.Bold),
		        Cursor = isOwned ? Cursors.Default : Cursors.Hand,
		        Enabled = !isOwned,
		        Text = isOwned ? GetLang("STR_ALREADY_PURCHASED", "OWNED") : GetLang("STR_BUY", "BUY")
		    };
		    btnAddToCart.FlatAppearance.BorderSize = 0;
		    // The handler is attached even for owned items, but the button is disabled for them,
		    // so it cannot fire.
		    btnAddToCart.Click += async (s, e) =>
		    {
		        btnAddToCart.Enabled = false;

		        bool ok = await BuyProductAsync(id);

		        if (ok)
		        {
		            // Closing first lets ShowDialog return and the dialog be disposed, while the
		            // grid is reloaded to show the new owned state.
		            frm.Close();
		            LoadShopItemsAsync();
		        }

		        // After a failed purchase the button becomes usable again for another try.
		        btnAddToCart.Enabled = true;
		    };
		    bottomPanel.Controls.AddRange(new Control[] { btnPrice, btnAddToCart, topLine });

		    // Order matters: WinForms docks from the end of the collection, so lblTitle takes the
		    // top first, lblSummary goes below it, bottomPanel takes the bottom and wb fills what
		    // remains.
		    rightPanel.Controls.AddRange(new Control[] { wb, bottomPanel, lblSummary, lblTitle });
		    // leftPanel is docked first to take its 260-pixel column, then rightPanel fills the
		    // rest.
		    container.Controls.AddRange(new Control[] { rightPanel, leftPanel });
		    frm.Controls.AddRange(new Control[] { container, topBar });

		    // Passing the owner lets the dialog center over the parent form as CenterParent asks.
		    if (this.FindForm() != null)
		        frm.ShowDialog(this.FindForm());
		    else
		        frm.ShowDialog();
		    frm.Dispose();
		}
		
		/// <summary>
		/// Posts the purchase and returns true only when the server answers ok; every path shows a
		/// message box before returning.
		/// </summary>
		private async Task<bool> BuyProductAsync(int productId)
		{
		    try
		    {
		        using (HttpClient client = new HttpClient())
		        {
					client.Timeout = TimeSpan.FromSeconds(20);

		            string url = DomainHelper.BuildUrl("/admin/dataload-ajax/datatable/buyshop");

		            var values = new Dictionary<string, string>
		            {
		                { "email", RuntimeState.Email ?? "" },
		                { "toolstoken", RuntimeState.ToolToken ?? "" },
		                {"hwid", RuntimeState.HWID ?? "" },
		                { "idshop", productId.ToString() },
		                { "lang", GetApiLang() }
		            };

		            FormUrlEncodedContent formContent = new FormUrlEncodedContent(values);

		            var response = await client.PostAsync(url, formContent);
		            string json = await response.Content.ReadAsStringAsync();

		            // An error status or an empty body gives the generic API error message.
		            if (!response.IsSuccessStatusCode || string.IsNullOrWhiteSpace(json))
		            {
		                MessageBox.Show(GetLang("STR_API_ERROR", "API Error"));
		                return false;
		            }

		            BuyApiResponse result =
		                JsonConvert.DeserializeObject<BuyApiResponse>(json);

		            if (result != null && result.ok)
		            {
		                // The server's message is used as a language lookup key, with the
		                // localized success text as the fallback.
		                MessageBox.Show(GetLang(result.message, GetLang("STR_BUY_SUCCESS", "Purchase successful")));
		                return true;
		            }
		            else
		            {
		                // A body that deserializes to null, such as the literal null, gets only
		                // the generic failure text.
		                MessageBox.Show(result != null
		                    ? GetLang(result.message, GetLang("STR_BUY_FAIL", "Purchase failed"))
		                    : GetLang("STR_BUY_FAIL", "Purchase failed"));
		                return false;
		            }
		        }
		    }
		    catch
		    {
		        // Network, timeout and JSON errors all show the API error and count as a failed
		        // purchase.
		        MessageBox.Show(GetLang("STR_API_ERROR", "API Error"));
		        return false;
		    }
		}
		
		
		
        /// <summary>
        /// Newtonsoft maps the response JSON onto these properties by name, so they must match the
        /// server's keys.
        /// </summary>
        private class ShopApiResponse
        {
            public bool ok { get; set; }
            public List<ShopItemData> data { get; set; }
        }
		
		private class BuyApiResponse
		{
		    public bool ok { get; set; }
		    public string message { get; set; }
		}

        /// <summary>
        /// All numeric fields are integers; isOwned 1 marks an owned item and trangthai 1 is the
        /// only value that gets a card.
        /// </summary>
        private class ShopItemData
        {
            public int idChinh { get; set; }
            public string tieude { get; set; }
            public string tomtat { get; set; }
            public string noidung { get; set; }
            public string anhdaidien { get; set; }
			public string logocongty {get; set;}
            public int gia { get; set; }
            public int khuyenmai { get; set; }
            public int trangthai { get; set; }
            public int isOwned { get; set; }
        }

        /// <summary>
        /// Container for designer components; Dispose only releases it when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private void ShopView_Load(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Disposes the designer components when disposing is requested, then lets the base control
        /// release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ShopView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ShopView";
            this.Load += new System.EventHandler(this.ShopView_Load);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
