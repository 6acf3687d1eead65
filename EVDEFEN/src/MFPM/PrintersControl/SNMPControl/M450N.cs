/*
 * Collects usage counters from this device over SNMP as Counter objects for the
 * ISharpCounterBehavior contract. The constructor stores the address and community string.
 * GetCountersList makes one or two Snmp.ReadOID calls per counter type and parses each reply with
 * int.TryParse. The two fax counters fall back to a second OID when the first reply does not
 * parse. Only types whose Total ends above zero are returned, in the order General, Print, Duplex,
 * Copy, FaxReceived, FaxSent, Scan.
 */
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    public class M450N : ISharpCounterBehavior
    {
        /// <summary>
        /// Address and community used by every SNMP read; assigned only in the constructor.
        /// </summary>
        private string _ipAddress;
        private string _community;

        public M450N(string ip, string community)
        {
            _ipAddress = ip;
            _community = community;
        }

        public List<Counter> GetCountersList()
        {
            List<Counter> counterlist = new List<Counter>();

            int value = 0;
            bool res = false;

            Counter tmpcounter = new Counter(CounterType.General);

            // Total pages from the standard Printer-MIB marker life count; the other reads use the
            // vendor subtree .1.3.6.1.4.1.2385.
            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out value);
            if (res)
                tmpcounter.Total = value;

            // Mono mirrors Total for every type except FaxSent and Scan, which set Total alone.
            tmpcounter.Mono = tmpcounter.Total;

            if (tmpcounter.Total > 0)
                counterlist.Add(tmpcounter);

            tmpcounter = new Counter(CounterType.Print);

            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.2385.1.1.19.2.1.3.1.4.60"), out value);
            if (res)
                tmpcounter.Total = value;

            tmpcounter.Mono = tmpcounter.Total;

            if (tmpcounter.Total > 0)
                counterlist.Add(tmpcounter);

            tmpcounter = new Counter(CounterType.Duplex);

            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.2385.1.1.19.2.1.3.1.4.75"), out value);
            if (res)
                tmpcounter.Total = value;

            tmpcounter.Mono = tmpcounter.Total;

            if (tmpcounter.Total > 0)
                counterlist.Add(tmpcounter);

            tmpcounter = new Counter(CounterType.Copy);

            // Copy on this model is read from the .4.4.60 OID, not from the .5.4 branch M318 uses.
            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.2385.1.1.19.2.1.3.4.4.60"), out value);
            if (res)
                tmpcounter.Total = value;

            tmpcounter.Mono = tmpcounter.Total;

            if (tmpcounter.Total > 0)
                counterlist.Add(tmpcounter);

            tmpcounter = new Counter(CounterType.FaxReceived);

            // The .61 OID is queried only when the .60 reply fails to parse. A parsed 0 at .60
            // skips the fallback, and the counter is then left out.
            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.2385.1.1.19.2.1.3.10.4.60"), out value);
            if (res)
                tmpcounter.Total = value;
            else
            {
                res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.2385.1.1.19.2.1.3.10.4.61"), out value);
                if (res)
                    tmpcounter.Total = value;
            }

            tmpcounter.Mono = tmpcounter.Total;

            if (tmpcounter.Total > 0)
                counterlist.Add(tmpcounter);

            tmpcounter = new Counter(CounterType.FaxSent);

            // Same fallback as FaxReceived: .51 is read only if .50 does not yield an int, which
            // costs a second SNMP request in that case.
            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.2385.1.1.19.2.1.3.10.4.50"), out value);
            if (res)
                tmpcounter.Total = value;
            else
            {
                res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.2385.1.1.19.2.1.3.10.4.51"), out value);
                if (res)
                    tmpcounter.Total = value;
            }

            if (tmpcounter.Total > 0)
                counterlist.Add(tmpcounter);

            tmpcounter = new Counter(CounterType.Scan);

            // Scan has no fallback OID; an unparsable reply leaves Total as constructed, and the
            // add test below decides whether the type appears.
            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.2385.1.1.19.2.1.3.8.4.50"), out value);
            if (res)
                tmpcounter.Total = value;

            if (tmpcounter.Total > 0)
                counterlist.Add(tmpcounter);

            return counterlist;
        }
    }
}
