using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SOLRAVIK;
using Xunit;

namespace Launcher.Tests
{
    /// <summary>
    /// Program.Main runs in an application domain of its own, where, as in the launcher itself,
    /// Application.ProductVersion is the launcher's version (the test host's is not a version
    /// number), and where Application.Restart stops with NotSupportedException for want of an
    /// entry assembly instead of starting another test host.
    /// </summary>
    public class StartTests
    {
        public static void InLauncherDomain(CrossAppDomainDelegate body, params string[] data)
        {
            AppDomain domain = AppDomain.CreateDomain("launcher", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                for (int i = 0; i < data.Length; i += 2) domain.SetData(data[i], data[i + 1]);
                domain.DoCallBack(new Guard { Body = body }.Run);
            }
            finally { AppDomain.Unload(domain); }
        }

        /// <summary>
        /// Brings a failure back across the domain boundary, which xunit's exceptions cannot cross.
        /// </summary>
        [Serializable]
        private class Guard
        {
            public CrossAppDomainDelegate Body;

            public void Run()
            {
                try { Body(); }
                catch (Exception ex) { throw new Exception(ex.ToString()); }
            }
        }

        private static void RunProgram()
        {
            typeof(Login).Assembly.GetType("SOLRAVIK.Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
        }

        [Fact]
        public void Start_ChecksForUpdates_ThenOpensLogin_ThenTheMainWindowOnOk()
        {
            Env.ResetConfig();
            InLauncherDomain(StartAndLogIn, "email", Env.NewAccount());
        }

        private static void StartAndLogIn()
        {
            string email = (string)AppDomain.CurrentDomain.GetData("email");
            var opened = new List<string>();
            Ui.RunOwnLoops(() =>
            {
                Ui.On<Login>(login =>
                {
                    opened.Add("Login");
                    Ui.Get<TextBox>(login, "txtUser").Text = email;
                    Ui.Get<TextBox>(login, "txtPass").Text = "pw1";
                    Ui.Get<Button>(login, "btnLogin").PerformClick();
                });
                Ui.On<Form1>(main =>
                {
                    opened.Add("Form1");
                    main.Close();
                });
                RunProgram();
            });
            Assert.Equal("1.0.0.1", typeof(Login).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion);
            Assert.Equal(new[] { "Login", "Form1" }, opened);
            Assert.Equal(email, RuntimeState.Email);
        }

        [Fact]
        public void UpdateAvailable_OnlyTheUpdateWindowRuns_NamingBothVersions_AndItsButtonOpensTheLink()
        {
            Env.ResetConfig();
            string latest = Env.Portal.Data.latest_version;
            Env.Portal.Data.latest_version = "1.0.1.0";
            try { InLauncherDomain(StartWithUpdate, "link", Env.Portal.Data.download_link); }
            finally { Env.Portal.Data.latest_version = latest; }
        }

        private static void StartWithUpdate()
        {
            var opened = new List<string>();
            Ui.RunOwnLoops(() =>
            {
                Ui.On<UpdateChecker>(update =>
                {
                    opened.Add("UpdateChecker");
                    Assert.Contains("Phiên bản hiện tại: 1.0.0.1", Ui.All(update).Select(c => c.Text));
                    Assert.Contains("Phiên bản mới: 1.0.1.0", Ui.All(update).Select(c => c.Text));
                    // Mono 6.8 opens no link through the shell on Linux (see README): the button
                    // is clicked, and the link it hands to Process.Start is the portal's.
                    Assert.Equal(AppDomain.CurrentDomain.GetData("link"), Ui.Get<string>(update, "downloadLink"));
                    Ui.Get<Button>(update, "btnDownload").PerformClick();
                    update.Close();
                });
                Ui.On<Login>(login =>
                {
                    opened.Add("Login");
                    login.Close();
                });
                RunProgram();
            });
            Assert.Equal(new[] { "UpdateChecker" }, opened);
        }
    }
}
