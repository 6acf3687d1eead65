/*
 * Reads a Xerox ColorQube 8570's page count and supply levels over SNMP, using Printer-MIB OIDs.
 * The constructor stores the address and community. Both methods use them for every read and share
 * no other state, so they can be called in any order. GetCountersList makes one read and reports
 * it as two counters. GetSuppliesList walks the supply description column until a read is empty or
 * fails, then reads level and colorant index for each row whose description matches one of the
 * known names.
 */
using System;
using System.Collections.Generic;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.XeroxModelsRules
{
    public class ColorQube8570 : IXeroxCounterBehavior, IXeroxSupplyBehavior
    {
        /// <summary>
        /// Used with _community in every ReadOID call. Neither is checked for empty here.
        /// </summary>
        private string _ip = "";
        private string _community = "";

        public ColorQube8570(string ip, string community)
        {
            _ip = ip;
            _community = community;
        }
        

        /// <summary>
        /// Reports the single Printer-MIB life count as both General and Print, all counted as
        /// color with Mono 0.
        /// </summary>
        public List<Counter> GetCountersList()
        {
            List<Counter> listCounters = new List<Counter>();
            // Both counters share valorContador and parse, so the print counter reuses the single
            // read instead of reading again.
            int valorContador = 0;
            bool parse = false;

            Counter generalCounter = new Counter(CounterType.General);
            // Example: a reply of "48210" gives Total 48210, Color 48210 and Mono 0 on both
            // counters. A non-numeric reply leaves parse false, and no value is assigned in this
            // method.
            parse = int.TryParse(Snmp.ReadOID(this._ip, this._community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out valorContador);
            if (parse)
            {
                generalCounter.Total = valorContador;
                generalCounter.Color = valorContador;
                generalCounter.Mono = 0;
            }
            // A zero or unread count leaves both counters out of the list.
            if (generalCounter.Total > 0)
                listCounters.Add(generalCounter);

            Counter printCounter = new Counter(CounterType.Print);
            // Depends on parse still holding the result of the one read above; nothing in between
            // changes it.
            if (parse)
            {
                printCounter.Total = valorContador;
                printCounter.Color = valorContador;
                printCounter.Mono = 0;
            }
            if (printCounter.Total > 0)
                listCounters.Add(printCounter);
            
            return listCounters;
        }

        /// <summary>
        /// First collects every description by index, then fills in the values in a second pass.
        /// </summary>
        public List<Supply> GetSuppliesList()
        {
            List<Supply> supplies = new List<Supply>();
            // Base of the supply description column; the row number is appended to it, starting at
            // 1.
            string oid = ".1.3.6.1.2.1.43.11.1.1.6.1.";            
            // cont is the OID suffix and always one more than the list position, so supplies[i]
            // came from row i + 1. The second pass relies on this when it builds its OIDs.
            int cont = 1;
            while (true)
            {
                Supply newSupply = new Supply();
                try
                {
                    // If ReadOID throws, the loop ends, and the rows already collected are kept
                    // and still get their values.
                    newSupply.Description = Snmp.ReadOID(this._ip, this._community, oid + cont.ToString());
                    // Every "?" becomes "ç" as well, including any question mark that is really in
                    // the device's text.
                    newSupply.Description = newSupply.Description.Replace("?", "ç").Replace("‡", "ç").Replace("Æ", "ã");
                }
                catch (Exception)
                {
                    break;
                }

                // An empty description ends the walk. A null from ReadOID would throw here,
                // outside the try block.
                if (newSupply.Description.Length == 0)
                {
                    break;
                }

                supplies.Add(newSupply);
                cont++;
            }

            // Matching is a case-insensitive substring test, checked in the order below, so a
            // description holding both "cyan" and "black" is treated as cyan. A row that matches
            // no branch keeps only its Description.
            for (int i = 0; i < supplies.Count; i++)
            {
                Supply supply = supplies[i];
                try
                {
                    if (supply.Description.ToLower().IndexOf("cyan") > -1)
                    {
                        supplies[i].ColorantValue = Enum_TonerTypes.Ciano;
                        // MaxCapacity, Unit and Type are fixed in code, not read from the device.
                        // The four colour branches share 3000, 19 and 3.
                        supplies[i].MaxCapacity = 3000;
                        supplies[i].Unit = 19;
                        supplies[i].Type = 3;
                        // The level index is taken from the row's own position, as is the colorant
                        // index.
                        supplies[i].Level = System.Convert.ToInt32(Snmp.ReadOID(this._ip, this._community, ".1.3.6.1.2.1.43.11.1.1.9.1." + System.Convert.ToString(i + 1)));
                        // Percent is copied straight from Level, so the level value is taken to be
                        // a percent already.
                        supplies[i].Percent = supplies[i].Level;
                        // Convert.ToInt32 throws on a non-numeric reply. If this read fails, Level
                        // and Percent are already set and remain set when the catch runs.
                        supplies[i].ColorantIndex = System.Convert.ToInt32(Snmp.ReadOID(this._ip, this._community, ".1.3.6.1.2.1.43.11.1.1.3.1." + System.Convert.ToString(i + 1)));
                        // Local time, set only after both reads succeed, so a row without a stamp
                        // had a failed read or no matching branch.
                        supplies[i].DateTimeRead = System.DateTime.Now;
                    }
                    else if (supply.Description.ToLower().IndexOf("magenta") > -1)
                    {
                        supplies[i].ColorantValue = Enum_TonerTypes.Magenta;
                        supplies[i].MaxCapacity = 3000;
                        supplies[i].Unit = 19;
                        supplies[i].Type = 3;
                        supplies[i].Level = System.Convert.ToInt32(Snmp.ReadOID(this._ip, this._community, ".1.3.6.1.2.1.43.11.1.1.9.1." + System.Convert.ToString(i + 1)));
                        supplies[i].Percent = supplies[i].Level;
                        supplies[i].ColorantIndex = System.Convert.ToInt32(Snmp.ReadOID(this._ip, this._community, ".1.3.6.1.2.1.43.11.1.1.3.1." + System.Convert.ToString(i + 1)));
                        supplies[i].DateTimeRead = System.DateTime.Now;
                    }
                    else if (supply.Description.ToLower().IndexOf("yellow") > -1)
                    {
                        supplies[i].ColorantValue = Enum_TonerTypes.Amarelo;
                        supplies[i].MaxCapacity = 3000;
                        supplies[i].Unit = 19;
                        supplies[i].Type = 3;
                        supplies[i].Level = System.Convert.ToInt32(Snmp.ReadOID(this._ip, this._community, ".1.3.6.1.2.1.43.11.1.1.9.1." + System.Convert.ToString(i + 1)));
                        supplies[i].Percent = supplies[i].Level;
                        supplies[i].ColorantIndex = System.Convert.ToInt32(Snmp.ReadOID(this._ip, this._community, ".1.3.6.1.2.1.43.11.1.1.3.1." + System.Convert.ToString(i + 1)));
                        supplies[i].DateTimeRead = System.DateTime.Now;
                    }
                    else if (supply.Description.ToLower().IndexOf("black") > -1)
                    {
                        supplies[i].ColorantValue = Enum_TonerTypes.Preto;
                        supplies[i].MaxCapacity = 3000;
                        supplies[i].Unit = 19;
                        supplies[i].Type = 3;
                        supplies[i].Level = System.Convert.ToInt32(Snmp.ReadOID(this._ip, this._community, ".1.3.6.1.2.1.43.11.1.1.9.1." + System.Convert.ToString(i + 1)));
                        supplies[i].Percent = supplies[i].Level;
                        supplies[i].ColorantIndex = System.Convert.ToInt32(Snmp.ReadOID(this._ip, this._community, ".1.3.6.1.2.1.43.11.1.1.3.1." + System.Convert.ToString(i + 1)));
                        supplies[i].DateTimeRead = System.DateTime.Now;
                    }
                    else if (supply.Description.ToLower().IndexOf("maintenance zenvirex") > -1)
                    {
                        // The only non-colour branch, with its own capacity of 25000 and Type 9.
                        // Its description must contain the full phrase "maintenance zenvirex".
                        supplies[i].ColorantValue = Enum_TonerTypes.NaoIdentificado;
                        supplies[i].MaxCapacity = 25000;
                        supplies[i].Unit = 19;
                        supplies[i].Type = 9;
                        supplies[i].Level = System.Convert.ToInt32(Snmp.ReadOID(this._ip, this._community, ".1.3.6.1.2.1.43.11.1.1.9.1." + System.Convert.ToString(i + 1)));
                        supplies[i].Percent = supplies[i].Level;
                        supplies[i].ColorantIndex = System.Convert.ToInt32(Snmp.ReadOID(this._ip, this._community, ".1.3.6.1.2.1.43.11.1.1.3.1." + System.Convert.ToString(i + 1)));
                        supplies[i].DateTimeRead = System.DateTime.Now;
                    }
                }
                catch (Exception)
                {
                    // Values set before the failing read stay in place; only the colorant is
                    // reset.
                    supply.ColorantValue = Enum_TonerTypes.NaoIdentificado;
                }
            }

            // Rows come back in device row order, including any that matched no branch.
            return supplies;
        }
    }
}
