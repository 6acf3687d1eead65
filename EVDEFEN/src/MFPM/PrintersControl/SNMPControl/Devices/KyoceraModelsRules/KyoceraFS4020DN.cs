/*
 * Reads a general page total and four paper-size counters (A4, A5, Oficio, Letter) from one device
 * over SNMP and returns them as Counter objects. The address and community are stored by the
 * constructor and passed to every Snmp.ReadOID call. GetCountersList reads in a fixed order and
 * keeps only counters whose Total is above zero. No copy, print, fax or scan counters are produced
 * here.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.KyoceraModelsRules
{
    public class KyoceraFS4020DN : IKyoceraCounterBehavior
    {
        private string _ip, _community;
        public KyoceraFS4020DN(string ip, string community)
        {
            _ip = ip;
            _community = community;
        }
        public List<Counter> GetCountersList()
        {
            List<Counter> countersList = new List<Counter>();
            int oid_value = 0;
            bool result = false;
            //General
            var generalCounter = new Counter(CounterType.General);
            // One read sets both Mono and Total, so the general counter is reported as all mono.
            // If the reply does not parse, both keep the constructor's values.
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out oid_value);
            if (result)
            {
                generalCounter.Mono = oid_value;
                generalCounter.Total = oid_value;
            }
            if (generalCounter.Total > 0) countersList.Add(generalCounter);
            //A4
            Counter A4Counter = new Counter(CounterType.A4);
            // Each paper size takes Total, Mono and Color from three OIDs that differ in the .6,
            // .7 and .8 arc. The last arc differs per size (.1, .3, .5, .6 here). Total is not
            // recomputed, so it may differ from Mono plus Color.
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.2.1.1.1.6.1.1"), out oid_value);
            if (result) A4Counter.Total = oid_value;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.2.1.1.1.7.1.1"), out oid_value);
            if (result) A4Counter.Mono = oid_value;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.2.1.1.1.8.1.1"), out oid_value);
            if (result) A4Counter.Color = oid_value;
            if (A4Counter.Total > 0) countersList.Add(A4Counter);
            //A5
            Counter A5Counter = new Counter(CounterType.A5);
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
            // Inclusion depends only on Total, so a size whose Mono or Color is nonzero is still
            // dropped when its Total is zero.
            if (letterCounter.Total > 0) countersList.Add(letterCounter);
            // An empty list is returned when nothing parses or every Total is zero; it is never
            // null.
            return countersList;
        }

        public void GetStatus(ref Enum_AlertsLevels nivel, ref string status)
        {
        }
    }
}
