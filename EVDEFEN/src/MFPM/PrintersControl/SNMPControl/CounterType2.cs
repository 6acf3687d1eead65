using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    public class CounterType2 : IRicohCounterBehavior
    {
        string _ipAddress;
        bool _isColor;
        string _community;
        public CounterType2(string ip, bool isColor, string snmpCommunity)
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
            valRead = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.8"), out value); //Impresión monocromática
            if (valRead) item.Mono = value;
            valRead = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.7"), out value); //Impresión Color
            // Here colour is read rather than derived, so General's mono plus colour need not
            // equal its total.
            if (valRead) item.Color = value;
            if (item.Total > 0) countList.Add(item);

            /*Impresora*/
            item = new Counter(CounterType.Print);
            valRead = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.2"), out value); //Total de impresiones
            if (valRead) item.Total = value;
            valRead = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.3"), out value); //Total de impresiones
            // Mono and colour are set together, and only on a good read; for example, total 8000
            // and mono 6500 give colour 1500.
            if (valRead)
            {
                item.Mono = value;
                item.Color = item.Total - item.Mono;
            }
            if (item.Total > 0) countList.Add(item);

            return countList;
        }
    }
}
