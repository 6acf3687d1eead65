using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.RicohModelsRules;
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    /// <summary>
    /// Supplies counter readings through IRicohCounterBehavior and a supplies list through
    /// IRicohSupplyBehavior. Both come from one device over SNMP, and the toner level also comes
    /// from the device's web page. The class has no access modifier, so it is internal to its
    /// assembly.
    /// </summary>
    class CounterMPC3502 : IRicohCounterBehavior, IRicohSupplyBehavior
    {
        private string _ipAddress;
        private bool _isColor;
        private string _community;
        private Trace _trace;

        public CounterMPC3502(string ip, bool isColor, string snmpCommunity, Trace trace)
        {
            _ipAddress = ip;
            _isColor = isColor;
            _community = snmpCommunity;
            _trace = trace;
        }

        public List<SNMPControl.Counter> GetCountersList()
        {
            List<Counter> l = new List<Counter>();
            int i = 0;
            bool conversionOK;

            #region COUNTER GENERAL
            //General
            EVDEFEN.MFPM.PrintersControl.SNMPControl.Counter gen = new EVDEFEN.MFPM.PrintersControl.SNMPControl.Counter(EVDEFEN.MFPM.PrintersControl.SNMPControl.CounterType.General);
            // .1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.14  General#1 - mono
            conversionOK = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.14"), out i);
            if (conversionOK)
            {
                gen.Mono = i;
            }

            // .1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.13  General#2 - color
            conversionOK = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.13"), out i);
            if (conversionOK)
            {
                gen.Color = i;
            }

            // .1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.1  General#3 - Total
            conversionOK = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.1"), out i);
            if (conversionOK)
            {
                gen.Total = i;
            }

            // General is added whatever its values, and its Total is the device's own figure.
            // Because of that, Total can differ from Mono + Color.
            l.Add(gen);
            #endregion

            #region COUNTER COPY

            // Copy
            EVDEFEN.MFPM.PrintersControl.SNMPControl.Counter cpy = new EVDEFEN.MFPM.PrintersControl.SNMPControl.Counter(EVDEFEN.MFPM.PrintersControl.SNMPControl.CounterType.Copy);

            // .1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.3 Copy#1 - mono
            conversionOK = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.3"), out i);
            if (conversionOK)
            {
                cpy.Mono = i;
            }

            // .1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.5 Copy#2 - color
            conversionOK = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.5"), out i);
            if (conversionOK)
            {
                cpy.Color = i;
            }

            cpy.Total = cpy.Mono + cpy.Color;

            // Copy is added whether or not its total is 0.
            l.Add(cpy);

            #endregion

            #region COUNTER PRINT

            // Print
            EVDEFEN.MFPM.PrintersControl.SNMPControl.Counter prt = new EVDEFEN.MFPM.PrintersControl.SNMPControl.Counter(EVDEFEN.MFPM.PrintersControl.SNMPControl.CounterType.Print);

            // .1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.9 Print#1 - mono
            conversionOK = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.9"), out i);
            if (conversionOK)
            {
                prt.Mono = i;
            }

            // .1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.11 Print#2 - color
            conversionOK = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.11"), out i);
            if (conversionOK)
            {
                prt.Color = i;
            }

            // .1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.10 Print#3 - color
            conversionOK = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.10"), out i);
            if (conversionOK)
            {
                // Index 10 is added to the value read from index 11.
                prt.Color = prt.Color + i;
            }

            prt.Total = prt.Mono + prt.Color;

            // Only Print is filtered on a positive total, so the list holds General, Copy and Scan
            // in every case, and Print only when it is above 0.
            if (prt.Total > 0)
            {
                l.Add(prt);
            }

            #endregion

            #region COUNTERS
            // Scan mono comes from index 72 and colour from index 71. This counter is added
            // without a total check.
            EVDEFEN.MFPM.PrintersControl.SNMPControl.Counter con = new EVDEFEN.MFPM.PrintersControl.SNMPControl.Counter(EVDEFEN.MFPM.PrintersControl.SNMPControl.CounterType.Scan);

            //Totalscans1.1
            conversionOK = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.72"), out i);
            if (conversionOK)
            {
                con.Mono = i;
            }

            //Totalscans1.2
            conversionOK = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.71"), out i);
            if (conversionOK)
            {
                con.Color = i;
            }

            con.Total = con.Color + con.Mono;
            l.Add(con);
            #endregion

            return l;
        }

        /// <summary>
        /// Adds the General counter's Mono and Color onto the caller's values. The General entry is
        /// the first one in the list, so the loop stops there.
        /// </summary>
        public void GetTotalPages(ref int totalMono, ref int totalColor)
        {
            List<EVDEFEN.MFPM.PrintersControl.SNMPControl.Counter> counters = new List<EVDEFEN.MFPM.PrintersControl.SNMPControl.Counter>();
            counters = GetCountersList();

            foreach (EVDEFEN.MFPM.PrintersControl.SNMPControl.Counter c in counters)
            {
                if (c.Type == EVDEFEN.MFPM.PrintersControl.SNMPControl.CounterType.General)
                {
                    totalMono = totalMono + c.Mono;
                    totalColor = totalColor + c.Color;
                    break;
                }
            }
        }
        /// <summary>
        /// Adds onto the caller's values for each print, copy and scan entry in the list.
        /// </summary>
        public void GetSeparatedCounter(ref int contPrintPB, ref int contPrintCOR, ref int contCopyPB, ref int contCopyCOR, ref int contScanPB, ref int contScanCOR)
        {
            List<EVDEFEN.MFPM.PrintersControl.SNMPControl.Counter> counters = new List<EVDEFEN.MFPM.PrintersControl.SNMPControl.Counter>();
            counters = GetCountersList();

            // General entries match none of the three checks and are not added. Each of the other
            // types appears once, so each ref pair receives one addition.
            foreach (EVDEFEN.MFPM.PrintersControl.SNMPControl.Counter c in counters)
            {
                if (c.Type == EVDEFEN.MFPM.PrintersControl.SNMPControl.CounterType.Print)
                {
                    contPrintPB = contPrintPB + c.Mono;
                    contPrintCOR = contPrintCOR + c.Color;
                    continue;
                }
                if (c.Type == EVDEFEN.MFPM.PrintersControl.SNMPControl.CounterType.Copy)
                {
                    contCopyPB = contCopyPB + c.Mono;
                    contCopyCOR = contCopyCOR + c.Color;
                    continue;
                }
                if (c.Type == EVDEFEN.MFPM.PrintersControl.SNMPControl.CounterType.Scan)
                {
                    contScanPB = contScanPB + c.Mono;
                    contScanCOR = contScanCOR + c.Color;
                    continue;
                }
            }
        }

        /// <summary>
        /// Gets the device's web page through Utils.getHtmlResponse and counts the case-insensitive
        /// occurrences of the image name, then scales the count by 20. For example, 3 occurrences
        /// give 60. The device address comes from _ipAddress.
        /// </summary>
        int BuscaPercentual()
        {
            MFPM.Class.Utils ut = new MFPM.Class.Utils();
            String html = ut.getHtmlResponse(_ipAddress, "/web/guest/br/websys/webArch/mainFrame.cgi");

            Int32 total1 = ut.getStrCount(html, "Tn01.gif");
            return (ut.getStrCount(html.ToLower(), "Tn01.gif".ToLower()) * 20);
        }

        /// <summary>
        /// Builds the supply list in three passes. The first pass walks the supply description
        /// column at index 1, 2, 3 and so on. The second pass fills in entries whose description
        /// contains "toner". The third pass normalises Level. Entries change in place, because the
        /// l[i] member assignments only compile for a reference type.
        /// </summary>
        public List<SNMPControl.Supply> GetSuppliesList()
        {
            List<Supply> l = new List<Supply>();
            string oid = ".1.3.6.1.2.1.43.11.1.1.6.1.";
            int oidCont = 1;
            Supply sup;
            while (true)
            {
                sup = new Supply();
                try
                {
                    sup.Description = (PrintersControl.SNMPControl.Snmp.ReadOID(_ipAddress, _community, oid + oidCont));
                    // Swaps '?', '‡' and 'Æ' in the text returned by the device for 'ç', 'ç' and
                    // 'ã'.
                    sup.Description = sup.Description.Replace("?", "ç").Replace("‡", "ç").Replace("Æ", "ã");
                }
                catch
                {
                    // The walk ends when ReadOID throws or returns null. A null reaches Replace,
                    // which throws, and the catch turns that into a break.
                    break;
                }
                // An empty description also ends the walk, so the list holds the indices from 1 up
                // to the first gap.
                if (sup.Description.Length == 0)
                {
                    break;
                }
                l.Add(sup);
                oidCont++;
            }

            for (int i = 0; i < l.Count; i++)
            {
                sup = new Supply();
                sup = l[i];
                try
                {
                    // The match is case-insensitive and anywhere in the text, so "Black Toner"
                    // counts.
                    if (sup.Description.ToLower().IndexOf("toner") > -1)
                    {
                        l[i].ColorantValue = Enum_TonerTypes.Don_t_know;
                        // Every toner entry gets the same fixed MaxCapacity, Unit and Type,
                        // whatever the device reports.
                        l[i].MaxCapacity = 6000;
                        l[i].Unit = 19;
                        l[i].Type = 3;
                        l[i].Level = BuscaPercentual();
                        // sup is the same object as l[i], so Percent receives the Level that was
                        // just set from the web page.
                        l[i].Percent = sup.Level;
                        // Indexes the colorant column with i + 1 to match the 1-based description
                        // index read in the first pass. If the value is not numeric,
                        // Convert.ToInt32 throws, and DateTimeRead is then not set.
                        l[i].ColorantIndex = Convert.ToInt32(PrintersControl.SNMPControl.Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.2.1.43.11.1.1.3.1." + Convert.ToString(i + 1)));
                        l[i].DateTimeRead = System.DateTime.Now;
                    }
                }
                catch
                {
                    // Changes the same object, so CMY replaces the Don_t_know value set earlier in
                    // the try block.
                    sup.ColorantValue = Enum_TonerTypes.CMY;
                }
            }
            for (int i = 0; i < l.Count; i++)
            {
                try
                {
                    Supply sup1 = l[i];
                    // These three comparisons are exact and case-sensitive, unlike the toner
                    // search above. A description such as "Black Toner" does not match them.
                    if (sup1.Description == "Fuser")
                        sup1.Level = sup1.Percent;
                    if (sup1.Description == "laser")
                        sup1.Level = sup1.Percent;
                    if (sup1.Description == "toner")
                        sup1.Level = sup1.Percent;
                    
                    // A Level of 0 becomes -1, and that includes a toner whose web page count was
                    // 0.
                    if (sup1.Level == 0)
                        sup1.Level = -1;
                    
                    l[i] = sup1;
                }
                catch (Exception)
                {
                }
            }
            return l;
        }
    }
}
