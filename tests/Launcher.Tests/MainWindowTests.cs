/*
 * Drives the launcher's main window tab by tab (home, tools, settings, account, shop and events)
 * against the local portals that Env starts, and checks what each tab shows and what its buttons
 * do. Each test first rewrites Config.ini with Env.ResetConfig, and most then sign a fresh account
 * in with Env.SignedIn, so RuntimeState carries an email, tool token and HWID. Window work runs
 * inside Ui.Run on the shared UI thread, and message box texts collect in Ui.Messages in the order
 * they appeared. Ui.Until(n) pumps messages until n boxes have shown, because the window's portal
 * replies arrive after a click returns.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Guna.UI2.WinForms;
using SOLRAVIK;
using Xunit;

namespace Launcher.Tests
{
    public class MainWindowTests
    {
        /// <summary>
        /// Shows a new main window and clicks the named tab label through Ui.Click, since labels
        /// have no PerformClick; it must be called inside Ui.Run.
        /// </summary>
        private static Form1 Open(string tab)
        {
            var main = new Form1();
            main.Show();
            Ui.Click(Ui.Get<Label>(main, tab));
            return main;
        }

        /// <summary>
        /// The tab's content is placed in this panel; the settings tests index its groups as 0
        /// language, 1 security key and 2 IP server.
        /// </summary>
        private static Panel Main(Form1 main) => Ui.Get<Panel>(main, "panelMain");

        /// <summary>
        /// Texts of every descendant, depth first, so Contains checks pass however deeply a label
        /// is nested.
        /// </summary>
        private static string[] Texts(Control root) => Ui.All(root).Select(c => c.Text).ToArray();

        [Fact]
        public void HomeTab_HoldsTheBrowserOnThePortalsHomePage_UnderAMenuInTheChosenLanguage()
        {
            Env.ResetConfig("[Settings]", "Language=en");
            Ui.Run(() =>
            {
                var main = new Form1();
                main.Show();
                Assert.Equal(new[] { "HOME", "TOOLS", "SETTINGS", "ACCOUNT", "SHOP", "EVENTS" },
                    new[] { "btnHome", "btnTools", "btnSetting", "btnAccount", "btnShop", "btnEvents" }.Select(n => Ui.Get<Label>(main, n).Text));
                // The home tab's content is a single WebBrowser.
                Assert.IsType<WebBrowser>(Assert.Single(Main(main).Controls.Cast<Control>()));
            });
            // Runs on the test thread after Ui.Run returns, and checks that the portal itself
            // answers at the address the launcher builds.
            using (var client = new HttpClient())
                Assert.Contains("home page", client.GetStringAsync(DomainHelper.BuildUrl("/home")).Result);
            Assert.Equal("http://localhost:" + Env.PortalPort + "/home", DomainHelper.BuildUrl("/home"));
        }

        [Fact]
        public void ToolsTab_OpenToolOpensTheToolOfItsKey()
        {
            Env.ResetConfig("[Settings]", "Language=en");
            Env.SignedIn();
            Ui.Run(() =>
            {
                // The view's constructor runs the anti-redirection check, which ends the process
                // against a portal on this machine: the test begins behind it, at the tool card.
                var view = (PurchasedToolsView)FormatterServices.GetUninitializedObject(typeof(PurchasedToolsView));
                // The object never ran a constructor, so its finalizer is suppressed rather than
                // being left to run on fields that were never set.
                GC.SuppressFinalize(view);
                // A shown host form gives each card a window of its own, so the card's controls
                // get handles before they are clicked.
                var host = new Form();
                host.Show();

                // Each key maps to the tool window it should open; the null entry expects no
                // window and instead produces the authentication message checked below.
                var keys = new Dictionary<string, Type>
                {
                    { "5e81aa44351ba17cf22c7c449047d993821131ba", typeof(tools_1) },
                    { "de5018304ff9fd9bf194562e40f9d1b5212dee3c", typeof(tools_2) },
                    { "plugin-auto-reset", null }
                };
                foreach (var key in keys)
                {
                    // The purchase date 2026-12-01 is expected on the card as 12/01/2026.
                    var tool = new PurchasedToolsView.PurchasedTool { keytools = key.Key, ten_en = "Tool", ngaymua = "2026-12-01" };
                    var card = (Panel)Ui.Call(view, "CreateToolCard", tool);
                    host.Controls.Add(card);
                    Assert.Contains("📅 12/01/2026\n⏳ Permanent\n📦 Ver: 1.0.0.1", Texts(card));
                    Ui.Find<Button>(card, b => b.Text == "OPEN TOOL").PerformClick();
                    // Only keys with a type are checked for an open form of that exact type.
                    if (key.Value != null)
                        Assert.Contains(Application.OpenForms.Cast<Form>(), f => f.GetType() == key.Value);
                }
                Assert.Equal(new[] { "Authentication failed!\nKey: plugin-auto-reset" }, Ui.Messages);
            });
        }

        [Fact]
        public void SettingsLanguage_ApplySavesItAndTheLauncherRestartsInIt()
        {
            // As a login leaves it: Server in [Settings], no Language, [Auth] after it.
            Env.ResetConfig("[Settings]", "Server=en", "[Auth]", "Remember=0");
            // Applying a language restarts the launcher, and Application.Restart only stops with
            // NotSupportedException inside the separate domain, so the click runs there.
            StartTests.InLauncherDomain(ApplyEnglish);
            // Read after that domain is unloaded: the choice has to be in Config.ini on disk, in
            // the [Settings] section.
            Assert.Equal("en", Env.Ini("Settings", "Language"));

            // Rereads the file in this domain, as a restarted launcher would, so the new window's
            // menu is in English.
            RuntimeState.Initialize();
            Ui.Run(() => Assert.Equal("SETTINGS", Ui.Get<Label>(new Form1(), "btnSetting").Text));
        }

        private static void ApplyEnglish()
        {
            Ui.Run(() =>
            {
                var main = Open("btnSetting");
                var language = (GroupBox)Main(main).Controls[0];
                Ui.Click(Ui.Find<CheckBox>(language, c => c.Text == "English"));
                // The apply button still carries its Vietnamese caption after English is ticked;
                // its click saves the choice and then reaches the restart, which throws.
                Assert.Throws<NotSupportedException>(() => Ui.Find<Button>(language, b => b.Text == "ÁP DỤNG").PerformClick());
                // RuntimeState already holds the new language by the time the restart is
                // attempted.
                Assert.Equal("en", RuntimeState.CurrentLanguage);
                // Pumps for a while so any queued work finishes before the domain is unloaded.
                Ui.Pump(500);
            });
        }

        [Fact]
        public void SettingsPluginFile_ListsPurchasedToolsPerType_AndDownloadWritesTheDatTxtAndKey()
        {
            Env.ResetConfig("[Settings]", "Language=en");
            Env.SignedIn();
            Env.Buy(1, 2, 3);
            // Registers the server IP on the portal directly; it is expected to come back in the
            // [IPSERVER] section of the text file.
            Env.Post(Env.Portal, "/admin/dataload-ajax/datatable/addipsv", "email", RuntimeState.Email, "toolstoken", RuntimeState.ToolToken, "hwid", RuntimeState.HWID, "ip", "203.0.113.7");
            // A unique temporary name, so earlier runs' files cannot satisfy the checks below.
            string dat = Path.Combine(Path.GetTempPath(), "plugin-" + Guid.NewGuid().ToString("N") + ".dat");
            var perType = new List<string>();

            Ui.Run(() =>
            {
                var main = Open("btnSetting");
                var security = (GroupBox)Main(main).Controls[1];
                Ui.Find<TextBox>(security).Text = "my-key";
                // Queued before DOWNLOAD is clicked; the handler runs once the plugin window opens
                // and then walks its pages.
                Ui.On<SettingPluginForm>(plugin =>
                {
                    Panel tools = Ui.Get<Panel>(plugin, "panelTools");
                    // The tool check boxes arrive after the window opens, so the loop waits until
                    // the first one exists.
                    Ui.Until(() => tools.Controls.OfType<CheckBox>().Any());
                    // Records each of the three type pages as its title plus its tools, with "
                    // [x]" after each ticked one; Next is clicked only between pages.
                    for (int type = 1; type <= 3; type++)
                    {
                        perType.Add(Ui.Get<Label>(plugin, "lblTypeTitle").Text + ": " + string.Join(", ", tools.Controls.OfType<CheckBox>().Select(c => c.Text + (c.Checked ? " [x]" : ""))));
                        if (type < 3) Ui.Get<Button>(plugin, "btnNextType").PerformClick();
                    }
                    // The save dialog's answer must be queued before Generate opens the dialog.
                    Ui.OnFileDialog(dat);
                    Ui.Get<Button>(plugin, "btnGenerate").PerformClick();
                    // Waits for the single success box before closing the plugin window.
                    Ui.Until(1);
                    plugin.Close();
                });
                Ui.Find<Button>(security, b => b.Text == "DOWNLOAD").PerformClick();
                Assert.Equal(new[] { "Configuration file created successfully!" }, Ui.Messages);
            });

            Assert.Equal(new[] { "IGCN: Game File Encryption [x]", "DV-TEAM: Client File Encoder [x]", "MUDEVS: Auto Reset Plugin [x]" }, perType);
            string hashedKey;
            // The expected key line holds the MD5 of the UTF-8 bytes of the typed key, as
            // uppercase hex.
            using (var md5 = MD5.Create()) hashedKey = string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes("my-key")).Select(b => b.ToString("X2")));
            // The text file sits beside the .dat file with the same name and a .txt extension.
            Assert.Equal(new[] { "[KEYAPP]", "Key:" + hashedKey, "[IPSERVER]", "IP:203.0.113.7", "[ADDPLUGIN]", "plugin-auto-reset:1" },
                File.ReadAllLines(Path.ChangeExtension(dat, ".txt")));
            Assert.Equal(50 + 6 + 20, File.ReadAllLines(dat).Length);
            // The typed key is also saved under [Settings] in Config.ini.
            Assert.Equal("my-key", Env.Ini("Settings", "SecurityKey"));
        }

        [Fact]
        public void SettingsIpServer_AddIpShowsThePortalsAnswerInWords_AndTheRegisteredIpLoads()
        {
            Env.ResetConfig("[Settings]", "Language=en");
            Env.SignedIn();
            Ui.Run(() =>
            {
                var main = Open("btnSetting");
                // Looks the control up again on every call; the lambda captures the variable main,
                // so after main is reassigned below it reads the newly opened window.
                Func<string, Control> ip = name => Main(main).Controls[2].Controls[name];
                Action<string> add = address =>
                {
                    ip("txtIP").Text = address;
                    ((Button)ip("btnAddIP")).PerformClick();
                };

                // The five adds yield, in order: no IP, no activated product, an invalid address
                // after a purchase, success, and a refusal for a second account.
                add("");
                add("203.0.113.20");
                Ui.Until(2);
                Env.Buy(1);
                add("300.1.2.3");
                Ui.Until(3);
                add("203.0.113.20");
                Ui.Until(4);
                // After a successful add the field becomes read-only and holds the registered IP.
                Ui.Until(() => ((TextBox)ip("txtIP")).ReadOnly);
                Assert.Equal("203.0.113.20", ip("txtIP").Text);
                Assert.False(ip("btnAddIP").Enabled);

                // A new account that has bought a tool tries the IP the first account already
                // owns.
                Env.SignedIn();
                Env.Buy(2);
                main = Open("btnSetting");
                add("203.0.113.20");
                Ui.Until(5);
                Assert.Equal(new[]
                {
                    "Enter an IP first!",
                    "This feature is only for customers with an activated product!",
                    "Invalid IP!",
                    "IP added successfully!",
                    "This IP is already registered by another account!"
                }, Ui.Messages);
            });
        }

        [Fact]
        public void AccountTab_ShowsTheAccount_AndItsPaymentPanels()
        {
            Env.ResetConfig("[Settings]", "Language=en");
            string email = Env.SignedIn();
            // One second earlier, so the deposit page written during this test still counts as
            // newer despite coarse file times.
            DateTime before = DateTime.Now.AddSeconds(-1);
            Ui.Run(() =>
            {
                var account = Ui.Find<TaiKhoan>(Main(Open("btnAccount")));
                // The payment buttons are built after the account details load, so the test waits
                // for the first one.
                Ui.Until(() => Ui.Find<Guna2Button>(account) != null);
                string[] texts = Texts(account);
                // A fresh account shows a zero balance and the HWID that Env registered it with.
                foreach (string shown in new[] { "Test User", email, "0 $", "No expiration", "Active", Env.Hwid })
                    Assert.Contains(shown, texts);

                var buttons = Ui.All(account).OfType<Guna2Button>().ToList();
                Assert.Equal(new[] { "SEPAY", "WECHAT", "QQPAY", "PAYPAL" }, buttons.Select(b => b.Text));
                Assert.All(buttons, b => Assert.NotNull(b.Image));
                Assert.Empty(Ui.Messages);

                Panel bank = Ui.Get<Panel>(account, "pnlBankContent");
                Ui.Click(buttons[0]);
                Assert.Contains("SEPAY", Texts(bank));

                Ui.Click(buttons[1]);
                // The selected payment button is filled blue, and the button selected before it is
                // reset to white.
                Assert.Equal(Color.FromArgb(0, 120, 215), buttons[1].FillColor);
                Assert.Equal(Color.White, buttons[0].FillColor);
                var reference = Ui.Find<Guna2TextBox>(bank);
                Assert.Matches(@"^WEID\d+-\d{8}$", reference.Text);
                // A left click 16 pixels in from the right edge, at mid height, copies the
                // reference to the clipboard.
                Ui.Call(reference, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, reference.Width - 16, reference.Height / 2, 0));
                Assert.Equal(reference.Text, Clipboard.GetText());

                Ui.Click(buttons[2]);
                Assert.StartsWith("QQID", Ui.Find<Guna2TextBox>(bank).Text);

                Ui.Click(buttons[3]);
                var pay = Ui.Find<Guna2Button>(bank);
                // An amount of 0 is refused with the only message of this test.
                Ui.Find<TextBox>(bank).Text = "0";
                Ui.Click(pay);
                Assert.Equal("Please enter a valid amount", Assert.Single(Ui.Messages));
                // A comma is read as the decimal separator: 12,5 reaches the deposit page as
                // 12.50.
                Ui.Find<TextBox>(bank).Text = "12,5";
                Ui.Click(pay);
            });

            // The page that the browser is given (Mono 6.8 opens none through the shell on Linux).
            string page = File.ReadAllText(new DirectoryInfo(Path.GetTempPath()).GetFiles("paypaldeposit_*.html")
                .Where(f => f.LastWriteTime >= before).OrderBy(f => f.LastWriteTime).Last().FullName);
            Assert.Contains("action='http://localhost:" + Env.PortalPort + "/paypaldeposit?setlang=EN'", page);
            Assert.Contains("name='amount' value='12.50'", page);
            Assert.Contains("name='email' value='" + email + "'", page);
        }

        [Fact]
        public void ShopTab_ListsCards_ShowsDetail_RefusesBuyAtBalanceZero_ThenACreditedAccountOwnsTheTool()
        {
            Env.ResetConfig("[Settings]", "Language=en");
            string email = Env.SignedIn();
            var detail = new List<string>();
            Ui.Run(() =>
            {
                var shop = Ui.Find<ShopView>(Main(Open("btnShop")));
                var cards = Ui.Get<List<Panel>>(shop, "cardList");
                Ui.Until(() => cards.Count == 4);
                // Skips each card's first child, then expects name, description, price and buy
                // caption.
                Assert.Equal(new[] { "Game File Encryption", "Encrypts the client's .bmd/.mpr files.", "45 $", "BUY 🛒" }, cards[0].Controls.Cast<Control>().Skip(1).Select(c => c.Text));

                // Handles the detail window that the label click opens, keeping its non-empty
                // texts.
                Ui.On<Form>(form =>
                {
                    detail.AddRange(Texts(form).Where(t => t != ""));
                    form.Close();
                });
                Ui.Click(cards[0].Controls.OfType<Label>().First());
                Assert.Contains("Game File Encryption", detail);
                Assert.Contains("45 $", detail);

                Button buy = Ui.Find<Button>(cards[0]);
                // A new account has no balance, so the first buy fails with a message.
                buy.PerformClick();
                Ui.Until(1);
                // The credit is made on the portal directly; the button is clicked again only once
                // it is re-enabled.
                Env.Portal.Credit(email, 100);
                Ui.Until(() => buy.Enabled);
                buy.PerformClick();
                Ui.Until(2);
                // The cards are rebuilt after the purchase, with the owned tool marked and its buy
                // button disabled.
                Ui.Until(() => cards.Count == 4 && cards[0].Controls.Cast<Control>().Any(c => c.Text == "OWNED"));
                Assert.False(Ui.Find<Button>(cards[0]).Enabled);
                Assert.Equal(new[] { "Purchase failed: insufficient balance", "Purchase successful" }, Ui.Messages);

                // An empty key still lets the plugin window list the tool just bought.
                var plugin = new SettingPluginForm("", RuntimeState.GetLanguageString);
                plugin.Show();
                Ui.Until(() => Ui.Find<CheckBox>(plugin) != null);
                Assert.Equal("Game File Encryption", Ui.Find<CheckBox>(plugin).Text);
            });
            // The account info shows a balance of 55, which is the 100 credited less the 45 price.
            Assert.Contains("|55|", Env.Post(Env.Portal, "/admin/dataload-ajax/register/gettoolsaccountinfo", "email", email, "toolstoken", RuntimeState.ToolToken, "hwid", Env.Hwid));
        }

        [Fact]
        public void EventsTab_ListsTheNoticesInTheLanguage_AndOpensOneInTheMainPanel_OrShowsAStatus()
        {
            Env.ResetConfig("[Settings]", "Language=cn");
            Ui.Run(() =>
            {
                var main = Open("btnEvents");
                var events = Ui.Find<ThongBao>(Main(main));
                // The notices arrive after the tab opens, so the test waits until both links
                // exist.
                Ui.Until(() => Ui.All(events).OfType<LinkLabel>().Count() == 2);
                var links = Ui.All(events).OfType<LinkLabel>().ToList();
                Assert.Equal(new[] { "12月5日服务器维护", "年终促销" }, links.Select(l => l.Text));
                Assert.Contains("2026-12-10", Texts(events));

                // LinkLabel has no public click, so OnLinkClicked is invoked on the link's first
                // link; the notice then replaces the main panel's content with a browser.
                typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(links[0], new object[] { new LinkLabelLinkClickedEventArgs(links[0].Links[0]) });
                Assert.IsType<WebBrowser>(Assert.Single(Main(main).Controls.Cast<Control>()));

                // Leaves only an en server on port 1 while the language stays cn, so the next
                // notice list fails to load and shows its error status.
                File.WriteAllText(Env.ConfigPath, "[Servers]\nen=http://localhost:1\n[Settings]\nLanguage=cn\n");
                var failed = new ThongBao();
                Ui.Until(() => Texts(failed).Contains("连接错误!"));
            });
        }
    }
}
