/*
 * Reads one Xerox model's counters by SNMP. The general counter's total is the Printer-MIB life
 * count and its mono value comes from a vendor OID. A second counter of type A3AndBiggerSizes is
 * read from another vendor OID. Each is returned only when its total is above zero.
 */
using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.XeroxModelsRules
{
    public class XeroxDocuColor1632 : IXeroxCounterBehavior
    {
        private string _ip = "";
        private string _community = "";

        public XeroxDocuColor1632(string ip, string community)
        {
            _ip = ip;
            _community = community;
        }

        public List<Counter> GetCountersList()
        {
            List<Counter> listCounters = new List<Counter>();
            int valorContador = 0;
            bool parse = false;

            Counter generalCounter = new Counter(CounterType.General);
            parse = int.TryParse(Snmp.ReadOID(this._ip, this._community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out valorContador);
            if (parse)
                generalCounter.Total = valorContador;

            parse = int.TryParse(Snmp.ReadOID(this._ip, this._community, ".1.3.6.1.4.1.253.8.53.13.2.1.8.101.20.2"), out valorContador);
            if (parse)
                generalCounter.Mono = valorContador;

            // Color is derived, not read. For example, a total of 10000 and mono of 7000 give
            // 3000. If the mono read fails, color becomes the total minus the unchanged mono
            // field.
            generalCounter.Color = generalCounter.Total - generalCounter.Mono;

            if (generalCounter.Total > 0)
                listCounters.Add(generalCounter);

            // Despite the variable name, this counter is created with type A3AndBiggerSizes.
            Counter printCounter = new Counter(CounterType.A3AndBiggerSizes);

            parse = int.TryParse(Snmp.ReadOID(this._ip, this._community, ".1.3.6.1.4.1.253.8.53.13.2.1.8.101.20.3"), out valorContador);
            if (parse)
                printCounter.Total = valorContador;

            if (printCounter.Total > 0)
                listCounters.Add(printCounter);

            return listCounters;
        }
    }
}
