using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    public class CounterType29 : IRicohCounterBehavior
    {
        string _ipAddress;
        bool _isColor;
        string _community;
        public CounterType29(string ip, bool isColor, string snmpCommunity)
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
            valRead = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.22"), out value); //Scaner
            // Mono and colour change only on a good read; total 15000 and mono 12500 give colour
            // 2500.
            if (valRead) { item.Mono = value; item.Color = item.Total - item.Mono; }
            if (item.Total > 0) countList.Add(item);

            item = new Counter(CounterType.Print);
            valRead = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.8"), out value); //Impresiones monocromaticas
            if (valRead) item.Total = value;
            valRead = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.9"), out value); //Impresiones monocromaticas
            if (valRead) { item.Mono = value; item.Color = item.Total - item.Mono; }
            if (item.Total > 0) countList.Add(item);

            item = new Counter(CounterType.Copy);
            valRead = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.4.0"), out value); //Copiado
            if (valRead) item.Total = value;
            valRead = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.3"), out value); //Copiado
            // If the copy total read fails but this read succeeds, colour is computed from the
            // total the new Counter started with.
            if (valRead) { item.Mono = value; item.Color = item.Total - item.Mono; }
            if (item.Total > 0) countList.Add(item);

            return countList;
        }
    }

}
