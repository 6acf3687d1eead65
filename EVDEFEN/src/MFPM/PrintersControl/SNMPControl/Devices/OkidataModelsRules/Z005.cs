/*
 * Reads page counters over SNMP and returns one Counter per category with a positive total. These
 * are a general counter from the standard life-count object, six paper-size counters from a vendor
 * table, and a duplex counter summed across that table. Each size counter takes its color count
 * from column 3 and its mono count from column 4, and the row suffix selects the size. Non-numeric
 * replies are skipped through int.TryParse, but exceptions from Snmp.ReadOID are not caught here.
 * Categories are appended in a fixed order, and any with a total of zero or less is left out.
 */
namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.OkidataModelsRules
{
    public class Z005 : IOkidataCountersBehavior
    {
        private string _ip, _community;
        public Z005(string ip, string community) { _community = community; _ip = ip; }

        public System.Collections.Generic.List<Counter> GetCounterssList()
        {
            System.Collections.Generic.List<Counter> list = new System.Collections.Generic.List<Counter>();
            int value = 0;
            bool success = false;

            //general
            Counter counter = new Counter(CounterType.General);
            // Only a numeric general total lets this counter be considered; without it, the color
            // read below is never attempted.
            success = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out value);
            if (success)
            {
                counter.Total = value;
                success = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.11.1.10.140.0"), out value);
                // Mono is derived rather than read: a total of 1000 with 300 color gives Mono 700.
                // If the color read fails, Color and Mono keep the values the new Counter started
                // with.
                if (success) { counter.Color = value; counter.Mono = counter.Total - counter.Color; }
                if (counter.Total > 0) list.Add(counter);
            }

            //calcula los las medias hojas A4 SEGUROS.
            counter = new Counter(CounterType.A4);
            // Row suffix 4 selects this size. A failed read leaves that half of the counter at its
            // initial value, and the total is still formed from both fields.
            success = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.11.1.10.150.1.3.4"), out value);
            if (success) counter.Color = value;
            success = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.11.1.10.150.1.4.4"), out value);
            if (success) counter.Mono = value;
            // For size counters the total is always the sum of the two parts and is never read
            // from the device.
            counter.Total = counter.Mono + counter.Color;
            if (counter.Total > 0) list.Add(counter);

            //calcula los las hojas A3 SEGUROS.
            counter = new Counter(CounterType.A3);
            success = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.11.1.10.150.1.3.3"), out value);
            if (success) counter.Color = value;
            success = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.11.1.10.150.1.4.3"), out value);
            if (success) counter.Mono = value;
            counter.Total = counter.Mono + counter.Color;
            if (counter.Total > 0) list.Add(counter);

            //calcula las hojas Tabloides (Ledger) y mayores SEGUROS.
            counter = new Counter(CounterType.A3AndBiggerSizes);
            success = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.11.1.10.150.1.3.2"), out value);
            if (success) counter.Color = value;
            success = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.11.1.10.150.1.4.2"), out value);
            if (success) counter.Mono = value;
            counter.Total = counter.Mono + counter.Color;
            if (counter.Total > 0) list.Add(counter);

            //calcula las media hojas carta (A5) SEGUROS.
            counter = new Counter(CounterType.A5);
            success = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.11.1.10.150.1.3.5"), out value);
            if (success) counter.Color = value;
            success = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.11.1.10.150.1.4.5"), out value);
            if (success) counter.Mono = value;
            counter.Total = counter.Mono + counter.Color;
            if (counter.Total > 0) list.Add(counter);

            counter = new Counter(CounterType.Oficio);
            // Row suffix 9 selects the Oficio size, following the same color/mono column pattern.
            success = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.11.1.10.150.1.3.9"), out value);
            if (success) counter.Color = value;
            success = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.11.1.10.150.1.4.9"), out value);
            if (success) counter.Mono = value;
            counter.Total = counter.Mono + counter.Color;
            if (counter.Total > 0) list.Add(counter);

            //calcula las hojas carta SEGUROS.
            counter = new Counter(CounterType.Letter);
            success = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.11.1.10.150.1.3.14"), out value);
            if (success) counter.Color = value;
            success = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.11.1.10.150.1.4.14"), out value);
            if (success) counter.Mono = value;
            counter.Total = counter.Mono + counter.Color;
            if (counter.Total > 0) list.Add(counter);

            //calcula las hojas DUPLEX.
            counter = new Counter(CounterType.Duplex);
            // Duplex color is the sum of column 8 over row suffixes 2, 3, 4, 5, 9 and 14, the same
            // rows the size counters use. The first read assigns and later successful reads add,
            // so replies of 10, a failure and 5 for the first three rows give 15 before the
            // remaining rows are added.
            success = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.11.1.10.150.1.8.2"), out value);
            if (success) counter.Color = value;
            success = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.11.1.10.150.1.8.3"), out value);
            if (success) counter.Color += value;
            success = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.11.1.10.150.1.8.4"), out value);
            if (success) counter.Color += value;
            success = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.11.1.10.150.1.8.5"), out value);
            if (success) counter.Color += value;
            success = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.11.1.10.150.1.8.9"), out value);
            if (success) counter.Color += value;
            success = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.11.1.10.150.1.8.14"), out value);
            if (success) counter.Color += value;

            // Mono uses the same assign-then-add pattern over column 10 for the same six rows.
            success = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.11.1.10.150.1.10.2"), out value);
            if (success) counter.Mono = value;
            success = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.11.1.10.150.1.10.3"), out value);
            if (success) counter.Mono += value;
            success = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.11.1.10.150.1.10.4"), out value);
            if (success) counter.Mono += value;
            success = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.11.1.10.150.1.10.5"), out value);
            if (success) counter.Mono += value;
            success = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.11.1.10.150.1.10.9"), out value);
            if (success) counter.Mono += value;
            success = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.11.1.10.150.1.10.14"), out value);
            if (success) counter.Mono += value;

            // The duplex total is the color sum plus the mono sum; it is appended last and only
            // when positive.
            counter.Total = counter.Mono + counter.Color;
            if (counter.Total > 0) list.Add(counter);
            return list;
        }
    }
}
