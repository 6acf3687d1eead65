/*
 * Collects SNMP counters for one device into Counter objects for general, copy, print, received
 * fax, scan and A4 usage, using the address and community stored by the constructor for every
 * read. GetCountersList reads in a fixed order and appends each counter only when its Total is
 * above zero. It also fills in Mono for counters the device reports only as totals. General and
 * scan copy Total into Mono, and A4 derives Mono from Total minus Color when Mono comes back as
 * zero.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using System.Collections.Generic;
namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.KyoceraModelsRules
{
    public class KyoceraFS3040MFP : IKyoceraCounterBehavior
    {
        private string _ip, _community;
        public KyoceraFS3040MFP(string ip, string community)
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
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out oid_value);
            if (result) generalCounter.Total = oid_value;
            // The general value is treated as all mono, so Mono mirrors Total. This copy happens
            // even when Total is zero, though the counter is then left out of the list.
            generalCounter.Mono = generalCounter.Total;
            if (generalCounter.Total > 0) countersList.Add(generalCounter);
            //Copy
            Counter copyCounter = new Counter(CounterType.Copy);
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.3.1.2.1.1.2.1"), out oid_value);
            if (result) copyCounter.Mono = oid_value;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.3.1.2.1.1.2.3"), out oid_value);
            if (result) copyCounter.Color = oid_value;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.3.1.2.1.1.2.2"), out oid_value);
            if (result) copyCounter.Color += oid_value;
            copyCounter.Total = copyCounter.Mono + copyCounter.Color;
            if (copyCounter.Total > 0) countersList.Add(copyCounter);
            //Print
            Counter printCounter = new Counter(CounterType.Print);
            // Print mono comes from a different OID than the copy and fax mono reads. Its colour
            // parts follow the same two-read pattern, and Total is still Mono plus Color.
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.3.1.1.1.1.1"), out oid_value);
            if (result) printCounter.Mono = oid_value;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.3.1.2.1.1.1.3"), out oid_value);
            if (result) printCounter.Color = oid_value;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.3.1.2.1.1.1.2"), out oid_value);
            if (result) printCounter.Color += oid_value;
            printCounter.Total = printCounter.Mono + printCounter.Color;
            if (printCounter.Total > 0) countersList.Add(printCounter);
            //FaxReceived
            Counter faxReceiveCounter = new Counter(CounterType.FaxReceived);
            // Fax mono and the colour parts are all read from the .3 row.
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
            // Scan Total sums four parsed reads, the first from a separate OID. The first
            // assignment replaces the constructor's value and later ones add to it; reads that
            // fail to parse are skipped.
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.3.1.1.1.2"), out oid_value);
            if (result) scanCounter.Total = oid_value;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.3.1.3.1.1.1"), out oid_value);
            if (result) scanCounter.Total += oid_value;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.3.1.3.1.1.3"), out oid_value);
            if (result) scanCounter.Total += oid_value;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.3.1.3.1.1.4"), out oid_value);
            if (result) scanCounter.Total += oid_value;
            if (scanCounter.Total > 0)
            {
                // Mono is set to Total only for a scan counter that is kept, so a reported scan
                // counter is always all mono.
                scanCounter.Mono = scanCounter.Total;
                countersList.Add(scanCounter);
            }
            //A4 & Letter
            Counter A4Counter = new Counter(CounterType.A4);
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.2.1.1.1.6.1.1"), out oid_value);
            if (result) A4Counter.Total = oid_value;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.2.1.1.1.7.1.1"), out oid_value);
            if (result) A4Counter.Mono = oid_value;
            result = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.42.2.1.1.1.8.1.1"), out oid_value);
            if (result) A4Counter.Color = oid_value;
            if (A4Counter.Total > 0)
            {
                // When the mono read fails or reports 0, Mono is rebuilt as Total minus Color.
                // Total 500 and Color 120 give Mono 380, and with Color 0 Mono equals Total. A
                // genuine zero mono reading is overwritten the same way.
                if (A4Counter.Mono == 0)
                {
                    A4Counter.Mono = A4Counter.Total - A4Counter.Color;
                }
                countersList.Add(A4Counter);
            }
            return countersList;
        }

        public void GetStatus(ref Enum_AlertsLevels nivel, ref string status)
        {

        }
    }
}
