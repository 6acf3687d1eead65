/*
 * Reads a device's usage counters over SNMP and returns them as General, Print and Copy Counter
 * entries. The constructor keeps the address and community string, and GetCountersList passes both
 * to Snmp.ReadOID for every OID, parsing each reply with int.TryParse so that a missing or
 * non-numeric reply leaves that field untouched. Within each group, colour is the group's total
 * minus its mono figure. A group is returned only when its total is positive.
 */
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    public class CounterType19 : IRicohCounterBehavior
    {
        string _ipAddress;
        bool _isColor;
        string _community;
        /// <summary>
        /// Stores the address and community that every read in GetCountersList sends to
        /// Snmp.ReadOID.
        /// </summary>
        public CounterType19(string ip, bool isColor, string snmpCommunity)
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

            Counter item = new Counter(CounterType.General);
            // The General total comes from the standard Printer MIB marker life count. The shared
            // value and valRead locals are overwritten by each read, so every if tests only the
            // read just above it.
            valRead = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out value);
            if (valRead) item.Total = value;
            valRead = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.1.14"), out value); //Scaner
            if (valRead) item.Mono = value;
            // Colour is derived as Total minus Mono only when the Mono read succeeded; for example
            // Total 5000 and Mono 3200 gives Colour 1800.
            if (valRead) item.Color = item.Total - item.Mono;
            if (item.Total > 0) countList.Add(item);

            item = new Counter(CounterType.Print);
            valRead = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.8"), out value); //Impresiones monocromaticas
            if (valRead) item.Total = value;
            valRead = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.9"), out value); //Impresiones monocromaticas
            if (valRead) item.Mono = value;
            if (valRead) item.Color = item.Total - item.Mono;
            if (item.Total > 0) countList.Add(item);

            item = new Counter(CounterType.Copy);
            valRead = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.4.0"), out value); //Copiado
            if (valRead) item.Total = value;
            valRead = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.3"), out value); //Copiado
            if (valRead) item.Mono = value;
            if (valRead) item.Color = item.Total - item.Mono;
            if (item.Total > 0) countList.Add(item);

            return countList;
        }
    }
}
