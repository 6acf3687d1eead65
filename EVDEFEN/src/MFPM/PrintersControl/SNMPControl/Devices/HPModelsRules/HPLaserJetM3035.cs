/*
 * Reads up to ten counters over SNMP from one device: General, Copy, Scan, received fax, a duplex
 * total summed from four OIDs, and five paper sizes, for thirteen Snmp.ReadOID calls per
 * GetCountersList. Each value goes through Int32.TryParse; unparsable text skips that reading, and
 * a counter enters the list only when its Total is above zero, in the order read. The class
 * summary maps each OID to its meaning.
 */
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.HPModelsRules
{
    /// <summary>
    /// .1.3.6.1.4.1.11.2.3.9.4.2.1.1.16.1.1.3.2.0       -- Frente - Verso
    /// .1.3.6.1.4.1.11.2.3.9.4.2.1.1.16.1.1.3.26.0      -- Frente - Verso
    /// .1.3.6.1.4.1.11.2.3.9.4.2.1.1.16.1.1.3.3.0       -- Frente - Verso
    /// .1.3.6.1.4.1.11.2.3.9.4.2.1.1.16.1.1.3.10.0      -- Frente - Verso
    /// 
    /// .1.3.6.1.4.1.11.2.3.9.4.2.1.2.2.1.63.0                -- Cópia
    /// .1.3.6.1.4.1.11.2.3.9.4.2.1.2.2.1.21.0                -- Scan
    /// .1.3.6.1.4.1.11.2.3.9.4.2.1.3.7.1.32.0                -- Recebimento de FAX
    /// .1.3.6.1.2.1.43.10.2.1.4.1.1                          -- Geral
    /// 
    /// .1.3.6.1.4.1.11.2.3.9.4.2.1.4.1.8.5.1.2.0             -- Letter
    /// .1.3.6.1.4.1.11.2.3.9.4.2.1.4.1.8.5.1.3.0             -- Folio
    /// .1.3.6.1.4.1.11.2.3.9.4.2.1.4.1.8.5.1.1.0             -- Executive
    /// .1.3.6.1.4.1.11.2.3.9.4.2.1.4.1.8.5.1.45.0            -- A5
    /// .1.3.6.1.4.1.11.2.3.9.4.2.1.4.1.8.5.1.26.0            -- A4
    /// </summary>
    public class HPLaserJetM3035 : IHPCounterBehavior
    {
        private string _ip;
        private string _community;
        public HPLaserJetM3035(string ip, string community)
        {
            _community = community;
            _ip = ip;
        }
        public List<Counter> GetCountersList()
        {
            List<Counter> lista = new List<Counter>();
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
            read = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.11.2.3.9.4.2.1.2.2.1.21.0"), out valor);
            if (read)
            {
                scan.Total = valor;
                // Scan, like the five paper-size counters below, keeps only Total; General, Copy,
                // fax and duplex also copy it into Mono.
                if (scan.Total > 0) lista.Add(scan);
            }

            //Get FAX
            Counter fax = new Counter(CounterType.FaxReceived);
            read = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.11.2.3.9.4.2.1.3.7.1.32.0"), out valor);
            if (read)
            {
                fax.Total = valor;
                fax.Mono = fax.Total;
                if (fax.Total > 0) lista.Add(fax);
            }

            //GetDuplex
            Counter duplex = new Counter(CounterType.Duplex);
            // The first duplex read assigns and the next three add, so a failed first read leaves
            // Total as constructed while later reads still add to it. Example: 1200, 300, 0 and 45
            // give 1545.
            read = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.11.2.3.9.4.2.1.1.16.1.1.3.2.0"), out valor);
            if (read)
            {
                duplex.Total = valor;
            }
            read = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.11.2.3.9.4.2.1.1.16.1.1.3.3.0"), out valor);
            if (read)
            {
                duplex.Total += valor;
            }
            read = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.11.2.3.9.4.2.1.1.16.1.1.3.10.0"), out valor);
            if (read)
            {
                duplex.Total += valor;
            }
            read = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.11.2.3.9.4.2.1.1.16.1.1.3.26.0"), out valor);
            if (read)
            {
                duplex.Total += valor;
            }
            // Mono is set from the sum even when it is not above zero; the check below still
            // leaves such a counter out.
            duplex.Mono = duplex.Total;
            if (duplex.Total > 0) lista.Add(duplex);


            //GetLetter
            Counter letter = new Counter(CounterType.Letter);
            // Per the summary, the paper-size OIDs differ only in the arc before the final 0: 2
            // Letter, 3 Folio (stored as Oficio), 1 Executive, 45 A5, 26 A4.
            read = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.11.2.3.9.4.2.1.4.1.8.5.1.2.0"), out valor);
            if (read)
            {
                letter.Total = valor;
                if (letter.Total > 0) lista.Add(letter);
            }
            //GetOficio
            Counter oficio = new Counter(CounterType.Oficio);
            read = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.11.2.3.9.4.2.1.4.1.8.5.1.3.0"), out valor);
            if (read)
            {
                oficio.Total = valor;
                if (oficio.Total > 0) lista.Add(oficio);
            }
            //GetExecutive
            Counter executive = new Counter(CounterType.Executive);
            read = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.11.2.3.9.4.2.1.4.1.8.5.1.1.0"), out valor);
            if (read)
            {
                executive.Total = valor;
                if (executive.Total > 0) lista.Add(executive);
            }
            //GetA5
            Counter A5 = new Counter(CounterType.A5);
            read = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.11.2.3.9.4.2.1.4.1.8.5.1.45.0"), out valor);
            if (read)
            {
                A5.Total = valor;
                if (A5.Total > 0) lista.Add(A5);
            }
            //GetA4
            Counter A4 = new Counter(CounterType.A4);
            read = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.11.2.3.9.4.2.1.4.1.8.5.1.26.0"), out valor);
            if (read)
            {
                A4.Total = valor;
                if (A4.Total > 0) lista.Add(A4);
            }
            // Callers cannot tell a failed read from a zero count, since both leave the counter
            // out.
            return lista;
        }
    }
}
