/*
 * Reads a general and a print counter from one device over SNMP and returns those with a positive
 * total. The general counter takes total, mono and color from three separate OIDs, so its color is
 * not derived and the three values need not add up. Print color is derived as total minus mono.
 * Each GetCountersList call reads five OIDs afresh.
 */
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    public class CounterType12 : IRicohCounterBehavior
    {
        private String _ipAddress;
        private bool _isColor;
        private String _community;
        public CounterType12(String ip, bool isColor, String snmpCommunity)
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
            // General mono and color are stored as reported, and nothing checks them against
            // Total. For example, readings of 1000, 700 and 250 are kept exactly as they are.
            v = Int32.TryParse(Snmp.ReadOID(this._ipAddress, this._community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.8"), out s);
            if (v)
                counterGeneral.Mono = s;
            v = Int32.TryParse(Snmp.ReadOID(this._ipAddress, this._community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.7"), out s);
            if (v)
                counterGeneral.Color = s;
            if (counterGeneral.Total > 0)
            {
                lstCounters.Add(counterGeneral);
            }
            Counter counterPrint = new Counter(CounterType.Print);
            v = Int32.TryParse(Snmp.ReadOID(this._ipAddress, this._community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.2"), out s);
            if (v)
                counterPrint.Total = s;
            v = Int32.TryParse(Snmp.ReadOID(this._ipAddress, this._community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.3"), out s);
            if (v)
                counterPrint.Mono = s;
            // For example, a print total of 800 with 650 mono yields 150 color.
            counterPrint.Color = counterPrint.Total - counterPrint.Mono;
            if (counterPrint.Total > 0)
            {
                lstCounters.Add(counterPrint);
            }
            return lstCounters;
        }
    }
}
