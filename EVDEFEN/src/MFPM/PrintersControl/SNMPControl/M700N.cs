/*
 * Reads usage counters over SNMP for this model and returns them for the ISharpCounterBehavior
 * contract. The constructor stores the target address and community string. GetCountersList reads
 * one OID per type, in order, through Snmp.ReadOID and int.TryParse, and builds a fresh Counter
 * for each. Types whose Total is not above zero are omitted, so up to seven counters are returned.
 */
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    public class M700N : ISharpCounterBehavior
    {
        /// <summary>
        /// Used on each ReadOID call; fixed after construction.
        /// </summary>
        private string _ipAddress;
        private string _community;

        public M700N(string ip, string community)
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

            // Standard Printer-MIB marker life count; the later OIDs sit under the vendor subtree
            // .1.3.6.1.4.1.2385.
            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out value);
            if (res)
                tmpcounter.Total = value;

            // No colour split is read, so Mono copies Total; a reply of 1200 gives Mono 1200.
            tmpcounter.Mono = tmpcounter.Total;

            // A zero or unreadable count drops the type instead of listing an empty counter.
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

            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.2385.1.1.19.2.1.3.4.4.60"), out value);
            if (res)
                tmpcounter.Total = value;

            tmpcounter.Mono = tmpcounter.Total;

            if (tmpcounter.Total > 0)
                counterlist.Add(tmpcounter);

            tmpcounter = new Counter(CounterType.FaxReceived);

            // Fax counters on this model come from the .8.4 branch, where M318 and M450N read
            // .10.4.
            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.2385.1.1.19.2.1.3.8.4.60"), out value);
            if (res)
                tmpcounter.Total = value;

            tmpcounter.Mono = tmpcounter.Total;

            if (tmpcounter.Total > 0)
                counterlist.Add(tmpcounter);

            tmpcounter = new Counter(CounterType.FaxSent);

            // FaxSent and Scan set only Total, without copying it into Mono.
            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.2385.1.1.19.2.1.3.8.4.50"), out value);
            if (res)
                tmpcounter.Total = value;

            if (tmpcounter.Total > 0)
                counterlist.Add(tmpcounter);

            tmpcounter = new Counter(CounterType.Scan);

            // Scan reads from the .7.4 branch; no fallback OID is tried.
            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.2385.1.1.19.2.1.3.7.4.50"), out value);
            if (res)
                tmpcounter.Total = value;

            if (tmpcounter.Total > 0)
                counterlist.Add(tmpcounter);

            return counterlist;
        }
    }
}
