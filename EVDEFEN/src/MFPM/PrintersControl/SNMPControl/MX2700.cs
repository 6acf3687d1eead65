/*
 * Reads usage counters over SNMP for this model and returns up to seven Counter objects for the
 * ISharpCounterBehavior contract. The constructor keeps the address and community string.
 * GetCountersList reads General, Print, Duplex, Copy, FaxReceived, FaxSent and Scan in that order
 * through Snmp.ReadOID and int.TryParse. Print, Copy and Scan take mono and colour parts and sum
 * them into Total. The other types read Total from one OID. Any type whose Total is not above zero
 * is dropped.
 */
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    public class MX2700 : ISharpCounterBehavior
    {
        /// <summary>
        /// Used for every ReadOID call; assigned only in the constructor.
        /// </summary>
        private string _ipAddress;
        private string _community;

        public MX2700(string ip, string community)
        {
            _ipAddress = ip;
            _community = community;
        }

        public List<Counter> GetCountersList()
        {
            List<Counter> counterlist = new List<Counter>();

            int value = 0;
            bool res = false;

            //GENERAL

            Counter tmpcounter = new Counter(CounterType.General);

            // Standard Printer-MIB marker life count; Mono and Color stay as constructed for
            // General.
            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out value);
            if (res)
                tmpcounter.Total = value;

            if (tmpcounter.Total > 0)
                counterlist.Add(tmpcounter);

            //PRINT

            tmpcounter = new Counter(CounterType.Print);

            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.2385.1.1.19.2.1.3.1.4.61"), out value);
            if (res)
                tmpcounter.Mono = value;

            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.2385.1.1.19.2.1.3.1.4.63"), out value);
            if (res)
                tmpcounter.Color = value;

            // Derived total: Mono 400 and Color 90 give 400 + 90 = 490. A failed part read leaves
            // that part as constructed.
            tmpcounter.Total = tmpcounter.Mono + tmpcounter.Color;

            if (tmpcounter.Total > 0)
                counterlist.Add(tmpcounter);

            tmpcounter = new Counter(CounterType.Duplex);

            // Duplex is a single count with no colour split.
            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.2385.1.1.19.2.1.3.1.4.75"), out value);
            if (res)
                tmpcounter.Total = value;

            if (tmpcounter.Total > 0)
                counterlist.Add(tmpcounter);

            //COPY

            tmpcounter = new Counter(CounterType.Copy);

            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.2385.1.1.19.2.1.3.4.4.61"), out value);
            if (res)
                tmpcounter.Mono = value;

            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.2385.1.1.19.2.1.3.4.4.63"), out value);
            if (res)
                tmpcounter.Color = value;

            // Copy colour is cumulative: .63 sets Color, then .64 and .80 are added, so 20, 5 and
            // 3 give 28.
            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.2385.1.1.19.2.1.3.4.4.64"), out value);
            if (res)
                tmpcounter.Color = tmpcounter.Color + value;

            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.2385.1.1.19.2.1.3.4.4.80"), out value);
            if (res)
                tmpcounter.Color = tmpcounter.Color + value;

            // With Mono 100 and Color 28, Copy Total is 128.
            tmpcounter.Total = tmpcounter.Mono + tmpcounter.Color;

            if (tmpcounter.Total > 0)
                counterlist.Add(tmpcounter);

            //FAX

            tmpcounter = new Counter(CounterType.FaxReceived);

            // This model reads fax received from .10.4.61 directly, with no .60 attempt or
            // fallback. An unparsable reply leaves Total as constructed.
            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.2385.1.1.19.2.1.3.10.4.61"), out value);
            if (res)
                tmpcounter.Total = value;

            if (tmpcounter.Total > 0)
                counterlist.Add(tmpcounter);

            tmpcounter = new Counter(CounterType.FaxSent);

            // Fax sent likewise reads only .10.4.51. Neither fax counter sets Mono or Color.
            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.2385.1.1.19.2.1.3.10.4.51"), out value);
            if (res)
                tmpcounter.Total = value;

            if (tmpcounter.Total > 0)
                counterlist.Add(tmpcounter);

            //SCAN

            tmpcounter = new Counter(CounterType.Scan);

            // Scan comes from the .12.4 branch as mono (.51) and colour (.53) parts.
            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.2385.1.1.19.2.1.3.12.4.51"), out value);
            if (res)
                tmpcounter.Mono = value;

            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.2385.1.1.19.2.1.3.12.4.53"), out value);
            if (res)
                tmpcounter.Color = value;

            // Scan Total is the sum of its parts, e.g. 70 mono plus 30 colour gives 100. Zero in
            // both drops Scan from the result.
            tmpcounter.Total = tmpcounter.Mono + tmpcounter.Color;

            if (tmpcounter.Total > 0)
                counterlist.Add(tmpcounter);

            return counterlist;
        }
    }
}
