using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.KonicaModelsRules
{
    /// <summary>
    /// The readings of a Konica Minolta that has no rule of its own: model, serial, firmware and
    /// colour from the Printer-MIB, the toners from the supplies table by their descriptions, and
    /// the counters from the Konica counter table (enterprise 18334) that the bizhub C454e rule
    /// reads too.
    /// </summary>
    public class KonicaDefault : IKonica
    {
        #region atributos
        protected string IPAddress = "";
        protected string Community = "";
        #endregion

        #region construtores
        public KonicaDefault(string iPAddress, string community)
        {
            this.IPAddress = iPAddress;
            this.Community = community;
        }
        #endregion

        #region métodos
        /// <summary>
        /// prtGeneralPrinterName, or hrDeviceDescr, without the leading "KONICA" (so "KONICA
        /// MINOLTA bizhub C258" gives "MINOLTA bizhub C258"); "unknown" when the printer names none.
        /// </summary>
        public string GetModel()
        {
            string model = Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.2.1.43.5.1.1.16.1");
            if (model.Trim().Length == 0) model = Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.2.1.25.3.2.1.3.1");
            model = model.Replace("\0", "").Trim();
            if (model.ToUpper().StartsWith("KONICA ")) model = model.Substring("KONICA ".Length).Trim();
            return model.Length == 0 ? "unknown" : model;
        }

        /// <summary>prtGeneralSerialNumber.</summary>
        public string GetSerialNumber()
        {
            return Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.2.1.43.5.1.1.17.1").Replace("\0", "").Trim();
        }

        /// <summary>prtInterpreterVersion of the first interpreter.</summary>
        public string GetFirmwareVersion()
        {
            return Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.2.1.43.15.1.1.6.1.1").Trim();
        }

        /// <summary>More than one process colorant on the marker (prtMarkerProcessColorants).</summary>
        public bool GetIsColor()
        {
            int colorants;
            return int.TryParse(Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.2.1.43.10.2.1.6.1.1"), out colorants) && colorants > 1;
        }

        /// <summary>
        /// The toner rows of the supplies table, each coloured by the colour its description names.
        /// A black toner not found stays 0, which Konica takes as a failed read (it then asks
        /// KonicaDefault2); the colours the printer has not stay -1.
        /// </summary>
        public virtual TonerLevels GetTonerLevel()
        {
            TonerLevels levels = new TonerLevels { LevelTonerCyan = -1, LevelTonerMagenta = -1, LevelTonerYellow = -1 };
            for (int row = 1; row <= 16; row++)
            {
                string description = Snmp.ReadOID(IPAddress, Community, ".1.3.6.1.2.1.43.11.1.1.6.1." + row).ToLower();
                if (description.Length == 0) break;
                if (description.IndexOf("toner") == -1) continue;
                SetLevel(levels, description, Percent(row));
            }
            return levels;
        }

        /// <summary>
        /// General (the marker life count, its mono part the copies and prints in black), Copy,
        /// Print, Scan and Duplex; each counter only when its total is above zero.
        /// </summary>
        public virtual List<Counter> GetCountersList()
        {
            List<Counter> counters = new List<Counter>();
            Counter copy = Read(CounterType.Copy, ".1.3.6.1.4.1.18334.1.1.1.5.7.2.2.1.5.1.1", ".1.3.6.1.4.1.18334.1.1.1.5.7.2.2.1.5.2.1");
            Counter print = Read(CounterType.Print, ".1.3.6.1.4.1.18334.1.1.1.5.7.2.2.1.5.1.2", ".1.3.6.1.4.1.18334.1.1.1.5.7.2.2.1.5.2.2");

            Counter general = new Counter(CounterType.General);
            general.Total = ReadInt(".1.3.6.1.2.1.43.10.2.1.4.1.1");
            general.Mono = copy.Mono + print.Mono;
            // Example: a life count of 52000 with 32000 pages in black gives 20000 in colour.
            general.Color = general.Total - general.Mono;
            if (general.Total > 0) counters.Add(general);

            foreach (Counter counter in new[] { copy, print })
            {
                if (counter.Total > 0) counters.Add(counter);
            }

            Counter scan = new Counter(CounterType.Scan);
            scan.Total = scan.Mono = ReadInt(".1.3.6.1.4.1.18334.1.1.1.5.7.2.1.5.0");
            if (scan.Total > 0) counters.Add(scan);

            Counter duplex = new Counter(CounterType.Duplex);
            duplex.Total = ReadInt(".1.3.6.1.4.1.18334.1.1.1.5.7.2.1.3.0");
            if (duplex.Total > 0) counters.Add(duplex);
            return counters;
        }

        /// <summary>A counter of the given type from its black and colour OIDs, Total their sum.</summary>
        protected Counter Read(CounterType type, string monoOid, string colorOid)
        {
            Counter counter = new Counter(type);
            counter.Mono = ReadInt(monoOid);
            counter.Color = ReadInt(colorOid);
            counter.Total = counter.Mono + counter.Color;
            return counter;
        }

        /// <summary>The number at oid, 0 when it has none.</summary>
        protected int ReadInt(string oid)
        {
            int value;
            return int.TryParse(Snmp.ReadOID(IPAddress, Community, oid), out value) ? value : 0;
        }

        /// <summary>The percent left of row of the supplies table (its level of its capacity).</summary>
        protected int Percent(int row)
        {
            int max = ReadInt(".1.3.6.1.2.1.43.11.1.1.8.1." + row);
            int level = ReadInt(".1.3.6.1.2.1.43.11.1.1.9.1." + row);
            return max > 0 ? new Supply().CalcStatusSupply(max, level, true) : level;
        }

        /// <summary>Puts percent in the level of the colour that text names.</summary>
        protected static void SetLevel(TonerLevels levels, string text, int percent)
        {
            if (text.Contains("black")) levels.LevelTonerBlack = percent;
            else if (text.Contains("cyan")) levels.LevelTonerCyan = percent;
            else if (text.Contains("magenta")) levels.LevelTonerMagenta = percent;
            else if (text.Contains("yellow")) levels.LevelTonerYellow = percent;
        }
        #endregion
    }
}
