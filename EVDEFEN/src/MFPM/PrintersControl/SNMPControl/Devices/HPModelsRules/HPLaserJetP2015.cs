/*
 * Reads two counters over SNMP, the General page total and a duplex count, each with Mono set
 * equal to Total. A counter is returned only when its text parses as an int above zero, so the
 * list holds zero, one or two items.
 */
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.HPModelsRules
{
    public class HPLaserJetP2015 : IHPCounterBehavior
    {
        string _ipAddress;
        string _community;
        public HPLaserJetP2015(string ip, string community)
        {
            _ipAddress = ip;
            _community = community;
        }
        public List<Counter> GetCountersList()
        {
            List<Counter> lista = new List<Counter>();
            int valor = 0;
            bool read = false;

            Counter geral = new Counter(CounterType.General);
            // The two reads are independent; a failed General read does not stop the duplex read.
            read = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out valor);
            if (read)
            {
                geral.Total = valor;
                geral.Mono = geral.Total;
                if (geral.Total > 0) lista.Add(geral);

            }

            Counter duplex = new Counter(CounterType.Duplex);
            read = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.11.2.3.9.4.2.1.4.1.2.22.0"), out valor);
            if (read)
            {
                duplex.Total = valor;
                duplex.Mono = duplex.Total;
                if (duplex.Total > 0) lista.Add(duplex);
            }
            return lista;
        }
    }
}
