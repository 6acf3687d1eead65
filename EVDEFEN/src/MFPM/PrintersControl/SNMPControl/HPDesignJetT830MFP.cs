/*
 * Device adapter that works from the device's ProductUsageDyn.xml usage document. The constructor
 * fetches that document twice. The first fetch stores its raw text, lowercased, in _html. The
 * second parses it into documentXML and records in isRunningXML whether the parse succeeded.
 * Because both fetches run in the constructor, creating an instance blocks on two HTTP requests,
 * and network errors are absorbed there rather than thrown. GetCountersList writes trace entries
 * and looks up the scan subunit elements in the already loaded XML.
 */
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.HPModelsRules;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Xml;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    public class HPDesignJetT830MFP : IHPCounterBehavior
    {
        private string _ipAddress;
        private bool _inode;
        private string _community;
        /// <summary>
        /// Holds the lowercased document text. After any failure it holds an empty string, never
        /// null.
        /// </summary>
        public string _html;

        private XmlDocument documentXML = new XmlDocument();

        /// <summary>
        /// Set to true only after documentXML.Load succeeds, and to false when it throws.
        /// </summary>
        private bool isRunningXML = false;

        public HPDesignJetT830MFP(string ip, string snmpCommunity)
        {
            _ipAddress = ip;
            _community = snmpCommunity;

            // Both loads swallow their exceptions, so the constructor does not fail when the
            // device cannot be reached.
            this.LoadHTML();
            this.LoadXML();
        }

        public List<Counter> GetCountersList()
        {
            List<Counter> cListR = new List<Counter>();
            
            Commons.SettingsMFPM.Settings_MFPM configuration = Commons.SettingsMFPM.Settings_MFPM.Instance;

            // A new Trace is opened on every call to GetCountersList.
            Trace trace = new Trace(configuration.TraceFolder, "Arquivo da impressora (HPDesignJetT830MFP)");

            trace.Write("Entrou no getCountersList");

            string url = "http://" + this._ipAddress + "/#hId-pgUsageReport";

            //Busca contador de Scan
            try
            {
                XmlNodeList xmlNode = null;

                // GetElementsByTagName matches the qualified name as written, so the element is
                // found only when the document uses the prefix "pudyn".
                xmlNode = this.documentXML.GetElementsByTagName("pudyn:ScanApplicationSubunit");

                trace.Write("DocumentXML: " + this.documentXML);
            }
            catch(Exception e)
            {
                trace.Write("Não foi possível obter a lista de contadores general da plotter");
                trace.Write(e.Message);
                trace.Write(e.StackTrace);
            }

            return cListR;
        }

        //Carrega o html
        public void LoadHTML()
        {
            // The scheme is left off here and added when the Uri is built below.
            string url = this._ipAddress + "/DevMgmt/ProductUsageDyn.xml";
            try
            {

                //Carrega o html pelo ip da impressora
                Uri WebPageURL = new Uri("http://" + url);
                WebRequest WebPageRequest = WebRequest.Create(WebPageURL);
                using (WebResponse WebPageResponse = WebPageRequest.GetResponse())
                using (Stream StreamObject = WebPageResponse.GetResponseStream())
                using (StreamReader StreamReaderObject = new StreamReader(StreamObject))
                {
                    this._html = StreamReaderObject.ReadToEnd();
                }
                // Lowercased once at load time, so any text search over _html must use lowercase
                // patterns.
                this._html = this._html.ToLower();
            }
            catch
            {
                this._html = "";
            }
        }

        //Carrega o xml
        private void LoadXML ()
        {
            string url = "http://" + this._ipAddress + "/DevMgmt/ProductUsageDyn.xml";

            try
            {

                // XmlDocument.Load with a URL string performs its own HTTP request, separate from
                // the one in LoadHTML.
                this.documentXML.Load(url);

                this.isRunningXML = true;
            }
            catch(Exception)
            {
                this.isRunningXML = false;
            }
        }


    }
}
