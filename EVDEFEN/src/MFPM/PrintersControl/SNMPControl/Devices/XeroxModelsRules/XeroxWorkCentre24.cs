/*
 * Reads two counters for one device over SNMP from a single OID group. The first is a general
 * counter whose colour count is derived as total minus mono; the second counts large paper sizes.
 * Each is added only when its total is above zero.
 */
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.XeroxModelsRules
{
    public class XeroxWorkCentre24 : IXeroxCounterBehavior
    {
        private string _ip;
        private string _community;
        public XeroxWorkCentre24(string ip, string community)
        {
            _ip = ip;
            _community = community;
        }

        public List<Counter> GetCountersList()
        {
            List<Counter> list = new List<Counter>();
            
            int tmpInt = 0;
            bool isValid = false;
            Counter counter = new Counter();

            //Impressao Geral - Preto, Colorido e Total
            counter = new Counter(CounterType.General);
            isValid = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.101.20.4"), out tmpInt);//impressao total
            if (isValid) { counter.Total = tmpInt; }
            isValid = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.101.20.1"), out tmpInt);//impressao monocromatica
            if (isValid) { counter.Mono = tmpInt; }
            // With total 900 and mono 650, Color is 250. A failed mono parse leaves Mono as the
            // Counter started.
            counter.Color = counter.Total - counter.Mono;
            if (counter.Total > 0) { list.Add(counter); }

            counter = new Counter(CounterType.A3AndBiggerSizes);
            isValid = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.101.20.3"), out tmpInt);//A3 e maiores
            if (isValid) { counter.Total = tmpInt; }
            if (counter.Total > 0) { list.Add(counter); }

            return list;
        }
    }
}
