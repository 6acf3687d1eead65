/*
 * Reads a General counter and a Scan counter from two SNMP OIDs and lists each only when its Total
 * is positive; GetStatus leaves its arguments untouched.
 */
using System;
using System.Collections.Generic;
using EVDEFEN.Commons.Core.EnumsControl;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.KyoceraModelsRules
{
    public class KyoceraFS1035 : IKyoceraCounterBehavior
    {
        string _ip;
        string _community;
        public KyoceraFS1035(string ip, string community)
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
            // On a failed parse Mono keeps the constructor's value, and Total is copied from Mono
            // either way, so only a positive value gets listed.
            if (success) TotalCounter.Mono = temp;
         
            TotalCounter.Total = TotalCounter.Mono;
            if (TotalCounter.Total > 0) counters.Add(TotalCounter);

            Counter ScanCounter = new Counter(CounterType.Scan);
            success = Int32.TryParse(Snmp.ReadOID(_ip,  _community, ".1.3.6.1.4.1.1347.46.10.1.1.5.3"), out temp);
            if (success) ScanCounter.Mono = temp;
            
            ScanCounter.Total = ScanCounter.Mono;
            if(ScanCounter.Total > 0) counters.Add(ScanCounter);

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
