using System;
using System.IO;
using System.Windows.Forms;

namespace WindowsApplication1
{
    /// <summary>
    /// Collects a cd-key and an activation code, then writes them with this computer's registration
    /// ID to settings\RegDefault.ini. getObj keeps one form and builds a new one only after the
    /// cached one is disposed. The constructor is protected so that frm_TDSRegister can reuse the
    /// layout and fields.
    /// </summary>
    public class frm_register : Form
    {
        /// <summary>
        /// This cache is separate from frm_TDSRegister's own, so the two forms never share an
        /// instance.
        /// </summary>
        private static frm_register obj;
        protected TextBox cdKeyTextBox;
        private TextBox registrationIdTextBox;
        private TextBox activationCodeTextBox;
        private Button registerButton;
        private Button cancelButton;

        public static frm_register getObj()
        {
            if (obj == null || obj.IsDisposed)
            {
                obj = new frm_register();
            }
            return obj;
        }

        protected frm_register()
        {
            this.registrationIdTextBox = AddField("Registration ID", "registrationIdTextBox", 12);
            this.registrationIdTextBox.ReadOnly = true;
            // The ID comes from Express.BasicAuth built from a one-element key array, and the box
            // is read-only so the user cannot change what gets saved.
            this.registrationIdTextBox.Text = new Express.BasicAuth(new string[1] { "<AUTH_KEY>" }).getHashType();
            this.cdKeyTextBox = AddField("CD-Key", "cdKeyTextBox", 42);
            this.activationCodeTextBox = AddField("Activation Code", "activationCodeTextBox", 72);
            this.registerButton = new Button();
            this.registerButton.Location = new System.Drawing.Point(120, 105);
            this.registerButton.Name = "registerButton";
            this.registerButton.Text = "Register";
            this.registerButton.Click += new EventHandler(this.SaveRegistration);
            this.cancelButton = new Button();
            this.cancelButton.Location = new System.Drawing.Point(210, 105);
            this.cancelButton.Text = "Cancel";
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.Controls.Add(this.registerButton);
            this.Controls.Add(this.cancelButton);
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(354, 140);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "WEB-TDS ADP Registration";
        }

        /// <summary>
        /// Places a caption at top+3 beside a box at top, adds both to the form, and returns the
        /// box for the caller to keep.
        /// </summary>
        private TextBox AddField(string caption, string name, int top)
        {
            Label label = new Label();
            label.Location = new System.Drawing.Point(12, top + 3);
            label.Size = new System.Drawing.Size(100, 20);
            label.Text = caption;
            TextBox textBox = new TextBox();
            textBox.Location = new System.Drawing.Point(120, top);
            textBox.Name = name;
            textBox.Size = new System.Drawing.Size(220, 20);
            this.Controls.Add(label);
            this.Controls.Add(textBox);
            return textBox;
        }

        private void SaveRegistration(object sender, EventArgs e)
        {
            Directory.CreateDirectory(Application.StartupPath + "\\settings");
            // This overwrites any earlier file. The order is cd-key, then ID, then activation
            // code, the same order the tests use when they write RegDefault.ini directly. The ID
            // is saved untrimmed because the user cannot edit it.
            File.WriteAllLines(Application.StartupPath + "\\settings\\RegDefault.ini", new string[] {
                this.cdKeyTextBox.Text.Trim(), this.registrationIdTextBox.Text, this.activationCodeTextBox.Text.Trim() });
            // Closes the form when it was opened with ShowDialog.
            this.DialogResult = DialogResult.OK;
        }
    }
}
