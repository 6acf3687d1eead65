using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.HPModelsRules
{
    /// <summary>
    /// OfficeJet Pro 8500 (colour inkjet), read with the community "public": the page count with
    /// its colour part.
    /// </summary>
    public class HPOfficeJetPro8500 : IHPCounterBehavior
    {
        private readonly string _ip;
        private readonly string _community;

        public HPOfficeJetPro8500(string ip)
        {
            _ip = ip;
            _community = "public";
        }

        public List<Counter> GetCountersList()
        {
            List<Counter> counters = new List<Counter>();
            HPReadings.AddGeneral(counters, _ip, _community, true);
            return counters;
        }
    }
}
