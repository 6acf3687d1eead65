using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    public class CounterType32 : IRicohCounterBehavior
    {
        string _ipAddress;
        bool _isColor;
        string _community;
        public CounterType32(string ip, bool isColor, string snmpCommunity)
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
            if (valRead) item.Total = value;
            valRead = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.2"), out value); //Impresiones monocromaticas
            if (valRead) item.Mono = value;
            // Colour is only derived when the mono read succeeded.
            if (valRead) item.Color = item.Total - item.Mono;
            if (item.Total > 0) countList.Add(item);

            /*Impresora*/
            item = new Counter(CounterType.Print);
            valRead = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.2.0"), out value); //Total de impresiones
            if (valRead) item.Total = value;
            valRead = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.2"), out value); //Impresiones monocromaticas
            // For example, a Print total of 5200 and mono of 4700 give colour 500.
            if (valRead) { item.Mono = value; item.Color = item.Total - item.Mono; }
            if (item.Total > 0) countList.Add(item);

            /*Copiado*/
            item = new Counter(CounterType.Copy);
            valRead = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.4.0"), out value); //Total de impresiones
            if (valRead) item.Total = value;
            valRead = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.4"), out value); //Total de impresiones
            // Copy takes its mono figure from its own OID, and colour is set only when that read
            // parses.
            if (valRead) { item.Mono = value; item.Color = item.Total - item.Mono; }
            if (item.Total > 0) countList.Add(item);

            return countList;
        }
    }

}
