/*
 * Reads usage counters over SNMP for a device that splits print and copy counts into mono and
 * colour. GetCountersList builds General, Print, Duplex and Copy counters in that order. For Print
 * and Copy it reads the parts separately and derives Total as their sum. General and Duplex take
 * Total from a single OID. Any type whose Total is not above zero is left out of the returned
 * list.
 */
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    public class MX2010U : ISharpCounterBehavior
    {
        /// <summary>
        /// Address and community string used by every ReadOID call.
        /// </summary>
        private string _ipAddress;
        private string _community;

        public MX2010U(string ip, string community)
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

            // General takes only Total, from the standard Printer-MIB marker life count; Mono and
            // Color are not read for it.
            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out value);
            if (res)
                tmpcounter.Total = value;

            if (tmpcounter.Total > 0)
                counterlist.Add(tmpcounter);

            //PRINT

            tmpcounter = new Counter(CounterType.Print);

            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.2385.1.1.19.2.1.3.1.4.61"), out value);
            if (res)
                tmpcounter.Mono = value;

            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.2385.1.1.19.2.1.3.1.4.63"), out value);
            if (res)
                tmpcounter.Color = value;

            // Total is derived, not read: Mono 300 and Color 40 give 340. A failed read leaves
            // that part as constructed, and the sum then uses that value.
            tmpcounter.Total = tmpcounter.Mono + tmpcounter.Color;

            if (tmpcounter.Total > 0)
                counterlist.Add(tmpcounter);

            tmpcounter = new Counter(CounterType.Duplex);

            // Duplex has no colour split; Total comes straight from one vendor OID.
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

            // Copy colour builds up over three OIDs: .63 sets Color, then .64 and .80 are added.
            // For example 20 + 5 + 3 gives Color 28. If .63 fails, the additions start from the
            // constructed Color.
            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.2385.1.1.19.2.1.3.4.4.64"), out value);
            if (res)
                tmpcounter.Color = tmpcounter.Color + value;

            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.2385.1.1.19.2.1.3.4.4.80"), out value);
            if (res)
                tmpcounter.Color = tmpcounter.Color + value;

            // With Mono 100 and the Color of 28 above, Total is 128.
            tmpcounter.Total = tmpcounter.Mono + tmpcounter.Color;

            if (tmpcounter.Total > 0)
                counterlist.Add(tmpcounter);

            return counterlist;
        }
    }
}
