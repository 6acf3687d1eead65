/*
 * Reads a General counter and a scan counter over SNMP, listing each only when positive. It also
 * maps a device status OID to an alert level and reads a status text, falling back to a second OID
 * when the first is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVDEFEN.Commons.Core.EnumsControl;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.KyoceraModelsRules
{
    public class KyoceraECOSYSP2135dn : IKyoceraCounterBehavior
    {
        string IpAdress = "";
        string Community = "";

        public KyoceraECOSYSP2135dn(string ip, string community)
        {
            IpAdress = ip;
            Community = community;
        }
        public List<Counter> GetCountersList()
        {
            List<Counter> counters = new List<Counter>();

            Counter TotalCounter = new Counter(CounterType.General);

            int temp = 0;
            Counter temp1 = new Counter(CounterType.General);
            // On a failed parse temp1 keeps its constructor values, and it is listed only if its
            // Mono is positive.
            bool success = Int32.TryParse(Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.4.1.1347.43.10.1.1.12.1.1"), out temp);
            if (success)
            {
                temp1.Mono = temp;
                temp1.Total = temp;
            }

            if (temp1.Mono > 0) counters.Add(temp1);

            Counter ScanCounter = new Counter(CounterType.Scan);
            // The scan reading follows the same rule: Mono and Total are set together on success,
            // and the counter is listed only when Mono is positive.
            success = Int32.TryParse(Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.4.1.1347.42.3.1.4.1.1.1"), out temp);
            if (success)
            {
                ScanCounter.Mono = temp;
                ScanCounter.Total = temp;
            }

            if (ScanCounter.Mono > 0) counters.Add(ScanCounter);

            return counters;
        }

        public void GetStatus(ref Enum_AlertsLevels nivel, ref string status)
        {
            // Matching is by substring and in order, so text containing both 5 and 3, such as 35,
            // gives Error; text with none of down, 5, warning or 3 gives Ok.
            string estado = Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.2.1.25.3.2.1.5.1");
            if (estado.Contains("down") || estado.Contains("5"))
            {
                nivel = global::EVDEFEN.Commons.Core.EnumsControl.Enum_AlertsLevels.Error;
            }
            else if (estado.Contains("warning") || estado.Contains("3"))
            {
                nivel = global::EVDEFEN.Commons.Core.EnumsControl.Enum_AlertsLevels.Warning;
            }
            else
            {
                nivel = global::EVDEFEN.Commons.Core.EnumsControl.Enum_AlertsLevels.Ok;
            }


            // An empty text from the first OID triggers a read from a second OID, whose result is
            // kept as it is, even when it is also empty.
            status = Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.4.1.1347.43.18.2.1.2.1.2");
            if (status == "")
            {
                status = Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.2.1.43.16.5.1.2.1.1");
            }
        }
    }
}
