/*
 * Edits the proxy settings kept in Settings\proxySetting.xml under the program folder, with one
 * element per field under root. getObj reuses a single form and reloads the file into the boxes on
 * every call, so edits left unsaved from an earlier showing are dropped. SaveSettings rewrites the
 * whole file from the trimmed boxes and sets DialogResult to OK.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace WindowsApplication1
{
    public class frm_Proxy : Form
    {
        private static frm_Proxy obj;
        /// <summary>
        /// The two arrays pair up by index: field i is stored as element nodeNames[i] and labelled
        /// captions[i], so they must keep the same length and order.
        /// </summary>
        private static readonly string[] nodeNames = { "name", "port", "username", "password", "domain" };
        private static readonly string[] captions = { "Server", "Port", "User name", "Password", "Domain" };
        private TextBox[] valueTextBoxes = new TextBox[nodeNames.Length];
        private Button saveButton;
        private Button cancelButton;

        public static frm_Proxy getObj()
        {
            if (obj == null || obj.IsDisposed)
            {
                obj = new frm_Proxy();
            }
            obj.LoadSettings();
            return obj;
        }

        private frm_Proxy()
        {
            for (int i = 0; i < nodeNames.Length; i++)
            {
                Label caption = new Label();
                // Rows are 30 pixels apart, and each caption sits 3 pixels below its box, so the
                // text lines up with the box's text.
                caption.Location = new System.Drawing.Point(12, 15 + 30 * i);
                caption.Size = new System.Drawing.Size(80, 20);
                caption.Text = captions[i];
                this.valueTextBoxes[i] = new TextBox();
                this.valueTextBoxes[i].Location = new System.Drawing.Point(100, 12 + 30 * i);
                this.valueTextBoxes[i].Name = nodeNames[i] + "TextBox";
                this.valueTextBoxes[i].Size = new System.Drawing.Size(200, 20);
                this.Controls.Add(caption);
                this.Controls.Add(this.valueTextBoxes[i]);
            }
            // Index 3 is the password entry in nodeNames, so only that box is masked.
            this.valueTextBoxes[3].UseSystemPasswordChar = true;
            this.saveButton = new Button();
            this.saveButton.Location = new System.Drawing.Point(100, 165);
            this.saveButton.Name = "saveButton";
            this.saveButton.Text = "Save";
            this.saveButton.Click += new EventHandler(this.SaveSettings);
            this.cancelButton = new Button();
            this.cancelButton.Location = new System.Drawing.Point(190, 165);
            this.cancelButton.Text = "Cancel";
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.cancelButton);
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(314, 200);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Proxy Settings";
        }

        private void LoadSettings()
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, loading fetches no external DTDs or entities.
            doc.XmlResolver = null;
            string filepath = Application.StartupPath + "\\Settings\\proxySetting.xml";
            // A missing file leaves the document empty, so the loop below clears every box.
            if (File.Exists(filepath))
            {
                doc.Load(filepath);
            }
            for (int i = 0; i < nodeNames.Length; i++)
            {
                // A missing element gives an empty box rather than an error. For example, a file
                // holding only name and port leaves user name, password and domain blank.
                XmlNode node = doc.SelectSingleNode("root/" + nodeNames[i]);
                this.valueTextBoxes[i].Text = node == null ? "" : node.InnerText;
            }
        }

        private void SaveSettings(object sender, EventArgs e)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("root");
            doc.AppendChild(root);
            for (int i = 0; i < nodeNames.Length; i++)
            {
                // AppendChild returns the new element, which lets its text be set in the same
                // statement. Values are trimmed, so " 8080 " is saved as "8080".
                root.AppendChild(doc.CreateElement(nodeNames[i])).InnerText = this.valueTextBoxes[i].Text.Trim();
            }
            // The folder is created if it is absent, since Save would fail without it.
            Directory.CreateDirectory(Application.StartupPath + "\\Settings");
            doc.Save(Application.StartupPath + "\\Settings\\proxySetting.xml");
            // Setting DialogResult closes the form when it was opened with ShowDialog.
            this.DialogResult = DialogResult.OK;
        }
    }
}
