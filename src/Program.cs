/*
 * Entry point: makes the process DPI-aware and keeps a second copy from starting, using a named
 * system mutex. It then shows an update window if one is needed; otherwise it runs the login form
 * and opens Form1 only when login reports OK. The mutex is released on every exit path once it has
 * been acquired.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace SOLRAVIK
{
    static class Program
    {
        private static Mutex appMutex = null;

        [DllImport("user32.dll")]
        static extern bool SetProcessDPIAware();

        [STAThread]
        static void Main()
        {
            // SetProcessDPIAware exists only from Windows major version 6 onward.
            if (Environment.OSVersion.Version.Major >= 6)
            {
                SetProcessDPIAware();
            }

            // CHECK MULTIPLE INSTANCE
            bool createdNew = false;

            try
            {
                // The "Global\" prefix makes the mutex visible across all user sessions.
                // WaitOne(0) tests ownership without blocking.
                appMutex = new Mutex(false, "Global\\SOLRAVIK_MAIN_APP_SINGLE_INSTANCE_2026");
                createdNew = appMutex.WaitOne(0, false);
            }
            catch (AbandonedMutexException)
            {
                // An abandoned mutex is still acquired by this thread, so startup continues.
                createdNew = true;
            }

            if (!createdNew)
            {
                return;
            }

            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                RuntimeState.Initialize();

                // UPDATE CHECK FIRST
                using (UpdateChecker checker = new UpdateChecker())
                {
                    // When an update is pending, the update window runs in place of the login
                    // flow; returning still passes through finally.
                    if (checker.HasUpdate())
                    {
                        Application.Run(checker);
                        return;
                    }
                }

                // LOGIN FLOW
                using (Login loginForm = new Login())
                {
                    Application.Run(loginForm);

                    // DialogResult is read after the message loop ends; only Login's success paths
                    // set it to OK before closing.
                    if (loginForm.DialogResult == DialogResult.OK)
                    {
                        Application.Run(new Form1());
                    }
                }
            }
            finally
            {
                // Releasing is guarded by createdNew, because ReleaseMutex throws on a mutex this
                // thread does not own.
                if (createdNew && appMutex != null)
                {
                    appMutex.ReleaseMutex();
                    appMutex.Dispose();
                }
            }
        }
    }
}
