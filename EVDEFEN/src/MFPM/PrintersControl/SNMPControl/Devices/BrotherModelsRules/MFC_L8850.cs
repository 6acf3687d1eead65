using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using System;
using System.Collections.Generic;
using HtmlAgilityPack;
using System.Windows.Forms;
using System.IO;
using System.Net;
using HtmlDocument = HtmlAgilityPack.HtmlDocument;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.BrotherModelsRules
{
    public class MFC_L8850 : IDeviceModel
    {
        private string _IpAddress = "";
        private string _Community = "";
        private Trace _trace = null;

        public MFC_L8850(string ipAddress, string community, Trace trace)
        {
            _IpAddress = ipAddress;
            _Community = community;
            _trace = trace;
        }

        public List<Counter> GetCountersList()
        {
            List<Counter> lstCounters = new List<Counter>();

            bool valReadingOK = false;

            int val;

            Counter counter = new Counter(CounterType.General);

            string url = "http://" + this._IpAddress + "/general/information.html?kind=item";

            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(url);

            //Embora praticamente todas as impressoras da Brother são da versão MFPL2710DW
            // ela possui dois métodos para a obtenção das informações
            // as impressoras que tem uma autenticação por SSL utilizaram um link com HTTPS (este é o caso da MFCL8690CDW, MFCL8850CDW, DCPL8410CDW e MFCL9570CDW)
            // as impressoras que tem uma autenticação por SNMP utilizaram um link com http ( este é o caso da MFCL8690CDW e MFCL8850CDW )
            // para resolver esta questão eu adiciono esta linha de configuração na requisição.
            request.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(delegate { return true; });

            string html;
            using (var response = (HttpWebResponse)request.GetResponse())
            using (Stream objSTREAM = response.GetResponseStream())
            using (StreamReader objReader = new StreamReader(objSTREAM))
            {
                html = objReader.ReadToEnd();
            }

            HtmlDocument doc = new HtmlDocument();
            doc.LoadHtml(html);

            HtmlAgilityPack.HtmlNodeCollection collection = null;

            // Total Impressões
            collection = doc.DocumentNode.SelectNodes(@"//*[@id='pageContents']/form/div[3]/dl/dd[1]");
            if (collection != null)
            {
                counter.Total = Convert.ToInt32(collection[0].InnerHtml.Trim());
                _trace.Write("total: " + counter.Total);
            }

            // Total Cor
            collection = doc.DocumentNode.SelectNodes(@"//*[@id='pageContents']/form/div[3]/dl/dd[2]");
            if (collection != null)
            {
                counter.Color = Convert.ToInt32(collection[0].InnerHtml.Trim());
                _trace.Write("color: " + counter.Color);
            }

            // Total PB
            collection = doc.DocumentNode.SelectNodes(@"//*[@id='pageContents']/form/div[3]/dl/dd[3]");
            if (collection != null)
            {
                counter.Mono = Convert.ToInt32(collection[0].InnerHtml.Trim());
                _trace.Write("mono: " + counter.Mono);
            }

            lstCounters.Add(counter);

            return lstCounters;
        }

        /// <summary>prtGeneralPrinterName.</summary>
        public string LoadModel()
        {
            return Snmp.ReadOID(_IpAddress, _Community, ".1.3.6.1.2.1.43.5.1.1.16.1");
        }

        /// <summary>prtGeneralSerialNumber.</summary>
        public string GetSerialNumber()
        {
            return Snmp.ReadOID(_IpAddress, _Community, ".1.3.6.1.2.1.43.5.1.1.17.1");
        }

        public string GetFirmware()
        {
            return "";
        }

        public string GetMacAdress()
        {
            return "";
        }

        public bool GetIsColor()
        {
            return true;
        }

        public bool GetIsScan()
        {
            return true;
        }

        /// <summary>The rule reads no status of its own: false leaves it to the generic reading.</summary>
        public bool GetStatusDevice(ref Commons.Core.EnumsControl.Enum_AlertsLevels nivel, ref string status)
        {
            return false;
        }

        /// <summary>The rule reads no supplies of its own: the empty list leaves them to the generic reading.</summary>
        public List<Supply> GetSuppliesList()
        {
            return new List<Supply>();
        }
    }
}
