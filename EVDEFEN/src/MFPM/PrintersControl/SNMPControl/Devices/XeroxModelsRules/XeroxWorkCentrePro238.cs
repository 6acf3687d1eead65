/*
 * Reads lifetime page counters for one device from the vendor meter table over SNMP and returns
 * those above zero. The single method reads each counter in a fixed order: General, Print, Copy,
 * FaxReceived, FaxSent, Duplex, A3AndBiggerSizes, A4. Single-read counters take the parsed value
 * as Total. Combined counters take the first read as Total and add the second only when it parses,
 * so either part can drop out without losing the other. Address and community are fixed at
 * construction and used for every read.
 */
using System.Collections.Generic;


namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.XeroxModelsRules
{
    /// <summary>
    /// Counter rules only. Several counters add a value from row 1 to a value from row 10. A failed
    /// read of either part contributes zero.
    /// </summary>
    public class XeroxWorkCentrePro238 : IXeroxCounterBehavior
    {

        /// <summary>
        /// Passed unchanged, with _community, to each Snmp.ReadOID call.
        /// </summary>
        private string _ip;
        private string _community;

        public XeroxWorkCentrePro238(string ip, string community)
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
            boolTemp = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.1"), out intTemp);
            if (boolTemp) { newCounter.Total = intTemp; }
            if (newCounter.Total > 0) { countersList.Add(newCounter); }

            newCounter = new Counter(CounterType.Print);
            boolTemp = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.7"), out intTemp);
            if (boolTemp) { newCounter.Total = intTemp; }
            if (newCounter.Total > 0) { countersList.Add(newCounter); }

            newCounter = new Counter(CounterType.Copy);
            // Copy is read from row 103, while print and the general total come from row 1.
            boolTemp = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.103.20.3"), out intTemp);
            if (boolTemp) { newCounter.Total = intTemp; }
            if (newCounter.Total > 0) { countersList.Add(newCounter); }

            newCounter = new Counter(CounterType.FaxReceived);
            // Both fax counters come from row 11.
            boolTemp = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.11.20.14"), out intTemp);
            if (boolTemp) { newCounter.Total = intTemp; }
            if (newCounter.Total > 0) { countersList.Add(newCounter); }

            newCounter = new Counter(CounterType.FaxSent);
            boolTemp = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.11.20.13"), out intTemp);
            if (boolTemp) { newCounter.Total = intTemp; }
            if (newCounter.Total > 0) { countersList.Add(newCounter); }

            newCounter = new Counter(CounterType.Duplex);
            boolTemp = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.9"), out intTemp);
            if (boolTemp) { newCounter.Total = intTemp; }
            // Duplex adds row 10 column 5 to row 1 column 9. The "+=" relies on Total already
            // holding the first read or zero.
            boolTemp = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.10.20.5"), out intTemp);
            // For example, row 1 column 9 reading 500 and row 10 column 5 reading 120 give a
            // duplex total of 620. If only the second parses, the total is 120.
            if (boolTemp) { newCounter.Total += intTemp; }
            if (newCounter.Total > 0) { countersList.Add(newCounter); }

            newCounter = new Counter(CounterType.A3AndBiggerSizes);
            // A3-and-larger combines row 1 column 10 with row 10 column 6.
            boolTemp = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.10"), out intTemp);
            if (boolTemp) { newCounter.Total = intTemp; }
            boolTemp = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.10.20.6"), out intTemp);
            if (boolTemp) { newCounter.Total += intTemp; }
            // A counter is kept when either part is above zero, since only the sum is tested.
            if (newCounter.Total > 0) { countersList.Add(newCounter); }

            newCounter = new Counter(CounterType.A4);
            // A4 combines row 1 column 8 with row 10 column 4.
            boolTemp = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.8"), out intTemp);
            if (boolTemp) { newCounter.Total = intTemp; }
            boolTemp = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.10.20.4"), out intTemp);
            if (boolTemp) { newCounter.Total += intTemp; }
            // For example, 3000 from row 1 and 450 from row 10 give an A4 total of 3450.
            if (newCounter.Total > 0) { countersList.Add(newCounter); }

            // The list can be empty when every read fails or reads zero, but it is never null.
            return countersList;
        }
    }
}
