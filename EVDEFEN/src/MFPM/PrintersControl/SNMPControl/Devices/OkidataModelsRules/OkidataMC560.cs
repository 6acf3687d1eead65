/*
 * Builds the list of a printer's consumables over SNMP in four passes. It first walks the supply
 * description column from index 1, then reads each supply's colorant index and resolves it to a
 * color, and finally reads capacity, type and level to set the percentage. Every later pass
 * addresses list position i as table index i + 1, so the list must stay aligned with the
 * contiguous indices found in the first pass. No read failure escapes; each field falls back to a
 * marker value instead.
 */
using EVDEFEN.Commons.Core.EnumsControl;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.OkidataModelsRules
{
    public class OkidataMC560 : IOkidataSuppliesBehavior
    {
        private string _ip, _community;
        public OkidataMC560(string ip, string community) { _community = community; _ip = ip; }

        public System.Collections.Generic.List<Supply> GetSuppliesList()
        {
            System.Collections.Generic.List<Supply> list = new System.Collections.Generic.List<Supply>();

            //Para leer la Descripción de los insumos, se inicializan los 'Supplies' y se lee su descripción de la maquina
            string oidStr = ".1.3.6.1.2.1.43.11.1.1.6.1.";
            // The walk starts at index 1, and the first failing or empty read ends it, so a gap in
            // the device's table drops every supply after it.
            int count = 1;
            while (true)
            {
                Supply supply = new Supply();
                try
                {
                    supply.Description = Snmp.ReadOID(_ip, _community, (oidStr + count.ToString()));
                    // Rewrites three specific characters in the reply before storing it. A null
                    // reply throws here, and because this is inside the try, that also ends the
                    // walk.
                    supply.Description = supply.Description.Replace("?", "ç").Replace("‡", "ç").Replace("Æ", "ã");
                }
                catch { break; }
                if (supply.Description.Length == 0) { break; }
                list.Add(supply);
                count++;
            }

            //Se lee la propiedad ColorantIndex que permite identificar el 'Supply'
            oidStr = ".1.3.6.1.2.1.43.11.1.1.3.1.";
            for (int i = 0; i < list.Count; i++)
            {
                Supply supply = list[i];
                try { supply.ColorantIndex = System.Convert.ToInt32(Snmp.ReadOID(_ip, _community, (oidStr + System.Convert.ToString(i + 1)))); }
                catch { supply.ColorantIndex = 0; }
            }

            //Se lee la propiedad ColorantValue para determinar el color del 'Supply'
            oidStr = ".1.3.6.1.2.1.43.12.1.1.4.1.";
            for (int i = 0; i < list.Count; i++)
            {
                Supply supply = list[i];
                try
                {
                    // Index 0 covers both an unreadable index and a device reply of 0, and in
                    // either case the colorant lookup is skipped.
                    if (supply.ColorantIndex == 0) supply.ColorantValue = Enum_TonerTypes.undefined;
                    else
                    {
                        string strColor = Snmp.ReadOID(_ip, _community, (oidStr + supply.ColorantIndex.ToString()));
                        // Matching is a lowercase substring test checked in this order, so the
                        // first color word found wins. A name that matches none leaves
                        // ColorantValue as it was.
                        if (strColor.ToLower().IndexOf("yellow") > -1) { supply.ColorantValue = Enum_TonerTypes.Yellow; }
                        else if (strColor.ToLower().IndexOf("magenta") > -1) { supply.ColorantValue = Enum_TonerTypes.Magenta; }
                        else if (strColor.ToLower().IndexOf("cian") > -1 || strColor.ToLower().IndexOf("cyan") > -1) { supply.ColorantValue = Enum_TonerTypes.Cyan; }
                        else if (strColor.ToLower().IndexOf("black") > -1) { supply.ColorantValue = Enum_TonerTypes.Black; }
                    }
                }
                catch { supply.ColorantValue = Enum_TonerTypes.undefined; }
            }

            //Se lee la capacidad máxima de cada uno de los 'Supplies'
            string oidMaxCapacity = ".1.3.6.1.4.1.2001.1.1.1.1.100.3.1.1.100.";
            //se lee el estado de cada uno de los 'Supplies'
            string oidLevel = ".1.3.6.1.2.1.43.11.1.1.9.1.";
            //se lee el SupplyType, porque por alguna razon algunos estan clasificados como 5: unknown...
            string oidType = ".1.3.6.1.2.1.43.11.1.1.5.1.";
            for (int i = 0; i < list.Count; i++)
            {
                Supply supply = list[i];
                try
                {
                    supply.MaxCapacity = System.Convert.ToInt32(Snmp.ReadOID(_ip, _community, (oidMaxCapacity + System.Convert.ToString(i + 1))));
                    // A reported capacity of 0 becomes -2, which later selects the raw-level
                    // branch; a failed read gives -999 instead.
                    if (supply.MaxCapacity == 0) supply.MaxCapacity = -2;
                }
                catch { supply.MaxCapacity = -999; }
                try { supply.Type = System.Convert.ToInt32(Snmp.ReadOID(_ip, _community, oidType + System.Convert.ToString(i + 1))); }
                catch { supply.Type = 2; }
                try { supply.Level = System.Convert.ToInt32(Snmp.ReadOID(_ip, _community, (oidLevel + System.Convert.ToString(i + 1)))); }
                catch { supply.Level = -999; }
                // When capacity was reported as 0 and the level is at most 100, the level is
                // copied straight into Percent, so a level of 45 gives Percent 45. A failed level
                // read (-999) also meets this test and is copied as is. In every other case
                // CalcStatusSupply computes the value.
                if (supply.MaxCapacity == -2 && supply.Level <= 100) supply.Percent = supply.Level; else supply.CalcStatusSupply();
                supply.DateTimeRead = System.DateTime.Now;
            }
            return list;
        }
    }
}
