/*
 * Reads General, Print, Copy and Scan counters from one device over SNMP. Some of these are device
 * totals and some are derived from other readings. Each counter is listed only when its total is
 * above 0.
 */
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    public class CounterType36 : IRicohCounterBehavior
    {
        private string _ipAddress;
        private bool _isColor;
        private string _community;

        public CounterType36(string ip, bool isColor, string snmpCommunity)
        {
            _ipAddress = ip;
            _isColor = isColor;
            _community = snmpCommunity;
        }

        public List<PrintersControl.SNMPControl.Counter> GetCountersList()
        {
            List<Counter> l = new List<Counter>();

            int i = 0;
            bool conversionOK;

            #region COUNTER GENERAL

            // General
            PrintersControl.SNMPControl.Counter gen = new PrintersControl.SNMPControl.Counter(CounterType.General);
            // .1.3.6.1.2.1.43.10.2.1.4.1.1 General
            conversionOK = Int32.TryParse(PrintersControl.SNMPControl.Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out i);
            // General's Total, Mono and Color are three separate readings, and Total is not
            // recomputed from the other two. They can therefore disagree.
            if (conversionOK)
            {
                gen.Total = i;
            }

            //Mono Type36
            conversionOK = Int32.TryParse(PrintersControl.SNMPControl.Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.8"), out i);
            if (conversionOK)
            {
                gen.Mono = i;
            }

            //Color Type36
            conversionOK = Int32.TryParse(PrintersControl.SNMPControl.Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.2"), out i);
            if (conversionOK)
            {
                gen.Color = i;
            }

            // When the lifetime count does not parse, Total is left at its default, and General is
            // then excluded if that default is not above 0.
            if (gen.Total > 0)
            {
                l.Add(gen);
            }

            #endregion

            #region COUNTER PRINT

            // Print
            PrintersControl.SNMPControl.Counter prt = new PrintersControl.SNMPControl.Counter(CounterType.Print);
            // .1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.4 Print
            conversionOK = Int32.TryParse(PrintersControl.SNMPControl.Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.4"), out i);
            if (conversionOK)
            {
                // Print's total comes from index 4 and mono from index 6, and colour is derived
                // from the two.
                prt.Total = i;
            }

            //Mono Type36
            conversionOK = Int32.TryParse(PrintersControl.SNMPControl.Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.6"), out i);
            if (conversionOK)
            {
                prt.Mono = i;
                // Color is the remainder. For example, a total of 900 and mono of 600 give Color
                // 300. When mono does not parse, Color stays unset.
                prt.Color = prt.Total - prt.Mono;
            }

            if (prt.Total > 0)
            {
                l.Add(prt);
            }

            #endregion

            #region COUNTER COPY

            // Copy
            PrintersControl.SNMPControl.Counter cpy = new PrintersControl.SNMPControl.Counter(CounterType.Copy);

            //Type36
            conversionOK = Int32.TryParse(PrintersControl.SNMPControl.Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.4.0"), out i);
            if (conversionOK)
            {
                cpy.Total = i;
            }
            // Copy has no colour reading, so its whole total is counted as mono.
            cpy.Mono = cpy.Total;

            if (cpy.Total > 0)
            {
                l.Add(cpy);
            }

            #endregion

            #region COUNTER SCAN

            // Scan
            PrintersControl.SNMPControl.Counter scn = new PrintersControl.SNMPControl.Counter(CounterType.Scan);
            // .1.3.6.1.4.1.367.3.2.1.2.24.1.1.4.1  Scan (Entrada de dados)
            conversionOK = Int32.TryParse(PrintersControl.SNMPControl.Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.24.1.1.4.1"), out i);
            if (conversionOK)
            {
                // Index 1 of the scan table is taken as colour and index 2 as mono.
                scn.Color = i;
            }

            // .1.3.6.1.4.1.367.3.2.1.2.24.1.1.4.2  Scan
            conversionOK = Int32.TryParse(PrintersControl.SNMPControl.Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.24.1.1.4.2"), out i);
            if (conversionOK)
            {
                scn.Mono = i;
            }

            // Scan is the only counter in this class whose Total is summed locally.
            scn.Total = scn.Color + scn.Mono;

            if (scn.Total > 0)
            {
                l.Add(scn);
            }

            #endregion

            return l;
        }
    }
}
