/*
 * Reads the black toner level of a Brother device by fetching its status web page over HTTP and
 * parsing it with HtmlAgilityPack rather than over SNMP. The class derives from a Windows Forms
 * Form, but its only work is GetTonerLevels. It keeps the address, community and trace from the
 * constructor, and every call replaces the stored level with a fresh TonerLevels object before
 * filling it.
 */
using System;
using System.Windows.Forms;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.BrotherModelsRules
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    public class DCPL5512DN : Form
    {
        #region Propriedades internas
        private string _IpAddress = "";
        private string _Community = "";
        private EVDEFEN.Commons.Core.TraceControl.Trace _trace = null;
        private TonerLevels level = null;
        #endregion

        public DCPL5512DN(string ipAddress, string community, Commons.Core.TraceControl.Trace trace)
        {
            _IpAddress = ipAddress;
            _Community = community;
            _trace = trace;

            level = new TonerLevels();
        }
        
        public TonerLevels GetTonerLevels()
        {
            string url = "http://" + _IpAddress + "/home/status.html";

            level = new TonerLevels();
            try
            {
                Uri serverUri = new Uri(url);
                System.Net.WebRequest request = System.Net.WebRequest.Create(serverUri);
                string html;
                using (System.Net.WebResponse response = request.GetResponse())
                using (System.IO.Stream dataStream = response.GetResponseStream())
                using (System.IO.StreamReader reader = new System.IO.StreamReader(dataStream))
                {
                    html = reader.ReadToEnd();
                }
                HtmlAgilityPack.HtmlDocument htmlDocument = new HtmlAgilityPack.HtmlDocument();
                htmlDocument.LoadHtml(html);

                // Picks the first img whose class contains tonerremain inside the ink_level div;
                // when no such element exists, the black level stays at the TonerLevels default.
                var td = htmlDocument.DocumentNode.SelectSingleNode("//div[@id='ink_level']//td/img[contains(@class, 'tonerremain')]");

                if (td != null)
                {
                    string height = td.GetAttributeValue("height", "0");
                    level.LevelTonerBlack = Convert.ToInt32(height);
                    // The image height is scaled against 56 with integer division, e.g. a height
                    // of 28 gives 28*100/56 = 50 and a height of 56 gives 100.
                    level.LevelTonerBlack = (level.LevelTonerBlack * 100) / 56;
                }
            }
            catch (Exception ex)
            {
                // Any request, parse or conversion failure is only written to the trace, and the
                // level object is still returned with whatever it held at that point.
                _trace.Write("Erro ao coletar dados de nível de toner");
                _trace.Write(ex.Message);
                _trace.Write(ex.StackTrace);
            }

            return level;
        }
    }
}
