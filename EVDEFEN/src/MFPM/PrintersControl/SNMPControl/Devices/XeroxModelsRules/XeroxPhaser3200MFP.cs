/*
 * Reads page counters and supply details from one networked device over SNMP, sending every query
 * to the address and community string given to the constructor. GetCountersList reads four fixed
 * counter OIDs and keeps each counter only when it parses to a positive total. GetSuppliesList
 * first walks the supplies description column from row 1 until a read throws or returns an empty
 * string. It then makes a second pass that fills in each collected entry from other columns. The
 * passes must run in that order, because the second pass uses list position plus one as the row
 * index.
 */
using System;
using System.Collections.Generic;
using EVDEFEN.Commons.Core.EnumsControl;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.XeroxModelsRules
{
    public class XeroxPhaser3200MFP : IXeroxCounterBehavior, IXeroxSupplyBehavior
    {
        private string _ip;
        private string _community;
        public XeroxPhaser3200MFP(string ip, string community)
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
            // If the reply does not parse as an int, Total keeps the value the new Counter started
            // with, and the positive-total test below decides whether the entry is kept.
            isValid = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out tmpInt);
            if (isValid) { counter.Total = tmpInt; }
            // Mono is copied from Total, so a parsed reading of 1500 gives Total 1500 and Mono
            // 1500.
            counter.Mono = counter.Total;
            if (counter.Total > 0) { list.Add(counter); }

            counter = new Counter(CounterType.FaxReceived);
            isValid = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.10.20.14"), out tmpInt);
            if (isValid) { counter.Total = tmpInt; }
            counter.Mono = counter.Total;
            if (counter.Total > 0) { list.Add(counter); }

            counter = new Counter(CounterType.FaxSent);
            isValid = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.10.20.13"), out tmpInt);
            if (isValid) { counter.Total = tmpInt; }
            if (counter.Total > 0) { list.Add(counter); }

            counter = new Counter(CounterType.Print);
            isValid = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.1"), out tmpInt);
            if (isValid) { counter.Total = tmpInt; }
            counter.Mono = counter.Total;
            if (counter.Total > 0) { list.Add(counter); }

            return list;
        }

        public List<Supply> GetSuppliesList()
        {
            List<Supply> list = new List<Supply>();
            string tempOid = ".1.3.6.1.2.1.43.11.1.1.6.1.";
            int tempOri = 1;
            // The walk stops at the first exception or empty description. For example, rows 1 and
            // 2 with text and row 3 empty give a two-entry list, and rows after a gap are never
            // read.
            while (true)
            {
                Supply supply = new Supply();
                try
                {
                    supply.Description = Snmp.ReadOID(_ip, _community, tempOid + tempOri.ToString());
                    // Swaps specific character sequences in the description for ç or ã before the
                    // length check and before the entry is stored.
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

            // Entry w was read from row w + 1, so every lookup in this loop uses w + 1 to stay on
            // the same row.
            for (Int32 w = 0; w < list.Count; w++)
            {
                Supply supply = list[w];
                try
                {
                    // A description containing "toner" in any letter case is treated as black
                    // toner with fixed MaxCapacity 3000, Unit 19 and Type 3. Only Level and
                    // ColorantIndex are read from the device.
                    if (supply.Description.ToLower().IndexOf("toner") > -1)
                    {
                        supply.ColorantValue = Enum_TonerTypes.BLACK;
                        supply.MaxCapacity = 3000;
                        supply.Unit = 19;
                        supply.Type = 3;
                        supply.Level = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.11.1.1.9.1." + Convert.ToString(w + 1)));
                        supply.Percent = supply.Level;
                        supply.ColorantIndex = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.11.1.1.3.1." + Convert.ToString(w + 1)));
                        supply.DateTimeRead = DateTime.Now;
                    }
                    else
                    {
                        supply.ColorantValue = Enum_TonerTypes.UNDEFINED;
                        // Non-toner entries are marked with MaxCapacity -2.
                        supply.MaxCapacity = -2;
                        // Unit reads column 7 and Type reads column 5.
                        supply.Unit = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.11.1.1.7.1." + Convert.ToString(w + 1)));
                        supply.Type = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.11.1.1.5.1." + Convert.ToString(w + 1)));
                        supply.Level = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.11.1.1.9.1." + Convert.ToString(w + 1)));
                        supply.Percent = supply.Level;
                        supply.ColorantIndex = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.11.1.1.3.1." + Convert.ToString(w + 1)));
                        supply.DateTimeRead = DateTime.Now;
                    }
                }
                catch
                {
                    // A failed read or conversion keeps any fields already set, marks the entry
                    // UNDEFINED and leaves it in the list.
                    supply.ColorantValue = Enum_TonerTypes.UNDEFINED;
                    continue;
                }
            }

            return list;
        }
    }
}
