using System.Collections.Generic;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.HPModelsRules
{
    /// <summary>
    /// Reads the printer with the community "public": the page counters (colour apart), the ink
    /// cartridges, and the status of its LEDM page read through this model's code tables.
    /// </summary>
    public partial class HPOfficeJetProX476
    {
        private readonly string _ip;
        private readonly Trace _trace;

        public HPOfficeJetProX476(string ip, Trace trace)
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

        /// <summary>The LEDM status, with this model's code tables (GetCodigoId, GetGeralNivel).</summary>
        public void GetStatus(ref Enum_AlertsLevels nivel, ref string status)
        {
            HPReadings.GetStatus(_ip, GetCodigoId(), GetGeralNivel(), _trace, ref nivel, ref status);
        }
    }
}
