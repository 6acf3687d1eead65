/*
 * Gathers mono and colour usage counters over SNMP for this model and returns them for the
 * ISharpCounterBehavior contract. The constructor stores the address and community.
 * GetCountersList fills General, Print, Duplex and Copy counters in turn, each from a fresh
 * Counter. Print and Copy derive Total from their parts, while General and Duplex read Total
 * directly. Only types with a Total above zero are returned.
 */
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    public class MX2310U : ISharpCounterBehavior
    {
        /// <summary>
        /// Set once in the constructor and passed to every SNMP read.
        /// </summary>
        private string _ipAddress;
        private string _community;

        public MX2310U(string ip, string community)
        {
            _ipAddress = ip;
            _community = community;
        }

        public List<Counter> GetCountersList()
        {
            List<Counter> counterlist = new List<Counter>();

            int value = 0;
            bool res = false;

            //GENERAL

            Counter tmpcounter = new Counter(CounterType.General);

            // General reads Mono and Color from the vendor .5.4 branch, but its Total comes from
            // the standard marker life count. So Total is not their sum, and the inclusion test
            // below ignores Mono and Color.
            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.2385.1.1.19.2.1.3.5.4.61"), out value);
            if (res)
                tmpcounter.Mono = value;

            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.2385.1.1.19.2.1.3.5.4.63"), out value);
            if (res)
                tmpcounter.Color = value;

            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out value);
            if (res)
                tmpcounter.Total = value;

            if (tmpcounter.Total > 0)
                counterlist.Add(tmpcounter);

            //PRINT

            tmpcounter = new Counter(CounterType.Print);

            // Print Mono reads the .1.4.61 OID, while Print Color reads
            // .1.4.63.
            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.2385.1.1.19.2.1.3.1.4.61"), out value);
            if (res)
                tmpcounter.Mono = value;

            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.2385.1.1.19.2.1.3.1.4.63"), out value);
            if (res)
                tmpcounter.Color = value;

            // Print Total is the sum of the two parts, e.g. 250 mono plus 60 colour gives 310.
            tmpcounter.Total = tmpcounter.Mono + tmpcounter.Color;

            if (tmpcounter.Total > 0)
                counterlist.Add(tmpcounter);

            tmpcounter = new Counter(CounterType.Duplex);

            // Duplex is a single figure with no mono or colour split.
            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.2385.1.1.19.2.1.3.1.4.75"), out value);
            if (res)
                tmpcounter.Total = value;

            if (tmpcounter.Total > 0)
                counterlist.Add(tmpcounter);

            //COPY

            tmpcounter = new Counter(CounterType.Copy);

            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.2385.1.1.19.2.1.3.4.4.61"), out value);
            if (res)
                tmpcounter.Mono = value;

            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.2385.1.1.19.2.1.3.4.4.63"), out value);
            if (res)
                tmpcounter.Color = value;

            // Colour copies build up: .63 sets Color and .64 and .80 add to it, so 20, 5 and 3
            // give 28. A failed .63 leaves the constructed Color as the starting point.
            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.2385.1.1.19.2.1.3.4.4.64"), out value);
            if (res)
                tmpcounter.Color = tmpcounter.Color + value;

            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.2385.1.1.19.2.1.3.4.4.80"), out value);
            if (res)
                tmpcounter.Color = tmpcounter.Color + value;

            // With Mono 100 and Color 28, Total is 128. Zero in both parts leaves Copy out of the
            // list.
            tmpcounter.Total = tmpcounter.Mono + tmpcounter.Color;

            if (tmpcounter.Total > 0)
                counterlist.Add(tmpcounter);

            return counterlist;
        }
    }
}
