/*
 * Reads lifetime page counters for one device over SNMP and returns only those whose total is
 * above zero. Counters are read in a fixed order, each from a new Counter object, with a single
 * reused parse result and value. General, print and the first part of duplex and paper sizes come
 * from row 1. Copy comes from row 103, and the second parts of duplex and paper sizes come from
 * row 9. Each second part is added to Total only when its reply parses, so a failed read removes
 * that part and keeps the rest.
 */
using System.Collections.Generic;


namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.XeroxModelsRules
{
    /// <summary>
    /// Counter rules only. Same layout as the Pro238 rules, except the second row for duplex and
    /// paper sizes is 9, and the fax rows differ.
    /// </summary>
    public class XeroxWorkCentrePro35 : IXeroxCounterBehavior
    {

        /// <summary>
        /// Passed unchanged, with _community, to every Snmp.ReadOID call in this class.
        /// </summary>
        private string _ip;
        private string _community;

        public XeroxWorkCentrePro35(string ip, string community)
        {
            _ip = ip;
            _community = community;
        }
        public List<Counter> GetCountersList()
        {
            List<Counter> countersList = new List<Counter>();
            int intTemp = 0;
            bool boolTemp = false;

            Counter newCounter = new Counter(CounterType.General);
            // Row 1 column 1 gives the general total. It is kept only when the parsed value is
            // above zero.
            boolTemp = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.1"), out intTemp);
            if (boolTemp) { newCounter.Total = intTemp; }
            if (newCounter.Total > 0) { countersList.Add(newCounter); }

            newCounter = new Counter(CounterType.Print);
            boolTemp = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.7"), out intTemp);
            if (boolTemp) { newCounter.Total = intTemp; }
            if (newCounter.Total > 0) { countersList.Add(newCounter); }

            newCounter = new Counter(CounterType.Copy);
            // Copy is a single read from row 103, column 3.
            boolTemp = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.103.20.3"), out intTemp);
            if (boolTemp) { newCounter.Total = intTemp; }
            if (newCounter.Total > 0) { countersList.Add(newCounter); }

            newCounter = new Counter(CounterType.FaxReceived);
            // Fax received is read from a different table branch (…53.19…) from the other
            // counters.
            boolTemp = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.19.2.1.6.1.20.19"), out intTemp);
            if (boolTemp) { newCounter.Total = intTemp; }
            if (newCounter.Total > 0) { countersList.Add(newCounter); }

            newCounter = new Counter(CounterType.FaxSent);
            // Fax sent is read from row 8.
            boolTemp = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.8.20.13"), out intTemp);
            if (boolTemp) { newCounter.Total = intTemp; }
            if (newCounter.Total > 0) { countersList.Add(newCounter); }

            newCounter = new Counter(CounterType.Duplex);
            boolTemp = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.9"), out intTemp);
            if (boolTemp) { newCounter.Total = intTemp; }
            // Duplex adds row 9 column 5 to row 1 column 9. A failed read of either part
            // contributes zero.
            boolTemp = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.9.20.5"), out intTemp);
            // For example, row 1 column 9 reading 400 and row 9 column 5 reading 90 give a duplex
            // total of 490. If the first read fails, the total is 90.
            if (boolTemp) { newCounter.Total += intTemp; }
            if (newCounter.Total > 0) { countersList.Add(newCounter); }

            newCounter = new Counter(CounterType.A3AndBiggerSizes);
            boolTemp = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.10"), out intTemp);
            if (boolTemp) { newCounter.Total = intTemp; }
            // A3-and-larger combines row 1 column 10 with row 9 column 6.
            boolTemp = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.9.20.6"), out intTemp);
            if (boolTemp) { newCounter.Total += intTemp; }
            // The above-zero test is on the combined total, so a counter with one zero part and
            // one positive part is still kept.
            if (newCounter.Total > 0) { countersList.Add(newCounter); }

            newCounter = new Counter(CounterType.A4);
            boolTemp = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.8"), out intTemp);
            if (boolTemp) { newCounter.Total = intTemp; }
            // A4 combines row 1 column 8 with row 9 column 4.
            boolTemp = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.9.20.4"), out intTemp);
            // For example, 2500 from row 1 column 8 and 300 from row 9 column 4 give an A4 total
            // of 2800.
            if (boolTemp) { newCounter.Total += intTemp; }
            if (newCounter.Total > 0) { countersList.Add(newCounter); }

            // The list keeps the read order and is empty, never null, when nothing reads above
            // zero.
            return countersList;
        }
    }
}
