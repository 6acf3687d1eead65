using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.HPModelsRules
{
    /// <summary>
    /// LaserJet Pro MFP M127 (mono, with scanner and fax), read with the community "public": the
    /// page count, copies, scans and faxes.
    /// </summary>
    public class HPOfficeJetProM127 : IHPCounterBehavior
    {
        private readonly string _ip;
        private readonly string _community;

        public HPOfficeJetProM127(string ip)
        {
            _ip = ip;
            _community = "public";
        }

        public List<Counter> GetCountersList()
        {
            List<Counter> counters = new List<Counter>();
            HPReadings.AddGeneral(counters, _ip, _community, false);
            HPReadings.Add(counters, _ip, _community, CounterType.Copy, HPReadings.CopyPages, true);
            HPReadings.Add(counters, _ip, _community, CounterType.Scan, HPReadings.ScanPages, false);
            HPReadings.Add(counters, _ip, _community, CounterType.FaxReceived, HPReadings.FaxReceivedPages, true);
            HPReadings.Add(counters, _ip, _community, CounterType.FaxSent, HPReadings.FaxSentPages, false);
            return counters;
        }
    }
}
