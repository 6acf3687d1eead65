using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.HPModelsRules
{
    /// <summary>
    /// LaserJet Pro MFP M428fdw (mono, with scanner and fax): the page count, copies, scans, duplex
    /// pages and faxes.
    /// </summary>
    public class HPLaserJetProMFPM428FDW : IHPCounterBehavior
    {
        private readonly string _ip;
        private readonly string _community;

        public HPLaserJetProMFPM428FDW(string ip, string community)
        {
            _ip = ip;
            _community = community;
        }

        public List<Counter> GetCountersList()
        {
            List<Counter> counters = new List<Counter>();
            HPReadings.AddGeneral(counters, _ip, _community, false);
            HPReadings.Add(counters, _ip, _community, CounterType.Copy, HPReadings.CopyPages, true);
            HPReadings.Add(counters, _ip, _community, CounterType.Scan, HPReadings.ScanPages, false);
            HPReadings.Add(counters, _ip, _community, CounterType.Duplex, HPReadings.DuplexPages, true);
            HPReadings.Add(counters, _ip, _community, CounterType.FaxReceived, HPReadings.FaxReceivedPages, true);
            HPReadings.Add(counters, _ip, _community, CounterType.FaxSent, HPReadings.FaxSentPages, false);
            return counters;
        }
    }
}
