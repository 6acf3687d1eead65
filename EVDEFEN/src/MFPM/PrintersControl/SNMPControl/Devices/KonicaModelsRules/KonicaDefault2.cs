using EVDEFEN.Commons.Core.TraceControl;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.KonicaModelsRules
{
    /// <summary>
    /// The second reading of a Konica, for what KonicaDefault could not read: the toners found
    /// through the colorant table instead of their descriptions, and the counters of a printer
    /// without the Konica counter table (the marker life count, all of it in black on a mono
    /// printer).
    /// </summary>
    public class KonicaDefault2 : KonicaDefault
    {
        private Trace trace = null;

        public KonicaDefault2(string iPAddress, string community, Trace trace)
            : base(iPAddress, community)
        {
            this.trace = trace;
        }

        /// <summary>
        /// Each supply of the supplies table coloured by its colorant (prtMarkerSuppliesColorantIndex
        /// and prtMarkerColorantValue); a colour not found stays -1.
        /// </summary>
        public override TonerLevels GetTonerLevel()
        {
            TonerLevels levels = new TonerLevels { LevelTonerBlack = -1, LevelTonerCyan = -1, LevelTonerMagenta = -1, LevelTonerYellow = -1 };
            for (int row = 1; row <= 16; row++)
            {
                if (Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.2.1.43.11.1.1.6.1." + row).Length == 0) break;
                int colorant = ReadInt(".1.3.6.1.2.1.43.11.1.1.3.1." + row);
                if (colorant <= 0) continue;
                string colour = Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.2.1.43.12.1.1.4.1." + colorant).ToLower();
                SetLevel(levels, colour, Percent(row));
            }
            trace.Write("[KonicaDefault2] toner: preto " + levels.LevelTonerBlack + ", ciano " + levels.LevelTonerCyan + ", magenta " + levels.LevelTonerMagenta + ", amarelo " + levels.LevelTonerYellow);
            return levels;
        }

        /// <summary>
        /// The General counter from the marker life count: on a mono printer all of it is black; a
        /// colour printer without the Konica table gives its total alone. Empty when the count is
        /// not above zero.
        /// </summary>
        public override List<Counter> GetCountersList()
        {
            List<Counter> counters = new List<Counter>();
            Counter general = new Counter(CounterType.General);
            general.Total = ReadInt(".1.3.6.1.2.1.43.10.2.1.4.1.1");
            if (!GetIsColor()) general.Mono = general.Total;
            trace.Write("[KonicaDefault2] contador geral: " + general.Total + " (mono " + general.Mono + ")");
            if (general.Total > 0) counters.Add(general);
            return counters;
        }
    }
}
