using EVDEFEN.Commons.SettingsMFPM;
using EVDEFEN.MFPM.Admin.Class.SessionControl;
using EVDEFEN.MFPM.Admin.Models;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;

namespace EVDEFEN.MFPM.Admin.Class.Webserver
{
    public class LoginWebServer : Session
    {
        private static string URI = "http://" + Settings_MFPM.Instance.WebServer_HTTP_Address + ":" + Settings_MFPM.Instance.WebServer_HTTP_Port + "/Authentication.asmx";

        public static bool DoLogin(string clientName,string userNamer, string password)
        {
            List<ParameterWebService> parameters = new List<ParameterWebService>();
            ParameterWebService parameter = new ParameterWebService()
            {
                VariableName="clientName",
                Value= clientName
            };

            parameters.Add(parameter);
            parameter.VariableName = "userName";
            parameter.Value = userNamer;
            parameters.Add(parameter);

            parameter.VariableName = "password";
            parameter.Value = password;
            parameters.Add(parameter);

            WebServer webServer = new WebServer(URI);
            string value=webServer.DoCommunication("Login", parameters.ToArray());

            UserData = new JavaScriptSerializer().Deserialize<Table_Users_Data>(value);
            return UserData != null;
        }
    }
}
