/*
 * Reads one Epson printer's serial number by fetching a status page over HTTP from the printer's
 * IP and parsing the HTML with HtmlAgilityPack. Every other member returns a fixed answer: empty
 * strings, empty lists, true for color and scan, and false for status. The constructor stores the
 * IP and the trace, and only the IP is read, to build the page URL.
 */
using HtmlAgilityPack;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.EpsonModelsRules
{
    public class EpsonL395 : IDeviceModel
    {
        private Trace Trace = null;
        private string Ip = "";

        public EpsonL395(string ip, Trace trace)
        {
            Ip = ip;
            Trace = trace;
        }

        public string GetSerialNumber()
        {
            string url = "http://" + this.Ip + "/PRESENTATION/ADVANCED/INFO_MENTINFO/TOP";
            HtmlNodeCollection infos = null;
            string informacoes = "";

            try
            {
                Uri uri = new Uri(url);
                WebRequest srequest = WebRequest.Create(uri);
                WebResponse sresponse = srequest.GetResponse();
                Stream sstream = sresponse.GetResponseStream();
                StreamReader sreader = new StreamReader(sstream);
                informacoes = sreader.ReadToEnd();
                HtmlDocument doc = new HtmlDocument();
                doc.LoadHtml(informacoes);
                // The XPath matches every div nested under dd inside dl inside div. The serial is
                // taken by position from the fifth match (index 4), so a change in the page layout
                // changes which text comes back.
                infos = doc.DocumentNode.SelectNodes("//div//dl//dd//div");

                string snnumber = "";
                if (infos[4] != null)
                    snnumber = infos[4].InnerText.Replace("\n", "").Trim();

                return snnumber;
            }
            catch (Exception)
            {
            }

            // Reached after any exception: a failed request, no matching nodes (SelectNodes then
            // gives null, and indexing it throws), or fewer than five matches. In each case the
            // caller gets an empty string instead of an exception.
            return "";
        }

        /// <summary>The rule reads the serial alone (from the printer's page); Epson reads the rest.</summary>
        public string LoadModel()
        {
            return "";
        }

        public List<Counter> GetCountersList()
        {
            return new List<Counter>();
        }

        public string GetFirmware()
        {
            return "";
        }

        public string GetMacAdress()
        {
            return "";
        }

        /// <summary>
        /// The color and scan answers are constants and are not read from the device.
        /// </summary>
        public bool GetIsColor()
        {
            return true;
        }

        public bool GetIsScan()
        {
            return true;
        }

        /// <summary>The rule reads no status of its own: false leaves it to the generic reading.</summary>
        public bool GetStatusDevice(ref Enum_AlertsLevels nivel, ref string status)
        {
            return false;
        }

        /// <summary>The rule reads no supplies of its own: Epson reads them from the Printer-MIB.</summary>
        public List<Supply> GetSuppliesList()
        {
            return new List<Supply>();
        }
    }
}
