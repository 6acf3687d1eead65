/*
 * Reads a printer's page counters over SNMP and its ink levels from its status web page, behind
 * the common device-model interface. The constructor stores address, community and trace sink, and
 * every reading method uses them with no further setup or call order. GetCountersList builds one
 * general counter and one scan counter from vendor SNMP values, deriving the colour count from
 * total minus mono. GetTonerLevels downloads the status page, picks out the ink line and turns
 * each bar's height into a percentage, with GetLevelValue stripping the markup around each number.
 * Model and serial number come from standard Printer MIB values; firmware and MAC address are
 * returned empty.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Windows.Forms;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.BrotherModelsRules
{
    public class DCP_T720DW : IDeviceModel
    {
        private string IPAddress { get; set; }

        private string Community { get; set; }

        private Trace Trace { get; set; }
        /// <summary>
        /// Assigned only in the constructor; every SNMP and HTTP reading below uses these three
        /// fields.
        /// </summary>
        private string _IpAddress = "";
        private string _Community = "";
        private Trace _trace = null;

        public DCP_T720DW(string ipAddress, string community, Trace trace)
        {
            _IpAddress = ipAddress;
            _Community = community;
            _trace = trace;
        }

        /// <summary>
        /// Returns exactly two counters, general first and scan second. A read that does not parse
        /// as an integer leaves that property as the Counter constructor set it.
        /// </summary>
        public List<Counter> GetCountersList()
        {
            List<Counter> lstCounters = new List<Counter>();

            bool valReadingOK = false;
            bool valReadingOK2 = false;
            bool valReadingOK3 = false;

            int val;
            int val2;
            int val3;

            Counter counter = new Counter(CounterType.General);
            valReadingOK = int.TryParse(Snmp.ReadOID(_IpAddress, _Community, ".1.3.6.1.4.1.2435.2.3.9.4.2.1.5.5.52.1.1.3.1"), out val);
            if (valReadingOK)
            {
                counter.Mono = val;
            }
            valReadingOK = int.TryParse(Snmp.ReadOID(_IpAddress, _Community, ".1.3.6.1.4.1.2435.2.3.9.4.2.1.5.5.52.1.1.3.3"), out val);
            if (valReadingOK)
            {
                counter.Total = val;
            }
            // Mono 300 and total 500 give colour 200. If mono is read but total is not positive,
            // colour is 0. If mono is not positive, all of the total counts as colour, so total
            // 500 gives colour 500.
            if (counter.Mono > 0 && counter.Total > 0)
            {
                counter.Color = counter.Total - counter.Mono;
            }
            else if (counter.Mono > 0)
            {
                counter.Color = 0;
            }
            else
            {
                counter.Color = counter.Total;
            }

            lstCounters.Add(counter);

            Counter counter2 = new Counter(CounterType.Scan);
            valReadingOK2 = int.TryParse(Snmp.ReadOID(_IpAddress, _Community, ".1.3.6.1.4.1.2435.2.3.9.4.2.1.5.5.54.2.2.1.3.3"), out val2);
            if (valReadingOK2)
            {
                counter2.Mono = val2;
            }
            // The scan count is the sum of two SNMP values; if only this second one parses, it is
            // added to whatever Mono already held.
            valReadingOK3 = int.TryParse(Snmp.ReadOID(_IpAddress, _Community, ".1.3.6.1.4.1.2435.2.3.9.4.2.1.5.5.54.2.2.1.3.1"), out val3);
            if (valReadingOK3)
            {
                counter2.Mono += val3;
            }
            // Scans are counted as mono only, so the total mirrors that sum.
            counter2.Total = counter2.Mono;

            lstCounters.Add(counter2);

            return lstCounters;
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
        public TonerLevels GetTonerLevels()
        {
            string url = "http://" + this._IpAddress + "/home/status.html";
            TonerLevels tl = new TonerLevels();

            Uri objUri = new Uri(url);
            // The request and the read sit outside the try below, so a network or HTTP failure
            // goes to the caller instead of being traced.
            WebRequest req = WebRequest.Create(objUri);
            string conteudo;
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
                    // Only the first line containing "inkLevel" is parsed, because of the break
                    // below, so all four bars must sit on that one line.
                    if (l.Contains("inkLevel"))
                    {
                        string[] result = l.Split(' ');
                        string color = "";
                        // The colour name seen most recently on the line decides which level the
                        // next height token fills.
                        foreach (string col in result)
                        {
                            if (col.Contains("Black")) { color = "Black"; }
                            if (col.Contains("Cyan")) { color = "Cyan"; }
                            if (col.Contains("Magenta")) { color = "Magenta"; }
                            if (col.Contains("Yellow")) { color = "Yellow"; }
                            if (col.Contains("height"))
                            {
                                // A token such as height="28"></td><td><img becomes " 28
                                // ></td><td><img" here, and GetLevelValue then reduces it to "28".
                                value = col.Replace("height", "").Replace('"', ' ').Replace("=", "");
                                if (color == "Black")
                                {
                                    value = GetLevelValue(value);
                                    tl.LevelTonerBlack = Convert.ToInt32(value);
                                    // Integer division truncates: a height of 28 gives 28 * 100 /
                                    // 56 = 50, and 30 gives 53.
                                    tl.LevelTonerBlack = (tl.LevelTonerBlack * 100) / 56;
                                }
                                if (color == "Cyan")
                                {
                                    value = GetLevelValue(value);
                                    tl.LevelTonerCyan = Convert.ToInt32(value);
                                    tl.LevelTonerCyan = (tl.LevelTonerCyan * 100) / 56;

                                }
                                if (color == "Magenta")
                                {
                                    value = GetLevelValue(value);
                                    tl.LevelTonerMagenta = Convert.ToInt32(value);
                                    tl.LevelTonerMagenta = (tl.LevelTonerMagenta * 100) / 56;

                                }
                                if (color == "Yellow")
                                {
                                    value = GetLevelValue(value);
                                    tl.LevelTonerYellow = Convert.ToInt32(value);
                                    tl.LevelTonerYellow = (tl.LevelTonerYellow * 100) / 56;
                                }
                            }
                        }
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                _trace.Write(ex.Message);
                _trace.Write(ex.StackTrace);
                _trace.Write("[height]: " + value);
            }
            return tl;
        }

        private string GetLevelValue(string text)
        {
            // Order matters: the combined "></td><td><img" fragment is removed before a bare ">",
            // otherwise a "<td" piece would survive. Trim drops the spaces left where quotes were
            // replaced.
            return text.Replace("height", "").Replace('"', ' ').Replace("=", "").Replace("></td><td><img", "").Replace(">", "").Replace("</td>", "").Replace("</td", "").Replace("<td>", "").Replace("<img", "").Replace("</td>", "").Replace("</tr>", "").Replace("</tr", "").Replace("<tr>", "").Replace("<th>", "").Replace("<th", "").Replace("<tr", "").Replace("<!--", "").Trim();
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

        /// <summary>
        /// This rule reads no firmware or MAC address; both getters return an empty string.
        /// </summary>
        public string GetFirmware()
        {
            return "";
        }

        public string GetMacAdress()
        {
            return "";
        }

        /// <summary>
        /// Colour and scan support are fixed to true for this model rather than read from the
        /// device.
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
