/*
 * A single reused dialog that tells the user a registration or cd-key failed online validation,
 * and whose closing ends the whole process. getObj builds a new form only when the cached one is
 * missing or disposed, and it rewrites the message on every call, so the text always matches the
 * latest reason.
 */
using System;
using System.Windows.Forms;

namespace WindowsApplication1
{
    public class frmDuplicacy : Form
    {
        private static frmDuplicacy obj;
        private Label messageLabel;
        private Button okButton;

        /// <summary>
        /// Callers show the returned form themselves, since getObj only prepares it.
        /// </summary>
        public static frmDuplicacy getObj(int reason)
        {
            if (obj == null || obj.IsDisposed)
            {
                obj = new frmDuplicacy();
            }
            // Reason 1 names the registration, and any other value, such as 2, names the cd-key.
            obj.messageLabel.Text = (reason == 1 ? "This registration" : "This cd-key") + " failed the online validation." + Environment.NewLine + "Use of WEB-TDS ADP is blocked on this computer.";
            return obj;
        }

        private frmDuplicacy()
        {
            this.messageLabel = new Label();
            this.okButton = new Button();
            this.messageLabel.Location = new System.Drawing.Point(12, 12);
            this.messageLabel.Name = "messageLabel";
            this.messageLabel.Size = new System.Drawing.Size(310, 50);
            this.okButton.Location = new System.Drawing.Point(130, 70);
            this.okButton.Text = "OK";
            this.okButton.DialogResult = DialogResult.OK;
            this.ClientSize = new System.Drawing.Size(334, 105);
            this.Controls.Add(this.messageLabel);
            this.Controls.Add(this.okButton);
            this.AcceptButton = this.okButton;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "WEB-TDS ADP";
            this.FormClosed += new FormClosedEventHandler(this.ExitOnClose);
        }

        private void ExitOnClose(object sender, FormClosedEventArgs e)
        {
            // However the dialog is closed, the process ends with exit code -1, so nothing after
            // it in the program runs.
            Environment.Exit(-1);
        }
    }
}
