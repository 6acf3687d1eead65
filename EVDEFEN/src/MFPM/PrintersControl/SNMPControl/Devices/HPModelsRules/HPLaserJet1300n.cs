/*
 * Builds a single supply record for this model by combining the supplies status web page with SNMP
 * reads. The part number and the serial number are cut from the HTML at fixed offsets from their
 * labels. Description, colorant, capacity, unit, type and level come from separate SNMP reads with
 * suffix 1. Each SNMP read is wrapped so that a failure stores a fixed fallback value, while a
 * page that does not match the expected layout can make Substring throw.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using System.Collections.Generic;
using System.Net.Sockets;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.HPModelsRules
{
    public class HPLaserJet1300n : IHPSupplyBehavior
    {
        private string _ipAddress;
        private string _urlSupplySettings;
        private string _community;

        public HPLaserJet1300n(string ip, string community)
        {
            _ipAddress = ip;
            _community = community;
            _urlSupplySettings = "http://" + _ipAddress + "/hp/device/info_suppliesStatus.html";
        }
        public List<Supply> GetSuppliesList()
        {

            HttpInspector httpInspector = new HttpInspector(_urlSupplySettings);
            string html = httpInspector.RequestHTML();
            // The value starts 16 characters after the start of the label, which is the
            // 14-character label plus two more, and ends at the next closing font tag; a missing
            // label makes i 15, so the slice starts at a fixed early position.
            int i = html.IndexOf("HP Part Number") + 16;
            int j = html.IndexOf("</font>", i);
            string PartNumber = html.Substring(i, j - i);

            List<Supply> supplies = new List<Supply>();
            Supply supply = new Supply();

            supply.PartNumber = PartNumber;

            // The serial number is taken as exactly 7 characters, starting 156 characters after
            // the label; a page too short for that makes Substring throw.
            i = html.IndexOf("Serial Number:") + 156;

            string SerialNumber = html.Substring(i, 7);
            supply.SerialNumber = SerialNumber;
            


            string oidSupply = ".1.3.6.1.2.1.43.11.1.1.6.1.";
            // Only one supply is built, so every loop below runs once and all SNMP reads use
            // suffix 1.
            int index = 1;




            try
            {
                supply.Description = Snmp.ReadOID(_ipAddress, _community, oidSupply + index);
                // A failed read is swallowed, leaving Description unset, and the supply is still
                // added.
                supply.Description = supply.Description.Replace("?", "ç").Replace("‡", "ç").Replace("Æ", "ã");
            }
            catch { }
            supplies.Add(supply);

            oidSupply = ".1.3.6.1.2.1.43.11.1.1.3.1.";
            for (int ii = 0; ii < supplies.Count; ii++)
            {
                supply = supplies[ii];

                try
                {
                    // A missing or non-numeric index becomes 0, which the next loop treats as an
                    // unknown colour without sending a query.
                    supply.ColorantIndex = System.Convert.ToInt32(Snmp.ReadOID(_ipAddress, _community, oidSupply + System.Convert.ToString(ii + 1)));
                }
                catch
                {
                    supply.ColorantIndex = 0;
                }


            }

            oidSupply = ".1.3.6.1.2.1.43.12.1.1.4.1.";
            for (int ii = 0; ii < supplies.Count; ii++)
            {
                supply = supplies[ii];

                try
                {


                    if (supply.ColorantIndex == 0)
                        supply.ColorantValue = (Enum_TonerTypes)Enum_TonerTypes.Unknow;
                    else
                    {
                        // The colorant name is looked up by the index read above, not by the
                        // supply position; matching is case-insensitive, accepts 'cian' or 'cyan',
                        // and a name matching none of the four colours keeps the earlier
                        // ColorantValue.
                        string color = Snmp.ReadOID(_ipAddress, _community, oidSupply + supply.ColorantIndex.ToString());

                        if (color.ToLower().IndexOf("yellow") > -1) { supply.ColorantValue = (Enum_TonerTypes)Enum_TonerTypes.Yellow; }
                        else if (color.ToLower().IndexOf("magenta") > -1) { supply.ColorantValue = (Enum_TonerTypes)Enum_TonerTypes.Magenta; }
                        else if (color.ToLower().IndexOf("cian") > -1 || color.ToLower().IndexOf("cyan") > -1) { supply.ColorantValue = (Enum_TonerTypes)Enum_TonerTypes.Cyan; }
                        else if (color.ToLower().IndexOf("black") > -1) { supply.ColorantValue = (Enum_TonerTypes)Enum_TonerTypes.Black; }
                    }
                }
                catch
                {
                    supply.ColorantValue = (Enum_TonerTypes)Enum_TonerTypes.Unknow;
                }
            }

            string oidSuplyMax = ".1.3.6.1.2.1.43.11.1.1.8.1.";
            string oidSupplyLevel = ".1.3.6.1.2.1.43.11.1.1.9.1.";
            string oidSupplyType = ".1.3.6.1.2.1.43.11.1.1.5.1.";
            string oidUnit = ".1.3.6.1.2.1.43.11.1.1.7.1.";

            for (int ii = 0; ii < supplies.Count; ii++)
            {
                supply = supplies[ii];

                try
                {
                    supply.MaxCapacity = System.Convert.ToInt32(Snmp.ReadOID(_ipAddress, _community, oidSuplyMax + System.Convert.ToString(ii + 1)));
                    supply.Unit = System.Convert.ToInt32(Snmp.ReadOID(_ipAddress, _community, oidUnit + System.Convert.ToString(ii + 1)));
                    // With unit 13, capacity and level are both multiplied by 2.5 and rounded, so
                    // 400 becomes 1000; with unit 19, capacity becomes -2 and CalcStatusSupply is
                    // skipped below.
                    if (supply.Unit == 13)
                    {
                        double calcSupply = System.Convert.ToDouble(supply.MaxCapacity) * 2.5;
                        supply.MaxCapacity = System.Convert.ToInt32(calcSupply);
                    }
                    else if (supply.Unit == 19)
                        supply.MaxCapacity = -2;
                }
                catch
                {
                    // Any failure in the capacity or unit read gives -999; if only the unit read
                    // failed, Unit keeps its earlier value.
                    supply.MaxCapacity = -999;
                }

                try
                {
                    supply.Type = System.Convert.ToInt32(Snmp.ReadOID(_ipAddress, _community, oidSupplyType + System.Convert.ToString(ii + 1)));
                }
                catch
                {
                    // Type falls back to 2 when its read fails.
                    supply.Type = 2;
                }

                try
                {
                    supply.Level = System.Convert.ToInt32(Snmp.ReadOID(_ipAddress, _community, oidSupplyLevel + System.Convert.ToString(ii + 1)));

                    if (supply.Unit == 13)
                    {
                        double calcSupply = System.Convert.ToDouble(supply.Level) * 2.5;
                        supply.Level = System.Convert.ToInt32(calcSupply);
                    }
                }
                catch
                {
                    supply.Level = -999;
                }

                // CalcStatusSupply runs only after capacity and level are final, and the supply is
                // stamped with the local time of this read.
                if (supply.Unit != 19) supply.CalcStatusSupply();
                supply.DateTimeRead = System.DateTime.Now;
            }

            return supplies;
        }
    }
}
