/*
 * Reads five counters for one device over SNMP: general, print, copy, fax received and duplex,
 * each from its own OID. Each reading is parsed into Total, and a counter is added only when Total
 * is above zero. A device that reports zero or unparseable values everywhere therefore yields an
 * empty list. Mono and Color are not set in this method.
 */
using System;
using System.Collections.Generic;
using EVDEFEN.Commons.Core.EnumsControl;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.XeroxModelsRules
{
    public class XeroxPhaser3635MFP : IXeroxCounterBehavior
    {
        private string _ip;
        private string _community;
        public XeroxPhaser3635MFP(string ip, string community)
        {
            _ip = ip;
            _community = community;
        }

        public List<Counter> GetCountersList()
        {
            List<Counter> list = new List<Counter>();

            int tmpInt = 0;
            bool isValid = false;
            Counter counter = new Counter(CounterType.General);
            isValid = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.1"), out tmpInt);
            if (isValid) { counter.Total = tmpInt; }
            // A failed parse leaves Total as the new Counter started. The returned list follows
            // the read order, with non-positive entries skipped.
            if (counter.Total > 0) { list.Add(counter); }

            counter = new Counter(CounterType.Print);
            isValid = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.15"), out tmpInt);
            if (isValid) { counter.Total = tmpInt; }
            if (counter.Total > 0) { list.Add(counter); }

            counter = new Counter(CounterType.Copy);
            isValid = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.6.20.15"), out tmpInt);
            if (isValid) { counter.Total = tmpInt; }
            if (counter.Total > 0) { list.Add(counter); }

            counter = new Counter(CounterType.FaxReceived);
            isValid = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.67"), out tmpInt);
            if (isValid) { counter.Total = tmpInt; }
            if (counter.Total > 0) { list.Add(counter); }

            counter = new Counter(CounterType.Duplex);
            isValid = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.39"), out tmpInt);
            if (isValid) { counter.Total = tmpInt; }
            if (counter.Total > 0) { list.Add(counter); }

            return list;
        }
    }
}
