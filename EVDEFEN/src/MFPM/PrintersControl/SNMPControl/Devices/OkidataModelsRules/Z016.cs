/*
 * Collects page counters from a printer over SNMP and returns them as a list in a fixed category
 * order: general, A4, A3, larger sizes, A5, Oficio, Letter and duplex. The general total comes
 * from the standard life-count object, while the size and duplex figures come from rows of a
 * vendor table, with column 3 holding color and column 4 holding mono. Replies that are not
 * integers are ignored via int.TryParse, but Snmp.ReadOID exceptions are not caught and propagate.
 * A category is added only when its total is above zero.
 */
namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.OkidataModelsRules
{
    public class Z016 : IOkidataCountersBehavior
    {
        private string _ip, _community;
        public Z016(string ip, string community) { _community = community; _ip = ip; }

        public System.Collections.Generic.List<Counter> GetCounterssList()
        {
            System.Collections.Generic.List<Counter> list = new System.Collections.Generic.List<Counter>();
            int value = 0;
            bool success = false;

            //general
            Counter counter = new Counter(CounterType.General);
            // The color read for the general counter happens only after the total parses, and the
            // whole counter is skipped when it does not.
            success = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out value);
            if (success)
            {
                counter.Total = value;
                success = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.11.1.10.140.0"), out value);
                // Mono is the total minus color, so 500 total and 120 color give Mono 380. When
                // the color read fails, neither field is set here.
                if (success) { counter.Color = value; counter.Mono = counter.Total - counter.Color; }
                if (counter.Total > 0) list.Add(counter);
            }
            //calcula los las medias hojas A4 SEGUROS.
            counter = new Counter(CounterType.A4);
            // Row suffix 4 is used for this size. Each half is set only when its own read parses,
            // so one failed read does not stop the other.
            success = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.11.1.10.150.1.3.4"), out value);
            if (success) counter.Color = value;
            success = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.11.1.10.150.1.4.4"), out value);
            if (success) counter.Mono = value;
            // The total is computed, not read: for example, color 40 and mono 60 give 100, which
            // is above zero and is added.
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
            // Row suffix 9 selects the Oficio counter, using the same column 3 and column 4 pair
            // as the other sizes.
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
            // Column 8 is summed across row suffixes 2, 3, 4, 5, 9 and 14 into Color. The first
            // suffix assigns and the rest add, so the result depends on the first read succeeding
            // for a clean starting value.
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

            // Mono is summed the same way from column 10 over the same six suffixes, with the
            // first one assigning.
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

            // The duplex total combines both sums and decides whether this last counter is
            // appended before the list is returned.
            counter.Total = counter.Mono + counter.Color;
            if (counter.Total > 0) list.Add(counter);
            return list;
        }
    }
}
