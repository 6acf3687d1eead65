/*
 * Reads supplies and counters for this model. GetSuppliesList builds one supply from the supplies
 * status web page, which it fetches through HttpInspector, and from separate SNMP reads with
 * suffix 1. Its HTML slicing is guarded, so a missing label gives an empty part number or serial
 * number instead of throwing. GetCountersList reads four device counters by SNMP, one request
 * each, and returns only those with a positive total.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using System.Collections.Generic;
using System.Net.Sockets;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.HPModelsRules
{
    public class HPLaserJet2727 : IHPSupplyBehavior, IHPCounterBehavior
    {
        private string _ipAddress;
        private string _urlSupplySettings;
        private string _community;

        public HPLaserJet2727(string ip, string community)
        {
            _ipAddress = ip;
            _community = community;
            _urlSupplySettings = "http://" + _ipAddress + "/hp/device/info_suppliesStatus.html";
        }
        public List<Supply> GetSuppliesList()
        {

            HttpInspector httpInspector = new HttpInspector(_urlSupplySettings);
            string html = httpInspector.RequestHTML();
            int i = html.IndexOf("HP Part Number") + 16;
            // If the label is absent, i is 15 and the guard sets j to -1, so PartNumber becomes
            // empty; the same happens when no closing font tag follows.
            int j = i < 16 || i > html.Length ? -1 : html.IndexOf("</font>", i);
            string PartNumber = j < 0 ? string.Empty : html.Substring(i, j - i);

            List<Supply> supplies = new List<Supply>();
            Supply supply = new Supply();

            supply.PartNumber = PartNumber;

            i = html.IndexOf("Serial Number:") + 156;

                // The serial number is the 7 characters starting 156 characters after the label; a
                // missing label (i = 155) or a page too short for 7 characters gives an empty
                // string.
                string SerialNumber = i < 156 || i + 7 > html.Length ? string.Empty : html.Substring(i, 7);
                supply.SerialNumber = SerialNumber;
        
            


            string oidSupply = ".1.3.6.1.2.1.43.11.1.1.6.1.";
            // Only one supply is created, so each loop below runs once and every SNMP suffix is 1.
            int index = 1;




            try
            {
                supply.Description = Snmp.ReadOID(_ipAddress, _community, oidSupply + index);
                // A failed description read is swallowed, and the supply is still added.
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
                    supply.ColorantIndex = System.Convert.ToInt32(Snmp.ReadOID(_ipAddress, _community, oidSupply + System.Convert.ToString(ii + 1)));
                }
                catch
                {
                    // A failed index read stores 0, which the next loop maps to unknown without
                    // sending another request.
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
                        // The name is looked up by the colorant index just read; a name matching
                        // none of the four colours keeps ColorantValue as it was.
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
                    // With unit 18, capacity and level are divided by 2612.464 and rounded, so
                    // 5000000 becomes 1914; with unit 19, capacity is set to -2 and
                    // CalcStatusSupply is skipped.
                    if (supply.Unit == 18)
                    {
                        double calcSupply = System.Convert.ToDouble(supply.MaxCapacity) / 2612.464;
                        supply.MaxCapacity = System.Convert.ToInt32(calcSupply);
                    }
                    else if (supply.Unit == 19)
                        supply.MaxCapacity = -2;
                }
                catch
                {
                    // -999 marks a failed capacity or unit read; Type falls back to 2 and Level to
                    // -999 in the same way.
                    supply.MaxCapacity = -999;
                }

                try
                {
                    supply.Type = System.Convert.ToInt32(Snmp.ReadOID(_ipAddress, _community, oidSupplyType + System.Convert.ToString(ii + 1)));
                }
                catch
                {
                    supply.Type = 2;
                }

                try
                {
                    supply.Level = System.Convert.ToInt32(Snmp.ReadOID(_ipAddress, _community, oidSupplyLevel + System.Convert.ToString(ii + 1)));

                    if (supply.Unit == 18)
                    {
                        double calcSupply = System.Convert.ToDouble(supply.Level) / 2612.464;
                        supply.Level = System.Convert.ToInt32(calcSupply);
                    }
                }
                catch
                {
                    supply.Level = -999;
                }

                // CalcStatusSupply is skipped for unit 19, and the supply is stamped with the
                // local time of this read.
                if (supply.Unit != 19) supply.CalcStatusSupply();
                supply.DateTimeRead = System.DateTime.Now;
            }

            return supplies;
        }


        /// <summary>
        /// Each counter starts as a new Counter, and TryParse sets res to 0 on failure without
        /// touching the counter; the SNMP calls are not wrapped, so an exception from Snmp.ReadOID
        /// ends the method.
        /// </summary>
        public  List<Counter> GetCountersList()
        {
            List<Counter> counterList = new List<Counter>();
            int res = 0;
            bool convOk ;
          
            Counter Total = new Counter(CounterType.General);

            // For the General counter, Total and Mono are set only when parsing succeeds, and the
            // counter is listed only when that value is positive.
            convOk = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out res);
            if (convOk)
            {
                Total.Total = res;
                Total.Mono = Total.Total;
                if (Total.Total > 0) counterList.Add(Total);
            }

            Total = new Counter(CounterType.Scan);// 1.3.6.1.4.1.11.2.3.9.4.2.1.2.2.1.44.0
            // The scan counter sets only Total; Mono keeps the Counter default.
            convOk = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.11.2.3.9.4.2.1.2.2.1.44.0"), out res);
            if (convOk) Total.Total = res;
            if (Total.Total > 0) counterList.Add(Total);

            Total = new Counter(CounterType.FaxReceived);//1.3.6.1.4.1.11.2.3.9.4.2.1.3.7.1.32.0
            convOk = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.11.2.3.9.4.2.1.3.7.1.32.0"), out res);
            if (convOk) Total.Total = res;
            // For both fax counters, Mono copies Total whether or not parsing succeeded.
            Total.Mono = Total.Total;
            if (Total.Total > 0) counterList.Add(Total);

            Total = new Counter(CounterType.FaxSent);//1.3.6.1.4.1.11.2.3.9.4.2.1.3.7.1.31.0
            convOk = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.11.2.3.9.4.2.1.3.7.1.31.0"), out res);
            if (convOk) Total.Total = res;
            Total.Mono = Total.Total;
            if (Total.Total > 0) counterList.Add(Total);
            
            
            // The list order is General, Scan, FaxReceived, FaxSent, with non-positive entries
            // left out.
            return counterList;
        }
    }
}
