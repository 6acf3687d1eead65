/*
 * Reads counters and supply details for one device over SNMP. GetCountersList keeps a general and
 * a duplex counter when each parses to a positive total. GetSuppliesList collects supply rows by
 * walking the description column until a read fails or returns empty. It then runs three passes
 * over the list in order: colorant index; colour; and capacity, type and level. The colour pass
 * depends on the index pass, since an index of 0 switches it from a colorant-table lookup to
 * keyword matching on the description.
 */
using System;
using System.Collections.Generic;
using EVDEFEN.Commons.Core.EnumsControl;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.XeroxModelsRules
{
    public class XeroxPhaser4510N : IXeroxCounterBehavior, IXeroxSupplyBehavior
    {
        private string _ip;
        private string _community;
        public XeroxPhaser4510N(string ip, string community)
        {
            _ip = ip;
            _community = community;
        }

        public List<Counter> GetCountersList()
        {
            List<Counter> list = new List<Counter>();

            int tmpInt = 0;
            bool isValid = false;
            Counter counter = new Counter(CounterType.General);
            isValid = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out tmpInt);
            if (isValid) { counter.Total = tmpInt; }
            if (counter.Total > 0) { list.Add(counter); }

            counter = new Counter(CounterType.Duplex);
            isValid = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.16"), out tmpInt);
            if (isValid) { counter.Total = tmpInt; }
            // Only the duplex counter copies Total into Mono; the general counter leaves Mono
            // unset.
            counter.Mono = counter.Total;
            if (counter.Total > 0) { list.Add(counter); }

            return list;
        }

        public List<Supply> GetSuppliesList() 
        {
            List<Supply> list = new List<Supply>();
            string tempOid = ".1.3.6.1.2.1.43.11.1.1.6.1.";
            int tempOri = 1;
            // Stops at the first exception or empty description, so rows after a gap are never
            // read.
            while (true)
            {
                Supply supply = new Supply();
                try
                {
                    supply.Description = Snmp.ReadOID(_ip, _community, tempOid + tempOri.ToString());
                    supply.Description = supply.Description.Replace("ç", "ç").Replace("‡", "ç").Replace("Æ", "ã");
                }
                catch
                {
                    break;
                }
                if (supply.Description.Length == 0)
                {
                    break;
                }
                else
                {
                    list.Add(supply);
                }
                tempOri++;
            }

            string tempOidColorIndex = ".1.3.6.1.2.1.43.11.1.1.3.1.";
            for (Int32 w = 0; w < list.Count; w++)
            {
                Supply supply = list[w];
                try
                {
                    // Each entry's row is w + 1. A failed read or conversion stores 0, which sends
                    // the entry down the description-matching branch of the next pass.
                    supply.ColorantIndex = Convert.ToInt32(Snmp.ReadOID(_ip, _community, tempOidColorIndex + Convert.ToString(w + 1)));
                }
                catch
                {
                    supply.ColorantIndex = 0;
                }
            }

            string tempOidColorType = ".1.3.6.1.2.1.43.12.1.1.4.1.";
            for (int w = 0; w < list.Count; w++)
            {
                Supply supply = list[w];
                try
                {
                    // Keywords are checked in the order black, cyan, magenta, yellow, so a
                    // description naming two colours takes the first match. No match gives
                    // UNDEFINED, and continue skips the table lookup.
                    if (supply.ColorantIndex == 0)
                    {
                        if (supply.Description.ToLower().IndexOf("black") > -1)
                        {
                            supply.ColorantValue = Enum_TonerTypes.BLACK;
                        }
                        else if (supply.Description.ToLower().IndexOf("cyan") > -1)
                        {
                            supply.ColorantValue = Enum_TonerTypes.CYAN;
                        }
                        else if (supply.Description.ToLower().IndexOf("magenta") > -1)
                        {
                            supply.ColorantValue = Enum_TonerTypes.MAGENTA;
                        }
                        else if (supply.Description.ToLower().IndexOf("yellow") > -1)
                        {
                            supply.ColorantValue = Enum_TonerTypes.YELLOW;
                        }
                        else
                        {
                            supply.ColorantValue = Enum_TonerTypes.UNDEFINED;
                        }
                        continue;
                    }
                    else
                    {
                        // The colorant index selects a row in a second table, whose text is
                        // matched for yellow, magenta, "cian" or cyan, then black. If none
                        // matches, ColorantValue is not assigned in this pass.
                        string tempPrinterColorType = Snmp.ReadOID(_ip, _community, tempOidColorType + supply.ColorantIndex.ToString());
                        if (tempPrinterColorType.ToLower().IndexOf("yellow") > -1) { supply.ColorantValue = Enum_TonerTypes.YELLOW; }
                        else if (tempPrinterColorType.ToLower().IndexOf("magenta") > -1) { supply.ColorantValue = Enum_TonerTypes.MAGENTA; }
                        else if (tempPrinterColorType.ToLower().IndexOf("cian") > -1 || tempPrinterColorType.ToLower().IndexOf("cyan") > -1) { supply.ColorantValue = Enum_TonerTypes.CYAN; }
                        else if (tempPrinterColorType.ToLower().IndexOf("black") > -1) { supply.ColorantValue = Enum_TonerTypes.BLACK; }
                    }
                }
                catch
                {
                    // Any exception during the lookup marks the colour UNDEFINED.
                    supply.ColorantValue = Enum_TonerTypes.UNDEFINED;
                }
            }

            string tempOidMaxCapacity = ".1.3.6.1.2.1.43.11.1.1.8.1.";
            string tempOidLevel = ".1.3.6.1.2.1.43.11.1.1.9.1.";
            string tempOidType = ".1.3.6.1.2.1.43.11.1.1.5.1.";
            string tempOidUnit = ".1.3.6.1.2.1.43.11.1.1.7.1.";
            for (Int32 w = 0; w < list.Count; w++)
            {
                Supply supply = list[w];
                try
                {
                    supply.MaxCapacity = Convert.ToInt32(Snmp.ReadOID(_ip, _community, tempOidMaxCapacity + Convert.ToString(w + 1)));
                    supply.Unit = Convert.ToInt32(Snmp.ReadOID(_ip, _community, tempOidUnit + Convert.ToString(w + 1)));
                    // When Unit reads 13, MaxCapacity is multiplied by 3.09 and rounded, so 1000
                    // becomes 3090 and 1001 gives 3093.09, rounded to 3093. If that conversion
                    // throws, a plain times-3 is used instead.
                    if (supply.Unit == 13)
                    {
                        try
                        {
                            double tmpMaxCapaDouble = Convert.ToDouble(supply.MaxCapacity) * 3.09;
                            supply.MaxCapacity = (Int32)Math.Round(Convert.ToDecimal(tmpMaxCapaDouble));
                        }
                        catch
                        {
                            supply.MaxCapacity = supply.MaxCapacity * 3;
                        }
                    }
                }
                catch
                {
                    // A failed capacity or unit read stores -999 in MaxCapacity, and Unit keeps
                    // whatever was set before the failure.
                    supply.MaxCapacity = -999;
                }

                try
                {
                    supply.Type = Convert.ToInt32(Snmp.ReadOID(_ip, _community, tempOidType + Convert.ToString(w + 1)));
                }
                catch
                {
                    // Type falls back to 2 when its read or conversion fails.
                    supply.Type = 2;
                }

                try
                {
                    supply.Level = Convert.ToInt32(Snmp.ReadOID(_ip, _community, tempOidLevel + Convert.ToString(w + 1)));
                }
                catch
                {
                    // -999 marks a level that could not be read or converted.
                    supply.Level = -999;
                }

                // CalcStatusSupply runs only after MaxCapacity, Type and Level are set for this
                // entry, including any fallback values.
                supply.CalcStatusSupply();
                supply.DateTimeRead = DateTime.Now;
            }

            return list;
        }
    }
}
