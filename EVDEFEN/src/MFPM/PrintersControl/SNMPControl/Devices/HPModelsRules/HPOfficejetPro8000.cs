/*
 * Reads the General page total over SNMP and, only when that succeeds, a color count used to split
 * it into Color and Mono.
 */
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.HPModelsRules
{
    public class HPOfficejetPro8000 : IHPCounterBehavior
    {
        string _ipAddress;
        string _community;
        public HPOfficejetPro8000(string ip, string community)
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
            read = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out valor);
            if (read)
            {
                geral.Total = valor;
                geral.Mono = geral.Total;
                // Nested so it runs only once Total is known; Mono becomes Total minus Color, e.g.
                // 1000 total and 250 color give Mono 750. A failed color read leaves Mono equal to
                // Total.
                read = Int32.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.11.2.3.9.4.2.1.4.1.2.7.0"), out valor);
                if (read)
                {
                    geral.Color = valor;
                    geral.Mono = geral.Total - geral.Color;
                }
                // The list is either empty or holds this one counter.
                if (geral.Total > 0) lista.Add(geral);
            }

            return lista;
        }
    }
}
