/*
 * Reads page counters from one device over SNMP and turns them into a list of Counter objects, one
 * per job kind (general, copy, print, received fax, scan) and one per paper size (A4, A5, Oficio,
 * Letter). The constructor stores the address and community string, and GetCountersList passes
 * them to every Snmp.ReadOID call, 26 reads per call, made in a fixed order. Each counter is
 * filled from its own reads and appended only when its Total is above zero, so the list follows
 * the read order and leaves empty categories out.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.KyoceraModelsRules
{
    public class KyoceraFS2126MFP : IKyoceraCounterBehavior
    {
        /// <summary>
        /// Address and community passed unchanged to each Snmp.ReadOID call; they are set once in
        /// the constructor and not changed afterwards.
        /// </summary>
        private string _ip, _community;
        public KyoceraFS2126MFP(string ip, string community)
        {
            _ip = ip;
            _community = community;
        }
        public List<Counter> GetCountersList()
        {
            List<Counter> countersList = new List<Counter>();
            // Scratch target reused by every TryParse; a failed parse sets it to 0, which is why
            // each assignment below is guarded by result instead of using the value directly.
            int oid_value = 0;
            bool result = false;
            //General
            Counter generalCounter = new Counter(CounterType.General);
            // The general counter has only a Total. A reply that does not parse as an int,
            // including a number outside the int range, leaves Total at whatever the Counter
            // constructor set, and the > 0 test then decides whether it is reported.
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out oid_value);
            if (result) generalCounter.Total = oid_value;
            if (generalCounter.Total > 0) countersList.Add(generalCounter);
            //Copy
            Counter copyCounter = new Counter(CounterType.Copy);
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.3.1.2.1.1.2.1"), out oid_value);
            if (result) copyCounter.Mono = oid_value;
            // Color is built from two reads: the .2.3 value is assigned, then the .2.2 value is
            // added. With mono 100, .2.3 = 20 and .2.2 = 5, the copy counter ends with Color 25
            // and Total 125. If only the second read parses, it is added to the constructor's
            // Color instead of replacing it.
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.3.1.2.1.1.2.3"), out oid_value);
            if (result) copyCounter.Color = oid_value;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.3.1.2.1.1.2.2"), out oid_value);
            if (result) copyCounter.Color += oid_value;
            // Total is derived here rather than read, so for copy, print and fax it always equals
            // Mono plus Color.
            copyCounter.Total = copyCounter.Mono + copyCounter.Color;
            if (copyCounter.Total > 0) countersList.Add(copyCounter);
            //Print
            Counter printCounter = new Counter(CounterType.Print);
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.3.1.2.1.1.1.1"), out oid_value);
            if (result) printCounter.Mono = oid_value;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.3.1.2.1.1.1.3"), out oid_value);
            if (result) printCounter.Color = oid_value;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.3.1.2.1.1.1.2"), out oid_value);
            if (result) printCounter.Color += oid_value;
            printCounter.Total = printCounter.Mono + printCounter.Color;
            if (printCounter.Total > 0) countersList.Add(printCounter);
            //FaxReceived
            Counter faxReceiveCounter = new Counter(CounterType.FaxReceived);
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.3.1.2.1.1.3.1"), out oid_value);
            if (result) faxReceiveCounter.Mono = oid_value;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.3.1.2.1.1.3.3"), out oid_value);
            if (result) faxReceiveCounter.Color = oid_value;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.3.1.2.1.1.3.2"), out oid_value);
            if (result) faxReceiveCounter.Color += oid_value;
            faxReceiveCounter.Total = faxReceiveCounter.Mono + faxReceiveCounter.Color;
            if (faxReceiveCounter.Total > 0) countersList.Add(faxReceiveCounter);
            //Scan
            Counter scanCounter = new Counter(CounterType.Scan);
            // Scan has no mono/colour split: four OIDs are summed into Total, the first assigned
            // and the rest added, and any read that does not parse is skipped.
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.3.1.3.1.1.2"), out oid_value);
            if (result) scanCounter.Total = oid_value;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.3.1.3.1.1.1"), out oid_value);
            if (result) scanCounter.Total += oid_value;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.3.1.3.1.1.3"), out oid_value);
            if (result) scanCounter.Total += oid_value;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.3.1.3.1.1.4"), out oid_value);
            if (result) scanCounter.Total += oid_value;
            if (scanCounter.Total > 0) countersList.Add(scanCounter);
            //A4
            Counter A4Counter = new Counter(CounterType.A4);
            // Paper-size counters read Total, Mono and Color from three separate OIDs that differ
            // only in the .6, .7 and .8 arc. Total is taken as reported and not checked against
            // Mono plus Color, and only Total decides inclusion.
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.2.1.1.1.6.1.1"), out oid_value);
            if (result) A4Counter.Total = oid_value;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.2.1.1.1.7.1.1"), out oid_value);
            if (result) A4Counter.Mono = oid_value;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.2.1.1.1.8.1.1"), out oid_value);
            if (result) A4Counter.Color = oid_value;
            if (A4Counter.Total > 0) countersList.Add(A4Counter);
            //A5
            Counter A5Counter = new Counter(CounterType.A5);
            // Same three-read pattern as A4. Only the last arc changes: .3 here, then .5 for
            // Oficio and .6 for Letter.
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.2.1.1.1.6.1.3"), out oid_value);
            if (result) A5Counter.Total = oid_value;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.2.1.1.1.7.1.3"), out oid_value);
            if (result) A5Counter.Mono = oid_value;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.2.1.1.1.8.1.3"), out oid_value);
            if (result) A5Counter.Color = oid_value;
            if (A5Counter.Total > 0) countersList.Add(A5Counter);
            //Oficio
            Counter OficioCounter = new Counter(CounterType.Oficio);
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.2.1.1.1.6.1.5"), out oid_value);
            if (result) OficioCounter.Total = oid_value;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.2.1.1.1.7.1.5"), out oid_value);
            if (result) OficioCounter.Mono = oid_value;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.2.1.1.1.8.1.5"), out oid_value);
            if (result) OficioCounter.Color = oid_value;
            if (OficioCounter.Total > 0) countersList.Add(OficioCounter);
            //Letter
            Counter letterCounter = new Counter(CounterType.Letter);
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.2.1.1.1.6.1.6"), out oid_value);
            if (result) letterCounter.Total = oid_value;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.2.1.1.1.7.1.6"), out oid_value);
            if (result) letterCounter.Mono = oid_value;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.2.1.1.1.8.1.6"), out oid_value);
            if (result) letterCounter.Color = oid_value;
            if (letterCounter.Total > 0) countersList.Add(letterCounter);
            // The list is empty when every read fails or reports zero; it is never null.
            return countersList;
        }

        public void GetStatus(ref Enum_AlertsLevels nivel, ref string status)
        {
        }
    }
}
