using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.HPModelsRules
{
    /// <summary>
    /// OfficeJet Pro L7680 all-in-one (also taken for the LaserJet 9000 names), read with the
    /// community "public": the page count with its colour part, copies and scans.
    /// </summary>
    public class HPOfficeJetProL7680 : IHPCounterBehavior
    {
        private readonly string _ip;
        private readonly string _community;

        public HPOfficeJetProL7680(string ip)
        {
            _ip = ip;
            _community = "public";
        }

        public List<Counter> GetCountersList()
        {
            List<Counter> counters = new List<Counter>();
            HPReadings.AddGeneral(counters, _ip, _community, true);
            HPReadings.Add(counters, _ip, _community, CounterType.Copy, HPReadings.CopyPages, true);
            HPReadings.Add(counters, _ip, _community, CounterType.Scan, HPReadings.ScanPages, false);
            return counters;
        }
    }
}
