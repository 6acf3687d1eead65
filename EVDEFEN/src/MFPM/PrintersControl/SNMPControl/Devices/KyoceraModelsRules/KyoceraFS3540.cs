/*
 * Builds a General counter from one SNMP OID and lists it only when positive; GetStatus leaves its
 * arguments unchanged.
 */
using System;
using System.Collections.Generic;
using EVDEFEN.Commons.Core.EnumsControl;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.KyoceraModelsRules
{
    public class KyoceraFS3540 : IKyoceraCounterBehavior
    {
        string _ip;
        string _community;
        public KyoceraFS3540(string ip, string community)
        {
            _ip = ip;
            _community = community;

        }
        public List<Counter> GetCountersList()
        {
            List<Counter> counters = new List<Counter>();

            int temp = 0;
            bool success = false;
            Counter TotalCounter = new Counter(CounterType.General);

            // Text that is not a plain integer leaves Mono at the constructor's value; Total
            // follows Mono, so a zero or negative value gives an empty list.
            success = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"),out temp);
            if (success) TotalCounter.Mono = temp;
            TotalCounter.Total = TotalCounter.Mono;
            if (TotalCounter.Total > 0) counters.Add(TotalCounter);

            return counters;
        }

        public void GetStatus(ref Enum_AlertsLevels nivel,ref  string status)
        {
        }
    }
}
