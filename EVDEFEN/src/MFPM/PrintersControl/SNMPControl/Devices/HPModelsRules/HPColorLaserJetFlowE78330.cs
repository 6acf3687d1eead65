using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.HPModelsRules
{
    /// <summary>
    /// Color LaserJet Flow E78330 (colour MFP): the page count with its colour part, copies, scans
    /// and duplex pages.
    /// </summary>
    public class HPColorLaserJetFlowE78330 : IHPCounterBehavior
    {
        private readonly string _ip;
        private readonly string _community;

        public HPColorLaserJetFlowE78330(string ip, string community)
        {
            _ip = ip;
            _community = community;
        }

        public List<Counter> GetCountersList()
        {
            List<Counter> counters = new List<Counter>();
            HPReadings.AddGeneral(counters, _ip, _community, true);
            HPReadings.Add(counters, _ip, _community, CounterType.Copy, HPReadings.CopyPages, true);
            HPReadings.Add(counters, _ip, _community, CounterType.Scan, HPReadings.ScanPages, false);
            HPReadings.Add(counters, _ip, _community, CounterType.Duplex, HPReadings.DuplexPages, true);
            return counters;
        }
    }
}
