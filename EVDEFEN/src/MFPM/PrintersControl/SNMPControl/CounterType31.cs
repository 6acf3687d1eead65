using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    public class CounterType31: IRicohCounterBehavior
    {
        string _ipAddress;
        bool _isColor;
        string _community;
        public CounterType31(string ip, bool isColor, string snmpCommunity)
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
            // Mono is assigned from Total whether or not the read parsed, which keeps the two
            // equal.
            item.Mono = item.Total;
            if (item.Total > 0) countList.Add(item);

            /*Impresora*/
            item = new Counter(CounterType.Print);
            valRead = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.2.0"), out value); //Total de impresiones
            if (valRead) item.Total = value;
            item.Mono = item.Total;
            if (item.Total > 0) countList.Add(item);

            /*Copiado*/
            item = new Counter(CounterType.Copy);
            valRead = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.4.0"), out value); //Total de impresiones
            if (valRead) item.Total = value;
            item.Mono = item.Total;
            if (item.Total > 0) countList.Add(item);

            return countList;
        }
    }

}
