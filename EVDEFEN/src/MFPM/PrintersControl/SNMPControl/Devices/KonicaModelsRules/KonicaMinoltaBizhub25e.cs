using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.KonicaModelsRules
{
    /// <summary>
    /// Counters of the mono bizhub 25e: those KonicaDefault reads (General from the marker life
    /// count, Copy, Print, Scan, Duplex), every page in black. Konica builds it with the address
    /// alone, so it reads with the default community.
    /// </summary>
    public class KonicaMinoltaBizhub25e
    {
        private KonicaDefault reader;

        public KonicaMinoltaBizhub25e(string iPAddress)
        {
            reader = new KonicaDefault(iPAddress, "public");
        }

        /// <summary>Each counter only when its total is above zero (as KonicaDefault gives them).</summary>
        public List<Counter> GetCountersList()
        {
            List<Counter> counters = new List<Counter>();
            foreach (Counter counter in reader.GetCountersList())
            {
                // A mono printer: what the table does not count in black is black too.
                counter.Mono = counter.Total;
                counter.Color = 0;
                counters.Add(counter);
            }
            return counters;
        }
    }
}
