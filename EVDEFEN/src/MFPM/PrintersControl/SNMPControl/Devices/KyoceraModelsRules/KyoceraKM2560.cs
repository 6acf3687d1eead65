/*
 * Reads total-only counters from one device over SNMP: a general total, copy, print, received fax
 * and scan jobs, and six paper sizes including A3 and Executive. The constructor stores the
 * address and community used for every Snmp.ReadOID call. GetCountersList reads them in a fixed
 * order and appends each counter only when its Total is above zero. No Mono or Color value is set
 * here, so Total is the only field this class fills from the device.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.KyoceraModelsRules
{
    public class KyoceraKM2560 : IKyoceraCounterBehavior
    {
        private string _ip, _community;
        public KyoceraKM2560(string ip, string community)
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
            Counter generalCounter = new Counter(CounterType.General);
            // Each counter here takes one parsed reading straight into Total. A reply that is not
            // an int leaves the constructor's value in place.
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out oid_value);
            if (result) generalCounter.Total = oid_value;
            if (generalCounter.Total > 0) countersList.Add(generalCounter);
            //Copy
            Counter copyCounter = new Counter(CounterType.Copy);
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.3.1.1.1.1.2"), out oid_value);
            if (result)copyCounter.Total = oid_value;
            if (copyCounter.Total > 0) countersList.Add(copyCounter);
            //Print
            Counter printCounter = new Counter(CounterType.Print);
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.3.1.1.1.1.1"), out oid_value);
            if (result) printCounter.Total = oid_value;
            if (printCounter.Total > 0) countersList.Add(printCounter);
            //FaxReceived
            Counter faxReceiveCounter = new Counter(CounterType.FaxReceived);
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.3.1.2.1.1.4"), out oid_value);
            if (result) faxReceiveCounter.Total = oid_value;
            if (faxReceiveCounter.Total > 0) countersList.Add(faxReceiveCounter);
            //Scan
            Counter scanCounter = new Counter(CounterType.Scan);
            // Scan is the only summed counter: two OIDs from different subtrees, the first
            // assigned and the second added, so readings of 40 and 15 give 55.
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.3.1.3.1.1.2"), out oid_value);
            if (result) scanCounter.Total = oid_value;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.3.1.4.1.1.1"), out oid_value);
            if (result) scanCounter.Total += oid_value;
            if (scanCounter.Total > 0) countersList.Add(scanCounter);
            //A3
            Counter A3Counter = new Counter(CounterType.A3);
            // Paper sizes map to the last arc of the OID as follows: .1 for A3, .3 for A4, .5 for
            // A5, .8 for Oficio, .9 for Letter and .7 for Executive.
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.2.1.1.1.6.1.1"), out oid_value);
            if (result) A3Counter.Total = oid_value;
            if (A3Counter.Total > 0) countersList.Add(A3Counter);
            //A4
            Counter A4Counter = new Counter(CounterType.A4);
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.2.1.1.1.6.1.3"), out oid_value);
            if (result) A4Counter.Total = oid_value;
            if (A4Counter.Total > 0) countersList.Add(A4Counter);
            //A5
            Counter A5Counter = new Counter(CounterType.A5);
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.2.1.1.1.6.1.5"), out oid_value);
            if (result) A5Counter.Total = oid_value;
            if (A5Counter.Total > 0) countersList.Add(A5Counter);
            //Oficio
            Counter OficioCounter = new Counter(CounterType.Oficio);
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.2.1.1.1.6.1.8"), out oid_value);
            if (result) OficioCounter.Total = oid_value;
            if (OficioCounter.Total > 0) countersList.Add(OficioCounter);
            //Letter
            Counter letterCounter = new Counter(CounterType.Letter);
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.2.1.1.1.6.1.9"), out oid_value);
            if (result) letterCounter.Total = oid_value;
            if (letterCounter.Total > 0) countersList.Add(letterCounter);
            //Ejecutive
            Counter executiveCounter = new Counter(CounterType.Executive);
            // Executive is read after Letter even though its arc is lower, so it appears last in
            // the returned list.
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.2.1.1.1.6.1.7"), out oid_value);
            if (result) executiveCounter.Total = oid_value;
            if (executiveCounter.Total > 0) countersList.Add(executiveCounter);
            return countersList;
        }

        public void GetStatus(ref Enum_AlertsLevels nivel, ref string status)
        {
        }
    }
}
