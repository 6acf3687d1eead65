using System.Collections.Generic;
using EVDEFEN.Commons.Core.TraceControl;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.HPModelsRules
{
    /// <summary>
    /// Reads the printer with the community "public": the page counters (colour apart) and the ink
    /// cartridges.
    /// </summary>
    public partial class HPOfficeJet6500
    {
        private readonly string _ip;
        private readonly Trace _trace;

        public HPOfficeJet6500(string ip, Trace trace)
        {
            _ip = ip;
            _trace = trace;
        }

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
