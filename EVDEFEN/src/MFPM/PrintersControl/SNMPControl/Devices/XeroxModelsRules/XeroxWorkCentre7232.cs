/*
 * Reads page counters and supply data from one device over SNMP, using the address and community
 * given at construction for every read. GetCountersList makes one or two reads per counter
 * category and keeps only counters with a positive total. GetSuppliesList first finds the supplies
 * by walking description entries until a read fails or comes back empty. It then makes three more
 * passes over that list, keyed by list position plus one, to fill in colorant, capacity, unit,
 * type and level.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.XeroxModelsRules
{
    /// <summary>
    /// Implements both the counter and supply interfaces, so one instance answers both kinds of
    /// query against the same device.
    /// </summary>
    public class XeroxWorkCentre7232 : IXeroxCounterBehavior, IXeroxSupplyBehavior
    {

        /// <summary>
        /// The target and community are passed to every Snmp.ReadOID call; they are set once in the
        /// constructor and never changed.
        /// </summary>
        private string _ip;
        private string _community;
        public XeroxWorkCentre7232(string ip, string community)
        {
            _ip = ip;
            _community = community;
        }
        /// <summary>
        /// Builds one Counter per category in a fixed order. A read that doesn't parse as an int
        /// leaves that field unassigned, and a counter whose Total is not above zero is dropped, so
        /// the list can be empty and its length can change between calls.
        /// </summary>
        public List<Counter> GetCountersList()
        {
            List<Counter> countersList = new List<Counter>();

            int intTemp = 0;
            bool boolTemp = false;

            Counter newCounter = new Counter(CounterType.General);
            // General takes its total directly from a single read.
            boolTemp = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out intTemp);
            if (boolTemp) { newCounter.Total = intTemp; }
            if (newCounter.Total > 0) { countersList.Add(newCounter); }

            newCounter = new Counter(CounterType.Print);
            boolTemp = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.34"), out intTemp);
            if (boolTemp) { newCounter.Mono = intTemp; }
            boolTemp = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.33"), out intTemp);
            if (boolTemp) { newCounter.Color = intTemp; }
            // The Print total is the sum of its two parts, e.g. mono 1200 and color 300 give 1500;
            // if only one part parses, the total is that part plus whatever the other field
            // already held.
            newCounter.Total = newCounter.Mono + newCounter.Color;
            if (newCounter.Total > 0) { countersList.Add(newCounter); }

            newCounter = new Counter(CounterType.Copy);
            boolTemp = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.103.20.3"), out intTemp);
            if (boolTemp) { newCounter.Mono = intTemp; }
            boolTemp = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.103.20.25"), out intTemp);
            if (boolTemp) { newCounter.Color = intTemp; }
            // Copy follows the same sum rule as Print, using its own pair of reads.
            newCounter.Total = newCounter.Mono + newCounter.Color;
            if (newCounter.Total > 0) { countersList.Add(newCounter); }

            newCounter = new Counter(CounterType.FaxReceived);
            // Each remaining category comes from one read and follows the General rule.
            boolTemp = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.71"), out intTemp);
            if (boolTemp) { newCounter.Total = intTemp; }
            if (newCounter.Total > 0) { countersList.Add(newCounter); }

            newCounter = new Counter(CounterType.FaxSent);
            boolTemp = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.102.20.66"), out intTemp);
            if (boolTemp) { newCounter.Total = intTemp; }
            if (newCounter.Total > 0) { countersList.Add(newCounter); }

            newCounter = new Counter(CounterType.Duplex);
            boolTemp = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.39"), out intTemp);
            if (boolTemp) { newCounter.Total = intTemp; }
            if (newCounter.Total > 0) { countersList.Add(newCounter); }

            newCounter = new Counter(CounterType.A3AndBiggerSizes);
            boolTemp = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.47"), out intTemp);
            if (boolTemp) { newCounter.Total = intTemp; }
            if (newCounter.Total > 0) { countersList.Add(newCounter); }

            newCounter = new Counter(CounterType.A4);
            boolTemp = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.38"), out intTemp);
            if (boolTemp) { newCounter.Total = intTemp; }
            if (newCounter.Total > 0) { countersList.Add(newCounter); }

            return countersList;
        }

        /// <summary>
        /// Later passes match supplies to SNMP entries by list position, so entry j is index j + 1.
        /// The discovery loop must therefore number entries from 1 without gaps and must run before
        /// the other passes.
        /// </summary>
        public List<Supply> GetSuppliesList()
        {
            List<Supply> l = new List<Supply>();
            string OIDDescription = ".1.3.6.1.2.1.43.11.1.1.6.1.";
            int i = 1;
            // Walks indexes 1, 2, 3 and so on, stopping at the first read that throws or returns
            // an empty string; a null result also ends the walk, because Replace on null throws
            // inside the try.
            while (true)
            {
                Supply s = new Supply();
                try
                {
                    s.Description = Snmp.ReadOID(_ip, _community, OIDDescription + i.ToString());
                    // The substitutions swap one character for another and don't change length, so
                    // they have no effect on the empty check below.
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
                    // A missing or non-numeric index becomes 0, which makes the next pass match on
                    // the description text instead.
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
                    // With no colorant index, the color is guessed from the description, checked
                    // in the order black, cyan, magenta, yellow; any other text gets Default.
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
                        // Otherwise the colorant entry at that index is read and matched in the
                        // order yellow, magenta, cian or cyan, black. A name that matches none of
                        // these leaves ColorantValue unassigned, and any exception, such as from a
                        // null read, sets Default.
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
                    actualSupply.MaxCapacity = Convert.ToInt32(Snmp.ReadOID(_ip, _community, OIDMaxCapacity + Convert.ToString(j + 1)));
                    actualSupply.Unit = Convert.ToInt32(Snmp.ReadOID(_ip, _community, OIDUnit + Convert.ToString(j + 1)));
                    // Unit 13 is treated as percent and rescaled by 6.02 with rounding, e.g. 100
                    // becomes 602; if the decimal conversion throws, a factor of 6 is used
                    // instead.
                    if (actualSupply.Unit == 13)
                    { //Porcentaje --> convertir a paginas
                        try
                        {
                            double temp2 = Convert.ToDouble(actualSupply.MaxCapacity) * 6.02;
                            actualSupply.MaxCapacity = Convert.ToInt32(Math.Round(Convert.ToDecimal(temp2), 0));
                        }
                        catch
                        {
                            actualSupply.MaxCapacity = actualSupply.MaxCapacity * 6;
                        }
                    }
                    else if (actualSupply.Unit == 19)
                    { //Ilimitado
                        // Unit 19 is marked as unlimited with capacity -2, and such supplies skip
                        // the status calculation at the end of the loop.
                        actualSupply.MaxCapacity = -2;
                    }
                }
                catch
                {
                    // Any failure reading or converting capacity or unit stores -999 as capacity;
                    // if the capacity read itself failed, Unit is never set in this pass.
                    actualSupply.MaxCapacity = -999;
                }
                try
                {
                    actualSupply.Type = Convert.ToInt32(Snmp.ReadOID(_ip, _community, OIDType + Convert.ToString(j + 1)));
                }
                catch
                {
                    // A type that can't be read or converted falls back to 2.
                    actualSupply.Type = 2;
                }
                try
                {
                    actualSupply.Level = Convert.ToInt32(Snmp.ReadOID(_ip, _community, OIDLevel + Convert.ToString(j + 1)));
                    // Level gets the same percent rescale as capacity, so both stay on one scale;
                    // e.g. 45 becomes 271, because 45 × 6.02 = 270.9 rounds up.
                    if (actualSupply.Unit == 13)
                    { //Porcentaje --> convertir a paginas
                        try
                        {
                            double temp3 = Convert.ToDouble(actualSupply.Level) * 6.02;
                            actualSupply.Level = Convert.ToInt32(Math.Round(Convert.ToDecimal(temp3), 0));
                        }
                        catch
                        {
                            actualSupply.Level = actualSupply.Level * 6;
                        }
                    }
                }
                catch
                {
                    // A failed level read or conversion stores -999.
                    actualSupply.Level = -999;
                }
                // Every supply gets a read time, including those whose reads failed.
                actualSupply.DateTimeRead = DateTime.Now;
                // CalcStatusSupply runs only after Level and MaxCapacity have their final values,
                // and it is skipped for unit 19.
                if (actualSupply.Unit != 19) { actualSupply.CalcStatusSupply(); }
            }

            return l;
        }
    }
}
