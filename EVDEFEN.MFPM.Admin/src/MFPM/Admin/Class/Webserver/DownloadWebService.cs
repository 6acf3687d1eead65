using EVDEFEN.Commons.SettingsMFPM;
using System;
using System.ComponentModel;
using System.Net;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using EVDEFEN.Commons.Core.TraceControl;

namespace EVDEFEN.MFPM.Admin.Class.Webserver
{
    public class DownloadWebService
    {
        private static string URI = "http://" + Settings_MFPM.Instance.WebServer_HTTP_Address + ":" + Settings_MFPM.Instance.WebServer_HTTP_Port + "/Download.asmx";
        public static bool WaitRequest = true;
        public static string FileURI = "";
        private static ProgressBar ProgressBar;

        public static void DoDownload( ProgressBar progressBar)
        {
            ProgressBar = progressBar;
            WebServer webServer = new WebServer(URI);
            string path = webServer.DoCommunication("Coletor",null);
            Uri uri = new Uri("http://" + Settings_MFPM.Instance.WebServer_HTTP_Address + ":" + Settings_MFPM.Instance.WebServer_HTTP_Port + "/" + path);
            FileURI = System.IO.Path.Combine(Settings_MFPM.Instance.PathInstall, "MFPManager_" + Settings_MFPM.Instance.Version + ".zip");


            var client2 = new WebClient();
            client2.DownloadFileCompleted += Completed;
            client2.DownloadProgressChanged += ProgressChanged;
            client2.DownloadFileAsync(uri, FileURI);
        }

        private static void ProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            if (ProgressBar != null)
            {
                ProgressBar.Value = e.ProgressPercentage;
                Application.DoEvents();
            }
        }

        private static void Completed(object sender, AsyncCompletedEventArgs e)
        {
            WaitRequest = false;
        }


    }
}
