/*
 * Returns a single General counter read from one SNMP OID when its value is positive, and an empty
 * list otherwise; GetStatus does nothing.
 */
using System;
using System.Collections.Generic;
using EVDEFEN.Commons.Core.EnumsControl;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.KyoceraModelsRules
{
    public class KyoceraFS1370DN : IKyoceraCounterBehavior
    {
        private string IpAddress;
        private string Community;

        public KyoceraFS1370DN(string ip, string community)
        {
            IpAddress = ip;
            Community = community;
        }

        public List<Counter> GetCountersList()
        {
            List<Counter> Counters = new List<Counter>();
            int Temp = 0;
            Boolean success = false;
            Counter TotalCounter = new Counter(CounterType.General);

            success = Int32.TryParse(Snmp.ReadOID(IpAddress, Community, ".1.3.6.1.4.1.1347.43.10.1.1.12.1.1"), out Temp);
            // Mono and Total are set together only on a successful parse; otherwise Total keeps
            // the constructor's value, and that value decides whether the counter is listed.
            if (success)
            {
                TotalCounter.Mono = Temp;
                TotalCounter.Total = Temp;
            }
            if (TotalCounter.Total > 0) Counters.Add(TotalCounter);

            return Counters;
        }

        /// <summary>
        /// Leaves nivel and status as the caller passed them.
        /// </summary>
        public void GetStatus(ref Enum_AlertsLevels nivel, ref string status)
        {
        }
    }
}
