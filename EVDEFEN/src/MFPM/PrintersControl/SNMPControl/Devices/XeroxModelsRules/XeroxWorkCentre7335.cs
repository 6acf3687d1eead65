/*
 * Reads page counters and supply levels from one device over SNMP, using the address and community
 * string given to the constructor for every read. GetCountersList makes one read per counter
 * column, parses each reply with int.TryParse and keeps a counter only when its total is above
 * zero. GetSuppliesList builds its list in four passes over the same objects: descriptions first,
 * which fixes how many supplies there are, then colorant indexes, then colours, then capacity,
 * unit, type and level. Later passes depend on fields set earlier: the colour pass needs
 * ColorantIndex, and level scaling needs Unit. The two methods share no state beyond the two
 * fields.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.XeroxModelsRules
{
    /// <summary>
    /// Counter and supply rules for this model. Meter rows are built from a row prefix plus a
    /// column. valueMeter is "1". The other prefixes come from a fresh string array, so they are
    /// null and concatenate as empty text.
    /// </summary>
    public class XeroxWorkCentre7335 : IXeroxCounterBehavior, IXeroxSupplyBehavior
    {

        /// <summary>
        /// Set once by the constructor and passed unchanged, with _community, to every Snmp.ReadOID
        /// call in both methods.
        /// </summary>
        private string _ip;
        private string _community;

        public XeroxWorkCentre7335(string ip, string community)
        {
            _ip = ip;
            _community = community;

        }
        /// <summary>
        /// Builds counters in a fixed order: General, Print, Copy, Duplex, A3, A3Copy, A3Print,
        /// A4FaxReceived, A3FaxReceived, FaxSent, Scan. Each is a new Counter, so no value carries
        /// from one counter to the next. The list can come back empty but is never null.
        /// </summary>
        public List<Counter> GetCountersList()
        {
            List<Counter> countersList = new List<Counter>();

            Counter counter = new Counter();


            string[] arrayCopyCodes = new string[5];

            // temp and res are reused for every read. On a failed parse, int.TryParse sets temp to
            // 0 and res to false, and every assignment below is guarded by res, so a stale value
            // from an earlier read is never stored.
            int temp = 0;
            bool res = false;
            string valueMeter = "1";
            var valueDuple = arrayCopyCodes[0];
            var valueFactSend = arrayCopyCodes[1];
            var valueFactRec = arrayCopyCodes[2];
            var valueScan = arrayCopyCodes[3];

            counter = new Counter(CounterType.General);
            // The general total comes from the standard Printer MIB marker life count, not from
            // the vendor meter table that the other counters use.
            res = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out temp);
            if (res) counter.Total = temp;
            // Mono and colour are read into the General counter, but only Total decides whether it
            // is added.
            res = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + valueMeter + ".20.34"), out temp);
            if (res) counter.Mono = temp;
            res = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + valueMeter + ".20.33"), out temp);
            if (res) counter.Color = temp;
            if (counter.Total > 0)
                countersList.Add(counter);

            counter = new Counter(CounterType.Print);
            res = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + valueMeter + ".20.7"), out temp);
            if (res) counter.Mono = temp;
            res = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + valueMeter + ".20.29"), out temp);
            if (res) counter.Color = temp;
            // Print total is rebuilt from its two parts. For example, mono 800 and colour 200 give
            // 1000; if colour fails to parse it stays unset and the total is just the mono part.
            counter.Total = counter.Mono + counter.Color;
            if (counter.Total > 0)
                countersList.Add(counter);

            counter = new Counter(CounterType.Copy);
            // The copy, A3 copy and duplex copy reads use valueDuple as the row prefix.
            res = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + valueDuple + ".20.3"), out temp);
            if (res) counter.Mono = temp;
            res = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + valueDuple + ".20.25"), out temp);
            if (res) counter.Color = temp;
            counter.Total = counter.Mono + counter.Color;
            if (counter.Total > 0)
                countersList.Add(counter);

            counter = new Counter(CounterType.Duplex);
            // Duplex is the sum of four reads: two from the valueDuple row and two from the meter
            // row. Mono and Color keep only the meter-row parts, so Total is not Mono + Color
            // here.
            res = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + valueDuple + ".20.5"), out temp);
            if (res) counter.Total = temp;
            res = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + valueDuple + ".20.27"), out temp);
            if (res) counter.Total += temp;
            res = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + valueMeter + ".20.9"), out temp);
            if (res) counter.Mono = temp;
            res = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + valueMeter + ".20.31"), out temp);
            if (res) counter.Color = temp;
            // The meter-row parts are added on top of the valueDuple sum. For example, 100 and 40
            // from the valueDuple row, then Mono 60 and Color 20, give Total 140 + 80 = 220.
            counter.Total += counter.Mono + counter.Color;
            if (counter.Total > 0)
                countersList.Add(counter);

            counter = new Counter(CounterType.A3);
            res = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + valueMeter + ".20.44"), out temp);
            if (res) counter.Mono = temp;
            res = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + valueMeter + ".20.43"), out temp);
            if (res) counter.Color = temp;
            // For example, A3 mono 30 and colour 12 give a total of 42. If both reads fail, the
            // counter is left out.
            counter.Total = counter.Mono + counter.Color;
            if (counter.Total > 0)
                countersList.Add(counter);

            counter = new Counter(CounterType.A3Copy);
            res = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + valueDuple + ".20.6"), out temp);
            if (res) counter.Mono = temp;
            res = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + valueDuple + ".20.28"), out temp);
            if (res) counter.Color = temp;
            counter.Total = counter.Mono + counter.Color;
            if (counter.Total > 0)
                countersList.Add(counter);

            counter = new Counter(CounterType.A3Print);
            // The same columns as the A3 counter above, so A3Print repeats the A3 values.
            res = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + valueMeter + ".20.44"), out temp);
            if (res) counter.Mono = temp;
            res = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + valueMeter + ".20.43"), out temp);
            if (res) counter.Color = temp;
            counter.Total = counter.Mono + counter.Color;
            if (counter.Total > 0)
                countersList.Add(counter);

            counter = new Counter(CounterType.A4FaxReceived);
            // The A4 fax received counter reads from the valueFactSend row.
            res = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + valueFactSend + ".20.14"), out temp);
            // The fax and scan counters carry only a Total; Mono and Color are not set for them.
            if (res) counter.Total = temp;
            if (counter.Total > 0)
                countersList.Add(counter);

            counter = new Counter(CounterType.A3FaxReceived);
            res = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + valueFactRec + ".20.17"), out temp);
            if (res) counter.Total = temp;
            if (counter.Total > 0)
                countersList.Add(counter);

            counter = new Counter(CounterType.FaxSent);
            res = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + valueFactSend + ".20.13"), out temp);
            if (res) counter.Total = temp;
            // Fax sent adds column 13 from two rows. A failed read adds nothing.
            res = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + valueFactRec + ".20.13"), out temp);
            if (res) counter.Total += temp;
            if (counter.Total > 0)
                countersList.Add(counter);

            counter = new Counter(CounterType.Scan);
            // Scan is the sum of four columns. Any column that fails to parse contributes zero.
            res = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + valueScan + ".20.11"), out temp);
            // For example, columns 11, 12, 21 and 23 reading 10, 20, an unparsable reply and 5
            // give a scan total of 35.
            if (res) counter.Total = temp;
            res = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + valueScan + ".20.12"), out temp);
            if (res) counter.Total += temp;
            res = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + valueScan + ".20.21"), out temp);
            if (res) counter.Total += temp;
            res = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6." + valueScan + ".20.23"), out temp);
            if (res) counter.Total += temp;
            if (counter.Total > 0)
                countersList.Add(counter);

            return countersList;
        }

        /// <summary>
        /// Every pass after the first addresses the supply table by list position (j + 1), so the
        /// list order must stay the device's row order. A supply that fails in one pass still goes
        /// through the later passes.
        /// </summary>
        public List<Supply> GetSuppliesList()
        {
            List<Supply> l = new List<Supply>();
            string OIDDescription = ".1.3.6.1.2.1.43.11.1.1.6.1.";
            int i = 1;
            // Row numbers start at 1. The walk ends at the first empty description or the first
            // exception, so a missing row cuts the list short.
            while (true)
            {
                Supply s = new Supply();
                try
                {
                    s.Description = Snmp.ReadOID(_ip, _community, OIDDescription + i.ToString());
                    // Every "?" becomes "ç", including a real question mark, and "‡" and "Æ" are
                    // replaced as well. A null reply would throw here inside the try and end the
                    // walk.
                    s.Description = s.Description.Replace("?", "ç").Replace("‡", "ç").Replace("Æ", "ã");
                }
                catch { break; }
                if (s.Description.Length == 0) { break; }
                l.Add(s);
                i++;
            }

            string OIDColorantIndex = ".1.3.6.1.2.1.43.11.1.1.3.1.";
            for (int j = 0; j < l.Count; j++)
            {
                Supply actualSupply = l[j];
                try
                {
                    // A failed read or a non-numeric reply gives 0, which the colour pass reads as
                    // "no colorant row".
                    actualSupply.ColorantIndex = Convert.ToInt32(Snmp.ReadOID(_ip, _community, OIDColorantIndex + Convert.ToString(j + 1)));
                }
                catch
                {
                    actualSupply.ColorantIndex = 0;
                }
            }

            string OIDColorantValue = ".1.3.6.1.2.1.43.12.1.1.4.1.";
            for (int j = 0; j < l.Count; j++)
            {
                Supply actualSupply = l[j];
                try
                {
                    // With no colorant row, the colour is guessed from the description. The checks
                    // run black, cyan, magenta, yellow, and the first match wins. For example,
                    // "Black Toner" gives Negro, and a description with no colour word gives
                    // Default.
                    if (actualSupply.ColorantIndex == 0)
                    {
                        if (actualSupply.Description.ToLower().IndexOf("black") > -1)
                        {
                            actualSupply.ColorantValue = Enum_TonerTypes.Negro;
                        }
                        else if (actualSupply.Description.ToLower().IndexOf("cyan") > -1)
                        {
                            actualSupply.ColorantValue = Enum_TonerTypes.Cyan;
                        }
                        else if (actualSupply.Description.ToLower().IndexOf("magenta") > -1)
                        {
                            actualSupply.ColorantValue = Enum_TonerTypes.Magenta;
                        }
                        else if (actualSupply.Description.ToLower().IndexOf("yellow") > -1)
                        {
                            actualSupply.ColorantValue = Enum_TonerTypes.Amarillo;
                        }
                        else
                        {
                            actualSupply.ColorantValue = Enum_TonerTypes.Default;
                        }
                    }
                    else
                    {
                        // The colorant name is read from the colorant table at the row given by
                        // ColorantIndex, not by list position. The order here is yellow, magenta,
                        // cyan (or "cian"), black. A name matching none of them leaves
                        // ColorantValue as it was.
                        String color = Snmp.ReadOID(_ip, _community, OIDColorantValue + actualSupply.ColorantIndex.ToString());
                        if (color.ToLower().IndexOf("yellow") > -1)
                        {
                            actualSupply.ColorantValue = Enum_TonerTypes.Amarillo;
                        }
                        else if (color.ToLower().IndexOf("magenta") > -1)
                        {
                            actualSupply.ColorantValue = Enum_TonerTypes.Magenta;
                        }
                        else if (color.ToLower().IndexOf("cian") > -1 || color.ToLower().IndexOf("cyan") > -1)
                        {
                            actualSupply.ColorantValue = Enum_TonerTypes.Cyan;
                        }
                        else if (color.ToLower().IndexOf("black") > -1)
                        {
                            actualSupply.ColorantValue = Enum_TonerTypes.Negro;
                        }
                    }
                }
                catch
                {
                    // Any exception in this pass, such as a failed colorant read, sets Default.
                    actualSupply.ColorantValue = Enum_TonerTypes.Default;
                }
            }

            string OIDMaxCapacity = ".1.3.6.1.2.1.43.11.1.1.8.1.";
            string OIDLevel = ".1.3.6.1.2.1.43.11.1.1.9.1.";
            string OIDType = ".1.3.6.1.2.1.43.11.1.1.5.1.";
            string OIDUnit = ".1.3.6.1.2.1.43.11.1.1.7.1.";
            for (int j = 0; j < l.Count; j++)
            {
                Supply actualSupply = l[j];
                try
                {
                    // Capacity is read before unit. If either read throws, MaxCapacity becomes
                    // -999 and, when the capacity read was the one that failed, Unit is not read
                    // and keeps its prior value for the level scaling below.
                    actualSupply.MaxCapacity = Convert.ToInt32(Snmp.ReadOID(_ip, _community, OIDMaxCapacity + Convert.ToString(j + 1)));
                    actualSupply.Unit = Convert.ToInt32(Snmp.ReadOID(_ip, _community, OIDUnit + Convert.ToString(j + 1)));
                    if (actualSupply.Unit == 13)
                    { //Porcentaje --> convertir a paginas
                        try
                        {
                            // This model scales percentages by 4.01, so 100% becomes 401 pages.
                            // The fallback below uses a factor of 4.
                            double temp2 = Convert.ToDouble(actualSupply.MaxCapacity) * 4.01;
                            // For example, 100% gives round(401.0) = 401 pages and 37% gives
                            // round(148.37) = 148. Math.Round on a decimal rounds an exact half to
                            // the even integer.
                            actualSupply.MaxCapacity = Convert.ToInt32(Math.Round(Convert.ToDecimal(temp2), 0));
                        }
                        catch
                        {
                            actualSupply.MaxCapacity = actualSupply.MaxCapacity * 4;
                        }
                    }
                    else if (actualSupply.Unit == 19)
                    { //Ilimitado
                        // Unit 19 (unlimited) is marked with -2, and the status calculation is
                        // skipped for it.
                        actualSupply.MaxCapacity = -2;
                    }
                }
                catch
                {
                    // -999 also replaces a capacity that did read correctly when only the unit
                    // read failed.
                    actualSupply.MaxCapacity = -999;
                }
                try
                {
                    // Type is read separately, so its failure does not affect capacity or level.
                    // It is read from column 5 of the same row.
                    actualSupply.Type = Convert.ToInt32(Snmp.ReadOID(_ip, _community, OIDType + Convert.ToString(j + 1)));
                }
                catch
                {
                    actualSupply.Type = 2;
                }
                try
                {
                    // The level read is independent of the capacity block. A level can be valid
                    // while MaxCapacity is -999, and the reverse.
                    actualSupply.Level = Convert.ToInt32(Snmp.ReadOID(_ip, _community, OIDLevel + Convert.ToString(j + 1)));
                    if (actualSupply.Unit == 13)
                    { //Porcentaje --> convertir a paginas
                        try
                        {
                            // Uses the same scaling as capacity. For example, a level of 25%
                            // becomes round(100.25) = 100 pages.
                            double temp3 = Convert.ToDouble(actualSupply.Level) * 4.01;
                            actualSupply.Level = Convert.ToInt32(Math.Round(Convert.ToDecimal(temp3), 0));
                        }
                        catch
                        {
                            actualSupply.Level = actualSupply.Level * 4;
                        }
                    }
                }
                catch
                {
                    // -999 marks a level that could not be read or parsed.
                    actualSupply.Level = -999;
                }
                // The local time is stamped per supply, after that supply's reads.
                actualSupply.DateTimeRead = DateTime.Now;
                // The status step runs for every supply whose unit is not 19, including those
                // holding -999 values.
                if (actualSupply.Unit != 19) { actualSupply.CalcStatusSupply(); }
            }

            // The supplies come back in device row order. The list is empty when the first
            // description read fails or is empty.
            return l;
        }
    }
}
