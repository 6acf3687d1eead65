/*
 * Reads four counters for a device over SNMP, in this order: general, copy, print and received
 * fax, each from one OID. Every count is booked entirely as mono, and color is left at whatever
 * the Counter constructor set. Only counters with a positive total are returned, so the list holds
 * zero to four entries in that fixed order.
 */
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    public class CounterType17 : IRicohCounterBehavior
    {
        private String _ipAddress;
        private bool _isColor;
        private String _community;
        public CounterType17(String ip, bool isColor, String snmpCommunity)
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
            // Mono is copied from Total after the guarded read. When the read fails, Mono
            // therefore takes Total's initial value rather than keeping its own.
            counterGeneral.Mono = counterGeneral.Total;
            if (counterGeneral.Total > 0)
            {
                lstCounters.Add(counterGeneral);
            }
            Counter scCopy = new Counter(CounterType.Copy);
            v = Int32.TryParse(Snmp.ReadOID(this._ipAddress, this._community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.3"), out s);
            if (v)
                scCopy.Total = s;
            scCopy.Mono = scCopy.Total;
            if (scCopy.Total > 0)
            {
                lstCounters.Add(scCopy);
            }
            Counter scPrint = new Counter(CounterType.Print);
            v = Int32.TryParse(Snmp.ReadOID(this._ipAddress, this._community, ".1.3.6.1.4.1.367.3.2.1.2.19.2.0"), out s);
            if (v)
                scPrint.Total = s;
            scPrint.Mono = scPrint.Total;
            if (scPrint.Total > 0)
            {
                lstCounters.Add(scPrint);
            }
            // Received faxes are read from their own OID and reported as a separate FaxReceived
            // category, not folded into copy or print.
            Counter scFaxReceived = new Counter(CounterType.FaxReceived);
            v = Int32.TryParse(Snmp.ReadOID(this._ipAddress, this._community, ".1.3.6.1.4.1.367.3.2.1.2.19.3.0"), out s);
            if (v)
                scFaxReceived.Total = s;
            scFaxReceived.Mono = scFaxReceived.Total;
            if (scFaxReceived.Total > 0)
            {
                lstCounters.Add(scFaxReceived);
            }
            return lstCounters;
        }
    }
}
