/*
 * Reads this device's usage counters over SNMP and returns them as Counter objects for the
 * ISharpCounterBehavior contract. The constructor keeps the address and community string.
 * GetCountersList then reads one OID per counter type through Snmp.ReadOID and parses the reply
 * with int.TryParse. A type goes into the list only if its Total is above zero, so the result
 * holds between zero and seven entries.
 */
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    public class M318 : ISharpCounterBehavior
    {
        /// <summary>
        /// Passed unchanged to every ReadOID call; set once by the constructor and not validated
        /// here.
        /// </summary>
        private string _ipAddress;
        private string _community;

        public M318(string ip, string community)
        {
            _ipAddress = ip;
            _community = community;
        }

        /// <summary>
        /// Each type gets a fresh Counter, so no value leaks from one type into the next. A reply
        /// that does not parse as an int leaves Total as the constructor set it.
        /// </summary>
        public List<Counter> GetCountersList()
        {
            List<Counter> counterlist = new List<Counter>();

            int value = 0;
            bool res = false;

            Counter tmpcounter = new Counter(CounterType.General);

            // Standard Printer-MIB marker life count for the first marker; every later read uses
            // the vendor subtree .1.3.6.1.4.1.2385.
            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out value);
            if (res)
                tmpcounter.Total = value;

            // No separate colour figure is read on this model, so Mono mirrors Total; a reply of
            // 5000 gives Total 5000 and Mono 5000.
            tmpcounter.Mono = tmpcounter.Total;

            // A reading of zero or below drops this type from the result instead of adding an
            // empty entry.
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

            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.2385.1.1.19.2.1.3.5.4.60"), out value);
            if (res)
                tmpcounter.Total = value;

            tmpcounter.Mono = tmpcounter.Total;

            if (tmpcounter.Total > 0)
                counterlist.Add(tmpcounter);

            tmpcounter = new Counter(CounterType.FaxReceived);

            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.2385.1.1.19.2.1.3.10.4.60"), out value);
            if (res)
                tmpcounter.Total = value;

            tmpcounter.Mono = tmpcounter.Total;

            if (tmpcounter.Total > 0)
                counterlist.Add(tmpcounter);

            tmpcounter = new Counter(CounterType.FaxSent);

            // FaxSent and Scan set only Total; unlike the types above, Mono is not copied from it.
            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.2385.1.1.19.2.1.3.10.4.50"), out value);
            if (res)
                tmpcounter.Total = value;

            if (tmpcounter.Total > 0)
                counterlist.Add(tmpcounter);

            tmpcounter = new Counter(CounterType.Scan);

            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.2385.1.1.19.2.1.3.8.4.50"), out value);
            if (res)
                tmpcounter.Total = value;

            if (tmpcounter.Total > 0)
                counterlist.Add(tmpcounter);

            return counterlist;
        }
    }
}
