/*
 * Drives Form1's network steps by calling its private members by name, with a local listener
 * acting as the proxy, so every request the code makes lands here. xUnit builds a new instance for
 * each test, which gives each test its own listener, files and form. The constructor starts
 * serving before it writes the proxy setting, and Online(false) deletes that setting to make the
 * code see no internet. lastRequest and lastHeaders hold the most recent request so the
 * GetResponse checks can inspect it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using WindowsApplication1;
using Xunit;

namespace Tests
{
    // The outside hosts that the code names, answered by a local HTTP server on 127.0.0.1 that
    // the code's own proxy setting points at; it answers each path from Files, else 404.
    public class NetworkTests : ProgramFolder
    {
        /// <summary>
        /// The prefix uses *, so the listener accepts requests proxied for any host name, and files
        /// are keyed by path alone.
        /// </summary>
        private const int Port = 18080;
        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
        private readonly Form1 form = new Form1();
        private string lastRequest;
        private NameValueCollection lastHeaders;

        public NetworkTests()
        {
            listener.Prefixes.Add("http://*:" + Port + "/");
            listener.Start();
            // The loop runs on a background thread so that it never keeps the test process alive.
            new Thread(Serve) { IsBackground = true }.Start();
            Serve("/LiveUpdate/CheckNet.xml", "<root/>");
            Online(true);
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    // Stop in Dispose makes GetContext throw, which ends the loop and the thread.
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                // The body is read before answering, and method plus body, such as "POST a=1&b=2",
                // is what the GetResponse test compares.
                lastRequest = context.Request.HttpMethod + " " + new StreamReader(context.Request.InputStream).ReadToEnd();
                lastHeaders = context.Request.Headers;
                byte[] body;
                // Matching is case-sensitive, so "/liveupdate/..." and "/LiveUpdate/..." are
                // different entries, and a path nobody served gets 404.
                if (files.TryGetValue(context.Request.Url.AbsolutePath, out body))
                {
                    context.Response.OutputStream.Write(body, 0, body.Length);
                }
                else
                {
                    context.Response.StatusCode = 404;
                }
                context.Response.Close();
            }
        }

        private void Serve(string path, string text)
        {
            // A later call for the same path replaces the earlier body, which is how the live
            // update test switches from 2.0 to 1.0.
            files[path] = Encoding.UTF8.GetBytes(text);
        }

        private static void Online(bool online)
        {
            string setting = Path.Combine(Dir, "Settings/proxySetting.xml");
            if (online)
            {
                // Only name and port are written, and the proxy dialog reads the missing user
                // name, password and domain as empty.
                File.WriteAllText(setting, "<root><name>127.0.0.1</name><port>" + Port + "</port></root>");
            }
            else
            {
                // With the file gone, no proxy points at this listener, which the tests treat as
                // offline.
                File.Delete(setting);
            }
        }

        public override void Dispose()
        {
            listener.Stop();
            base.Dispose();
        }

        [Fact]
        public void InternetCheckDownloadsThroughTheProxySetting()
        {
            Assert.True((bool)Call(form, "HasInternetConnection"));
            Online(false);
            Assert.False((bool)Call(form, "HasInternetConnection"));
        }

        [Fact]
        public void LiveUpdateAsksOnlyForANewerVersion()
        {
            Write("Config/WEBTDSADPLiveUpdate.xml", "<webetax><ADPversion>1.0</ADPversion></webetax>");
            Serve("/liveupdate/WEBTDSADPLiveUpdate.xml", "<webetax><ADPversion>2.0</ADPversion></webetax>");
            // The update prompt is answered No, so direct.txt must not appear.
            var asked = Dialogs(() => Call(form, "PromptForUpdate", null, null), "No");
            Assert.StartsWith("New version of WEB-TDS ADP is available.", Assert.Single(asked));
            Assert.False(Exists("direct.txt"));

            Serve("/liveupdate/WEBTDSADPLiveUpdate.xml", "<webetax><ADPversion>1.0</ADPversion></webetax>");
            // When the served version equals the installed one, no prompt is shown at all.
            Assert.Empty(Dialogs(() => Call(form, "PromptForUpdate", null, null)));
        }

        [Fact]
        public void RegistrationRefusedOnlineBlocksAndStaysBlockedOffline()
        {
            // The licence stub refuses every registration, so the online check blocks and leaves
            // RegADP.enc behind as the mark.
            var blocked = Dialogs(() => Call(form, "VerifyRegistration", null, null));
            Assert.Contains("registration failed", Assert.Single(blocked));
            Assert.True(Exists("Config/RegADP.enc"));

            Online(false);
            Assert.Contains("registration failed", Assert.Single(Dialogs(() => Call(form, "VerifyRegistration", null, null))));
            File.Delete(Path.Combine(Dir, "Config/RegADP.enc"));
            // Only after both marks are removed does the offline check pass without a dialog.
            File.Delete("/WinADP.enc");
            Assert.Empty(Dialogs(() => Call(form, "VerifyRegistration", null, null)));

            Online(true);
            // Once a cd-key is on file, the code also checks that key, so the cd-key dialog comes
            // second, after the registration one.
            Write("Settings/RegDefault.ini", "700001-100-5\nID\nA-B-C\n");
            blocked = Dialogs(() => Call(form, "VerifyRegistration", null, null));
            Assert.Equal(2, blocked.Count);
            Assert.Contains("cd-key failed", blocked[1]);
            Assert.True(Exists("Config/RegDADP.enc"));
        }

        [Fact]
        public void BlockListNamesTheRegisteredCdKey()
        {
            var block = new MemoryStream();
            var des = new DESCryptoServiceProvider();
            // Builds the block list the way the code reads it: DES with the key and the IV both
            // set to the same eight bytes that DecryptFile is given.
            des.Key = des.IV = Encoding.ASCII.GetBytes("p?M???[?");
            using (var writer = new StreamWriter(new CryptoStream(block, des.CreateEncryptor(), CryptoStreamMode.Write)))
            {
                writer.Write("<root><cdkey>700001-1000000-00010</cdkey><cdkey>700002-1000000-00010</cdkey></root>");
            }
            files["/CDBLOCK/tdsadp.zip"] = block.ToArray();

            // With no RegDefault.ini written yet, no cd-key counts as listed.
            Assert.False((bool)Call(form, "IsCdKeyListed"));
            Write("Settings/RegDefault.ini", "700002-1000000-00010\nID\nA-B-C\n");
            Assert.True((bool)Call(form, "IsCdKeyListed"));
            Write("Settings/RegDefault.ini", "700003-1000000-00010\nID\nA-B-C\n");
            Assert.False((bool)Call(form, "IsCdKeyListed"));

            // A file that is not DES output decrypts to an empty string rather than throwing.
            Assert.Equal("", form.DecryptFile(Path.Combine(Dir, "Settings/RegDefault.ini"), "p?M???[?"));
        }

        [Fact]
        public void GetResponseSendsTheRequestAndReturnsTheBody()
        {
            Serve("/answer", "body");
            string url = "http://127.0.0.1:" + Port + "/answer";
            Assert.Equal("body", cls_static.GetResponse(url, "GET", false, null, null, null, null, null, null));
            Assert.Equal("body", cls_static.GetResponse(url, "POST", true, null, null, null, "ua", "application/x-www-form-urlencoded", "a=1&b=2", "X-Token", "t1"));
            Assert.Equal("POST a=1&b=2", lastRequest);
            Assert.Equal("t1", lastHeaders["X-Token"]);
            Assert.Equal("ua", lastHeaders["User-Agent"]);
            // Port 1 has no listener, so the failed request comes back as an empty string instead
            // of an exception.
            Assert.Equal("", cls_static.GetResponse("http://127.0.0.1:1/", "GET", false, null, null, null, null, null, null));
        }
    }
}
