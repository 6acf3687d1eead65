/*
 * Reads three counters over SNMP from the device at _ip with the given community string: General,
 * Copy and Scan, in that order. A counter is returned only if the text from Snmp.ReadOID parses as
 * an int above zero.
 */
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.HPModelsRules
{
    public class HPLaserJet9040 : IHPCounterBehavior
    {
        private string _ip;
        private string _community;
        public HPLaserJet9040(string ip, string community)
        {
            _community = community;
            _ip = ip;
        }

        public List<Counter> GetCountersList()
        {
            List<Counter> lista = new List<Counter>();
            // Reused by every read; a failed TryParse sets it to 0, but a failed read is never
            // stored.
            int valor = 0;
            bool read = false;

            //Get General Counter
            Counter geral = new Counter(CounterType.General);
            read = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out valor);
            if (read)
            {
                geral.Total = valor;
                geral.Mono = geral.Total;
                if (geral.Total > 0) lista.Add(geral);

            }
            //Get Copy Counter
            Counter copy = new Counter(CounterType.Copy);
            read = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.11.2.3.9.4.2.1.2.2.1.63.0"), out valor);
            if (read)
            {
                copy.Total = valor;
                copy.Mono = copy.Total;
                if (copy.Total > 0) lista.Add(copy);
            }
            //Get Scan Counter
            Counter scan = new Counter(CounterType.Scan);
            // Unlike General and Copy, Scan sets only Total and leaves Mono as the Counter was
            // constructed.
            read = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.11.2.3.9.4.2.1.2.2.1.21.0"), out valor);
            if (read)
            {
                scan.Total = valor;
                if (scan.Total > 0) lista.Add(scan);
            }

            return lista;
        }
    }
}
