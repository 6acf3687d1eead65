using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.SettingsMFPM;
using System;
using System.Net;
using System.Threading;
using System.IO;

namespace EVDEFEN.Commons.FilesProtocol.ProcessClientSide.TransportHTTP
{
    public class UpdateDownloadManager
    {
        #region Ctors
        public UpdateDownloadManager()
        {
            _downloadStatus = DownloadStatus.Undefined;
        }
        #endregion Ctors

        #region Attributes
        private int _progress;
        private DownloadStatus _downloadStatus;
        private Int64 _size;
        private Int64 _sizeDownloaded;

        private string _url;
        private string _fileName;
        private string _destPath;

        Thread th;
        bool _abort;
        #endregion Attributes

        #region Properties
        public bool InProgress
        {
            get
            {
                return th.IsAlive;
            }
        }
        public int Progress
        {
            get { return _progress; }
        }
        public DownloadStatus Status
        {
            get { return _downloadStatus; }
        }
        public Int64 Size
        {
            get { return _size; }
        }
        public Int64 SizeDownloaded
        {
            get { return _sizeDownloaded; }
        }
        #endregion Properties

        #region Methods
        public void Download(string url, string fileName, string destPath)
        {
            _downloadStatus = DownloadStatus.Undefined;
            _url = url;
            _fileName = fileName;
            _destPath = destPath;
            _abort = false;
            th = new Thread(new ThreadStart(DownloadThHTTP));
            th.Name = "DownloadThHTTP";
            th.Start();
        }

        public void DownloadThHTTP()
        {
            Settings_MFPM sc = Settings_MFPM.Instance;
            Trace t = TraceManager.GetInstance(sc.TraceFolder, "Update");

            FileStream file = null;
            WebResponse response = null;

            try
            {
                string dest = Path.Combine(_url, _fileName);
                Uri address = new Uri(dest);

                if (address.Scheme != Uri.UriSchemeHttp)
                    return;

                t.Write("Criando WebRequest para " + dest);

                WebRequest request = WebRequest.Create(address);

                request.Proxy = null;

                if (sc.UseProxySystem)
                {
                    if (sc.UseIEProxySystem)
                    {
                        WebProxy wp = new WebProxy();
                        wp.UseDefaultCredentials = true;
                        wp.Credentials = CredentialCache.DefaultCredentials;
                        request.Proxy = wp;

                        t.Write("Usando proxy padrão do sistema");
                    }
                    else
                    {
                        IWebProxy wp = new WebProxy(sc.ProxyAddress, sc.ProxyPort);
                        if (sc.ProxyNeedCredentials)
                        {
                            NetworkCredential nc = new NetworkCredential(sc.ProxyLogin, sc.ProxyPassword);
                            wp.Credentials = nc;
                        }
                        request.Proxy = wp;
                        t.Write("Usando proxy configurado manualmente");
                    }
                }
                else
                {
                    t.Write("Não usar proxy...");
                }

                response = request.GetResponse();

                t.Write("GetResponse() OK");

                using (Stream stream = response.GetResponseStream())
                {
                    t.Write("GetResponseStream() OK");

                    #region Private

                    byte[] buff;
                    long current = 0;
                    long t1 = response.ContentLength;
                    _size = response.ContentLength;

                    t.Write("Size: " + t1.ToString());

                    using (file = new FileStream((Path.Combine(_destPath, _fileName)), FileMode.Create))
                    {
                        int chunk = 2048;
                        buff = new byte[chunk];
                        int ret = stream.Read(buff, 0, chunk);
                        string strErr = string.Empty;

                        while (ret > 0 && !_abort)
                        {
                            file.Write(buff, 0, ret);
                            ret = stream.Read(buff, 0, chunk);

                            try
                            {
                                current += ret;
                                _sizeDownloaded = current;
                                _progress = (int)((current * 100 ) / t1);
                            }
                            catch (Exception ex)
                            {
                                strErr = ex.ToString();
                                t.Write("Erro: " + strErr);
                            }
                        }

                        if (!string.IsNullOrEmpty(strErr))
                        {
                            TraceManager.GetInstance(sc.TraceFolder, "UpdateError").Write("Erro 00: " + strErr + Environment.NewLine);
                        }

                        _sizeDownloaded = t1;
                        _progress = 100;
                        file.Flush();
                        file.Close();
                    }

                    response.Close();
                    file = null;
                    response = null;

                    _downloadStatus = DownloadStatus.Success;
                    #endregion Private
                }

                t.Write("DownloadStatus: Success");
                t.Write(string.Empty);

                if (_abort)
                {
                    if (File.Exists(Path.Combine(_destPath, _fileName)))
                    {
                        try { File.Delete(Path.Combine(_destPath, _fileName)); }
                        catch { }
                    }
                    _downloadStatus = DownloadStatus.Aborted;
                }
            }
            catch (WebException ex)
            {
                t.Write("Erro WebException: " + ex.ToString());
                TraceManager.GetInstance(Settings_MFPM.Instance.TraceFolder, "UpdateError").Write("Erro 01: " + ex.ToString() + Environment.NewLine);
                _downloadStatus = DownloadStatus.Error;
                try
                {
                    if (file != null)
                    {
                        file.Flush();
                        file.Close();
                    }
                    if (response != null)
                    {
                        response.Close();
                    }
                    file = null;
                    response = null;
                }
                catch { }
            }
            catch (Exception ex)
            {
                t.Write("Erro Exception: " + ex.ToString());
                TraceManager.GetInstance(Settings_MFPM.Instance.TraceFolder, "UpdateError").Write("Erro 02: " + ex.ToString() + Environment.NewLine);
                _downloadStatus = DownloadStatus.Error;
                try
                {
                    if (file != null)
                    {
                        file.Flush();
                        file.Close();
                    }
                    if (response != null)
                    {
                        response.Close();
                    }

                    file = null;
                    response = null;
                }
                catch { }
            }
        }

        public void Abort()
        {
            _abort = true;
        }
        #endregion Methods

        public enum DownloadStatus
        {
            Undefined = 1,
            Success = 2,
            Error = 3,
            Aborted = 4
        }
    }
}
