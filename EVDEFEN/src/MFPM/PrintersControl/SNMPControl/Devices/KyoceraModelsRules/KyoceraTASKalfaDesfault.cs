/*
 * Reads print and copy counters over SNMP, each built from a mono reading, a second reading added
 * onto mono, and a color reading, plus a device total read from another OID. The part of that
 * total not covered by print and copy is folded into the General mono figure. GetStatus maps a
 * status OID to an alert level and keeps a second OID's text only when it is short.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVDEFEN.Commons.Core.EnumsControl;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.KyoceraModelsRules
{
    public class KyoceraTASKalfaDesfault : IKyoceraCounterBehavior
    {
        string IpAdress = "";
        string Community = "";

        public KyoceraTASKalfaDesfault(string ip,string community)
        {
            IpAdress = ip;
            Community = community;
        }
        public List<Counter> GetCountersList()
        {

            List<Counter> counters = new List<Counter>();

            Counter ImpCounter = new Counter(CounterType.Print);
            Counter CopyCounter = new Counter(CounterType.Copy);
            Counter TotalCounter = new Counter(CounterType.General);
            Counter FaxCounter = new Counter(CounterType.FaxReceived);

            int temp = 0;


            bool success = Int32.TryParse(Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.4.1.1347.42.3.1.2.1.1.1.1"), out temp);  // ImpMono
            if (success)
            {
                ImpCounter.Mono = temp;
            }

            success = Int32.TryParse(Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.4.1.1347.42.3.1.2.1.1.1.2"), out temp);  // ImpDuplx
            if (success)
            {
                // The second reading is added onto Mono rather than stored separately, so readings
                // of 800 and 200 give a Mono of 1000.
                ImpCounter.Mono += temp;
            }

            success = Int32.TryParse(Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.4.1.1347.42.3.1.2.1.1.1.3"), out temp);  // ImpCor
            if (success)
            {
                ImpCounter.Color = temp;
            }
            // Print and copy are each listed when either Mono or Color is positive; their Total
            // fields are not set in this method.
            if (ImpCounter.Mono > 0 || ImpCounter.Color > 0) counters.Add(ImpCounter);

            success = Int32.TryParse(Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.4.1.1347.42.3.1.2.1.1.2.1"), out temp);  // CopyMono
            if (success)
            {
                CopyCounter.Mono = temp;
            }

            success = Int32.TryParse(Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.4.1.1347.42.3.1.2.1.1.2.2"), out temp);  // CopyDuplx
            if (success)
            {
                CopyCounter.Mono += temp;
            }

            success = Int32.TryParse(Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.4.1.1347.42.3.1.2.1.1.2.3"), out temp);  // CopyCor
            if (success)
            {
                CopyCounter.Color = temp;
            }
            if (CopyCounter.Mono > 0 || CopyCounter.Color > 0) counters.Add(CopyCounter);

            TotalCounter.Mono = ImpCounter.Mono + CopyCounter.Mono;
            TotalCounter.Color = ImpCounter.Color + CopyCounter.Color;


            success = Int32.TryParse(Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.4.1.1347.43.10.1.1.12.1.1"), out temp);  // Total
            if (success)
            {
                TotalCounter.Total = temp;
            }
           
            // Example: a device total of 1000 with Mono 600 and Color 300 gives 100, which is
            // added so that General Mono becomes 700 while its Total stays 1000; the fax counter
            // itself is never put in the list.
            FaxCounter.Total = TotalCounter.Total - (TotalCounter.Mono + TotalCounter.Color);

            // A zero or negative difference, for instance when the total read fails, leaves Mono
            // unchanged.
            if (FaxCounter.Total > 0)
                TotalCounter.Mono += FaxCounter.Total;

            if (TotalCounter.Mono > 0 || TotalCounter.Color > 0)
                counters.Add(TotalCounter);
        
            return counters;
        }

        public void GetStatus(ref Enum_AlertsLevels nivel,ref string status)
        {

            string estado = "";
            estado = Snmp.ReadOID(IpAdress,Community, ".1.3.6.1.2.1.25.3.2.1.5.1");
            // Substring tests run in order, so text containing 5 is Error even if it also contains
            // 3; text with none of down, 5, warning or 3 is Ok.
            if (estado.Contains("down") || estado.Contains("5"))
            {
                nivel = Enum_AlertsLevels.Error;
            }
            else if (estado.Contains("warning") || estado.Contains("3"))
            {
                nivel = Enum_AlertsLevels.Warning;
            }
            else
            {
                nivel = Enum_AlertsLevels.Ok;
            }

            status = Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.4.1.1347.43.18.2.1.2.1.2");

            // Splitting on single spaces, a text of seven or more pieces is replaced with an empty
            // string, while a six-word text is kept.
            if (status.Split(new char[] { ' ' }).Length > 6)
            {
                status = "";
            }
        }
    }
}
