/*
 * Reads general and print counters for one device over SNMP and returns those whose total is
 * positive. Each counter is a total and a mono value, and color is derived as total minus mono.
 * The general counter's mono and the print counter's mono are read from the same OID, so both hold
 * the same mono figure.
 */
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    public class CounterType15 : IRicohCounterBehavior
    {
        private String _ipAddress;
        private bool _isColor;
        private String _community;

        public CounterType15(String ip, bool isColor, String snmpCommunity)
        {
            this._ipAddress = ip;
            // _isColor is set to true regardless of the isColor value the caller passes.
            this._isColor = true;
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
            v = Int32.TryParse(Snmp.ReadOID(this._ipAddress, this._community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.3"), out s);
            if (v)
                counterGeneral.Mono = s;
            // For example, a general total of 3,000 with 2,400 mono gives 600 color. Any read that
            // fails leaves its field at the Counter default.
            counterGeneral.Color = counterGeneral.Total - counterGeneral.Mono;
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
            counterPrint.Color = counterPrint.Total - counterPrint.Mono;
            if (counterPrint.Total > 0)
            {
                lstCounters.Add(counterPrint);
            }
            return lstCounters;
        }
    }
}
