using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.SettingsMFPM;
using System;

namespace EVDEFEN.MFPM.Admin.Class.Webserver
{
    public class CollectorWebService
    {
        private static string URI = "http://" + Settings_MFPM.Instance.WebServer_HTTP_Address + ":" + Settings_MFPM.Instance.WebServer_HTTP_Port + "/Collector.asmx";
   
        public static string GetCollectorVersion()
        {
            WebServer webServer = new WebServer(URI);
            return webServer.DoCommunication("Version");
        }

    }
}
