/*
 * Reads supply levels and usage totals from one plotter at a fixed address. GetSuppliesList
 * queries SNMP objects through Snmp.ReadOID, and GetCountersList downloads an XML usage report
 * over HTTP from the same host. The two methods share only the address and community string set in
 * the constructor and keep nothing between calls, so each call builds fresh lists. Supplies are
 * found in a first pass that walks description indexes until a read fails or returns empty. A
 * second pass fills in each supply's fields, and each field falls back to a fixed value when its
 * read fails.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using EVDEFEN.Commons.Core;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.MFPM.PrintersControl.SNMPControl;
namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.HPModelsRules
{
    public class DesignJet4520ps : IHPCounterBehavior, IHPSupplyBehavior
    {
        /// <summary>
        /// Target host, used as the SNMP agent address and as the host part of the HTTP report URL.
        /// </summary>
        private string _ipAddress;
        private string _community;
    
        public DesignJet4520ps(string ip, string community)
        {
            this._ipAddress = ip;
            this._community = community;
        }


        #region IHPSupplyBehavior Members

        public List<Supply> GetSuppliesList()
        {
            List<Supply> ls = new List<Supply>();
            string txt = ".1.3.6.1.2.1.43.11.1.1.6.1.";
            // Descriptions are read only at odd indexes: indexCounter goes 1, 3, 5…, so the n-th
            // supply found came from index 2n-1.
            int indexCounter = 1;

            while (true)
            {
                Supply s = new Supply();

                // A read that throws ends discovery instead of failing the call, and the supplies
                // found before it are kept; an empty description also stops discovery.
                try
                {
                    s.Description = Snmp.ReadOID(_ipAddress, _community, txt + (indexCounter).ToString());
                    // Replaces '?' and '‡' with 'ç' and 'Æ' with 'ã', so a literal question mark
                    // in a description also becomes 'ç'.
                    s.Description = s.Description.Replace("?", "ç").Replace("‡", "ç").Replace("Æ", "ã");
                }
                catch
                {
                    break;
                }

                if (s.Description.Length == 0)
                {
                    break;
                }

                ls.Add(s);

                indexCounter += 2;
            }

            txt = ".1.3.6.1.2.1.43.12.1.1.4.1.";
            string txtCapacity = ".1.3.6.1.2.1.43.11.1.1.8.1.";
            string txtLevel = ".1.3.6.1.2.1.43.11.1.1.9.1.";
            string txtType = ".1.3.6.1.2.1.43.11.1.1.5.1.";
            string txtUnit = ".1.3.6.1.2.1.43.11.1.1.7.1.";

            // This pass addresses the tables differently from discovery: colorant uses index x+1,
            // while capacity, unit, type and level use (x+1)*2. For the first supply (x = 0) that
            // is colorant 1 and index 2 for the others, even though its description came from
            // index 1.
            for (int x = 0; x < ls.Count; x++)
            {
                Supply s = ls[x];

                #region Cor do suprimento
                try
                {
                    string colorCode = Snmp.ReadOID(_ipAddress, _community, txt + (Convert.ToString(x + 1)));

                    // Matching is case-insensitive and by substring, tested in the order yellow,
                    // magenta, cian/cyan, black. A name that matches none leaves ColorantValue as
                    // it was; only a failed read sets NotFixColor.
                    if (colorCode.ToLower().IndexOf("yellow") > -1)
                    {
                        s.ColorantValue = Enum_TonerTypes.Yellow;
                    }
                    else if (colorCode.ToLower().IndexOf("magenta") > -1)
                    {
                        s.ColorantValue = Enum_TonerTypes.Magenta;
                    }
                    else if (colorCode.ToLower().IndexOf("cian") > -1 || colorCode.ToLower().IndexOf("cyan") > -1)
                    {
                        s.ColorantValue = Enum_TonerTypes.Cyan;
                    }
                    else if (colorCode.ToLower().IndexOf("black") > -1)
                    {
                        s.ColorantValue = Enum_TonerTypes.Black;
                    }
                }
                catch
                {
                    s.ColorantValue = Enum_TonerTypes.NotFixColor;
                }
                #endregion

                #region Obtendo Capacidade Máxima do suprimento
                try
                {
                    // The raw value is doubled, so a reading of 50 gives MaxCapacity 100. Level is
                    // doubled the same way, so the ratio between them is kept; -999 marks a failed
                    // read.
                    s.MaxCapacity = 2 * Convert.ToInt32(Snmp.ReadOID(_ipAddress, _community, txtCapacity + (Convert.ToString((x + 1) * 2))));
                }
                catch
                {
                    s.MaxCapacity = -999;
                }
                #endregion

                #region Obtendo Unidade de Medida da quantidade disponível
                try
                {
                    s.Unit = Convert.ToInt32(Snmp.ReadOID(_ipAddress, _community, txtUnit + (Convert.ToString((x + 1) * 2))));
                }
                catch
                {
                    // Unit and Type fall back to the fixed codes 15 and 2 when the read or the
                    // integer conversion throws.
                    s.Unit = 15;
                }
                #endregion

                #region Tipo de medição
                try
                {
                    s.Type = Convert.ToInt32(Snmp.ReadOID(_ipAddress, _community, txtType + (Convert.ToString((x + 1) * 2))));
                }
                catch
                {
                    s.Type = 2;
                }
                #endregion

                #region Obtendo Quantidade atual do suprimento
                try
                {
                    s.Level = 2 * Convert.ToInt32(Snmp.ReadOID(_ipAddress, _community, txtLevel + (Convert.ToString((x + 1) * 2))));
                }
                catch
                {
                    s.Level = -999;
                }
                #endregion

                #region Obtendo PartNumber
                try
                {
                    // Takes the text between the first '(' and the first ')' as the part number
                    // and cuts it, brackets included, out of the description. For example, "Ink
                    // (AB12) x" gives PartNumber "AB12" and Description "Ink  x". With no '(' the
                    // index is -1, Substring throws, and both fields stay as read.
                    int indexStart = s.Description.IndexOf("(");
                    int indexEnd = s.Description.IndexOf(")");
                    s.PartNumber = s.Description.Substring(indexStart, indexEnd - indexStart).Trim();
                    s.PartNumber = s.PartNumber.Replace("(", "").Replace(")", "").Trim();
                    s.Description = s.Description.Remove(indexStart, indexEnd - indexStart + 1);
                }
                catch
                {
                }
                #endregion

                #region Obtendo SerialNumber
                try
                {
                    s.SerialNumber = Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.11.2.3.9.4.2.1.4.1.5.4." + Convert.ToString(x + 1) + ".18.0");
                    // Drops the first two characters of the reply. If the reply is shorter than
                    // two characters, Substring throws after the raw text was already stored, so
                    // SerialNumber keeps it untrimmed.
                    s.SerialNumber = s.SerialNumber.Substring(2);
                }
                catch
                {
                }
                #endregion

                s.CalcStatusSupply();
                s.DateTimeRead = DateTime.Now;

            }

            return ls;
        }

        #endregion

        #region IHPCounterBehavior Members

        /// <summary>
        /// Both counters come from the same report, fetched once for each counter. A failed
        /// download, a parse error or a missing node drops only that counter, so the result holds
        /// zero, one or two entries.
        /// </summary>
        public List<Counter> GetCountersList()
        {
            List<Counter> c = new List<Counter>();
            Counter counter = new Counter();

            #region Contagem em M2
            counter = new Counter(CounterType.PlotterGeneralm2);

            try
            {
                XmlDocument xd = new XmlDocument();
                // With no resolver, the document does not fetch external resources, such as a DTD
                // it references.
                xd.XmlResolver = null;
                xd.Load("http://" + this._ipAddress + "/hp/device/webAccess/open_usage.xml");

                foreach (XmlNode xnUsage in xd.SelectNodes("/Serviceability/Printer_Usage/Media_Usage/Media"))
                {
                    string m2_txt = xnUsage.SelectSingleNode("./Usage").InnerText;

                    // Parsing uses the invariant culture, so a dot is the decimal separator.
                    double m2_per_page = Convert.ToDouble(m2_txt, System.Globalization.CultureInfo.InvariantCulture);

                    // Each value is scaled by 100 and rounded before it is added, and
                    // Convert.ToInt32 rounds halves to even: "1.234" adds 123 and "0.125" adds 12.
                    // The counter is added to the list only after the loop, so a failure partway
                    // through discards the partial total.
                    counter.Total += Convert.ToInt32(m2_per_page * 100);
                }
                c.Add(counter);
            }
            catch
            {
            }

            #endregion

            #region Contagem em ml
            counter = new Counter(CounterType.PlotterGeneralMl);

            try
            {
                XmlDocument xd = new XmlDocument();
                xd.XmlResolver = null;
                xd.Load("http://" + this._ipAddress + "/hp/device/webAccess/open_usage.xml");

                foreach (XmlNode xnUsage in xd.SelectNodes("/Serviceability/Printer_Usage/Cartridges/Cartridge"))
                {
                    // Every Type under every Cartridge adds its Total_Ink_Consumed, with the same
                    // ×100 rounding as the area counter.
                    foreach (XmlNode xnUsageItem in xnUsage.SelectNodes("./Type"))
                    {
                        string ml_txt = xnUsageItem.SelectSingleNode("./Total_Ink_Consumed").InnerText;

                        double ml_per_page = Convert.ToDouble(ml_txt, System.Globalization.CultureInfo.InvariantCulture);

                        counter.Total += Convert.ToInt32(ml_per_page * 100);
                    }
                }

                c.Add(counter);
            }
            catch
            {
            }

            #endregion

            return c;
        }

        #endregion
    }
}
