using System;
using System.IO;
using System.Windows.Forms;
using SOLRAVIK;
using Xunit;

namespace Launcher.Tests
{
    public class LoginTests
    {
        private static void Type(Login login, string user, string pass, bool remember = false)
        {
            Ui.Get<TextBox>(login, "txtUser").Text = user;
            Ui.Get<TextBox>(login, "txtPass").Text = pass;
            Ui.Get<CheckBox>(login, "chkRemember").Checked = remember;
        }

        private static void LogIn(Login login, string user, string pass, bool remember = false)
        {
            login.Show();
            Type(login, user, pass, remember);
            Ui.Get<Button>(login, "btnLogin").PerformClick();
            Ui.Until(() => login.DialogResult == DialogResult.OK);
        }

        [Fact]
        public void LogIn_OkFillsRuntimeState_WrongPasswordShowsPortalMessage_EmptyFieldWarns()
        {
            Env.ResetConfig();
            string email = Env.NewAccount();
            Ui.Run(() =>
            {
                var login = new Login();
                login.Show();
                Button btnLogin = Ui.Get<Button>(login, "btnLogin");

                Type(login, email, "  ");
                btnLogin.PerformClick();
                Assert.Equal(new[] { "Please enter your username and password." }, Ui.Messages);

                Type(login, email, "wrong");
                btnLogin.PerformClick();
                Ui.Until(2);
                Assert.Equal("Wrong password.", Ui.Messages[1]);
                Assert.Equal("", RuntimeState.Email);

                LogIn(login, email, "pw1");
                Assert.Equal(email, RuntimeState.Email);
                Assert.Equal(Env.Hwid, RuntimeState.HWID);
                Assert.Equal(32, RuntimeState.ToolToken.Length);
            });
        }

        [Fact]
        public void StayLoggedIn_SavedSessionSkipsLogin_RefusedOneIsClearedKeepingEmail_ExpiredOneIsWiped()
        {
            Env.ResetConfig();
            string email = Env.NewAccount();
            Ui.Run(() =>
            {
                LogIn(new Login(), email, "pw1", remember: true);
                Assert.Equal("1", Env.Ini("Auth", "Remember"));
                Assert.NotEqual(email, Env.Ini("Auth", "Email"));
                RuntimeState.Email = "";

                // After a restart, the remembered session is checked with the portal.
                var again = new Login();
                again.Show();
                Ui.Until(() => again.DialogResult == DialogResult.OK);
                Assert.Equal(email, RuntimeState.Email);

                // A login elsewhere replaces the session, so the saved one is refused.
                Env.Post(Env.Portal, "/admin/dataload-ajax/register/checktoolsuser", "email", email, "matkhau", "pw1", "hwid", Env.Hwid);
                var refused = new Login();
                refused.Show();
                Ui.Until(() => Env.Ini("Auth", "Email") == "");
                Assert.Equal(DialogResult.None, refused.DialogResult);
                Assert.Equal(email, Ui.Get<TextBox>(refused, "txtUser").Text);
                Assert.Equal("", RuntimeState.ToolToken);
                refused.Close();

                // A 30-minute session past its expiry is wiped without asking the portal.
                LogIn(new Login(), email, "pw1");
                Assert.Null(Env.Ini("ToolsAuth", "Email"));
                string expiry = Env.Ini("Auth", "ExpiresAt");
                Assert.True(DateTime.Parse(expiry) > DateTime.Now.AddMinutes(29));
                File.WriteAllText(Env.ConfigPath, File.ReadAllText(Env.ConfigPath).Replace(expiry, DateTime.Now.AddMinutes(-1).ToString("yyyy-MM-dd HH:mm:ss")));
                var expired = new Login();
                expired.Show();
                Assert.Equal("", Env.Ini("Auth", "Email"));
                Assert.Equal(DialogResult.None, expired.DialogResult);
            });
        }

        [Fact]
        public void ChooseServer_SavesIt_SwitchesTexts_AndSendsLaterRequestsToThatPortal()
        {
            Env.ResetConfig();
            string email = Env.NewAccount(Env.PortalVn);
            Ui.Run(() =>
            {
                var login = new Login();
                login.Show();
                ComboBox server = Ui.Get<ComboBox>(login, "cboServer");

                server.SelectedIndex = 2;
                Assert.Equal("cn", Env.Ini("Settings", "Server"));
                Assert.Equal("账号:", Ui.Get<Label>(login, "lblUser").Text);

                server.SelectedIndex = 1;
                Assert.Equal("vn", Env.Ini("Settings", "Server"));
                Assert.Equal("Tài khoản:", Ui.Get<Label>(login, "lblUser").Text);

                // The account exists only on the vn server's portal.
                LogIn(login, email, "pw1");
                Assert.Equal(email, RuntimeState.Email);
            });

            RuntimeState.Initialize();
            Assert.Equal("vn", DomainHelper.CurrentServer);
        }

        [Fact]
        public void CopyHwid_PutsItOnTheClipboard()
        {
            Env.ResetConfig();
            Ui.Run(() =>
            {
                var login = new Login();
                login.Show();
                Ui.Click(Ui.Get<Label>(login, "btnIconCopy"));
                Assert.Equal(Env.Hwid, Clipboard.GetText());
                Assert.Equal(new[] { "Hardware ID (HWID) copied to clipboard!" }, Ui.Messages);
            });
        }

        [Fact]
        public void Register_CreatesTheAccount_AndFillsInTheLoginEmail_ButRefusesATakenEmail()
        {
            Env.ResetConfig();
            string email = "new_" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@test.io";
            Ui.Run(() =>
            {
                var login = new Login();
                login.Show();
                Ui.On<Register>(form =>
                {
                    Ui.Get<TextBox>(form, "txtFullName").Text = "Ann Le";
                    Ui.Get<TextBox>(form, "txtEmail").Text = email;
                    Ui.Get<TextBox>(form, "txtPass").Text = "secret";
                    Ui.Get<Button>(form, "btnRegister").PerformClick();
                });
                Ui.Get<Button>(login, "btnRegister").PerformClick();

                Assert.Equal(email, Ui.Get<TextBox>(login, "txtUser").Text);
                LogIn(login, email, "secret");
                Assert.Equal(email, RuntimeState.Email);

                var taken = new Register();
                taken.Show();
                Ui.Get<TextBox>(taken, "txtFullName").Text = "Someone Else";
                Ui.Get<TextBox>(taken, "txtEmail").Text = email;
                Ui.Get<TextBox>(taken, "txtPass").Text = "other";
                Ui.Get<Button>(taken, "btnRegister").PerformClick();
                Ui.Until(1);
                Assert.Equal("This email is already registered.", Ui.Messages[0]);
                Assert.True(taken.Visible);
                Assert.Equal("", taken.RegisteredEmail);

                Ui.Get<TextBox>(taken, "txtFullName").Text = "";
                Ui.Get<Button>(taken, "btnRegister").PerformClick();
                Assert.Equal("Please fill in every field.", Ui.Messages[1]);
            });
        }

        [Fact]
        public void ForgotPassword_ShowsThePortalsAnswer_ForAKnownAndAnUnknownEmail()
        {
            Env.ResetConfig();
            string email = Env.NewAccount();
            Ui.Run(() =>
            {
                var login = new Login();
                login.Show();
                Ui.On<ForgotPasswordForm>(form =>
                {
                    Button send = Ui.Get<Button>(form, "btnSend");
                    send.PerformClick();
                    Ui.Get<TextBox>(form, "txtEmail").Text = email;
                    send.PerformClick();
                    Ui.Until(2);
                    Ui.Get<TextBox>(form, "txtEmail").Text = "nobody@test.io";
                    send.PerformClick();
                    Ui.Until(3);
                    form.Close();
                });
                Ui.Call(login, "linkForgot_LinkClicked", null, null);

                Assert.Equal(new[]
                {
                    "Please enter your email.",
                    "Password reset instructions have been sent to " + email + ".",
                    "No account is registered with this email."
                }, Ui.Messages);
            });
        }
    }
}
