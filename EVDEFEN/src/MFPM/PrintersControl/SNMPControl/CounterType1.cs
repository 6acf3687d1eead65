/*
 * Reads one device's page counters over SNMP and returns a Counter for each category (general,
 * print, copy, scan) whose total is positive. The constructor only stores the address and
 * community. Every GetCountersList call sends fresh Snmp.ReadOID requests and builds a new list,
 * so nothing is cached between calls. General, print and copy each come from a single OID and are
 * booked entirely as mono. Scan is built from separate color and mono reads.
 */
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    public class CounterType1 : IRicohCounterBehavior
    {
        private String _ipAddress;
        private bool _isColor;
        private String _community;

        public CounterType1(String ip, bool isColor, String snmpCommunity)
        {
            this._ipAddress = ip;
            this._isColor = isColor;
            this._community = snmpCommunity;
        }

        /// <summary>
        /// Each reply is parsed with Int32.TryParse into the shared s. The v guard skips the
        /// assignment when parsing fails, so the field keeps the value the Counter constructor gave
        /// it rather than the 0 that TryParse writes to s.
        /// </summary>
        public List<Counter> GetCountersList()
        {
            List<Counter> lstCounters = new List<Counter>();
            Int32 s = 0;
            Boolean v = false;
            Counter counterGeneral = new Counter(CounterType.General);
            // This is the standard Printer MIB lifetime marker count. The whole figure goes to
            // Total, and then Mono copies it.
            v = Int32.TryParse(Snmp.ReadOID(this._ipAddress, this._community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out s);
            if (v)
                counterGeneral.Total = s;
            counterGeneral.Mono = counterGeneral.Total;
            if (counterGeneral.Total > 0)
                lstCounters.Add(counterGeneral);
            Counter counterPrint = new Counter(CounterType.Print);
            v = Int32.TryParse(Snmp.ReadOID(this._ipAddress, this._community, ".1.3.6.1.4.1.367.3.2.1.2.19.2.0"), out s);
            if (v)
                counterPrint.Total = s;
            counterPrint.Mono = counterPrint.Total;
            if (counterPrint.Total > 0)
                lstCounters.Add(counterPrint);
            Counter counterCopy = new Counter(CounterType.Copy);
            v = Int32.TryParse(Snmp.ReadOID(this._ipAddress, this._community, ".1.3.6.1.4.1.367.3.2.1.2.19.4.0"), out s);
            if (v)
                counterCopy.Total = s;
            counterCopy.Mono = counterCopy.Total;
            if (counterCopy.Total > 0)
                lstCounters.Add(counterCopy);
            Counter counterScan = new Counter(CounterType.Scan);
            v = Int32.TryParse(Snmp.ReadOID(this._ipAddress, this._community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.28"), out s);
            if (v)
                counterScan.Color = s;
            v = Int32.TryParse(Snmp.ReadOID(this._ipAddress, this._community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.29"), out s);
            if (v)
                counterScan.Mono = s;
            // Scan total is the sum of its two reads. For example, color 40 and mono 160 give 200.
            // The scan entry is added only when that sum is above zero.
            counterScan.Total = counterScan.Color + counterScan.Mono;
            if (counterScan.Total > 0)
                lstCounters.Add(counterScan);
            return lstCounters;
        }
    }
}
