// Stand-in for the BrasatiaDownload download manager library, which can't be had here: only
// the members the program calls. Add_BackGround downloads one URL to a local file over HTTP on
// a background thread, through the proxy that ProxyLAN.setProxy set.
using System;
using System.IO;
using System.Net;
using System.Threading;
using BrasatiaDownload.Core;

namespace BrasatiaDownload
{
    public class ResourceLocation
    {
        public string URL;
    }

    public class RemoteFileInfo
    {
    }

    public class Downloader
    {
        private volatile DownloaderState state = DownloaderState.Working;
        private volatile RemoteFileInfo remoteFileInfo;

        public DownloaderState State { get { return state; } }

        public RemoteFileInfo RemoteFileInfo { get { return remoteFileInfo; } }

        internal void Download(string url, string localFile)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Proxy = Ext.Protocols.ProxyLAN.Proxy;
                using (WebResponse response = request.GetResponse())
                {
                    remoteFileInfo = new RemoteFileInfo();
                    using (Stream input = response.GetResponseStream())
                    using (FileStream output = File.Create(localFile))
                    {
                        input.CopyTo(output);
                    }
                }
                state = DownloaderState.Ended;
            }
            catch (Exception)
            {
                try { File.Delete(localFile); } catch (Exception) { }
                state = DownloaderState.EndedWithError;
            }
        }
    }

    public class DownloadManager
    {
        public static readonly DownloadManager Instance = new DownloadManager();

        /// <summary>
        /// This stub ignores mirrors and segments and fetches the one URL in a single request,
        /// while the library can split a download into that many segments and draw on the mirrors.
        /// With autoStart false, nothing is fetched and State stays Working.
        /// </summary>
        public Downloader Add_BackGround(ResourceLocation location, ResourceLocation[] mirrors, string localFile, int segments, bool autoStart)
        {
            Downloader downloader = new Downloader();
            if (autoStart)
            {
                Thread thread = new Thread(() => downloader.Download(location.URL, localFile));
                thread.IsBackground = true;
                thread.Start();
            }
            return downloader;
        }
    }
}

namespace BrasatiaDownload.Core
{
    public enum DownloaderState
    {
        Working,
        Ended,
        EndedWithError,
        Completed = Ended,
        Aborted = EndedWithError
    }
}

namespace BrasatiaDownload.Core.Extensions
{
    public interface IExtension
    {
    }
}

namespace BrasatiaDownload.Extension.Protocols
{
    public class HttpFtpProtocolExtension : Core.Extensions.IExtension
    {
    }
}

namespace BrasatiaDownload.Ext.Protocols
{
    public class ProxyLAN
    {
        internal static volatile IWebProxy Proxy;

        public void setProxy(string address, int port, string user, string password)
        {
            WebProxy proxy = new WebProxy(address, port);
            if (user.Length > 0)
            {
                proxy.Credentials = new NetworkCredential(user, password);
            }
            Proxy = proxy;
        }

        public void ResetProxy()
        {
            Proxy = null;
        }
    }
}
