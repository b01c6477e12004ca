/*
 * Runs the main form's startup and licence checks. On load it sets up the download extension list,
 * logs masked settings and puts the installed version in the title. Unless in demo mode, it starts
 * background workers that validate registration with a web service and offer a newer version.
 * Failed validations leave marker files in the config folder and the Windows system folder, so
 * later offline runs keep showing the block form; online runs delete them and check again. Proxy
 * settings read from an XML file are applied to the web client or service proxy. Also here: a
 * challan hash lookup and a delay-month calculation.
 */
using System;
using System.IO;
using System.Net.NetworkInformation;
using System.ComponentModel;
using System.Windows.Forms;
using System.Net;
using System.Text;
using System.Security.Cryptography;
using WindowsApplication1;
using System.Xml;
using System.Diagnostics;
using BrasatiaDownload;
using BrasatiaDownload.Core.Extensions;
using System.Collections.Generic;
using System.Threading;
using Scripting;
using BrasatiaDownload.Core;
using BrasatiaDownload.Ext.Protocols;
using Microsoft.VisualBasic;
namespace WindowsApplication1
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Builds one string from a fixed prefix, branch code, challan date, challan number, TAN,
        /// the amount and a fixed suffix, and hashes it with MD5. Returns true if any line after
        /// the first line of the file equals the lowercase hex digest. Any exception, such as a
        /// missing file, is shown in a message box and the method returns false.
        /// </summary>
        public static bool VerifyChallan(string CsiFilePath, string BankBranchCode, string DateOfChallanNo, string BankChallanNo, double DepositAmountAsPerChallan, string TAN)
        {
            try
            {
                // The prefix and suffix must be exactly the ones used when the file's hashes were
                // produced, or no comparison can match.
                string EncryptKey = "<CHALLAN_HASH_PREFIX>";
                string Postfix = "<CHALLAN_HASH_SUFFIX>";
                // The ".00" format forces two decimals, so 1500 becomes "1500.00" and 12.5 becomes
                // "12.50". The text must match the form used when the file was written.
                var DepositAmountToString = Strings.Format(DepositAmountAsPerChallan, ".00");
                var strAppendChallanDetailsInStream = EncryptKey + BankBranchCode + DateOfChallanNo + BankChallanNo + TAN + DepositAmountToString + Postfix;
                using (var objReadFile = new StreamReader(CsiFilePath))
                {
                    // The first line is read as a header and skipped, so a hash placed on the
                    // first line is never matched.
                    var CsiFileHeader = objReadFile.ReadLine();
                    // The hash is computed once, outside the loop. The comparison is exact and
                    // case-sensitive, so a line with trailing spaces or uppercase hex does not
                    // match.
                    var s = GetMd5Hash(MD5.Create(), strAppendChallanDetailsInStream);
                    while (objReadFile.Peek() != -1)
                    {
                        // Returning here leaves the using block, which disposes the reader, so the
                        // explicit Close below runs only when no line matched.
                        if (objReadFile.ReadLine() == s)
                        {
                            return true;
                        }
                    }
                    objReadFile.Close();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return false;
        }
        /// <summary>
        /// Returns the MD5 of the UTF-8 bytes of input as 32 lowercase hex characters, two per
        /// byte. The MD5 instance is supplied by the caller.
        /// </summary>
        public static string GetMd5Hash(MD5 md5Hash, string input)
        {
            // Convert the input string to a byte array and compute the hash.
            byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));

            // Create a new Stringbuilder to collect the bytes
            // and create a string.
            StringBuilder sBuilder = new StringBuilder();

            // Loop through each byte of the hashed data 
            // and format each one as a hexadecimal string.
            for (int i = 0; i <= data.Length - 1; i++)
            {
                // "x2" pads each byte to two lowercase digits, so 0x0A becomes "0a" and the result
                // stays exactly 32 characters long.
                sBuilder.Append(data[i].ToString("x2"));
            }

            // Return the hexadecimal string.
            return sBuilder.ToString();
        }

        /// <summary>
        /// Hides all but the last four characters before a value is written to the log:
        /// "ABCDE12345" becomes "******2345". Null, empty and values of four or fewer characters
        /// all become "****", so no part of a short value is shown.
        /// </summary>
        private static string MaskValue(string value)
        {
            if (string.IsNullOrEmpty(value) || value.Length <= 4)
            {
                return "****";
            }
            return new string('*', value.Length - 4) + value.Substring(value.Length - 4);
        }

        #region "CheckProThroughServer"
        /// <summary>
        /// Event handler that counts months of delay when the deposit date falls after the seventh
        /// day of the month following the "from" month. It splits them into deduction delay and
        /// deposit delay and shows both counts in message boxes; nothing is stored or returned.
        /// </summary>
        private void CalculateDelayDeduction(object sender, EventArgs e)
        {
            System.DateTime dtmFrom, dtmFromMonth;
            System.DateTime dtmTo;
            dtmFrom = this.fromDatePicker.Value;
            // Rebuilds the from date without its time of day, so the AddDays result below lands on
            // midnight.
            dtmFromMonth = new DateTime(dtmFrom.Year, this.fromDatePicker.Value.Month, this.fromDatePicker.Value.Day);
            var days = DateTime.DaysInMonth(this.fromDatePicker.Value.Year, this.fromDatePicker.Value.Month);
            // Adding the days left in the month plus seven gives the seventh of the next month.
            // From 15 March, 31 - 15 + 7 = 23 days reaches 7 April.
            var FromDate7 = dtmFromMonth.AddDays(days - this.fromDatePicker.Value.Day + 7);
            dtmTo = this.deductionDatePicker.Value;
            // Formatted as yyyyMMdd numbers, the dates order like calendar dates and ignore the
            // time of day. A deposit on 7 April is not late; one on 8 April is.
            if (Convert.ToDouble(this.depositDatePicker.Value.ToString("yyyyMMdd")) > Convert.ToDouble(FromDate7.ToString("yyyyMMdd")))
            {
                var depositDate = this.depositDatePicker.Value;
                // Months are counted inclusively from the from month to the deposit month. From
                // March to a May deposit gives 0 * 12 + 5 - 3 + 1 = 3.
                int months = (depositDate.Year - this.fromDatePicker.Value.Year) * 12 + depositDate.Month - this.fromDatePicker.Value.Month + 1;
                int delaydeposit = 0;
                int delaydeduction = 0;
                // When the deduction date is in the same month as the from date, the whole span
                // counts as deposit delay.
                if (dtmTo.Month == dtmFromMonth.Month && dtmTo.Year == dtmFromMonth.Year)
                {
                    delaydeposit = months;
                }
                else
                {
                    // The ddMMyyyy numbers are only tested for equality here, so the order of the
                    // parts does not matter. A deposit on the deduction day makes the whole span
                    // deduction delay.
                    if (Convert.ToDouble(depositDate.ToString("ddMMyyyy")) == Convert.ToDouble(dtmTo.ToString("ddMMyyyy")))
                    {
                        delaydeduction = months;
                    }
                    else
                    {
                        // Otherwise the months from the deduction month to the deposit month,
                        // inclusive, are deposit delay, and the remainder is deduction delay. From
                        // March, deducted in April and deposited in May: months 3, deposit delay
                        // 2, deduction delay 1.
                        delaydeposit = ((depositDate.Year - dtmTo.Year) * 12 + depositDate.Month - dtmTo.Month + 1);
                        months = months - delaydeposit;
                        delaydeduction = months;
                    }
                }
                MessageBox.Show("delaydeduction = " + delaydeduction.ToString());
                MessageBox.Show("delaydeposit = " + delaydeposit.ToString());
            }
        }

        /// <summary>
        /// Sends a request to a public web address, through the given proxy if there is one.
        /// Returns an empty string on success or the exception message on failure, so callers test
        /// for "" to learn whether the connection works. A proxy is used only when the server name
        /// is longer than three characters. If the user name or password is blank, the default
        /// Windows credentials are used.
        /// </summary>
        private string CheckProxyConnection(string proxyServer, int proxyPort, string proxyUserName, string proxyPassword, string proxyDomain)
        {
            try
            {
                System.Net.HttpWebRequest objhttp = (System.Net.HttpWebRequest)System.Net.WebRequest.Create("http://www.google.co.in/ncr");
                if (proxyServer.Length > 3)
                {
                    System.Net.WebProxy _Proxy;
                    // The second WebProxy argument bypasses the proxy for local addresses. A port
                    // of zero or less is left out of the proxy URL.
                    _Proxy = new System.Net.WebProxy("http://" + proxyServer + (proxyPort > 0 ? ":" + proxyPort.ToString() : ""), true);
                    if (proxyUserName != "" && proxyPassword != "")
                    {
                        System.Net.NetworkCredential proxyCredentials1 = new System.Net.NetworkCredential(proxyUserName, proxyPassword, proxyDomain);
                        _Proxy.UseDefaultCredentials = false;
                        _Proxy.Credentials = proxyCredentials1;
                    }
                    else
                    {
                        _Proxy.Credentials = System.Net.CredentialCache.DefaultCredentials;
                    }
                    objhttp.Proxy = _Proxy;
                }

                // GetResponse throws on network failures and HTTP error statuses, and the catch
                // turns that into the returned message.
                var objresponse = (System.Net.HttpWebResponse)objhttp.GetResponse();
                //Get the response stream
                System.IO.Stream objstreamreceive = objresponse.GetResponseStream();

                // The response body is never read; getting this far is the whole test.
                var value = "";

                objstreamreceive.Close();
                objresponse.Close();
                objhttp.Abort();
                return value;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }

        }

        /// <summary>
        /// Runs at form start and from the startup timer. It prepares the extension list, logs the
        /// masked key and the file path, and shows the installed version in the title. Outside demo
        /// mode it starts the registration check and the update prompt on background workers. On a
        /// multi-user server machine it also starts a thread that ends the process when the key is
        /// on the downloaded block list.
        /// </summary>
        private void InitializeForm(object sender, EventArgs e)
        {
            if (!cls_static.reg2016)
            {
                registerLinkLabel.Visible = true;
            }
            // The list is replaced on every call, so running this handler again discards the
            // earlier extensions.
            this.Extensions = new List<IExtension>();
            this.Extensions.Add(new BrasatiaDownload.Extension.Protocols.HttpFtpProtocolExtension());
            // The key is masked before it is logged; the file path is logged as it stands.
            cls_static.WriteLog(MaskValue(cls_static.cdkey.Trim()) + " -- cdkey");
            cls_static.WriteLog(cls_static.filePath.Trim() + " -- filepath");
            if (File.Exists(Application.StartupPath + @"\config\WEBTDSADPLiveUpdate.xml"))
            {
                var liveUpdateXml = new System.Xml.XmlDocument();
                liveUpdateXml.Load(Application.StartupPath + @"\config\WEBTDSADPLiveUpdate.xml");
                // SelectSingleNode returns null when webetax/ADPversion is absent, so reading
                // InnerText then throws.
                this.Text = "WEB-TDS ADP Ver-" + liveUpdateXml.SelectSingleNode("webetax/ADPversion").InnerText;
            }
            if (!cls_static.IsDemo)
            {
                if (!cls_static.IsStartFromPayroll)
                {
                    // VerifyRegistration runs off the UI thread on this worker. It is skipped when
                    // the application was started from payroll.
                    var bgw = new System.ComponentModel.BackgroundWorker();
                    bgw.DoWork += new DoWorkEventHandler(this.VerifyRegistration);
                    bgw.RunWorkerAsync();
                }

                // The update prompt runs only if the updater executable is present, because
                // accepting the update launches it.
                if (File.Exists(Application.StartupPath + @"\ADPLiveupdate.exe"))
                {
                    // Live update Software
                    var bgw1 = new System.ComponentModel.BackgroundWorker();
                    bgw1.DoWork += new DoWorkEventHandler(this.PromptForUpdate);
                    bgw1.RunWorkerAsync();
                }

                string theMachineName = "";
                string _strTDSType = "";
                if (!cls_static.IsStartFromPayroll)
                {
                    if (Directory.Exists(Application.StartupPath + @"\Settings") && File.Exists(Application.StartupPath + @"\Settings\TDSTYPE.ini"))
                    {
                        string strTDSType = "";
                        strTDSType = File.ReadAllText(Application.StartupPath + @"\Settings\TDSTYPE.ini");
                        // Line breaks are removed and whitespace trimmed so the content can be
                        // compared with "MULTIUSER" exactly.
                        _strTDSType = strTDSType.Replace(Environment.NewLine, "").Trim();
                    }
                    if (File.Exists(Application.StartupPath + @"\Config\config.xml"))
                    {
                        XmlDocument dataStore = new XmlDocument();
                        dataStore.Load(Application.StartupPath + @"\Config\config.xml");
                        XmlNodeList elemList = dataStore.GetElementsByTagName("ServerName");
                        theMachineName = elemList[0].InnerText;
                    }
                    // The block-list thread starts only when the TDS type is MULTIUSER, the
                    // configured server name equals this machine's name ignoring case, and that
                    // same name equals GetLocalIpAddress's result by exact string match. All three
                    // conditions must hold.
                    if ((_strTDSType == "MULTIUSER") && theMachineName.ToLower() == Environment.MachineName.ToLower())
                    {
                        if (theMachineName == GetLocalIpAddress())
                        {
                            Thread _thrdMinute = new Thread(BlockIfVendorLocked);
                            _thrdMinute.Start();
                        }

                    }
                }
            }
            // A non-empty cls_static.filePath hides the calculate button and enables checkTimer,
            // whose tick handler calls this method again.
            if (cls_static.filePath.Trim().Length > 0) //if via proxy server
            {
                calculateButton.Visible = false;
                checkTimer.Enabled = true;
            }
        }


        /// <summary>
        /// Resolves the host name and returns the last address in the DNS entry as text. Which
        /// address that is, IPv4 or IPv6, depends on the order the resolver returns.
        /// </summary>
        private static string GetLocalIpAddress()
        {
            string strHostName = "";
            strHostName = Dns.GetHostName();
            IPHostEntry ipEntry = Dns.GetHostEntry(strHostName);

            IPAddress[] addr = ipEntry.AddressList;
            return addr[addr.Length - 1].ToString();
        }
        /// <summary>
        /// Runs on its own thread. If the stored key is listed, it enables exitTimer and shows the
        /// block message. Once the message box is closed, it ends the process with exit code 0.
        /// </summary>
        private void BlockIfVendorLocked()
        {
            if (IsCdKeyListed())
            {
                exitTimer.Enabled = true;
                DialogResult msgdlgBlock = MessageBox.Show("Your software has been blocked by the Vendor." + Environment.NewLine + "Please contact Support at 000-00000000 or mail at contact@vendor.example.");
                Environment.Exit(0);
            }
        }
        #endregion
        /// <summary>
        /// Returns true when four things hold: the internet is reachable, daysDivWeb returns less
        /// than three, RegDefault.ini can be opened, and the first 20 characters of its joined
        /// lines match a trimmed root/cdkey node in the decrypted list. Any failure along the way
        /// returns false, so the application is not blocked.
        /// </summary>
        private bool IsCdKeyListed()
        {
            var xmlDoc = new XmlDataDocument();
            // A null XmlResolver stops parsing from fetching external entities or DTDs referenced
            // by the downloaded content.
            xmlDoc.XmlResolver = null;
            var xmlNode = default(XmlNodeList);
            StreamReader objreader = null;
            string allText = null;



            // fso is used only to open the file as a probe. If that throws, objreader stays null
            // and the method returns false.
            var fso = new Scripting.FileSystemObject();

            if (!HasInternetConnection())
            {
                return false;
            }
            // daysDivWeb returns 0 when the list parsed on the first pass, or 4 when the download
            // threw. Three or more means the list is not usable, so the key is treated as not
            // listed.
            double div_days = daysDivWeb();
            if ((div_days >= 3))
            {
                return false;
            }

            string b = Application.StartupPath + "\\settings\\RegDefault.ini";


            try
            {
                Scripting.TextStream file2 = fso.OpenTextFile(b, Scripting.IOMode.ForReading, false, Scripting.Tristate.TristateUseDefault);
                objreader = new System.IO.StreamReader(b);
            }
            catch
            {
            }

            if (objreader == null)
            {
                fso = null;
                return false;
            }
            while (objreader.Peek() != -1)
            {
                // Lines are joined without separators, so a key split across lines is read as one
                // run of text.
                allText += objreader.ReadLine();
            }
            objreader.Close();
            objreader.Dispose();

            // Strings.Left returns the whole string when it is shorter than 20 characters, and an
            // empty string for null.
            string cdkey = Strings.Left(allText, 20);
            if (!File.Exists(b))
            {
                fso = null;
                return false;
            }
            try
            {
                // DecryptFile returns "" on any error, and LoadXml of "" throws, which the catch
                // turns into false.
                xmlDoc.LoadXml(DecryptFile(Application.StartupPath + @"\Settings\tdsadp.enc", "p?M???[?"));
            }
            catch (Exception)
            {
                fso = null;
                return false;
            }
            xmlNode = xmlDoc.SelectNodes("root/cdkey");
            foreach (System.Xml.XmlNode node in xmlNode)
            {
                if (cdkey.Trim() == node.InnerText.Trim())
                {
                    fso = null;
                    return true;
                }
            }
            fso = null;
            return false;
        }
        #region"DecryprForCDid&checkdate"

        /// <summary>
        /// Decrypts a file with DES, using the ASCII bytes of sKey as both key and IV, and returns
        /// the plaintext as text. The provider's default mode is CBC with PKCS7 padding. The key
        /// must encode to exactly eight bytes, or setting Key throws. Any exception returns "".
        /// </summary>
        public string DecryptFile(string sInputFilename, string sKey)
        {

            try
            {
                DESCryptoServiceProvider DES = new DESCryptoServiceProvider();

                DES.Key = ASCIIEncoding.ASCII.GetBytes(sKey);
                DES.IV = ASCIIEncoding.ASCII.GetBytes(sKey);

                FileStream fileStream = new FileStream(sInputFilename, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                ICryptoTransform desdecrypt = DES.CreateDecryptor();
                CryptoStream cryptostream = new CryptoStream(fileStream, desdecrypt, CryptoStreamMode.Read);
                StreamReader reader = null;
                reader = new StreamReader(cryptostream);
                return reader.ReadToEnd();
            }
            catch (Exception)
            {
                return "";
            }

        }

        /// <summary>
        /// Downloads the encrypted block list, through the configured proxy, into TempADP and
        /// copies it into Settings. It then checks that the Settings copy decrypts to parseable
        /// XML. Returns 4 as soon as the download step throws; otherwise it returns the number of
        /// failed parse attempts before the loop ended.
        /// </summary>
        private double daysDivWeb()
        {
            var wc = new System.Net.WebClient();
            bool b = false;
            double count = 0;
            do
            {
                try
                {
                    if (!System.IO.Directory.Exists(Application.StartupPath + @"\TempADP"))
                    {
                        // TempADP must exist before DownloadFile writes into it; DownloadFile does
                        // not create folders.
                        System.IO.Directory.CreateDirectory(Application.StartupPath + @"\TempADP");
                    }
                    try
                    {
                        string strProxyServer = "";
                        int strProxyServerPort = 0;
                        string ProxyServerDomainOrLocal = "";
                        string ProxyServerUserName = "";
                        string ProxyServerUserPassword = "";
                        getproxySetting(Application.StartupPath, ref strProxyServer, ref strProxyServerPort, ref ProxyServerUserName, ref ProxyServerUserPassword, ref ProxyServerDomainOrLocal);
                        if (strProxyServer.Trim().Length > 0)
                        {
                            // Same proxy rule as elsewhere: the port is added only when positive,
                            // and blank credentials fall back to the Windows defaults.
                            System.Net.WebProxy proxy = new System.Net.WebProxy("http://" + strProxyServer + (strProxyServerPort > 0 ? ":" + strProxyServerPort.ToString() : ""), true);
                            if (ProxyServerUserName != "" && ProxyServerUserPassword != "")
                            {
                                System.Net.NetworkCredential proxyCredentials1 = new System.Net.NetworkCredential(ProxyServerUserName, ProxyServerUserPassword, ProxyServerDomainOrLocal);
                                proxy.UseDefaultCredentials = false;
                                proxy.Credentials = proxyCredentials1;
                            }
                            else
                            {
                                proxy.Credentials = CredentialCache.DefaultCredentials;
                            }
                            wc.Proxy = proxy;
                        }
                        wc.DownloadFile("http://www.vendor.example/CDBLOCK/tdsadp.zip", Application.StartupPath + @"\TempADP\tdsadp.enc");

                        wc = null;
                    }
                    catch (Exception)
                    {

                        return 4;
                    }
                    if (System.IO.File.Exists(Application.StartupPath + @"\Settings\ADP.xml"))
                    {
                        try
                        {
                            // Any ADP.xml left in Settings is removed; delete errors are ignored.
                            File.Delete(Application.StartupPath + @"\Settings\ADP.xml");
                        }
                        catch (Exception)
                        {

                        }
                    }
                    if (System.IO.File.Exists(Application.StartupPath + @"\TempADP\tdsadp.enc"))
                    {
                        // Overwrites the Settings copy, which IsCdKeyListed decrypts after this
                        // method returns.
                        File.Copy(Application.StartupPath + @"\TempADP\tdsadp.enc", Application.StartupPath + @"\Settings\tdsadp.enc", true);
                    }
                    else
                    {
                        // With no downloaded file, the loop is marked done. The parse below still
                        // runs against whatever copy is already in Settings.
                        b = true;
                    }
                    var xmlDoc = new System.Xml.XmlDocument();
                    xmlDoc.XmlResolver = null;
                    //---- Try to Load temry .enc file
                    try
                    {
                        // This only checks that the file decrypts to valid XML; the parsed
                        // document is discarded.
                        xmlDoc.LoadXml(DecryptFile(Application.StartupPath + @"\Settings\tdsadp.enc", "p?M???[?"));
                        b = true;
                    }
                    catch
                    {
                        // The loop repeats while failures occur with the count still at 2 or
                        // below. A failure at count 3 ends it, and the count becomes 4.
                        if ((count <= 2))
                        {
                            b = false;
                        }
                        else
                        {
                            b = true;
                        }
                        count = count + 1;
                    }
                }
                catch (Exception)
                {
                    if ((count <= 2))
                    {
                        b = false;
                    }
                    else
                    {
                        b = true;
                    }
                    count = count + 1;
                }
            } while (!(b));
            return count;
        }

        #endregion

        //================= Live Update Software=======
        private void PromptForUpdate(object sender, DoWorkEventArgs e)
        {
            //******* For Live Update Component******
            DownloadLiveUpdateInfo();

            // Runs on a background worker after the update info has been fetched. If the server's
            // version is higher, it asks the user. On Yes it creates direct.txt, launches the
            // updater and ends this process with exit code -1.
            if (IsNewerVersionAvailable() == true)
            {
                DialogResult MsgDlg = MessageBox.Show("New version of WEB-TDS ADP is available." + System.Environment.NewLine + "Do you want to update?", "WEB-TDS ADP", MessageBoxButtons.YesNo);
                if (MsgDlg == System.Windows.Forms.DialogResult.Yes)
                {
                    // The empty direct.txt is created before the updater is started, so it already
                    // exists when the updater runs.
                    System.IO.File.Create(Application.StartupPath + @"\direct.txt");//Directly call update
                    Process.Start(Application.StartupPath + @"\ADPLiveupdate.exe");
                    Environment.Exit(-1);
                }
            }

            //******* For Live Update Component******
        }

        /// <summary>
        /// Compares ADPversion from the downloaded temp XML with the installed config XML as
        /// doubles, and returns true only when the downloaded one is greater. A missing or
        /// unreadable file returns false. Because these are decimals, "5.2" counts as newer than
        /// "5.10", which parses as 5.1.
        /// </summary>
        private bool IsNewerVersionAvailable()
        {
            string comFile = Application.StartupPath + @"\Config\WEBTDSADPLiveUpdate.xml";
            // Same file that DownloadLiveUpdateInfo writes; Windows ignores the Temp/temp case
            // difference.
            string webFile = Application.StartupPath + @"\temp\WEBTDSADPLiveUpdate.xml";
            var webDoc = new XmlDocument();
            webDoc.XmlResolver = null;
            var comDoc = new XmlDocument();

            XmlNodeList webver = null;
            XmlNodeList comver = null;

            try
            {
                webDoc.Load(webFile);
            }
            catch (Exception)
            {
                return false;
            }

            try
            {
                comDoc.Load(comFile);
            }
            catch (Exception)
            {
                return false;
            }

            webver = webDoc.GetElementsByTagName("ADPversion");
            // double.Parse uses the current culture, so the decimal separator it expects follows
            // the machine's regional settings.
            double web = (double.Parse(webver[0].InnerText));

            comver = comDoc.GetElementsByTagName("ADPversion");
            double com = (double.Parse(comver[0].InnerText));

            if (web <= com)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Recreates an empty Temp folder and applies proxy settings through ProxyLAN. It then
        /// queues the update info download with DownloadManager and blocks until the downloader
        /// reports Ended or EndedWithError. It waits by sleeping and spinning, so it belongs on a
        /// background thread, as PromptForUpdate runs it.
        /// </summary>
        private void DownloadLiveUpdateInfo()
        {

            string dwnld_url = null;
            string dwnld_path = null;

            dwnld_url = "http://liveupdate.vendor.example/liveupdate/WEBTDSADPLiveUpdate.xml";

            try
            {
                if (Directory.Exists(Application.StartupPath + @"\Temp"))
                {
                    try
                    {
                        // Deleting recursively and recreating clears any earlier download, so a
                        // stale file cannot be compared. Failures are ignored.
                        DirectoryInfo objDir = new DirectoryInfo(Application.StartupPath + "\\Temp");
                        objDir.Delete(true);
                        Directory.CreateDirectory(Application.StartupPath + @"\Temp");
                    }
                    catch (Exception)
                    {
                    }

                }
                else
                {
                    try
                    {
                        Directory.CreateDirectory(Application.StartupPath + @"\Temp");
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {
            }
            dwnld_path = Application.StartupPath + @"\Temp\WEBTDSADPLiveUpdate.xml";

            string strProxyServer = "";
            int strProxyServerPort = 0;
            string ProxyServerUserName = "";
            string ProxyServerUserPassword = "";
            try
            {
                cls_static.getproxySetting(Application.StartupPath, ref strProxyServer, ref strProxyServerPort, ref ProxyServerUserName, ref ProxyServerUserPassword);
                ProxyLAN p1 = new ProxyLAN();
                // The proxy is set only when there is both a server name and a positive port;
                // otherwise ProxyLAN's proxy is reset.
                if (strProxyServer.Length > 0 & strProxyServerPort > 0)
                {
                    p1.setProxy(strProxyServer, strProxyServerPort, ProxyServerUserName, ProxyServerUserPassword);
                }
                else
                {
                    p1.ResetProxy();
                }
            }
            catch (Exception)
            {

            }
            ResourceLocation rl = new ResourceLocation();
            rl.URL = dwnld_url;
            var d = DownloadManager.Instance.Add_BackGround(rl, null, dwnld_path, 25, true);
            System.Threading.Thread.Sleep(1000);
            bool isDownloadFinished;
            DownloaderState _DownloaderState;
            do
            {
                System.Threading.Thread.Sleep(1000);
                isDownloadFinished = d.State == DownloaderState.Ended;
                _DownloaderState = d.State;
            } while (!(isDownloadFinished | _DownloaderState == DownloaderState.EndedWithError) && d.RemoteFileInfo == null);
            DownloaderState _DownloaderState1;
            // Spins without sleeping until the state is Ended or EndedWithError, so the method
            // returns only after the download has stopped.
            do
            {
                _DownloaderState1 = d.State;
            } while (!(_DownloaderState1 == DownloaderState.Ended | d.State == DownloaderState.EndedWithError));

        }

        #region"CheckCDIDandRegistration)"

        /// <summary>
        /// Background-worker handler with two checks. The first sends the CD id (first line of
        /// RegDefault.ini) and a hash from Express.BasicAuth to ValidateRegistration; rejection
        /// creates RegADP.enc and WinADP.enc and shows block form 1. The second, skipped for an
        /// empty CD id, sends the id to ValidateCdKey; rejection writes RegDADP.enc and WinDADP.enc
        /// and shows form 2. Offline, an existing marker pair shows its form without calling the
        /// service.
        /// </summary>
        private void VerifyRegistration(object sender, DoWorkEventArgs e)
        {
            string strRegId = "";
            // Prefilled so arrCVersion[0] is "" when RegDefault.ini cannot be read.
            string[] arrCVersion = new string[3] { "", "", "" };
            try
            {
                string[] webData = new string[1] { "<AUTH_KEY>" };
                var objset = new Express.BasicAuth(webData);
                try
                {
                    // If getHashType throws, strRegId stays "".
                    strRegId = objset.getHashType();
                }
                catch
                {
                }
                // An exception here is swallowed and the defaults stay in place.
                arrCVersion = System.IO.File.ReadAllLines(Application.StartupPath + @"\settings\RegDefault.ini");
                cls_static.WriteLog("CDId= " + MaskValue(arrCVersion[0]));
                cls_static.WriteLog("RegId= " + MaskValue(strRegId));
                cls_static.WriteLog("IsInternetAvailable= " + HasInternetConnection());
            }
            catch
            {
            }
            try
            {
                if (!HasInternetConnection())
                {
                    if (!System.IO.Directory.Exists(Application.StartupPath + "\\config"))
                    {
                        DirectoryInfo direinfo = Directory.CreateDirectory(Application.StartupPath + "\\config");
                    }
                    // The non-short-circuit | evaluates both checks; either marker alone is enough
                    // to block.
                    if (System.IO.File.Exists(Application.StartupPath + @"\config\RegADP.enc") | System.IO.File.Exists(Environment.GetFolderPath(System.Environment.SpecialFolder.System) + @"\WinADP.enc"))
                    {
                        // blockTimer is enabled before the block form is shown modally from this
                        // worker thread.
                        blockTimer.Enabled = true;
                        var frmBlock = frmDuplicacy.getObj(1);
                        DialogResult messdlg = frmBlock.ShowDialog();
                    }
                }
                else
                {
                    brasatia.AuthHeader objAuthHeader = new brasatia.AuthHeader();
                    objAuthHeader.UserName = "<SERVICE_USER>";
                    objAuthHeader.Password = "<SERVICE_PASSWORD>";

                    if (System.IO.File.Exists(Application.StartupPath + @"\config\RegADP.enc") | System.IO.File.Exists(Environment.GetFolderPath(System.Environment.SpecialFolder.System) + @"\WinADP.enc"))
                    {
                        try
                        {
                            // Markers are removed before validating, so a passing online check
                            // clears an earlier block. Delete errors are ignored.
                            System.IO.File.Delete(Application.StartupPath + @"\config\RegADP.enc");
                        }
                        catch
                        {
                        }

                        try
                        {
                            System.IO.File.Delete(Environment.GetFolderPath(System.Environment.SpecialFolder.System) + @"\winADP.enc");
                        }
                        catch
                        {
                        }
                    }

                    if (arrCVersion == null)
                    {
                        arrCVersion = new string[3] { "", "", "" };
                    }
                    if (strRegId == null)
                    {
                        strRegId = "";
                    }

                    brasatia.Service1 objService = new brasatia.Service1();
                    objService.AuthHeaderValue = objAuthHeader;
                    //------ load proxy setting
                    string strProxyServerH = "";
                    int strProxyServerPortH = 0;
                    string ProxyServerDomainOrLocalH = "";
                    string ProxyServerUserNameH = "";
                    string ProxyServerUserPasswordH = "";
                    getproxySetting(Application.StartupPath, ref strProxyServerH, ref strProxyServerPortH, ref ProxyServerUserNameH, ref ProxyServerUserPasswordH, ref ProxyServerDomainOrLocalH);
                    if (strProxyServerH.Trim().Length > 0)
                    {
                        System.Net.WebProxy proxy = new System.Net.WebProxy("http://" + strProxyServerH + (strProxyServerPortH > 0 ? ":" + strProxyServerPortH.ToString() : ""), true);
                        if (ProxyServerUserNameH != "" && ProxyServerUserPasswordH != "")
                        {
                            System.Net.NetworkCredential proxyCredentials1 = new System.Net.NetworkCredential(ProxyServerUserNameH, ProxyServerUserPasswordH, ProxyServerDomainOrLocalH);
                            proxy.UseDefaultCredentials = false;
                            proxy.Credentials = proxyCredentials1;
                        }
                        else
                        {
                            proxy.Credentials = System.Net.CredentialCache.DefaultCredentials;
                        }
                        objService.Proxy = proxy;
                    }

                    // A false result from the service counts as a rejected registration.
                    if (!objService.ValidateRegistration(arrCVersion[0], strRegId))
                    {
                        try
                        {
                            System.IO.File.Create(Application.StartupPath + @"\config\RegADP.enc");
                        }
                        catch
                        {
                        }

                        try
                        {
                            // Errors creating or timestamping the system-folder marker are
                            // ignored, for example when the process lacks write access there. The
                            // marker's last write time is set to a fixed past date.
                            System.IO.File.Create(Environment.GetFolderPath(System.Environment.SpecialFolder.System) + @"\WinADP.enc");
                            System.GC.Collect();
                            System.Windows.Forms.Application.DoEvents();
                            System.DateTime dtime = new DateTime(2000, 1, 1);
                            System.IO.File.SetLastWriteTime(Environment.GetFolderPath(System.Environment.SpecialFolder.System) + @"\WinADP.enc", dtime);
                        }
                        catch
                        {
                        }
                        blockTimer.Enabled = true;
                        var frmBlock = frmDuplicacy.getObj(1);
                        DialogResult messdlg = frmBlock.ShowDialog();
                    }
                }
            }
            catch (Exception)
            {
                // If anything above throws, the service is called again with the same values, this
                // time without proxy settings. An exception here is not caught and leaves the
                // handler, and BackgroundWorker reports it as the work's error.
                brasatia.AuthHeader objAuthHeader = new brasatia.AuthHeader();
                objAuthHeader.UserName = "<SERVICE_USER>";
                objAuthHeader.Password = "<SERVICE_PASSWORD>";

                brasatia.Service1 objService = new brasatia.Service1();
                objService.AuthHeaderValue = objAuthHeader;

                if (!objService.ValidateRegistration(arrCVersion[0], strRegId))
                {
                    try
                    {
                        System.IO.File.Create(Application.StartupPath + @"\config\RegADP.enc");
                    }
                    catch
                    {
                    }

                    try
                    {
                        System.IO.File.Create(Environment.GetFolderPath(System.Environment.SpecialFolder.System) + @"\WinADP.enc");
                        System.GC.Collect();
                        System.Windows.Forms.Application.DoEvents();
                        System.DateTime dtime = new DateTime(2000, 1, 1);
                        System.IO.File.SetLastWriteTime(Environment.GetFolderPath(System.Environment.SpecialFolder.System) + @"\WinADP.enc", dtime);
                    }
                    catch
                    {
                    }

                    blockTimer.Enabled = true;
                    var frmBlock = frmDuplicacy.getObj(1);
                    DialogResult messdlg = frmBlock.ShowDialog();
                }
            }

            try
            {
                // A CD id that is empty, or made only of dashes and spaces, skips the key check.
                if (arrCVersion[0].Replace("-", "").Trim().Length == 0)
                {
                    return;
                }
                if (!HasInternetConnection())
                {
                    // Offline, an existing RegDADP.enc or WinDADP.enc shows block form 2 without
                    // contacting the service.
                    if (System.IO.File.Exists(Application.StartupPath + @"\config\RegDADP.enc") | System.IO.File.Exists(Environment.GetFolderPath(System.Environment.SpecialFolder.System) + @"\WinDADP.enc"))
                    {
                        cls_static.WriteLog("Block File found");
                        blockTimer.Enabled = true;
                        var frmBlock = frmDuplicacy.getObj(2);
                        frmBlock.ShowDialog();
                    }
                }
                else
                {
                    brasatia.AuthHeader objAuthHeader = new brasatia.AuthHeader();
                    objAuthHeader.UserName = "<SERVICE_USER>";
                    objAuthHeader.Password = "<SERVICE_PASSWORD>";

                    if (System.IO.File.Exists(Application.StartupPath + @"\config\RegDADP.enc") | System.IO.File.Exists(Environment.GetFolderPath(System.Environment.SpecialFolder.System) + @"\WinDADP.enc"))
                    {
                        try
                        {
                            System.IO.File.Delete(Application.StartupPath + @"\config\RegDADP.enc");
                        }
                        catch
                        {
                        }

                        try
                        {
                            System.IO.File.Delete(Environment.GetFolderPath(System.Environment.SpecialFolder.System) + @"\winDADP.enc");
                        }
                        catch
                        {
                        }
                    }

                    if (arrCVersion == null)
                    {
                        arrCVersion = new string[3] { "", "", "" };
                    }

                    brasatia.Service1 objService = new brasatia.Service1();
                    objService.AuthHeaderValue = objAuthHeader;
                    //------ load proxy setting
                    string strProxyServer1 = "";
                    int strProxyServerPort1 = 0;
                    string ProxyServerDomainOrLocal1 = "";
                    string ProxyServerUserName1 = "";
                    string ProxyServerUserPassword1 = "";
                    getproxySetting(Application.StartupPath, ref strProxyServer1, ref strProxyServerPort1, ref ProxyServerUserName1, ref ProxyServerUserPassword1, ref ProxyServerDomainOrLocal1);
                    if (strProxyServer1.Trim().Length > 0)
                    {
                        System.Net.WebProxy proxy1 = new System.Net.WebProxy("http://" + strProxyServer1 + (strProxyServerPort1 > 0 ? ":" + strProxyServerPort1.ToString() : ""), true);
                        if (ProxyServerUserName1 != "" && ProxyServerUserPassword1 != "")
                        {
                            System.Net.NetworkCredential proxyCredentials2 = new System.Net.NetworkCredential(ProxyServerUserName1, ProxyServerUserPassword1, ProxyServerDomainOrLocal1);
                            proxy1.UseDefaultCredentials = false;
                            proxy1.Credentials = proxyCredentials2;
                        }
                        else
                        {
                            proxy1.Credentials = System.Net.CredentialCache.DefaultCredentials;
                        }
                        objService.Proxy = proxy1;
                    }
                    // ValidateCdKey checks the CD id alone; false writes the second marker pair
                    // and shows block form 2.
                    if (!objService.ValidateCdKey(arrCVersion[0]))
                    {
                        try
                        {
                            System.IO.File.Create(Application.StartupPath + @"\config\RegDADP.enc");
                        }
                        catch
                        {
                        }

                        try
                        {
                            System.IO.File.Create(Environment.GetFolderPath(System.Environment.SpecialFolder.System) + @"\WinDADP.enc");
                            System.GC.Collect();
                            System.Windows.Forms.Application.DoEvents();
                            System.DateTime dtime = new DateTime(2000, 1, 1);
                            System.IO.File.SetLastWriteTime(Environment.GetFolderPath(System.Environment.SpecialFolder.System) + @"\WinDADP.enc", dtime);
                        }
                        catch
                        {
                        }
                        blockTimer.Enabled = true;
                        var frmBlock = frmDuplicacy.getObj(2);
                        DialogResult messdlg = frmBlock.ShowDialog();
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion
        /// <summary>
        /// Ends the whole process with exit code -1, without normal form shutdown.
        /// </summary>
        private void ExitOnCancel(object sender, EventArgs e)
        {
            Environment.Exit(-1);
        }

        /// <summary>
        /// Fills the ref arguments with proxy name, port, user name, password and domain from
        /// Settings\proxySetting.xml. A missing node or an unparseable port resets just that value
        /// to "" or 0. A missing file resets all five. A file that fails to load leaves the
        /// caller's values unchanged. InnerXml returns markup, so a character stored as &amp;amp;
        /// comes back escaped.
        /// </summary>
        public void getproxySetting(string path, ref string name, ref int port, ref string uname, ref string pwd, ref string domain)
        {
            string filepath = path + "\\Settings\\proxySetting.xml";
            try
            {
                if (File.Exists(filepath))
                {
                    var sereader = new System.Xml.XmlDocument();
                    sereader.Load(filepath);
                    try
                    {
                        name = sereader.SelectSingleNode("root/name").InnerXml;
                    }
                    catch (Exception)
                    {
                        name = "";
                    }

                    try
                    {
                        port = Convert.ToInt32(sereader.SelectSingleNode("root/port").InnerXml);
                    }
                    catch (Exception)
                    {
                        port = 0;
                    }
                    try
                    {
                        uname = sereader.SelectSingleNode("root/username").InnerXml;
                    }
                    catch (Exception)
                    {
                        uname = "";
                    }

                    try
                    {
                        pwd = sereader.SelectSingleNode("root/password").InnerXml;
                    }
                    catch (Exception)
                    {
                        pwd = "";
                    }

                    try
                    {
                        domain = sereader.SelectSingleNode("root/domain").InnerXml;
                    }
                    catch (Exception)
                    {
                        domain = "";
                    }
                }
                else
                {
                    name = "";
                    port = 0;
                    uname = "";
                    pwd = "";
                    domain = "";
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Disables checkTimer before reinitializing. InitializeForm turns it back on whenever
        /// cls_static.filePath is non-empty, so in that case initialization runs again on every
        /// tick.
        /// </summary>
        private void HandleStartupTimerTick(object sender, EventArgs e)
        {
            checkTimer.Enabled = false;
            InitializeForm(sender, e);
        }
        #region "Utility Functions"
        /// <summary>
        /// Ends the process with exit code -1 as soon as this form closes.
        /// </summary>
        private void ExitOnClose(object sender, EventArgs e)
        {
            System.Environment.Exit(-1);
        }

        /// <summary>
        /// Hides this form while the proxy dialog is open modally, then shows it again.
        /// </summary>
        private void ShowProxyDialog(object sender, LinkLabelLinkClickedEventArgs e)
        {

            this.Hide();
            frm_Proxy objfrmpro = frm_Proxy.getObj();
            objfrmpro.ShowDialog();
            this.Show();
            return;
        }

        /// <summary>
        /// A trimmed key longer than five characters opens frm_TDSRegister; otherwise frm_register
        /// opens. Both paths restart the application after the dialog closes, so this instance does
        /// not carry on.
        /// </summary>
        private void OpenRegistrationForm(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (cls_static.cdkey.Trim().Length > 5)
            {
                this.Hide();
                frm_TDSRegister objfrmreg = frm_TDSRegister.getObj();
                objfrmreg.ShowDialog();
                System.Windows.Forms.Application.Restart();
                return;
            }
            this.Hide();
            frm_register objfrmreg1 = frm_register.getObj();
            objfrmreg1.ShowDialog();
            System.Windows.Forms.Application.Restart();
        }
        #endregion

        /// <summary>
        /// Disposes the designer components container only on explicit disposal, then lets the base
        /// form release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}
