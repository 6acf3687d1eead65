using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    public class CounterType24 : IRicohCounterBehavior
    {
        string _ipAddress;
        bool _isColor;
        string _community;
        public CounterType24(string ip, bool isColor, string snmpCommunity)
        {
            _ipAddress = ip;
            _isColor = isColor;
            _community = snmpCommunity;
        }

        public List<Counter> GetCountersList()
        {
            List<Counter> countList = new List<Counter>();
            int value = 0;
            bool valRead = false;

            /*Equipo*/
            Counter item = new Counter(CounterType.General);
            valRead = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out value);
            // Mono defaults to the whole total, so a failed second read leaves everything counted
            // as mono.
            if (valRead) { item.Total = value; item.Mono = item.Total; }
            valRead = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.3"), out value); //Total de impresiones
            if (valRead) { item.Mono = value; item.Color = item.Total - item.Mono; }
            if (item.Total > 0) countList.Add(item);

            /*Dúplex*/
            Counter item2 = new Counter(CounterType.Duplex);
            valRead = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.29"), out value); //Total de impresiones dúplex BNY
            if (valRead) item2.Total = value;
            if (item2.Total > 0) countList.Add(item2);

            /*A3*/
            Counter item3 = new Counter(CounterType.A3);
            valRead = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.28"), out value); //Total de impresiones A3
            if (valRead) item3.Total = value;
            valRead = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.15"), out value); //Total de impresiones A3 Color
            // The A3 split runs the other way from General: an A3 total of 700 with 150 colour
            // gives mono 550.
            if (valRead) { item3.Color = value; item3.Mono = item3.Total - item3.Color; }
            if (item3.Total > 0) countList.Add(item3);

            return countList;
        }
    }

}
