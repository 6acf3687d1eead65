/*
 * Collects general, print and copy counters for one device over SNMP and returns only those whose
 * total is positive. For each category it reads a total and a mono figure from two OIDs and
 * derives color as their difference instead of reading it. The constructor just keeps the address
 * and community. Each GetCountersList call makes six new reads and returns a new list.
 */
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    public class CounterType10 : IRicohCounterBehavior
    {
        private String _ipAddress;
        private bool _isColor;
        private String _community;
        public CounterType10(String ip, bool isColor, String snmpCommunity)
        {
            this._ipAddress = ip;
            this._isColor = isColor;
            this._community = snmpCommunity;
        }

        /// <summary>
        /// When a reply does not parse, the guarded assignment is skipped and that field keeps its
        /// Counter-constructor value. The derived color is then computed from that value instead.
        /// </summary>
        public List<Counter> GetCountersList()
        {
            List<Counter> lstCounters = new List<Counter>();
            Int32 s = 0;
            Boolean v = false;
            Counter counterGeneral = new Counter(CounterType.General);
            v = Int32.TryParse(Snmp.ReadOID(this._ipAddress, this._community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out s);
            if (v)
                counterGeneral.Total = s;
            v = Int32.TryParse(Snmp.ReadOID(this._ipAddress, this._community, ".1.3.6.1.4.1.367.3.2.1.2.19.1.12"), out s);
            if (v)
                counterGeneral.Mono = s;
            // Color is Total minus Mono. For example, a total of 12,000 with 9,500 mono gives
            // 2,500 color. If Mono is larger than Total, the negative result is stored unchanged.
            counterGeneral.Color = counterGeneral.Total - counterGeneral.Mono;
            if (counterGeneral.Total > 0)
            {
                lstCounters.Add(counterGeneral);
            }
            Counter counterPrint = new Counter(CounterType.Print);
            v = Int32.TryParse(Snmp.ReadOID(this._ipAddress, this._community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.6"), out s);
            if (v)
                counterPrint.Total = s;
            v = Int32.TryParse(Snmp.ReadOID(this._ipAddress, this._community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.7"), out s);
            if (v)
                counterPrint.Mono = s;
            counterPrint.Color = counterPrint.Total - counterPrint.Mono;
            if (counterPrint.Total > 0)
            {
                lstCounters.Add(counterPrint);
            }
            Counter counterCopy = new Counter(CounterType.Copy);
            // The copy total and copy mono come from different OID branches but are combined the
            // same way as general and print.
            v = Int32.TryParse(Snmp.ReadOID(this._ipAddress, this._community, ".1.3.6.1.4.1.367.3.2.1.2.19.4.0"), out s);
            if (v)
                counterCopy.Total = s;
            v = Int32.TryParse(Snmp.ReadOID(this._ipAddress, this._community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.3"), out s);
            if (v) 
                counterCopy.Mono = s;
            counterCopy.Color = counterCopy.Total - counterCopy.Mono;
            if (counterCopy.Total > 0)
            {
                lstCounters.Add(counterCopy);
            }
            return lstCounters;
        }
    }
}
