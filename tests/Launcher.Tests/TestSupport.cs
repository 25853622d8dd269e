using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Portal;
using SOLRAVIK;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Launcher.Tests
{
    /// <summary>
    /// The stand-in portals for the whole run, and Config.ini beside the test assemblies, where
    /// the launcher's classes read it. Servers en and cn go to Portal, vn to PortalVn.
    /// </summary>
    internal static class Env
    {
        public static readonly PortalServer Portal = Start(out PortalPort);
        public static readonly PortalServer PortalVn = Start(out PortalVnPort);
        public static readonly int PortalPort, PortalVnPort;
        public static readonly string ConfigPath = Path.Combine(Application.StartupPath, "Config.ini");
        public static readonly string Hwid = SecurityUtils.GetEncryptedHWID();
        private static int nextAccount;

        private static PortalServer Start(out int port)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            var server = new PortalServer(Path.Combine(Path.GetDirectoryName(typeof(Env).Assembly.Location), "catalog.json"));
            server.Start(port);
            return server;
        }

        /// <summary>
        /// A Config.ini that holds the portal addresses and the given lines, and a launcher state
        /// read from it.
        /// </summary>
        public static void ResetConfig(params string[] lines)
        {
            string text = "[Servers]\nen=http://localhost:" + PortalPort + "\nvn=http://localhost:" + PortalVnPort +
                "\ncn=http://localhost:" + PortalPort + "\n" + string.Join("\n", lines) + "\n";
            File.WriteAllText(ConfigPath, text);
            RuntimeState.Email = RuntimeState.ToolToken = RuntimeState.HWID = "";
            RuntimeState.Initialize();
        }

        public static string Post(PortalServer portal, string path, params string[] fields)
        {
            var values = new Dictionary<string, string>();
            for (int i = 0; i < fields.Length; i += 2) values[fields[i]] = fields[i + 1];
            using (var client = new HttpClient())
            {
                int port = portal == PortalVn ? PortalVnPort : PortalPort;
                var response = client.PostAsync("http://localhost:" + port + path, new FormUrlEncodedContent(values)).Result;
                return response.Content.ReadAsStringAsync().Result;
            }
        }

        /// <summary>
        /// A new account on the portal, with password "pw1".
        /// </summary>
        public static string NewAccount(PortalServer portal = null)
        {
            string email = "user" + Interlocked.Increment(ref nextAccount) + "_" + Guid.NewGuid().ToString("N").Substring(0, 6) + "@test.io";
            Post(portal ?? Portal, "/admin/dataload-ajax/register/registertoolsuser", "hoten", "Test User", "email", email, "matkhau", "pw1", "hwid", Hwid);
            return email;
        }

        /// <summary>
        /// Logs a new account in on the portal and fills RuntimeState as Login does on OK.
        /// </summary>
        public static string SignedIn()
        {
            string email = NewAccount();
            string reply = Post(Portal, "/admin/dataload-ajax/register/checktoolsuser", "email", email, "matkhau", "pw1", "hwid", Hwid);
            RuntimeState.Email = email;
            RuntimeState.ToolToken = reply.Split('|')[1];
            RuntimeState.HWID = Hwid;
            return email;
        }

        /// <summary>
        /// Credits the signed-in account and buys the shop items through the portal.
        /// </summary>
        public static void Buy(params int[] ids)
        {
            Portal.Credit(RuntimeState.Email, 1000);
            foreach (int id in ids)
                Post(Portal, "/admin/dataload-ajax/datatable/buyshop", "email", RuntimeState.Email, "toolstoken", RuntimeState.ToolToken,
                    "hwid", RuntimeState.HWID, "idshop", id.ToString(), "lang", "en");
        }

        public static string Ini(string section, string key)
        {
            string current = null;
            foreach (string raw in File.ReadAllLines(ConfigPath))
            {
                string line = raw.Trim();
                if (line.StartsWith("[")) current = line.Trim('[', ']');
                else if (current == section && line.StartsWith(key + "=")) return line.Substring(key.Length + 1);
            }
            return null;
        }
    }

    /// <summary>
    /// Runs tests on one UI thread with a WinForms message loop, closes message boxes (keeping
    /// their texts) and hands other windows to the test's handlers as they open.
    /// </summary>
    internal static class Ui
    {
        public static readonly List<string> Messages = new List<string>();
        private static readonly List<KeyValuePair<Type, Action<Form>>> handlers = new List<KeyValuePair<Type, Action<Form>>>();
        private static readonly HashSet<Form> seen = new HashSet<Form>();
        private static readonly Control thread = StartThread();

        private static Control StartThread()
        {
            Control marshal = null;
            var ready = new ManualResetEvent(false);
            var ui = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                marshal = new Control();
                marshal.CreateControl();
                // Set before Watcher(): a call into Ui waits for Ui's type initializer, which waits for this.
                ready.Set();
                using (Watcher()) Application.Run();
            }) { IsBackground = true };
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            ready.WaitOne();
            return marshal;
        }

        public static void Run(Action body)
        {
            Exception error = null;
            thread.Invoke(new Action(() =>
            {
                Messages.Clear();
                handlers.Clear();
                seen.Clear();
                try { body(); }
                catch (Exception ex) { error = ex; }
                finally
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToList()) form.Dispose();
                }
            }));
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>
        /// Runs a body that runs its own message loops (Program.Main) on a thread of its own.
        /// </summary>
        public static void RunOwnLoops(Action body)
        {
            Run(() => { });
            Exception error = null;
            var own = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                using (Watcher())
                {
                    try { body(); }
                    catch (Exception ex) { error = ex; }
                }
            });
            own.SetApartmentState(ApartmentState.STA);
            own.Start();
            own.Join();
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>
        /// Pumps messages until the condition holds.
        /// </summary>
        public static void Until(Func<bool> done, int milliseconds = 15000)
        {
            var end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!done())
            {
                if (DateTime.Now > end) throw new TimeoutException("The UI did not reach the expected state. Messages: " + string.Join(" / ", Messages));
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        public static void Until(int count) => Until(() => Messages.Count >= count);

        /// <summary>
        /// Handles the next window of type T (by type name for the framework's own dialogs).
        /// </summary>
        public static void On<T>(Action<T> handler) where T : Form
        {
            handlers.Add(new KeyValuePair<Type, Action<Form>>(typeof(T), f => handler((T)f)));
        }

        /// <summary>
        /// Pumps messages for a while, for work that leaves nothing to wait on.
        /// </summary>
        public static void Pump(int milliseconds)
        {
            var end = DateTime.Now.AddMilliseconds(milliseconds);
            Until(() => DateTime.Now > end, milliseconds + 1000);
        }

        /// <summary>
        /// A click on a control that has no PerformClick (labels, check boxes, custom buttons).
        /// </summary>
        public static void Click(Control control)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { EventArgs.Empty });
        }

        public static void OnFileDialog(string path)
        {
            handlers.Add(new KeyValuePair<Type, Action<Form>>(null, form =>
            {
                object dialog = Get<object>(form, "owner");
                Get<ComboBox>(dialog, "fileNameComboBox").Text = path;
                Get<Button>(dialog, "openSaveButton").PerformClick();
            }));
        }

        public static void OnFolderDialog(string path)
        {
            handlers.Add(new KeyValuePair<Type, Action<Form>>(null, form =>
            {
                object dialog = Get<object>(form, "owner");
                Set(dialog, "selectedPath", path);
                Get<Button>(dialog, "okButton").PerformClick();
            }));
        }

        /// <summary>
        /// A timer that watches the calling thread's windows.
        /// </summary>
        private static System.Windows.Forms.Timer Watcher()
        {
            var timer = new System.Windows.Forms.Timer { Interval = 30 };
            timer.Tick += (s, e) => Watch();
            timer.Start();
            return timer;
        }

        private static void Watch()
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                if (!form.Visible || seen.Contains(form) || form.InvokeRequired) continue;
                if (form.GetType().Name == "MessageBoxForm")
                {
                    seen.Add(form);
                    Messages.Add(Get<string>(form, "msgbox_text"));
                    form.DialogResult = DialogResult.OK;
                    continue;
                }
                int i = handlers.FindIndex(h => h.Key == null ? form.GetType().Name == "DialogForm" : h.Key == form.GetType());
                if (i < 0) continue;
                seen.Add(form);
                Action<Form> handler = handlers[i].Value;
                handlers.RemoveAt(i);
                // Run after this tick: a timer does not tick again while its handler runs.
                SynchronizationContext.Current.Post(_ => handler(form), null);
            }
        }

        public static T Get<T>(object target, string name)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo field = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null) return (T)field.GetValue(target);
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }

        public static void Set(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        public static object Call(object target, string name, params object[] args)
        {
            return target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
        }

        /// <summary>
        /// Every control under the given one, depth first.
        /// </summary>
        public static IEnumerable<Control> All(Control root)
        {
            foreach (Control c in root.Controls)
            {
                yield return c;
                foreach (Control inner in All(c)) yield return inner;
            }
        }

        public static T Find<T>(Control root, Func<T, bool> match = null) where T : Control
        {
            return All(root).OfType<T>().FirstOrDefault(c => match == null || match(c));
        }
    }
}
