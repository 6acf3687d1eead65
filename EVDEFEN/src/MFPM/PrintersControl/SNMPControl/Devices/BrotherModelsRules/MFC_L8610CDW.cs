/*
 * Device rule for a color Brother multifunction. GetCountersList reads Copy and Print counters
 * over SNMP with separate mono and color parts, derives a General counter from them plus two
 * further readings, and sums three Scan readings. GetTonerLevels takes the four toner levels from
 * the device's status web page by splitting its HTML text. The two paths share only the address,
 * community and trace set in the constructor, and GetIsColor and GetIsScan always report true.
 */
using System;
using System.Collections.Generic;
using EVDEFEN.Commons.Core.TraceControl;
using System.Windows.Forms;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.BrotherModelsRules
{
    public partial class MFC_L8610CDW : IDeviceModel
    {
        #region Propriedades
        private string IPAddress { get; set; }
        private string Community { get; set; }
        private Trace Trace { get; set; }
        #endregion

        #region Construtores
        public MFC_L8610CDW(string iPAddress, string community, Trace trace)
        {
            this.IPAddress = iPAddress;
            this.Community = community;
            this.Trace = trace;
        }
        #endregion

        #region Métodos
        /// <summary>
        /// Counters are added in the order Copy, Print, General, Scan, each only when its mono or
        /// color part is positive. A failed or non-numeric SNMP answer leaves that part at the
        /// Counter's initial value.
        /// </summary>
        public List<Counter> GetCountersList()
        {
            List<Counter> counterList = new List<Counter>();
            bool ok = false;
            int value = 0;
            Counter counterCopy = new Counter(CounterType.Copy);
            Counter counterPrint = new Counter(CounterType.Print);
            Counter counterGeneral = new Counter(CounterType.General);
            Counter counterScan = new Counter(CounterType.Scan);

            // Copy
            ok = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.2435.2.3.9.4.2.1.5.5.52.21.1.3.9"), out value);
            if (ok)
            {
                counterCopy.Mono = value;
            }

            ok = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.2435.2.3.9.4.2.1.5.5.52.21.1.3.8"), out value);
            if (ok)
            {
                counterCopy.Color = value;
            }

            // Total is set only inside this branch, e.g. mono 300 and color 120 give Total 420; a
            // counter not added keeps its initial Total.
            if (counterCopy.Mono > 0 || counterCopy.Color > 0)
            {
                counterCopy.Total = (counterCopy.Mono + counterCopy.Color);
                counterList.Add(counterCopy);
            }

            // Print
            ok = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.2435.2.3.9.4.2.1.5.5.52.21.1.3.3"), out value);
            if (ok)
            {
                counterPrint.Mono = value;
            }

            ok = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.2435.2.3.9.4.2.1.5.5.52.21.1.3.2"), out value);
            if (ok)
            {
                counterPrint.Color = value;
            }

            if (counterPrint.Mono > 0 || counterPrint.Color > 0)
            {
                counterPrint.Total = (counterPrint.Mono + counterPrint.Color);
                counterList.Add(counterPrint);
            }

            // Report
            counterGeneral.Mono = counterCopy.Mono + counterPrint.Mono;
            counterGeneral.Color = counterCopy.Color + counterPrint.Color;

            // Two more readings are added on top of the copy and print sums, e.g. copy mono 300,
            // print mono 500 and a reading of 20 give General mono 820.
            ok = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.2435.2.3.9.4.2.1.5.5.52.21.1.3.19"), out value);
            if (ok)
            {
                counterGeneral.Mono += value;
            }

            ok = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.2435.2.3.9.4.2.1.5.5.52.21.1.3.18"), out value);
            if (ok)
            {
                counterGeneral.Color += value;
            }

            if (counterGeneral.Mono > 0 || counterGeneral.Color > 0)
            {
                counterGeneral.Total = (counterGeneral.Mono + counterGeneral.Color);
                counterList.Add(counterGeneral);
            }

            // Scan
            ok = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.2435.2.3.9.4.2.1.5.5.54.2.2.1.3.1"), out value);
            if (ok)
            {
                counterScan.Mono += value;
            }

            ok = int.TryParse(Snmp.ReadOID(IPAddress, Community, " .1.3.6.1.4.1.2435.2.3.9.4.2.1.5.5.54.2.2.1.3.2"), out value);
            if (ok)
            {
                counterScan.Mono += value;
            }

            ok = int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.4.1.2435.2.3.9.4.2.1.5.5.54.2.2.1.3.3"), out value);
            if (ok)
            {
                counterScan.Mono += value;
            }

            if (counterScan.Mono > 0 || counterScan.Color > 0)
            {
                counterScan.Total = (counterScan.Mono + counterScan.Color);
                counterList.Add(counterScan);
            }

            return counterList;
        }

        public bool GetIsColor()
        {
            return true;
        }

        public bool GetIsScan()
        {
            return true;
        }
        #endregion

        #region Métodos Toners
        [System.Runtime.InteropServices.ComVisible(true)]
        [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
        public TonerLevels GetTonerLevels()
        {
            string url = "http://" + IPAddress + "/general/status.html";

            TonerLevels level = new TonerLevels();
            Uri serverUri = new Uri(url);
            System.Net.WebRequest request = System.Net.WebRequest.Create(serverUri);
            string html;
            using (System.Net.WebResponse response = request.GetResponse())
            using (System.IO.Stream dataStream = response.GetResponseStream())
            using (System.IO.StreamReader reader = new System.IO.StreamReader(dataStream))
            {
                html = reader.ReadToEnd();
            }
            // Lines are searched for the first one containing tonerremain, and the break after
            // processing it means all four colors must appear on that single line to be read.
            string[] lines = html.Split('\n');
            string valueFind = "";
            try
            {
                foreach (string line in lines)
                {
                    if (line.Contains("tonerremain"))
                    {
                        string[] words = line.Split(' ');
                        string selectColor = "";
                        // Words are walked in order: a color name sets the current color, and the
                        // next word containing height is assigned to that color. The color name
                        // must therefore come before its height attribute, and a height with no
                        // color before it is ignored.
                        foreach (string word in words)
                        {
                            if (word.Contains("Black"))
                                selectColor = "Black";
                            if (word.Contains("Cyan"))
                                selectColor = "Cyan";
                            if (word.Contains("Magenta"))
                                selectColor = "Magenta";
                            if (word.Contains("Yellow"))
                                selectColor = "Yellow";
                            if (word.Contains("height"))
                            {
                                // Strips the attribute name, quotes and equals sign; GetLevelValue
                                // then removes leftover tag fragments, so height="42"></td>
                                // becomes 42.
                                valueFind = word.Replace("height", "").Replace('"', ' ').Replace("=", "");

                                if (selectColor == "Black")
                                {
                                    valueFind = GetLevelValue(valueFind);
                                    level.LevelTonerBlack = Convert.ToInt32(valueFind);
                                    // Height is scaled against 56 with integer division, e.g. 42
                                    // gives 42*100/56 = 75.
                                    level.LevelTonerBlack = (level.LevelTonerBlack * 100) / 56;
                                }
                                if (selectColor == "Cyan")
                                {
                                    valueFind = GetLevelValue(valueFind);
                                    level.LevelTonerCyan = Convert.ToInt32(valueFind);
                                    level.LevelTonerCyan = (level.LevelTonerCyan * 100) / 56;
                                }
                                if (selectColor == "Magenta")
                                {
                                    valueFind = GetLevelValue(valueFind);
                                    level.LevelTonerMagenta = Convert.ToInt32(valueFind);
                                    level.LevelTonerMagenta = (level.LevelTonerMagenta * 100) / 56;
                                }
                                if (selectColor == "Yellow")
                                {
                                    valueFind = GetLevelValue(valueFind);
                                    level.LevelTonerYellow = Convert.ToInt32(valueFind);
                                    level.LevelTonerYellow = (level.LevelTonerYellow * 100) / 56;
                                }
                            }
                        }
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // A conversion failure ends parsing: colors already set keep their values, the
                // rest stay at the default, and the raw height text that failed is traced.
                this.Trace.Write(ex.Message);
                this.Trace.Write(ex.StackTrace);
                this.Trace.Write("[height]: " + valueFind);
            }
            return level;
        }
        /// <summary>
        /// Removes quotes, equals signs and table-tag fragments from a height word and trims it, so
        /// Convert.ToInt32 gets just the digits; any other leftover text makes that conversion
        /// throw into the catch above.
        /// </summary>
        private string GetLevelValue(string text)
        {
            return text.Replace("height", "").Replace('"', ' ').Replace("=", "").Replace("></td><td><img", "").Replace(">", "").Replace("</td>", "").Replace("</td", "").Replace("<td>", "").Replace("<img", "").Replace("</td>", "").Replace("</tr>", "").Replace("</tr", "").Replace("<tr>", "").Replace("<th>", "").Replace("<th", "").Replace("<tr", "").Replace("<!--", "").Trim();
        }        
        #endregion
    }
}
