using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using SOLRAVIK;
using Xunit;

namespace Launcher.Tests
{
    /// <summary>
    /// The two game file tools, opened directly as the tool card opens them (behind the purchase
    /// check), on files the tests make.
    /// </summary>
    public class GameToolTests
    {
        private static string NewFolder(params string[] files)
        {
            string dir = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            foreach (string file in files) File.WriteAllBytes(Path.Combine(dir, file), Encoding.UTF8.GetBytes("data of " + file));
            return dir;
        }

        private static string Md5Hex(string text)
        {
            using (var md5 = MD5.Create()) return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("X2")));
        }

        private static byte[] XorNot(byte[] data, string key)
        {
            byte[] k = Encoding.UTF8.GetBytes(Md5Hex(key));
            return data.Select((d, i) => (byte)~(d ^ k[i % k.Length])).ToArray();
        }

        /// <summary>
        /// The colour the list draws the item in: its darkest pixel, as a name.
        /// </summary>
        private static string ItemColor(Form tool, int index)
        {
            using (var bitmap = new Bitmap(400, 20))
            using (var g = Graphics.FromImage(bitmap))
            using (var font = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Bold))
            {
                var args = new DrawItemEventArgs(g, font, new Rectangle(0, 0, 400, 20), index, DrawItemState.None, Color.Black, Color.White);
                Ui.Call(tool, "listFiles_DrawItem", Ui.Get<ListBox>(tool, "listFiles"), args);
                Color ink = Enumerable.Range(0, 400 * 20).Select(i => bitmap.GetPixel(i % 400, i / 400)).OrderBy(c => c.R + c.G + c.B).First();
                if (ink.G > ink.R + 60 && ink.G > ink.B + 60) return "green";
                if (ink.R > ink.G + 60 && ink.R > ink.B + 60) return "red";
                return "gray";
            }
        }

        private static ListBox CheckFolder(Form tool, string dir)
        {
            tool.Show();
            Ui.Set(tool, "selectedFolderPath", dir);
            Ui.Get<Button>(tool, "btnCheckFiles").PerformClick();
            return Ui.Get<ListBox>(tool, "listFiles");
        }

        private static int IndexOf(ListBox list, string name) =>
            list.Items.Cast<string>().ToList().FindIndex(i => Path.GetFileName(i) == name);

        [Fact]
        public void Tool1_ChecksRequiredFiles_ProcessesThemWithTheKey_AndSignsTheList()
        {
            Env.ResetConfig("[Settings]", "Language=en", "SecurityKey=k123");
            string dir = NewFolder("item.bmd", "Quest.bmd", "other.bmd", "lang.txt");
            string output = NewFolder();
            Ui.Run(() =>
            {
                var tool = new tools_1("en");
                ListBox list = CheckFolder(tool, dir);
                Assert.Equal(27, list.Items.Count);
                Assert.Equal("green", ItemColor(tool, IndexOf(list, "item.bmd")));
                Assert.Equal("green", ItemColor(tool, IndexOf(list, "Quest.bmd")));
                Assert.Equal("red", ItemColor(tool, IndexOf(list, "skill.bmd")));

                list.Items.Add(Path.Combine(dir, "other.bmd"));
                Assert.Equal("gray", ItemColor(tool, list.Items.Count - 1));
                Ui.Get<TextBox>(tool, "txtOutputDir").Text = output;
                Ui.Get<Button>(tool, "btnProcess").PerformClick();
                Assert.Equal(new[] { "Files created: 2" }, Ui.Messages);
            });

            foreach (string name in new[] { "item.bmd", "Quest.bmd" })
                Assert.Equal(XorNot(File.ReadAllBytes(Path.Combine(dir, name)), "k123"), File.ReadAllBytes(Path.Combine(output, name)));
            Assert.Equal(new[] { "Quest.bmd", "item.bmd", "tswmu.dat" }, Directory.GetFiles(output).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));

            // tswmu.dat: "TSWMU2", salt, IV, the AES-encrypted list, then its HMAC-SHA256.
            byte[] dat = File.ReadAllBytes(Path.Combine(output, "tswmu.dat"));
            byte[] rawKey;
            using (var md5 = MD5.Create()) rawKey = md5.ComputeHash(Encoding.UTF8.GetBytes("k123"));
            Func<byte[], byte[]> derive = salt => new Rfc2898DeriveBytes(rawKey, salt, 50000, HashAlgorithmName.SHA256).GetBytes(32);
            byte[] body = dat.Take(dat.Length - 32).ToArray();
            Assert.Equal("TSWMU2", Encoding.ASCII.GetString(dat, 0, 6));
            using (var hmac = new HMACSHA256(derive(Encoding.UTF8.GetBytes("TSWMU_HMAC_SALT_2026"))))
                Assert.Equal(dat.Skip(body.Length), hmac.ComputeHash(body));
            using (var aes = Aes.Create())
            {
                aes.Key = derive(body.Skip(6).Take(16).ToArray());
                aes.IV = body.Skip(22).Take(16).ToArray();
                byte[] list = aes.CreateDecryptor().TransformFinalBlock(body, 38, body.Length - 38);
                Assert.Equal("item.bmd\nquest.bmd", Encoding.UTF8.GetString(list));
            }
        }

        [Fact]
        public void Tool1_WithoutAKey_WritesNothing_ThenUsesAKeyAddedLater_AndWritesTheListBesideTheFiles()
        {
            Env.ResetConfig("[Settings]", "Language=en");
            string dir = NewFolder("item.bmd");
            string item = Path.Combine(dir, "item.bmd");
            byte[] original = File.ReadAllBytes(item);
            Ui.Run(() =>
            {
                var tool = new tools_1("en");
                tool.Show();
                Ui.OnFolderDialog(dir);
                Ui.Get<Button>(tool, "btnAddFolder").PerformClick();
                Ui.Get<Button>(tool, "btnProcess").PerformClick();
                Assert.Equal(new[] { item }, Directory.GetFiles(dir));
                Assert.Equal(original, File.ReadAllBytes(item));

                // With no output folder the files are replaced in place, and the list goes beside them.
                File.AppendAllText(Env.ConfigPath, "SecurityKey=k789\n");
                Ui.Get<Button>(tool, "btnProcess").PerformClick();
                Assert.Equal(XorNot(original, "k789"), File.ReadAllBytes(item));
                Assert.True(File.Exists(Path.Combine(dir, "tswmu.dat")));

                // The watched folder is gone: its error shows once.
                Ui.Get<Timer>(tool, "folderScanTimer").Interval = 50;
                Directory.Delete(dir, true);
                Ui.Pump(300);
                Assert.Equal(new[] { "No Security Key in Config.ini!", "Files created: 1", "Chưa chọn thư mục!" }, Ui.Messages);
            });
        }

        [Fact]
        public void Tool2_ChecksRequiredFiles_InAnyCase_KeepsAddedFiles_EncodesToEnc_AndDecodesBack()
        {
            Env.ResetConfig("[Settings]", "Language=en", "SecurityKey=k456");
            string dir = NewFolder("HelpData.bmd", "notes.txt");
            string encoded = NewFolder(), decoded = NewFolder();
            Ui.Run(() =>
            {
                var tool = new tools_2("en");
                tool.Show();
                Ui.OnFolderDialog(dir);
                Ui.Get<Button>(tool, "btnAddFolder").PerformClick();
                ListBox list = Ui.Get<ListBox>(tool, "listFiles");
                Assert.Equal("green", ItemColor(tool, IndexOf(list, "HelpData.bmd")));
                Assert.Equal("red", ItemColor(tool, IndexOf(list, "ExcellentCommonOption.bmd")));
                Assert.Equal("red", ItemColor(tool, IndexOf(list, "item.bmd")));

                // A file the user adds to the watched folder's list stays through the next scan.
                Ui.Get<Timer>(tool, "folderScanTimer").Interval = 50;
                Ui.OnFileDialog(Path.Combine(dir, "notes.txt"));
                Ui.Get<Button>(tool, "btnAddFiles").PerformClick();
                Ui.Pump(300);
                Assert.Contains(Path.Combine(dir, "notes.txt"), list.Items.Cast<string>());

                list.Items.Clear();
                list.Items.Add(Path.Combine(dir, "notes.txt"));
                Ui.Get<TextBox>(tool, "txtOutputDir").Text = encoded;
                Ui.Get<Button>(tool, "btnProcess").PerformClick();

                list.Items.Add(Path.Combine(encoded, "notes.txt.enc"));
                Ui.Get<TextBox>(tool, "txtOutputDir").Text = decoded;
                Ui.Get<Button>(tool, "btnProcess").PerformClick();
            });

            byte[] original = File.ReadAllBytes(Path.Combine(dir, "notes.txt"));
            Assert.Equal(XorNot(original, "k456"), File.ReadAllBytes(Path.Combine(encoded, "notes.txt.enc")));
            Assert.Equal(original, File.ReadAllBytes(Path.Combine(decoded, "notes.txt")));
            Assert.Equal("Files created: 1\nCode: " + Md5Hex("k456"), Ui.Messages[0]);
        }
    }
}
