/*
 * An empty form: its designer sets size and title and wires a Load handler that does nothing.
 */
using System;
using System.Windows.Forms;

namespace SOLRAVIK
{
    public partial class SessionManager : Form
    {
        public SessionManager()
        {
            InitializeComponent();
        }

        private void SessionManager_Load(object sender, EventArgs e)
        {

        }
    }
}
