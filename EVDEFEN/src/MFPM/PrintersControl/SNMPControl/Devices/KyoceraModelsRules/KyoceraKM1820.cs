/*
 * Reads mono-only job counters, a scan total and paper-size totals from one device over SNMP, then
 * derives the general counter from the job counters instead of reading it. All four job counters
 * are created up front because the general total at the end uses the copy, print and fax values
 * read earlier, so that step must stay after those reads. Counters are appended in read order,
 * with the general counter last, each only when positive.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.KyoceraModelsRules
{
    public class KyoceraKM1820 : IKyoceraCounterBehavior
    {
        private string _ip, _community;
        public KyoceraKM1820(string ip, string community)
        {
            _ip = ip;
            _community = community;
        }
        public List<Counter> GetCountersList()
        {
            List<Counter> countersList = new List<Counter>();
            int oid_value = 0;
            bool result = false;
            Counter copyCounter = new Counter(CounterType.Copy);
            Counter printCounter = new Counter(CounterType.Print);
            Counter generalCounter = new Counter(CounterType.General);
            Counter faxReceiveCounter = new Counter(CounterType.FaxReceived);
            //Copy
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.3.1.1.1.1.2"), out oid_value);
            if (result)
            {
                // Copy is mono only: the one reading becomes both Mono and Total, and inclusion is
                // tested on Mono. Print and fax below follow the same rule.
                copyCounter.Mono = oid_value;
                copyCounter.Total = oid_value;
            }
            if (copyCounter.Mono > 0) countersList.Add(copyCounter);
            //Print
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.3.1.1.1.1.1"), out oid_value);
            if (result)
            {
                printCounter.Mono = oid_value;
                printCounter.Total = oid_value;
            }
            if (printCounter.Mono > 0) countersList.Add(printCounter);
            //FaxReceived
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.3.1.1.1.1.4"), out oid_value);
            if (result)
            {
                faxReceiveCounter.Mono = oid_value;
                faxReceiveCounter.Total = faxReceiveCounter.Mono;
            }
            if (faxReceiveCounter.Mono > 0) countersList.Add(faxReceiveCounter);
            //Scan
            var scanCounter = new Counter(CounterType.Scan);
            // Scan Total adds two OIDs from different subtrees. If the first read fails, the
            // constructor's value stays as the base that the second reading is added to.
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.3.1.3.1.1.2"), out oid_value);
            if(result)scanCounter.Total = oid_value;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.3.1.4.1.1.1"), out oid_value);
            if (result) scanCounter.Total += oid_value;
            if (scanCounter.Total > 0) countersList.Add(scanCounter);
            //A4
            Counter A4Counter = new Counter(CounterType.A4);
            // Paper sizes set only Total; Mono and Color are never read for this device.
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.2.1.1.1.6.1.1"), out oid_value);
            if (result) A4Counter.Total = oid_value;
            if (A4Counter.Total > 0) countersList.Add(A4Counter);
            //A5
            Counter A5Counter = new Counter(CounterType.A5);
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.2.1.1.1.6.1.3"), out oid_value);
            if (result) A5Counter.Total = oid_value;
            if (A5Counter.Total > 0) countersList.Add(A5Counter);
            //Oficio
            Counter OficioCounter = new Counter(CounterType.Oficio);
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.2.1.1.1.6.1.6"), out oid_value);
            if (result) OficioCounter.Total = oid_value;
            if (OficioCounter.Total > 0) countersList.Add(OficioCounter);
            //Letter
            Counter letterCounter = new Counter(CounterType.Letter);
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.2.1.1.1.6.1.7"), out oid_value);
            if (result) letterCounter.Total = oid_value;
            if (letterCounter.Total > 0) countersList.Add(letterCounter);

            // General is computed only when both print and copy are positive, and then fax is
            // added: print 300, copy 200 and fax 50 give Mono and Total 550. If print or copy is
            // zero or unreadable, general keeps its constructor values and is listed only if its
            // Mono is above zero.
            if (printCounter.Mono > 0 && copyCounter.Mono > 0)
            {
                generalCounter.Mono = printCounter.Mono + copyCounter.Mono;
                generalCounter.Mono += faxReceiveCounter.Mono;
                generalCounter.Total = generalCounter.Mono;
            }
            if (generalCounter.Mono > 0) countersList.Add(generalCounter);
            return countersList;
        }

        public void GetStatus(ref Enum_AlertsLevels nivel, ref string status)
        {
        }
    }
}
