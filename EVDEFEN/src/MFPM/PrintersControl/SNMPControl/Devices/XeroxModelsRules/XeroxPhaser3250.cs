/*
 * Builds the supply list for one printer over SNMP in three passes over the same list. The first
 * pass collects descriptions from the Printer MIB supply table and repairs code-page errors. The
 * second fills in capacity, unit, type, level and colorant index for each row. The third splits an
 * embedded serial number out of the description. The stored address and community are reused for
 * every read.
 */
using System;
using System.Collections.Generic;
using EVDEFEN.Commons.Core.EnumsControl;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.XeroxModelsRules
{
    public class XeroxPhaser3250 : IXeroxSupplyBehavior
    {
        private string _ip;
        private string _community;
        public XeroxPhaser3250(string ip, string community)
        {
            _ip = ip;
            _community = community;
        }

        /// <summary>
        /// This follows the same scan as the 3200MFP, but toner capacity here is fixed at 3500.
        /// </summary>
        public List<Supply> GetSuppliesList()
        {
            List<Supply> list = new List<Supply>();
            string tempOid = ".1.3.6.1.2.1.43.11.1.1.6.1.";
            int tempOri = 1;
            // The scan stops at the first empty description or failed read, so a gap in the
            // device's row numbering hides every row after it.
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

            // The row index is rebuilt as w + 1. This matches the device's index only because the
            // scan started at 1 and stopped at the first gap.
            for (Int32 w = 0; w < list.Count; w++)
            {
                Supply supply = list[w];
                try
                {
                    // Lower-casing makes the match case-insensitive, so "Black Toner Cartridge"
                    // takes the fixed-value branch.
                    if (supply.Description.ToLower().IndexOf("toner") > -1)
                    {
                        supply.ColorantValue = Enum_TonerTypes.BLACK;
                        supply.MaxCapacity = 3500;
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
                        // Non-toner rows take their max capacity from the device's column 8
                        // instead of a fixed number.
                        supply.MaxCapacity = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.11.1.1.8.1." + Convert.ToString(w + 1)));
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
                    supply.ColorantValue = Enum_TonerTypes.UNDEFINED;
                    continue;
                }
            }

            //Tratativa de numero de serie dos suprimento na descricao
            foreach (Supply tmp in list)
            {
                try
                {
                    if (tmp.Description.ToLower().IndexOf("s/n:crum") > -1)
                    {
                        int valIndex = tmp.Description.ToLower().IndexOf("s/n:crum");
                        // The serial starts 9 characters after the 8-character marker, skipping
                        // one separator. For "Toner S/N:CRUM-12345" the serial is "12345" and the
                        // description becomes "Toner " with its trailing space.
                        tmp.SerialNumber = tmp.Description.Substring(valIndex + 9);
                        tmp.Description = tmp.Description.Substring(0, valIndex);
                    }
                }
                catch
                {
                    // If the marker ends the text, Substring throws before the description is cut,
                    // so the description stays whole.
                    tmp.SerialNumber = "";
                }
            }

            return list;
        }
    }
}
