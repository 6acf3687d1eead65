using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    /// <summary>
    /// Counter reading scheme with only a General counter, treated as all mono until a mono OID
    /// answers.
    /// </summary>
    public class CounterType20 : IRicohCounterBehavior
    {
        string _ipAddress;
        bool _isColor;
        string _community;
        public CounterType20(string ip, bool isColor, string snmpCommunity)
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
            // Mono starts equal to Total so that, if the next read fails, the device counts as
            // pure mono with zero colour.
            if (valRead) { item.Total = value; item.Mono = item.Total; }
            valRead = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.3"), out value); //Total de impresiones
            if (valRead) { item.Mono = value; item.Color = item.Total - item.Mono; }
            if (item.Total > 0) countList.Add(item);

            return countList;
        }
    }

}
