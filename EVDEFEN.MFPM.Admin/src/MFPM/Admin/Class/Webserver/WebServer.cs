using System.Text;
using System.Net;

namespace EVDEFEN.MFPM.Admin.Class.Webserver
{
    public enum Enum_StatusWebService
    {
        ERROR,
        PROCESSING,


        COMPLETED
    }

    public struct ParameterWebService
    {
        public string VariableName { get; set; }
        public string Value { get; set; }
    }
    public class WebServer
    {
        public string uri = "";
        public WebServer(string uri)
        {
            this.uri = uri;
        }
        public string DoCommunication(string methodName, params ParameterWebService[] paramters)
        {
            StringBuilder dataWriter = new StringBuilder();
            dataWriter.AppendLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            dataWriter.AppendLine("<soap:Envelope xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\">");
            dataWriter.AppendLine("<soap:Body>");
            if (paramters != null)
            {
                if (paramters.Length != 0)
                {
                    dataWriter.AppendLine(" <" + methodName + " xmlns=\"http://tempuri.org/\">");
                    foreach (var parameter in paramters)
                    {
                        dataWriter.AppendLine("<" + parameter.VariableName + ">" + System.Security.SecurityElement.Escape(parameter.Value) + "</" + parameter.VariableName + ">");
                    }

                    dataWriter.AppendLine("  </" + methodName + ">");
                }
                else
                {
                    dataWriter.AppendLine(" <" + methodName + " xmlns=\"http://tempuri.org/\" />");
                }
            }
            else
            {
                dataWriter.AppendLine(" <" + methodName + " xmlns=\"http://tempuri.org/\" />");
            }

            dataWriter.AppendLine("</soap:Body>");
            dataWriter.AppendLine("</soap:Envelope>");

            using (WebClient client = new WebClient())
            {
                client.Headers.Add(HttpRequestHeader.ContentType, "text/xml");
                client.Headers.Add("SOAPAction", "http://tempuri.org/" + methodName );
                string result = client.UploadString(uri, dataWriter.ToString());
                if (result != null && result != "")
                {
                    var xmlDoc = new System.Xml.XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.LoadXml(result);
                    return xmlDoc.GetElementsByTagName(methodName + "Result")[0].InnerText;
                }
            }

            return "";

        }

    }
}
