using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace SOLRAVIK
{
    /// <summary>
    /// Events tab: the portal's notices, title and date. A click on one opens its link in the
    /// main window's panel.
    /// </summary>
    public class ThongBao : UserControl
    {
        private FlowLayoutPanel listPanel;
        private Label lblStatus;

        public ThongBao()
        {
            RuntimeState.Initialize();
            BuildUI();
            LoadNoticesAsync();
        }

        private string GetLang(string key, string fallback = "")
        {
            return RuntimeState.GetLanguageString(key, fallback);
        }

        private string GetApiLang()
        {
            switch ((RuntimeState.CurrentLanguage ?? "vi").Trim().ToLowerInvariant())
            {
                case "en": return "en";
                case "cn": return "cn";
                default: return "vi";
            }
        }

        private void BuildUI()
        {
            Dock = DockStyle.Fill;
            BackColor = Color.White;

            listPanel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true, Padding = new Padding(20, 15, 20, 10) };
            lblStatus = new Label { Text = GetLang("STR_LOADING", "Đang tải..."), AutoSize = false, Width = 600, Height = 40, TextAlign = ContentAlignment.MiddleLeft, Font = new Font("Segoe UI", 9F, FontStyle.Italic), ForeColor = Color.Gray };
            listPanel.Controls.Add(lblStatus);

            Controls.Add(listPanel);
        }

        private async Task LoadNoticesAsync()
        {
            List<Notice> notices = null;

            try
            {
                using (var client = new HttpClient())
                {
                    client.Timeout = TimeSpan.FromSeconds(20);

                    var values = new Dictionary<string, string> { { "lang", GetApiLang() } };
                    var response = await client.PostAsync(DomainHelper.BuildUrl("/admin/dataload-ajax/datatable/getthongbao"), new FormUrlEncodedContent(values));
                    var result = JsonConvert.DeserializeObject<NoticeResponse>(await response.Content.ReadAsStringAsync());

                    if (response.IsSuccessStatusCode && result != null && result.ok)
                        notices = result.data ?? new List<Notice>();
                }
            }
            catch { }

            if (IsDisposed) return;

            listPanel.Controls.Clear();

            if (notices == null || notices.Count == 0)
            {
                lblStatus.Text = notices == null ? GetLang("STR_CONNECT_ERR", "Lỗi kết nối!") : GetLang("STR_NO_EVENTS", "Chưa có thông báo nào.");
                listPanel.Controls.Add(lblStatus);
                return;
            }

            foreach (var notice in notices)
                listPanel.Controls.Add(CreateNoticeRow(notice));
        }

        private Control CreateNoticeRow(Notice notice)
        {
            var row = new Panel { Size = new Size(620, 34), Margin = new Padding(0, 0, 0, 6) };

            var lblDate = new Label { Text = notice.ngay, Location = new Point(0, 8), Size = new Size(90, 20), Font = new Font("Segoe UI", 9F), ForeColor = Color.DimGray };
            var lnkTitle = new LinkLabel { Text = notice.tieude, Location = new Point(95, 6), Size = new Size(520, 22), Font = new Font("Segoe UI", 10F, FontStyle.Bold), LinkColor = Color.DodgerBlue };
            lnkTitle.LinkClicked += (s, e) => (FindForm() as Form1)?.OpenWebPage(notice.link);

            row.Controls.Add(lblDate);
            row.Controls.Add(lnkTitle);
            return row;
        }

        private class NoticeResponse
        {
            public bool ok { get; set; }
            public List<Notice> data { get; set; }
        }

        private class Notice
        {
            public int id { get; set; }
            public string tieude { get; set; }
            public string ngay { get; set; }
            public string link { get; set; }
        }
    }
}
