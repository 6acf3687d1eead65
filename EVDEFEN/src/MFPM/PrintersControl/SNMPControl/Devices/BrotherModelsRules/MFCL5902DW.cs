/*
 * Reads the black toner level of a device from its web status page over HTTP. GetTonerLevels
 * downloads /general/status.html and finds the first line containing tonerremain. It strips the
 * first height token on that line down to its number and stores that number scaled by 100/56 in a
 * fresh TonerLevels. Web failures throw to the caller, while parse failures are traced and the
 * unfilled result is returned.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;
using Trace = EVDEFEN.Commons.Core.TraceControl.Trace;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.BrotherModelsRules
{
    [ComVisible(true)]
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public class MFCL5902DW : Form
    {
        private string _IpAddress = "";
        private string _Community = "";
        private Trace _trace = null;
        private TonerLevels level = null;

        public MFCL5902DW(string ipAddress, string community, Trace trace)
        {
            _IpAddress = ipAddress;
            _Community = community;
            _trace = trace;
            level = new TonerLevels();
        }

        public TonerLevels GetTonerLevels()
        {
            string url = "http://" + this._IpAddress + "/general/status.html";
            level = new TonerLevels();

            Uri objUri = new Uri(url);
            WebRequest req = WebRequest.Create(objUri);
            string conteudo;
            // A WebException from GetResponse is not caught here, because the try starts only
            // after the page is read.
            using (WebResponse resp = req.GetResponse())
            using (Stream objSTREAM = resp.GetResponseStream())
            using (StreamReader objReader = new StreamReader(objSTREAM))
            {
                conteudo = objReader.ReadToEnd();
            }
            string[] texto = conteudo.Split('\n');
            string value = "";
            try
            {
                foreach (string l in texto)
                {
                    // Both break statements stop at the first matching line and token, so any
                    // later tonerremain lines are ignored.
                    if (l.Contains("tonerremain"))
                    {
                        string[] result = l.Split(' ');
                        foreach (string col in result)
                        {
                            if (col.Contains("height"))
                            {
                                // After the replaces, the token must hold only digits and spaces.
                                // height="28" gives 28 with spaces around it, but any text after
                                // the closing quote, such as '>', makes Convert.ToInt32 throw, and
                                // the catch leaves LevelTonerBlack unset.
                                value = col.Replace("height", "").Replace('"', ' ').Replace("=", "");
                                level.LevelTonerBlack = Convert.ToInt32(value);
                                // Example: 28 * 100 / 56 = 50. The integer division truncates, so
                                // 41 gives 73.
                                level.LevelTonerBlack = (level.LevelTonerBlack * 100) / 56;
                                break;
                            }
                        }
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                _trace.Write("Erro ao coletar dados de nível de toner");
                _trace.Write(ex.Message);
                _trace.Write(ex.StackTrace);
            }
            return level;
        }
    }
}
