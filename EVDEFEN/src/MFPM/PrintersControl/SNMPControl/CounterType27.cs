/*
 * Collects general, print, copy and scan counters for one device over SNMP. General, print and
 * copy each read a total and a mono value and derive color as the difference, while scan reads
 * color and mono and sums them. Counters with a total that is not positive are omitted. Every call
 * queries the device again through the stored address and community.
 */
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    public class CounterType27 : IRicohCounterBehavior
    {
        private String _ipAddress;
        private bool _isColor;
        private String _community;

        public CounterType27(String ip, bool isColor, String snmpCommunity)
        {
            this._ipAddress = ip;
            this._isColor = isColor;
            this._community = snmpCommunity;
        }

        public List<Counter> GetCountersList()
        {
            List<Counter> lstCounters = new List<Counter>();
            Int32 s = 0;
            Boolean v = false;
            Counter counterGeneral = new Counter(CounterType.General);
            v = Int32.TryParse(Snmp.ReadOID(this._ipAddress, this._community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out s);
            if (v)
                counterGeneral.Total = s;
            // Color is computed inside the same guard as Mono, so it is derived only when the mono
            // read succeeds. Otherwise Color keeps its initial value instead of being worked out
            // from an unset Mono.
            v = Int32.TryParse(Snmp.ReadOID(this._ipAddress, this._community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.22"), out s);
            if (v)
            {
                counterGeneral.Mono = s;
                // For example, Total 10,000 and Mono 8,800 give Color 1,200.
                counterGeneral.Color = counterGeneral.Total - counterGeneral.Mono;
            }
            if (counterGeneral.Total > 0)
                lstCounters.Add(counterGeneral);
            Counter counterPrint = new Counter(CounterType.Print);
            v = Int32.TryParse(Snmp.ReadOID(this._ipAddress, this._community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.8"), out s);
            if (v)
                counterPrint.Total = s;
            v = Int32.TryParse(Snmp.ReadOID(this._ipAddress, this._community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.9"), out s);
            if (v)
            {
                counterPrint.Mono = s;
                counterPrint.Color = counterPrint.Total - counterPrint.Mono;
            }
            if (counterPrint.Total > 0)
                lstCounters.Add(counterPrint);
            Counter counterCopy = new Counter(CounterType.Copy);
            v = Int32.TryParse(Snmp.ReadOID(this._ipAddress, this._community, ".1.3.6.1.4.1.367.3.2.1.2.19.4.0"), out s);
            if (v)
                counterCopy.Total = s;
            // Copy total and copy mono come from different OID branches. If the total read fails,
            // color is still computed from Total's initial value whenever mono succeeds.
            v = Int32.TryParse(Snmp.ReadOID(this._ipAddress, this._community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.3"), out s);
            if (v)
            {
                counterCopy.Mono = s;
                counterCopy.Color = counterCopy.Total - counterCopy.Mono;
            }
            if (counterCopy.Total > 0)
                lstCounters.Add(counterCopy);
            Counter counterScan = new Counter(CounterType.Scan);
            v = Int32.TryParse(Snmp.ReadOID(this._ipAddress, this._community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.76"), out s);
            if (v)
                counterScan.Color = s;
            v = Int32.TryParse(Snmp.ReadOID(this._ipAddress, this._community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.77"), out s);
            if (v)
                counterScan.Mono = s;
            // Scan works the other way round: its total is the sum of the parts. For example, 150
            // color and 850 mono give 1,000.
            counterScan.Total = counterScan.Color + counterScan.Mono;
            if (counterScan.Total > 0)
                lstCounters.Add(counterScan);
            return lstCounters;
        }
    }
}
