/*
 * Returns general, print and copy counters for one device, each read from a single SNMP OID and
 * booked wholly as mono. The list keeps that order and omits any category whose total is not
 * positive. No color figures are read, so Color stays at the Counter default.
 */
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    public class CounterType18 : IRicohCounterBehavior
    {
        private String _ipAddress;
        private bool _isColor;
        private String _community;
        public CounterType18(String ip, bool isColor, String snmpCommunity)
        {
            this._ipAddress = ip;
            this._isColor = isColor;
            this._community = snmpCommunity;
        }

        /// <summary>
        /// Every call re-reads the three OIDs with the stored address and community. The guarded
        /// assignments stop a failed read from replacing a field with the 0 that TryParse outputs.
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
            counterGeneral.Mono = counterGeneral.Total;
            if (counterGeneral.Total > 0)
            {
                lstCounters.Add(counterGeneral);
            }
            Counter scPrint = new Counter(CounterType.Print);
            v = Int32.TryParse(Snmp.ReadOID(this._ipAddress, this._community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.8"), out s);
            if (v)
                scPrint.Total = s;
            // For example, a print reading of 4,321 yields Total 4,321 and Mono 4,321.
            scPrint.Mono = scPrint.Total;
            if (scPrint.Total > 0)
            {
                lstCounters.Add(scPrint);
            }
            Counter scCopy = new Counter(CounterType.Copy);
            v = Int32.TryParse(Snmp.ReadOID(this._ipAddress, this._community, ".1.3.6.1.4.1.367.3.2.1.2.19.4.0"), out s);
            if (v)
                scCopy.Total = s;
            scCopy.Mono = scCopy.Total;
            if (scCopy.Total > 0)
            {
                lstCounters.Add(scCopy);
            }
            return lstCounters;
        }
    }
}
