/*
 * Collects supply data over SNMP and area and ink totals from the printer's XML usage page for one
 * device. GetSuppliesList discovers supplies by walking odd description indexes. It then fills
 * each supply from separate reads at even indexes, doubling capacity and level, and every read has
 * a fallback. GetCountersList loads the usage page once per counter and sums media usage scaled by
 * 100 and ink across every cartridge type. The address and community from the constructor are
 * shared by all reads.
 */
using System;
using System.Collections.Generic;
using EVDEFEN.Commons.Core;
using EVDEFEN.Commons.Core.EnumsControl;
using System.Xml;
using System.Globalization;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.HPModelsRules
{
    public class DesignJetZ6100 : IHPCounterBehavior, IHPSupplyBehavior
    {      

        /// <summary>
        /// The address and community are passed to every Snmp.ReadOID call, and the address also
        /// builds the usage page URL.
        /// </summary>
        string _ipAddress;
        string _community;

        public DesignJetZ6100(string ip, string community)
        {
            _ipAddress = ip;
            _community = community;
        }

        public List<Supply> GetSuppliesList()
        {
            List<Supply> supplyList = new List<Supply>();

            //Descrição do suprimento
            string desc = ".1.3.6.1.2.1.43.11.1.1.6.1.";

            // The description reads step 1, 3, 5, … and stop at the first read that throws or
            // returns empty text. A null reply also throws at Replace and ends the loop.
            for (int i = 1; ; i += 2)
            {
                Supply a_sup = new Supply();
                try
                {
                    a_sup.Description = Snmp.ReadOID(_ipAddress, _community, desc + i.ToString());
                    // The description's "?" and "‡" become "ç" and "Æ" becomes "ã".
                    a_sup.Description = a_sup.Description.Replace("?", "ç").Replace("‡", "ç").Replace("Æ", "ã");
                }
                catch
                {
                    break;
                }

                if (a_sup.Description.Length == 0)
                {
                    break;
                }

                supplyList.Add(a_sup);
            }

            //***Cores
            string color = ".1.3.6.1.2.1.43.12.1.1.4.1.";
            //Capacidade máxima
            string maxCap = ".1.3.6.1.2.1.43.11.1.1.8.1.";
            //Capacidade restante
            string remain = ".1.3.6.1.2.1.43.11.1.1.9.1.";
            //Tipo
            string types = ".1.3.6.1.2.1.43.11.1.1.5.1.";
            //Unidade
            string unit = ".1.3.6.1.2.1.43.11.1.1.7.1.";

            // This pass touches each listed supply exactly once. When a read fails, the supply
            // keeps a fallback value instead of being removed.
            for (int j = 0; j < supplyList.Count; j++)
            {
                Supply a_sup = supplyList[j];

                //Cor
                try
                {
                    // The first match wins among yellow, magenta, cian/cyan and black, tested on
                    // lower-cased text. No match leaves the colour untouched, and only a failed
                    // read sets NoColor.
                    string str = Snmp.ReadOID(_ipAddress, _community, color + Convert.ToString(j + 1));
                    if (str.ToLower().IndexOf("yellow") > -1)
                    {
                        a_sup.ColorantValue = Enum_TonerTypes.Yellow;
                    }
                    else if (str.ToLower().IndexOf("magenta") > -1)
                    {
                        a_sup.ColorantValue = Enum_TonerTypes.Magenta;
                    }
                    else if ((str.ToLower().IndexOf("cian") > -1) || (str.ToLower().IndexOf("cyan") > -1))
                    {
                        a_sup.ColorantValue = Enum_TonerTypes.Cyan;
                    }
                    else if (str.ToLower().IndexOf("black") > -1)
                    {
                        a_sup.ColorantValue = Enum_TonerTypes.Black;
                    }
                }
                catch
                {
                    a_sup.ColorantValue = Enum_TonerTypes.NoColor;
                }

                //Capacidade máxima
                try
                {
                    // These reads use index (j + 1) * 2, so supply 2 reads .6. Capacity and level
                    // are doubled, so a raw 120 is stored as 240.
                    a_sup.MaxCapacity = 2 * Convert.ToInt32(Snmp.ReadOID(_ipAddress, _community, maxCap + Convert.ToString((j + 1) * 2)));
                }
                catch
                {
                    // Capacity and level fall back to -999 when the read or the integer parse
                    // fails.
                    a_sup.MaxCapacity = -999;
                }

                //Unidade
                try
                {
                    a_sup.Unit = Convert.ToInt32(Snmp.ReadOID(_ipAddress, _community, unit + Convert.ToString((j + 1) * 2)));

                }
                catch
                {
                    // Unit defaults to 15 and type to 2 on a failed read or parse.
                    a_sup.Unit = 15;
                }

                //Tipo
                try
                {
                    a_sup.Type = Convert.ToInt32(Snmp.ReadOID(_ipAddress, _community, types + Convert.ToString((j + 1) * 2)));

                }
                catch
                {
                    a_sup.Type = 2;
                }

                //Nível
                try
                {
                    a_sup.Level = 2 * Convert.ToInt32(Snmp.ReadOID(_ipAddress, _community, remain + Convert.ToString((j + 1) * 2)));

                }
                catch
                {
                    a_sup.Level = -999;
                }

                //PartNumber
                try
                {
                    // The part number is taken from inside the first pair of parentheses, and the
                    // bracketed part is cut from the description. Without a "(" the start index is
                    // -1, Substring throws, and nothing changes.
                    int start = a_sup.Description.IndexOf("(");
                    int end = a_sup.Description.IndexOf(")");
                    a_sup.PartNumber = a_sup.Description.Substring(start, end - start).Trim();
                    a_sup.PartNumber = a_sup.PartNumber.Replace("(", "").Replace(")", "").Trim();
                    a_sup.Description = a_sup.Description.Remove(start, end - start + 1);
                }
                catch
                { }

                //Serial Number
                try
                {
                    // The serial drops its first two characters. If the reply is too short, the
                    // raw reply stays, because the exception comes after the first assignment.
                    a_sup.SerialNumber = Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.11.2.3.9.4.2.1.4.1.5.4." + Convert.ToString(j + 1) + ".18.0");
                    a_sup.SerialNumber = a_sup.SerialNumber.Substring(2);
                }
                catch
                {
                }

                // The status calculation runs last, after level and capacity are set, and the read
                // time is stamped per supply.
                a_sup.CalcStatusSupply();
                a_sup.DateTimeRead = DateTime.Now;
            }

            return supplyList;
        }

        public List<Counter> GetCountersList()
        {
            List<Counter> counterList = new List<Counter>();
            Counter counterItem = new Counter();

            //General m2
            counterItem = new Counter(CounterType.PlotterGeneralm2);

            // A failure anywhere in this block skips the area counter, because Add is its last
            // step.
            try
            {

                XmlDocument doc = new XmlDocument();
                doc.Load("http://" + _ipAddress + "/hp/device/webAccess/open_usage.xml");

                foreach (XmlNode node in doc.SelectNodes(@"/Serviceability/Printer_Usage/Media_Usage/Media"))
                {
                    // A decimal comma becomes a point for the culture-independent
                    // Convert.ToDecimal.
                    string n = node.SelectSingleNode("./Usage").InnerText;
                    n = n.Replace(",", ".");
                    decimal teste = Convert.ToDecimal(n, CultureInfo.InvariantCulture);
                    // Usage is multiplied by 100 before rounding half to even. For example,
                    // "3,004" gives 3.004, then 300.4, then 300.
                    counterItem.Total += Convert.ToInt32(teste * 100);
                }

                counterList.Add(counterItem);
            }
            catch { }

            //General Ml
            counterItem = new Counter(CounterType.PlotterGeneralMl);

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load("http://" + _ipAddress + "/hp/device/webAccess/open_usage.xml");
                foreach (XmlNode node in doc.SelectNodes(@"/Serviceability/Printer_Usage/Cartridges/Cartridge"))
                {
                    // Every Type under every Cartridge adds its Total_Ink_Consumed, rounded on its
                    // own. A Type lacking that child throws on InnerText and the ink counter is
                    // left out.
                    foreach (XmlNode node2 in node.SelectNodes("./Type"))
                    {
                        string n = node2.SelectSingleNode("./Total_Ink_Consumed").InnerText;
                        n = n.Replace(",", ".");
                        decimal teste = Convert.ToDecimal(n, CultureInfo.InvariantCulture);
                        counterItem.Total += Convert.ToInt32(teste);

                    }
                }

                counterList.Add(counterItem);

            }
            catch { }

            // The list holds zero, one or two counters, depending on which blocks completed.
            return counterList;
        }
    }
}
