/*
 * Holds part of the main form: its control fields, a day count measured from a quarter deadline
 * read from the shared data set, two converters for eight-character year-month-day strings, and a
 * connection check. DaysSinceDeadline reads table 1, row 0 of dataSet, so that table must be
 * loaded with Period, UploaderType and FinancialYear columns before the call.
 * HasInternetConnection first pings a fixed host. Only when the ping fails does it download a
 * small file through the BrasatiaDownload library, using any stored proxy settings, and it takes
 * the file's presence on disk as success. That fallback blocks the calling thread for at least two
 * seconds.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.IO;
using Microsoft.VisualBasic;
using MySql.Data.MySqlClient;
using System.Data;

namespace WindowsApplication1
{
    public partial class Form1 : Form
    {
        private OpenFileDialog fileDialog;
        /// <summary>
        /// Read only by DaysSinceDeadline, which indexes table 1 and row 0 directly, so an empty or
        /// missing table throws rather than returning a default.
        /// </summary>
        private DataSet dataSet;
        private HttpWebRequest webRequest;
        private HttpWebResponse webResponse;
        private Stream responseStream;
        private List<BrasatiaDownload.Core.Extensions.IExtension> Extensions;
        private System.ComponentModel.IContainer components;
        private Button calculateButton;
        private Button cancelButton;
        private Button browseButton;
        private DateTimePicker fromDatePicker;
        private DateTimePicker deductionDatePicker;
        private DateTimePicker depositDatePicker;
        private Label paidLabel;
        private Label deductionLabel;
        private Label depositLabel;
        private Label deadlineLabel;
        private PictureBox logoPictureBox;
        private Label noticeLabel;
        private PictureBox bannerPictureBox;
        private PictureBox iconPictureBox2;
        private PictureBox iconPictureBox3;
        private PictureBox iconPictureBox4;
        private PictureBox iconPictureBox5;
        private PictureBox iconPictureBox6;
        private PictureBox iconPictureBox7;
        private PictureBox iconPictureBox8;
        private PictureBox iconPictureBox9;
        private PictureBox iconPictureBox10;
        private PictureBox iconPictureBox11;
        private PictureBox iconPictureBox12;
        private PictureBox iconPictureBox13;
        private GroupBox optionsGroupBox;
        private Label messageLabel;
        private ProgressBar downloadProgress;
        private Timer blockTimer;
        private Timer checkTimer;
        private Timer exitTimer;

        private LinkLabel proxyLinkLabel;
        private LinkLabel registerLinkLabel;

        public Form1()
        {
            
            this.InitializeComponent();
        }

        /// <summary>
        /// Returns the days since the deadline for the quarter in table 1, row
        /// 0. The value is positive once the deadline has passed, negative before it and 0 on the
        /// day. A Period other than Q1 to Q4 leaves the duration empty, so 0 is returned.
        /// </summary>
        private double DaysSinceDeadline()
        {
            // A default TimeSpan is zero, so the result stays 0 unless one of the four quarter
            // branches below assigns it.
            TimeSpan duration = new TimeSpan();
    
            // Period is expected as "Q" plus a digit, e.g. "Q1" becomes "1" and then 1. A value
            // that is not numeric once the Q is removed makes Convert.ToInt16 throw a
            // FormatException. Each of the four checks reparses it, and at most one matches.
            if ((Convert.ToInt16(dataSet.Tables[1].Rows[0]["Period"].ToString().Replace("Q", "")) == 1))
            {
                // UploaderType "a" or "s", in either case, gets the 30th of the month. Every other
                // value gets the 15th.
                if ((dataSet.Tables[1].Rows[0]["UploaderType"].ToString().ToLower() == "a") || (dataSet.Tables[1].Rows[0]["UploaderType"].ToString().ToLower() == "s"))
                {
                    // The year is the first four characters of FinancialYear, e.g. "201516" gives
                    // 30 July 2015.
                    DateTime deadline = new DateTime(Convert.ToInt16(dataSet.Tables[1].Rows[0]["FinancialYear"].ToString().Substring(0, 4)), 7, 30);
                    // Subtracting date-only values gives whole days. If today is 4 August 2015,
                    // the result against 30 July 2015 is 5, and on 25 July it is -5.
                    duration = (DateTime.Now.Date - deadline);
                }
                else
                {
                    DateTime deadline = new DateTime(Convert.ToInt16(dataSet.Tables[1].Rows[0]["FinancialYear"].ToString().Substring(0, 4)), 7, 15);
                    duration = (DateTime.Now.Date - deadline);
                }
            }

            if ((Convert.ToInt16(dataSet.Tables[1].Rows[0]["Period"].ToString().Replace("Q", "")) == 2))
            {
                if ((dataSet.Tables[1].Rows[0]["UploaderType"].ToString().ToLower() == "a") || (dataSet.Tables[1].Rows[0]["UploaderType"].ToString().ToLower() == "s"))
                {
                    DateTime deadline = new DateTime(Convert.ToInt16(dataSet.Tables[1].Rows[0]["FinancialYear"].ToString().Substring(0, 4)), 10, 30);
                    duration = (DateTime.Now.Date - deadline);
                }
                else
                {
                    DateTime deadline = new DateTime(Convert.ToInt16(dataSet.Tables[1].Rows[0]["FinancialYear"].ToString().Substring(0, 4)), 10, 15);
                    duration = (DateTime.Now.Date - deadline);
                }
            }

            if ((Convert.ToInt16(dataSet.Tables[1].Rows[0]["Period"].ToString().Replace("Q", "")) == 3))
            {
                if ((dataSet.Tables[1].Rows[0]["UploaderType"].ToString().ToLower() == "a") || (dataSet.Tables[1].Rows[0]["UploaderType"].ToString().ToLower() == "s"))
                {
                    // Quarter 3 falls in the next calendar year, which is built from the first two
                    // characters plus everything after the fourth. For "201516", that is "20" +
                    // "16" = 2016, so the deadline is 30 January 2016.
                    DateTime deadline = new DateTime(Convert.ToInt16(dataSet.Tables[1].Rows[0]["FinancialYear"].ToString().Substring(0, 2) + dataSet.Tables[1].Rows[0]["FinancialYear"].ToString().Substring(4)), 1, 30);
                    duration = (DateTime.Now.Date - deadline);
                }
                else
                {
                    DateTime deadline = new DateTime(Convert.ToInt16(dataSet.Tables[1].Rows[0]["FinancialYear"].ToString().Substring(0, 2) + dataSet.Tables[1].Rows[0]["FinancialYear"].ToString().Substring(4)), 1, 15);
                    duration = (DateTime.Now.Date - deadline);
                }
            }

            // Quarter 4 uses 15 May of that later year for every UploaderType, with no 30th-day
            // case.
            if ((Convert.ToInt16(dataSet.Tables[1].Rows[0]["Period"].ToString().Replace("Q", "")) == 4))
            {
                DateTime deadline = new DateTime(Convert.ToInt16(dataSet.Tables[1].Rows[0]["FinancialYear"].ToString().Substring(0, 2) + dataSet.Tables[1].Rows[0]["FinancialYear"].ToString().Substring(4)), 5, 15);
                duration = (DateTime.Now.Date - deadline);
            }

            return duration.TotalDays;
        }

        /// <summary>
        /// Reorders an eight-character yyyyMMdd string to ddMMyyyy, e.g. "20150730" becomes
        /// "30072015". An empty string returns an empty string. A non-empty string shorter than
        /// eight characters makes Substring throw.
        /// </summary>
        private string ToCompactDate(string str)
        {
            string returnstring = "";
            if (str.Length > 0)
            {
                returnstring = str.Substring(6, 2) + str.Substring(4, 2) + str.Substring(0, 4);
            }

            return returnstring;
        }
        /// <summary>
        /// Same reordering as ToCompactDate with slashes inserted, e.g. "20150730" becomes
        /// "30/07/2015". An empty input again yields an empty string.
        /// </summary>
        private string ToSlashedDate(string str)
        {
            string returnstring = "";
            if (str.Length > 0)
            {
                returnstring = str.Substring(6, 2) + "/" + str.Substring(4, 2) + "/" + str.Substring(0, 4);
            }

            return returnstring;
        }

        private bool HasInternetConnection()
        {
            bool isFileExist = false;

            string host = "google.co.in";

            System.Net.NetworkInformation.Ping ping1 = new System.Net.NetworkInformation.Ping();
            try
            {
                // Waits at most 3000 ms for the echo reply. A host that cannot be resolved throws,
                // and the catch below turns that into false.
                System.Net.NetworkInformation.PingReply pingstatus = ping1.Send(host, 3000);

                if (pingstatus.Status == System.Net.NetworkInformation.IPStatus.Success)
                {
                    isFileExist = true;
                }
            }
            catch
            {
                isFileExist = false;
            }
            finally
            {
                // Runs whether or not Send threw, so the Ping is released before the fallback
                // starts.
                ping1.Dispose();
            }

            if (isFileExist == false)
            {
                try
                {
                    WebClient webclient = new WebClient();
                    if (!Directory.Exists(Application.StartupPath + "\\Temp"))
                    {
                        DirectoryInfo di = Directory.CreateDirectory(Application.StartupPath + "\\Temp");
                    }

                    // A leftover copy is removed first, so that finding the file afterwards can
                    // only mean this download succeeded. A failed delete is ignored.
                    if (File.Exists(Application.StartupPath + "/Temp/CheckNet.xml"))
                    {
                        try
                        {
                            File.Delete(Application.StartupPath + "/Temp/CheckNet.xml");
                        }
                        catch (Exception) 
                        {
                        }
                    }
                    try
                    {
                        string proxyAddress = "";
                        int proxyPort = 0;
                        string proxyUser = "";
                        string proxyPassword = "";
                        // Fills the four values through ref parameters. They start empty or 0, so
                        // they stay that way if nothing is stored.
                        cls_static.getproxySetting(Application.StartupPath, ref proxyAddress, ref proxyPort, ref proxyUser, ref proxyPassword);

                        BrasatiaDownload.Ext.Protocols.ProxyLAN pl = new BrasatiaDownload.Ext.Protocols.ProxyLAN();
                        // A proxy is applied only when both an address and a positive port are
                        // present. Otherwise any earlier proxy setting is cleared.
                        if (proxyAddress.Length > 0 & proxyPort > 0)
                        {
                            pl.setProxy(proxyAddress, proxyPort, proxyUser, proxyPassword);
                        }
                        else
                        {
                            pl.ResetProxy();
                        }

                        BrasatiaDownload.ResourceLocation ul = new BrasatiaDownload.ResourceLocation();
                        ul.URL = "http://www.vendor-updates.example/LiveUpdate/CheckNet.xml";

                        BrasatiaDownload.Downloader d = BrasatiaDownload.DownloadManager.Instance.Add_BackGround(ul, null,
                        Application.StartupPath + "/Temp/CheckNet.xml", 25, true);

                        // First delay 1 seconds to give time for the lib to get connected to webserver
                        System.Threading.Thread.Sleep(1000);
                        // Polls once a second and stops as soon as the download is Completed or
                        // Aborted, or once remote file information is available. Together with the
                        // one-second sleep above, this path takes at least two seconds.
                        do
                        {
                            // delay 1 seconds to give time for the lib to get connection
                            System.Threading.Thread.Sleep(1000);
                        }
                        while (d.State != BrasatiaDownload.Core.DownloaderState.Completed & d.State != BrasatiaDownload.Core.DownloaderState.Aborted
                         & d.RemoteFileInfo == null);

                        // Loops with no delay until the download reaches Completed or Aborted,
                        // because the loop above can exit earlier, once remote file information
                        // arrives.
                        while (true)
                        {
                            if ((d.State == BrasatiaDownload.Core.DownloaderState.Completed))
                            {
                                break;
                            }
                            if ((d.State == BrasatiaDownload.Core.DownloaderState.Aborted))
                            {
                                break;
                            }
                        }
                    }
                    catch (Exception) 
                    {
                    }
                    System.GC.Collect();
                    
                    // The result rests only on whether the file now exists. Any exception from the
                    // download steps was swallowed above, and in that case the file check decides
                    // the result.
                    if (File.Exists(Application.StartupPath + "/Temp/CheckNet.xml"))
                    {
                        isFileExist = true;
                    }
                    else
                    {
                        isFileExist = false;
                    }

                }
                catch (Exception)
                {
                    // Failures in creating the directory or the client also count as no
                    // connection.
                    isFileExist = false;
                }
            }
            return isFileExist;
        }
    }
}
