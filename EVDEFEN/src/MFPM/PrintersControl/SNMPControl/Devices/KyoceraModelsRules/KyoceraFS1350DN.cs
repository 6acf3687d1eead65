/*
 * Reads one SNMP counter into a General counter and returns it only when positive; GetStatus
 * leaves its arguments untouched.
 */
using System;
using System.Collections.Generic;
using EVDEFEN.Commons.Core.EnumsControl;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.KyoceraModelsRules
{
    public class KyoceraFS1350DN : IKyoceraCounterBehavior
    {
        string _ip;
        string _community;
        public KyoceraFS1350DN(string ip, string community)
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

            success = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.1347.43.10.1.1.12.1.1"), out temp);
            // A failed parse leaves Mono at the constructor's value; Total is copied from Mono
            // either way, so the list stays empty unless that value is positive.
            if (success) TotalCounter.Mono = temp;
            
            TotalCounter.Total = TotalCounter.Mono;
            if (TotalCounter.Total > 0) counters.Add(TotalCounter);

            return counters;
        }

        /// <summary>
        /// Leaves nivel and status as the caller passed them.
        /// </summary>
        public void GetStatus(ref Enum_AlertsLevels nivel,ref string status)
        {
        }

    }
}
