/*
 * Reads a short set of usage counters over SNMP for this model: General and Scan only, in that
 * order. The constructor stores the address and community used by each Snmp.ReadOID call. Each
 * reply is parsed with int.TryParse. A type is returned only when its Total is above zero.
 */
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    public class MXM264N : ISharpCounterBehavior
    {
        private string _ipAddress;
        private string _community;

        public MXM264N(string ip, string community)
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

            // General fills Mono and Color from the vendor .5.4 branch but takes Total from the
            // standard marker life count. Inclusion therefore depends on that count alone.
            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.2385.1.1.19.2.1.3.5.4.61"), out value);
            if (res)
                tmpcounter.Mono = value;

            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.2385.1.1.19.2.1.3.5.4.63"), out value);
            if (res)
                tmpcounter.Color = value;

            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out value);
            if(res)
                tmpcounter.Total = value;

            if (tmpcounter.Total > 0)
                counterlist.Add(tmpcounter);

            //SCAN

            tmpcounter = new Counter(CounterType.Scan);

            // Scan mono and colour come from the .8.4 branch; a failed read leaves that part as
            // constructed.
            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.2385.1.1.19.2.1.3.8.4.51"), out value);
            if (res)
                tmpcounter.Mono = value;

            res = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.2385.1.1.19.2.1.3.8.4.53"), out value);
            if (res)
                tmpcounter.Color = value;

            // Scan Total is derived: 50 mono plus 15 colour gives 65.
            tmpcounter.Total = tmpcounter.Mono + tmpcounter.Color;

            if (tmpcounter.Total > 0)
                counterlist.Add(tmpcounter);

            return counterlist;
        }
    }
}
