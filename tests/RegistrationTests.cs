/*
 * Drives the proxy and registration dialogs by filling their text boxes and clicking their
 * buttons. It then checks that the saved files read back through cls_static, Form1 and the startup
 * registration check. A third test writes a .csi file and checks Form1.VerifyChallan against it.
 * ProgramFolder's Dispose removes the written files and resets the static registration state after
 * each test.
 */
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;
using WindowsApplication1;
using Xunit;

namespace Tests
{
    public class RegistrationTests : ProgramFolder
    {
        /// <summary>
        /// Each name must be a control placed directly on the form. The form is hidden, not closed,
        /// so its text boxes keep their values for later reads through getObj.
        /// </summary>
        private static void Fill(Form form, string button, params string[] nameValues)
        {
            form.Show();
            for (int i = 0; i < nameValues.Length; i += 2)
            {
                form.Controls[nameValues[i]].Text = nameValues[i + 1];
            }
            ((Button)form.Controls[button]).PerformClick();
            form.Hide();
        }

        [Fact]
        public void ProxySavedThroughTheDialogReadsBackInBothReaders()
        {
            Fill(frm_Proxy.getObj(), "saveButton", "nameTextBox", "127.0.0.1", "portTextBox", "8080",
                "usernameTextBox", "user", "passwordTextBox", "secret", "domainTextBox", "office");
            string name = "", uname = "", pwd = "", domain = "";
            int port = 0;
            cls_static.getproxySetting(Dir, ref name, ref port, ref uname, ref pwd);
            Assert.Equal(new object[] { "127.0.0.1", 8080, "user", "secret" }, new object[] { name, port, uname, pwd });
            // Form1's reader parses the same saved settings as cls_static's, and also returns the
            // domain.
            new Form1().getproxySetting(Dir, ref name, ref port, ref uname, ref pwd, ref domain);
            Assert.Equal(new object[] { "127.0.0.1", 8080, "user", "secret", "office" }, new object[] { name, port, uname, pwd, domain });
            Assert.Equal("8080", frm_Proxy.getObj().Controls["portTextBox"].Text);

            // Only the port box is changed, and a non-numeric port must read back as 0 rather than
            // throw.
            Fill(frm_Proxy.getObj(), "saveButton", "portTextBox", "proxy");
            cls_static.getproxySetting(Dir, ref name, ref port, ref uname, ref pwd);
            Assert.Equal(0, port);
        }

        [Fact]
        public void RegistrationWrittenByTheFormIsCheckedAtStart()
        {
            Fill(frm_register.getObj(), "registerButton", "cdKeyTextBox", "700001-100-5", "activationCodeTextBox", "AAAAAA-BBBBBB-CCCCCC");
            // The file holds the cd-key, the registration id shown in the form and the activation
            // code, one per line.
            string[] lines = File.ReadAllLines(Path.Combine(Dir, "Settings/RegDefault.ini"));
            Assert.Equal("700001-100-5", lines[0]);
            Assert.Equal(frm_register.getObj().Controls["registrationIdTextBox"].Text, lines[1]);
            Assert.Matches("^[0-9A-Za-z]{16,}$", lines[1]);
            Assert.Equal("AAAAAA-BBBBBB-CCCCCC", lines[2]);

            // This activation code fails the check, yet the cd-key is still loaded and no year
            // flag is set.
            Assert.False(cls_static.CheckRegistration());
            Assert.Equal("700001-100-5", cls_static.cdkey);
            Assert.False(cls_static.reg2014 || cls_static.reg2015 || cls_static.reg2016);

            Fill(frm_register.getObj(), "registerButton", "cdKeyTextBox", "800000-100-5");
            bool registered = true;
            // A rejected cd-key must show exactly this one message box and make the check return
            // false.
            Assert.Equal(new[] { "Registered cd-key is invalid." }, Dialogs(() => registered = cls_static.CheckRegistration()));
            Assert.False(registered);
        }

        [Fact]
        public void ChallanMatchesItsLineOfTheCsiFile()
        {
            string csi = Path.Combine(Dir, "Temp/challan.csi");
            // The hashed text holds the five values later passed to VerifyChallan, with the amount
            // written as 1000.50. A matching line passes, and 1000.6 no longer matches.
            string line = Form1.GetMd5Hash(MD5.Create(), "<CHALLAN_HASH_PREFIX>051003215012024000421ABCD12345E1000.50<CHALLAN_HASH_SUFFIX>");
            File.WriteAllLines(csi, new[] { "header", "0123456789abcdef0123456789abcdef", line });
            Assert.True(Form1.VerifyChallan(csi, "0510032", "15012024", "000421", 1000.5, "ABCD12345E"));
            Assert.False(Form1.VerifyChallan(csi, "0510032", "15012024", "000421", 1000.6, "ABCD12345E"));

            bool found = true;
            // A missing file is reported in one message box that names its path, and the check
            // returns false.
            var shown = Dialogs(() => found = Form1.VerifyChallan(csi + ".missing", "0510032", "15012024", "000421", 1000.5, "ABCD12345E"));
            Assert.False(found);
            Assert.Contains("challan.csi.missing", Assert.Single(shown));
        }
    }
}
