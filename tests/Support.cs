using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using WindowsApplication1;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // The program's folder under the test host, with the case links of ../shared/NOTES.md.
    // Dispose removes all that the tests and the code wrote there, and the root block files.
    public class ProgramFolder : IDisposable
    {
        public static readonly string Dir = Application.StartupPath;
        private static readonly string[] Folders = { "Settings", "Config", "Temp" };

        public ProgramFolder()
        {
            foreach (string name in Folders)
            {
                Directory.CreateDirectory(Path.Combine(Dir, name));
                Process.Start("ln", "-sfn " + name + " " + Path.Combine(Dir, name.ToLower())).WaitForExit();
            }
        }

        public static void Write(string relative, string text)
        {
            File.WriteAllText(Path.Combine(Dir, relative), text);
        }

        public static bool Exists(string relative)
        {
            return File.Exists(Path.Combine(Dir, relative));
        }

        public virtual void Dispose()
        {
            foreach (string name in Folders)
            {
                File.Delete(Path.Combine(Dir, name.ToLower()));
                Directory.Delete(Path.Combine(Dir, name), true);
            }
            if (Directory.Exists(Path.Combine(Dir, "TempADP")))
            {
                Directory.Delete(Path.Combine(Dir, "TempADP"), true);
            }
            foreach (string file in new[] { Path.Combine(Dir, "logADP.txt"), Path.Combine(Dir, "direct.txt"), Path.Combine(Dir, "noIP.txt"), "/WinADP.enc", "/WinDADP.enc" })
            {
                File.Delete(file);
            }
            cls_static.cdkey = "";
            cls_static.reg2014 = cls_static.reg2015 = cls_static.reg2016 = false;
        }

        // Runs act on this thread; each message box that comes up is answered with the button
        // named answer, each block dialog is hidden, not closed, and their texts are returned in order.
        public static List<string> Dialogs(Action act, string answer = "OK")
        {
            var seen = new List<string>();
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (form.GetType().Name == "MessageBoxForm")
                    {
                        seen.Add((string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form));
                        form.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == answer).PerformClick();
                    }
                    else if (form is frmDuplicacy && form.Visible)
                    {
                        seen.Add(form.Controls["messageLabel"].Text);
                        // Under Mono hiding a modal form closes it, and closing it ends the program.
                        form.FormClosing += (o, c) => c.Cancel = true;
                        form.Hide();
                    }
                }
            };
            timer.Start();
            try
            {
                act();
            }
            finally
            {
                timer.Dispose();
            }
            return seen;
        }

        // Calls a private member of the program, as its own handlers do.
        public static object Call(object target, string name, params object[] args)
        {
            Type type = target as Type ?? target.GetType();
            try
            {
                return type.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static).Invoke(target is Type ? null : target, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }
    }
}
