/*
 * Reads general, print and duplex counters for one device over SNMP. The print and duplex totals
 * are each the sum of a mono and a colour reading, and every counter is kept only when its total
 * is above zero.
 */
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.XeroxModelsRules
{
    public class XeroxPhaser8860 : IXeroxCounterBehavior
    {
        private string _ip;
        private string _community;
        public XeroxPhaser8860(string ip, string community)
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
            isValid = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out tmpInt);//impressao total
            if (isValid) { counter.Total = tmpInt; }
            if (counter.Total > 0) { list.Add(counter); }

            counter = new Counter(CounterType.Print);
            isValid = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.34"), out tmpInt);//impressao monocromatica
            if (isValid) { counter.Mono = tmpInt; }
            isValid = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.33"), out tmpInt);//impressao colorida
            // Color is assigned without checking isValid, and a failed TryParse sets tmpInt to 0,
            // so Color becomes 0 in that case.
            counter.Color = tmpInt;
            counter.Total = counter.Mono + counter.Color;
            if (counter.Total > 0) { list.Add(counter); }

            counter = new Counter(CounterType.Duplex);
            isValid = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.31"), out tmpInt);//impressao colorida duplex
            if (isValid) { counter.Color = tmpInt; }
            isValid = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.9"), out tmpInt);//impressao mono duplex
            if (isValid) { counter.Mono = tmpInt; }
            // Colour is read before mono here, which does not change the sum; for example, 120
            // colour plus 380 mono gives Total 500.
            counter.Total = counter.Mono + counter.Color;
            if (counter.Total > 0) { list.Add(counter); }

            return list;
        }
    }
}
