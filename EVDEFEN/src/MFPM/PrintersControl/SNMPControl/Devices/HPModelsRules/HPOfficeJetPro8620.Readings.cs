using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.HPModelsRules
{
    /// <summary>
    /// The members of the interfaces the model declares: the page counters (colour apart) and the
    /// ink cartridges, read with the community "public".
    /// </summary>
    public partial class HPOfficeJetPro8620
    {
        private readonly string _ip;

        public List<Counter> GetCountersList()
        {
            List<Counter> counters = new List<Counter>();
            HPReadings.AddGeneral(counters, _ip, "public", true);
            return counters;
        }

        public List<Supply> GetSuppliesList()
        {
            return HPReadings.GetSuppliesList(_ip, "public");
        }
    }
}
