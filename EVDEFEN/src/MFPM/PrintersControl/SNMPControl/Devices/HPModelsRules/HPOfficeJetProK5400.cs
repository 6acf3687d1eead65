using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.HPModelsRules
{
    /// <summary>
    /// OfficeJet Pro K5400 (colour inkjet): the page count with its colour part.
    /// </summary>
    public class HPOfficeJetProK5400 : IHPCounterBehavior
    {
        private readonly string _ip;
        private readonly string _community;

        public HPOfficeJetProK5400(string ip, string community)
        {
            _ip = ip;
            _community = community;
        }

        public List<Counter> GetCountersList()
        {
            List<Counter> counters = new List<Counter>();
            HPReadings.AddGeneral(counters, _ip, _community, true);
            return counters;
        }
    }
}
