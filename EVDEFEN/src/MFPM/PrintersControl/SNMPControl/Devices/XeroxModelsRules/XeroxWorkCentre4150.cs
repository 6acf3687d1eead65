/*
 * Reads seven counters for one device over SNMP: general, print, copy, fax received, fax sent,
 * duplex and A4. For each one, Total is copied into Mono. The duplex and A4 totals each combine
 * two readings, one from the print group of OIDs and one from the copy group. A counter is
 * returned only when its final total is above zero.
 */
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.XeroxModelsRules
{
    public class XeroxWorkCentre4150 : IXeroxCounterBehavior
    {
        private string _ip;
        private string _community;
        public XeroxWorkCentre4150(string ip, string community)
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
            // Mono mirrors Total for every counter in this method, and Color is left as the
            // Counter started.
            counter.Mono = counter.Total;
            if (counter.Total > 0) { list.Add(counter); }

            counter = new Counter(CounterType.Print);
            isValid = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.7"), out tmpInt);//impressao impressao
            if (isValid) { counter.Total = tmpInt; }
            counter.Mono = counter.Total;
            if (counter.Total > 0) { list.Add(counter); }

            counter = new Counter(CounterType.Copy);
            isValid = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.6.20.3"), out tmpInt);//duplicacao - copia
            if (isValid) { counter.Total = tmpInt; }
            counter.Mono = counter.Total;
            if (counter.Total > 0) { list.Add(counter); }

            counter = new Counter(CounterType.FaxReceived);
            // The fax counters come from a different OID group than the print and copy readings.
            isValid = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.9.20.14"), out tmpInt);//fax recebido
            if (isValid) { counter.Total = tmpInt; }
            counter.Mono = counter.Total;
            if (counter.Total > 0) { list.Add(counter); }

            counter = new Counter(CounterType.FaxSent);
            isValid = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.9.20.13"), out tmpInt);//fax enviado
            if (isValid) { counter.Total = tmpInt; }
            counter.Mono = counter.Total;
            if (counter.Total > 0) { list.Add(counter); }

            counter = new Counter(CounterType.Duplex);
            isValid = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.9"), out tmpInt);//impressao mono duplex
            if (isValid) { counter.Total = tmpInt; }
            isValid = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.6.20.5"), out tmpInt);//impressao mono duplex copias
            // The copy reading is added with +=, so print duplex 400 and copy duplex 150 give 550.
            // If the first parse fails, the copy reading is added to the Counter's starting value.
            if (isValid) { counter.Total += tmpInt; }
            counter.Mono = counter.Total;
            if (counter.Total > 0) { list.Add(counter); }

            counter = new Counter(CounterType.A4);
            isValid = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.8"), out tmpInt);//impressao A4 Scanner
            if (isValid) { counter.Total = tmpInt; }
            isValid = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.6.20.4"), out tmpInt);//impressao A4 copias
            // A4 uses the same sum of printed and copied pages; for example, 2000 plus 700 gives
            // 2700.
            if (isValid) { counter.Total += tmpInt; }
            counter.Mono = counter.Total;
            if (counter.Total > 0) { list.Add(counter); }

            return list;
        }
    }
}
