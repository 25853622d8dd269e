// Stand-in for the launcher's web portal (sign-in, account, shop and balance, content), which
// can't be had here. It answers every call the launcher makes, in the form the launcher parses,
// from its catalogue (catalog.json) and from accounts, sessions, balances, ownership and IPs that
// live in memory and start empty. It takes no payment: every account starts with balance 0 and
// owns nothing.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;

namespace Portal
{
    public class PortalServer
    {
        public class Catalog
        {
            public string latest_version { get; set; }
            public string download_link { get; set; }
            public List<ShopItem> shop { get; set; }
            public List<DownloadItem> downloads { get; set; }
            public List<Notice> notices { get; set; }
        }

        public class ShopItem
        {
            public int idChinh { get; set; }
            public Dictionary<string, string> tieude { get; set; }
            public Dictionary<string, string> tomtat { get; set; }
            public Dictionary<string, string> noidung { get; set; }
            public int gia { get; set; }
            public int khuyenmai { get; set; }
            public string keytools { get; set; }
            public int loai { get; set; }
        }

        public class DownloadItem
        {
            public int id { get; set; }
            public string title { get; set; }
            public int type { get; set; }
            public string link { get; set; }
            public int trangthai { get; set; }
        }

        public class Notice
        {
            public int id { get; set; }
            public string ngay { get; set; }
            public string link { get; set; }
            public Dictionary<string, string> tieude { get; set; }
        }

        private class Account
        {
            public int Id;
            public string FullName, Email, Password;
            public string Token = "", Hwid = "";
            public int Money;
            public readonly Dictionary<int, DateTime> Owned = new Dictionary<int, DateTime>();
            public readonly List<string> Ips = new List<string>();
        }

        private const string Api = "/admin/dataload-ajax/";

        public readonly Catalog Data;
        private readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);

        public PortalServer(string catalogPath)
        {
            Data = JsonConvert.DeserializeObject<Catalog>(File.ReadAllText(catalogPath));
        }

        public void Start(int port)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://localhost:" + port + "/");
            listener.Start();
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = await listener.GetContextAsync(); }
                    catch { break; }
                    var _ = Task.Run(() => Serve(context));
                }
            });
        }

        /// <summary>
        /// For tests alone: adds to an account's balance. No request reaches it.
        /// </summary>
        public void Credit(string email, int amount)
        {
            lock (accounts) accounts[email].Money += amount;
        }

        private void Serve(HttpListenerContext context)
        {
            string type = "text/plain", body;
            int status = 200;
            try
            {
                string form;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) form = reader.ReadToEnd();
                NameValueCollection f = HttpUtility.ParseQueryString(form);
                string path = context.Request.Url.AbsolutePath;
                lock (accounts) body = Answer(context.Request.HttpMethod, path, context.Request.QueryString, f, ref type);
                if (body == null) { status = 404; body = "Not found"; }
            }
            catch (Exception ex)
            {
                status = 500;
                body = ex.Message;
            }

            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = type + "; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private string Answer(string method, string path, NameValueCollection query, NameValueCollection f, ref string type)
        {
            if (method == "GET" && path == "/home")
            {
                type = "text/html";
                return "<html><body><h1>SOLRAVIK</h1><p>Welcome to the launcher's home page.</p></body></html>";
            }
            if (method != "POST") return null;

            switch (path)
            {
                case Api + "register/checktoolsuser":
                    {
                        Account a;
                        if (!accounts.TryGetValue(f["email"] ?? "", out a)) return "ERR|Account does not exist.";
                        if (a.Password != f["matkhau"]) return "ERR|Wrong password.";
                        a.Token = Guid.NewGuid().ToString("N");
                        a.Hwid = f["hwid"] ?? "";
                        return "OK|" + a.Token + "|1";
                    }
                case Api + "register/checktoolssession":
                    {
                        Account a = Session(f["email"], f["toolstoken"], f["hwid"]);
                        return a != null ? "OK|" + a.Token + "|1" : "ERR|Session expired. Please log in again.";
                    }
                case Api + "register/gettoolsaccountinfo":
                    {
                        Account a = Session(f["email"], f["toolstoken"], f["hwid"]);
                        if (a == null) return "ERR|INVALID_TOKEN";
                        return string.Join("|", "OK", a.FullName, a.Email, a.Money, "", "1", "0", a.Hwid, a.Id);
                    }
                case Api + "register/registertoolsuser":
                    {
                        string name = (f["hoten"] ?? "").Trim(), email = (f["email"] ?? "").Trim(), pass = f["matkhau"] ?? "";
                        if (name == "" || email == "" || pass == "" || string.IsNullOrEmpty(f["hwid"])) return "ERR|Please fill in every field.";
                        if (accounts.ContainsKey(email)) return "ERR|This email is already registered.";
                        accounts[email] = new Account { Id = accounts.Count + 1, FullName = name, Email = email, Password = pass };
                        return "OK|" + email;
                    }
                case Api + "register/forgottoolspassword":
                    {
                        string email = (f["email"] ?? "").Trim();
                        return accounts.ContainsKey(email)
                            ? "OK|Password reset instructions have been sent to " + email + "."
                            : "ERR|No account is registered with this email.";
                    }
                case Api + "register/checktoolsversion":
                    return "OK|" + Data.latest_version + "|" + Data.download_link;
            }

            type = "application/json";
            switch (path)
            {
                case Api + "datatable/getthongbao":
                    return Json(true, Data.notices.Select(n => new { n.id, tieude = Text(n.tieude, f["lang"]), n.ngay, n.link }));
                case Api + "datatable/getipserver":
                    {
                        Account a = Session(f["email"], f["toolstoken"], f["hwid"]);
                        if (a == null) return JsonConvert.SerializeObject(new { ok = false, message = "INVALID_TOKEN" });
                        if (a.Ips.Count == 0) return JsonConvert.SerializeObject(new { ok = false, message = "NO_IP_REGISTERED" });
                        return Json(true, a.Ips);
                    }
                case Api + "datatable/getmypurchased":
                    {
                        Account a = Session(Decode(f["p1"]), Decode(f["p2"]), Decode(f["p3"]));
                        if (a == null) return Json(false, null);
                        return Json(true, Data.shop.Where(s => a.Owned.ContainsKey(s.idChinh)).Select(s => new
                        {
                            id = s.idChinh.ToString(),
                            ten_vi = Text(s.tieude, "vi"),
                            ten_en = Text(s.tieude, "en"),
                            ten_cn = Text(s.tieude, "cn"),
                            s.keytools,
                            ngaymua = a.Owned[s.idChinh].ToString("yyyy-MM-dd HH:mm:ss"),
                            s.loai
                        }));
                    }
                case Api + "datatable/download":
                    return Session(f["email"], f["toolstoken"], f["hwid"]) == null ? Json(false, null) : Json(true, Data.downloads);
                case Api + "datatable/getshoplist":
                    {
                        Account a = Session(f["email"], f["toolstoken"], null);
                        string lang = f["lang"];
                        return Json(true, Data.shop.Select(s => new
                        {
                            s.idChinh,
                            tieude = Text(s.tieude, lang),
                            tomtat = Text(s.tomtat, lang),
                            noidung = Text(s.noidung, lang),
                            anhdaidien = "",
                            logocongty = "",
                            s.gia,
                            s.khuyenmai,
                            trangthai = 1,
                            isOwned = a != null && a.Owned.ContainsKey(s.idChinh) ? 1 : 0
                        }));
                    }
                case Api + "datatable/buyshop":
                    return JsonConvert.SerializeObject(Buy(f));
            }

            type = "text/plain";
            if (path == Api + "datatable/addipsv") return AddIp(f);

            if (path == "/paypaldeposit")
            {
                type = "text/html";
                return "<html><body><p>The deposit of " + HttpUtility.HtmlEncode(f["amount"]) + " USD (" + HttpUtility.HtmlEncode(query["setlang"])
                    + ") was not processed: this portal takes no payment.</p></body></html>";
            }
            return null;
        }

        private object Buy(NameValueCollection f)
        {
            Account a = Session(f["email"], f["toolstoken"], f["hwid"]);
            if (a == null) return new { ok = false, message = "STR_AUTH_FAILED" };

            int id;
            ShopItem item = int.TryParse(f["idshop"], out id) ? Data.shop.FirstOrDefault(s => s.idChinh == id) : null;
            if (item == null) return new { ok = false, message = "STR_BUY_FAIL" };
            if (a.Owned.ContainsKey(id)) return new { ok = false, message = "STR_ALREADY_PURCHASED" };

            int price = item.gia - (item.gia * item.khuyenmai / 100);
            if (a.Money < price) return new { ok = false, message = "STR_BUY_FAIL" };

            a.Money -= price;
            a.Owned[id] = DateTime.Now;
            return new { ok = true, message = "STR_BUY_SUCCESS" };
        }

        private string AddIp(NameValueCollection f)
        {
            Account a = Session(f["email"], f["toolstoken"], f["hwid"]);
            string ip = (f["ip"] ?? "").Trim();
            if (a == null) return "INVALID_TOKEN";
            if (a.Owned.Count == 0) return "NO_TOOL_PURCHASED";
            if (a.Ips.Count > 0) return "ALREADY_HAS_IP";

            string[] parts = ip.Split('.');
            int n;
            if (parts.Length != 4 || parts.Any(p => p.Length == 0 || p.Length > 3 || !p.All(char.IsDigit) || !int.TryParse(p, out n) || n > 255))
                return "INVALID_IP";
            if (accounts.Values.Any(other => other.Ips.Contains(ip))) return "IP_EXISTS_GLOBAL";

            a.Ips.Add(ip);
            return "ok";
        }

        /// <summary>
        /// The account whose last login made this session; a null hwid is not compared.
        /// </summary>
        private Account Session(string email, string token, string hwid)
        {
            Account a;
            if (!accounts.TryGetValue(email ?? "", out a) || a.Token == "" || a.Token != token) return null;
            return hwid == null || a.Hwid == hwid ? a : null;
        }

        /// <summary>
        /// The launcher's p1..p3 fields: base64 of the UTF-8 bytes XORed with 0x5F.
        /// </summary>
        private static string Decode(string value)
        {
            try
            {
                byte[] bytes = Convert.FromBase64String(value ?? "");
                for (int i = 0; i < bytes.Length; i++) bytes[i] ^= 0x5F;
                return Encoding.UTF8.GetString(bytes);
            }
            catch { return ""; }
        }

        private static string Text(Dictionary<string, string> texts, string lang)
        {
            string text;
            return texts.TryGetValue(lang ?? "", out text) ? text : texts["vi"];
        }

        private static string Json(bool ok, object data)
        {
            return JsonConvert.SerializeObject(ok ? (object)new { ok, data } : new { ok });
        }
    }
}
