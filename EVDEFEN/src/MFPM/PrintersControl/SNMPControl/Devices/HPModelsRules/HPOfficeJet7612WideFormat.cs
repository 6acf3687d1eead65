using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.HPModelsRules
{
    /// <summary>
    /// OfficeJet 7612 wide format (colour inkjet), read with the community "public": the page count
    /// with its colour part.
    /// </summary>
    public class HPOfficeJet7612WideFormat : IHPCounterBehavior
    {
        private readonly string _ip;
        private readonly string _community;

        public HPOfficeJet7612WideFormat(string ip)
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
