/*
 * Reads three counters for one device over SNMP: a general total, a print counter and a duplex
 * counter. The print total is the sum of separate mono and colour readings, and each counter is
 * returned only when its total is above zero.
 */
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.XeroxModelsRules
{
    public class XeroxPhaser6300DN : IXeroxCounterBehavior
    {
        private string _ip;
        private string _community;
        public XeroxPhaser6300DN(string ip, string community)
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
            if (counter.Total > 0) { list.Add(counter); }

            counter = new Counter(CounterType.Print);
            isValid = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.34"), out tmpInt);
            if (isValid) { counter.Mono = tmpInt; }
            isValid = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.33"), out tmpInt);
            if (isValid) { counter.Color = tmpInt; }
            // Either half that fails to parse keeps the Counter's starting value. For example,
            // mono 800 and colour 200 give Total 1000.
            counter.Total = counter.Mono + counter.Color;
            if (counter.Total > 0) { list.Add(counter); }

            counter = new Counter(CounterType.Duplex);
            isValid = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.16"), out tmpInt);
            if (isValid) { counter.Mono = tmpInt; }
            // Duplex reads only a mono value and copies it into Total.
            counter.Total = counter.Mono;
            if (counter.Total > 0) { list.Add(counter); }

            return list;
        }
    }
}
