// Stand-in for the OPC UA stack's Windows Forms client helpers (Opc.Ua.Client.Controls.ClientUtils): the
// window icon, and the error report that traces an exception and shows it in a window of its own.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Opc.Ua.Client.Controls
{
    public static class ClientUtils
    {
        /// <summary>The icon of the application's windows: here the system's application icon.</summary>
        public static Icon GetAppIcon() { return SystemIcons.Application; }

        /// <summary>Traces the error and shows it (its status code and message) in a window titled caption.</summary>
        public static void HandleException(string caption, Exception e)
        {
            Utils.Trace(e, "{0}: {1}", caption, e.Message);
            ServiceResultException sre = e as ServiceResultException;
            string text = sre != null ? Utils.Format("[{0}] {1}", StatusCodes.GetBrowseName(sre.StatusCode), e.Message) : Utils.Format("[{0}] {1}", e.GetType().Name, e.Message);
            Form form = new Form { Text = caption, Icon = GetAppIcon(), Size = new Size(480, 200), StartPosition = FormStartPosition.CenterScreen };
            Button ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            ok.Click += (sender, args) => form.Close();
            form.Controls.Add(new TextBox { Text = text, Multiline = true, ReadOnly = true, Dock = DockStyle.Fill, Name = "MessageTxb" });
            form.Controls.Add(ok);
            form.AcceptButton = ok;
            form.Show();
        }
    }
}
