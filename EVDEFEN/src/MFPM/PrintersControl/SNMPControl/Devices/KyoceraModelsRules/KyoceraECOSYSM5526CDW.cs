/*
 * Reads print and copy counters, each split into mono and color, from four SNMP OIDs and derives a
 * General counter from their sums; GetStatus does nothing.
 */
using System;
using System.Collections.Generic;
using HtmlAgilityPack;
using EVDEFEN.Commons.Core.EnumsControl;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.KyoceraModelsRules
{
    public class KyoceraECOSYSM5526CDW: IKyoceraCounterBehavior
    {
        string IpAdress = "";
        string Community = "";

        public KyoceraECOSYSM5526CDW(string ip,string community)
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

            int temp = 0;

            // Text that is not a plain integer leaves this field at the Counter constructor's
            // value, and the remaining OIDs are still read.
            bool success = Int32.TryParse(Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.4.1.1347.42.3.1.2.1.1.1.1"), out temp);  // ImpMono
            if (success)
            {
                ImpCounter.Mono = temp;
            }

            success = Int32.TryParse(Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.4.1.1347.42.3.1.2.1.1.1.2"), out temp);  // ImpCor
            if (success)
            {
                ImpCounter.Color = temp;
            }
            // Print and copy counters are each listed only when their mono plus color is positive.
            ImpCounter.Total = ImpCounter.Mono + ImpCounter.Color;
            if(ImpCounter.Total > 0) counters.Add(ImpCounter);

            success = Int32.TryParse(Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.4.1.1347.42.3.1.2.1.1.2.1"), out temp);  // CopyMono
            if (success)
            {
                CopyCounter.Mono = temp;
            }

            success = Int32.TryParse(Snmp.ReadOID(IpAdress, Community, ".1.3.6.1.4.1.1347.42.3.1.2.1.1.2.2"), out temp);  // CopyCor
            if (success)
            {
                CopyCounter.Color = temp;
            }
            CopyCounter.Total = CopyCounter.Mono + CopyCounter.Color;
            if (CopyCounter.Total > 0) counters.Add(CopyCounter);

            // Example: prints of 100 mono and 40 color and copies of 60 mono and 0 color give a
            // General counter of 160 mono, 40 color and 200 total, which is listed because it is
            // positive.
            TotalCounter.Mono = ImpCounter.Mono + CopyCounter.Mono;
            TotalCounter.Color = ImpCounter.Color + CopyCounter.Color;
            TotalCounter.Total = TotalCounter.Mono + TotalCounter.Color;
            if (TotalCounter.Total > 0) counters.Add(TotalCounter);

            return counters;
        }

        /// <summary>
        /// Leaves nivel and status as the caller passed them.
        /// </summary>
        public void GetStatus(ref Enum_AlertsLevels nivel, ref string status)
        {
        }
    }
}
