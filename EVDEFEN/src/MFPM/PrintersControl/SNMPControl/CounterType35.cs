using EVDEFEN.Commons.Core;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.MFPM.Class;
using EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.RicohModelsRules;
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    class CounterType35 : IRicohCounterBehavior, IRicohSupplyBehavior
    {
        string _ipAddress;
        bool _isColor;
        string _community;
        /// <summary>
        /// Keeps the address and community used by every Snmp.ReadOID call; the address is also
        /// used for the status page request.
        /// </summary>
        public CounterType35(string ip, bool isColor, string snmpCommunity)
        {
            _ipAddress = ip;
            _isColor = isColor;
            _community = snmpCommunity;
        }

        public List<Counter> GetCountersList()
        {
            List<Counter> countList = new List<Counter>();
            int value = 0;
            bool valRead = false;
            
            /*Equipo*/
            Counter item = new Counter(CounterType.General);
            valRead = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.14"), out value); //Total de impresiones
            if (valRead)
            {
                item.Total = value;
            }
            // Mono starts as the full total, and colour is subtracted from it once colour is read.
            item.Mono = item.Total;
            valRead = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.13"), out value); //Impresiones a Color
            if (valRead)
            {
                item.Color = value;
                // For example, total 20000 and colour 6000 give mono 14000.
                item.Mono = item.Total - item.Color;
            }


            // General is reported whenever its total is positive.
            if (item.Total > 0)
            {
                countList.Add(item);
            }

            /*Copiado*/
            item = new Counter(CounterType.Copy);
            valRead = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.31"), out value); //Copiado BN
            if (valRead)
            {
                item.Mono = value;
            }


            valRead = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.34"), out value); //Copiado Color
            if (valRead)
            {
                item.Color = value;

            }

            // Total is summed only when both parts are non-negative. Otherwise it keeps the
            // Counter's initial value, and the group is dropped unless that value is positive.
            // Copy mono 1200 and colour 300 give 1500.
            if (item.Mono > -1 && item.Color > -1)
            {
                item.Total = item.Mono + item.Color;
            }

            if (item.Total > 0)
            {
                countList.Add(item);
            }

            /*Impresora*/
            item = new Counter(CounterType.Print);
            valRead = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.9"), out value); //Impresiones monocromaticas
            if (valRead)
            {
                item.Mono = value;
            }

            valRead = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.11"), out value); //Impresiones monocromaticas
            if (valRead)
            {
                item.Color = value;
            }
            if (item.Mono > -1 && item.Color > -1)
            {
                item.Total = item.Mono + item.Color;
            }

            if (item.Total > 0)
            {
                countList.Add(item);
            }

            /*Scaneado*/
            item = new Counter(CounterType.Scan);
            valRead = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.75"), out value); //Impresiones monocromaticas
            if (valRead)
            {
                item.Mono = value;
            }

            valRead = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.367.3.2.1.2.19.5.1.9.74"), out value); //Impresiones monocromaticas
            if (valRead)
            {
                item.Color = value;
            }


            // Scan sums without the non-negative check that the Copy and Print groups apply.
            item.Total = item.Color + item.Mono;
            // Scan, like General, is reported whenever its total is positive.
            if (item.Total > 0)
            {
                countList.Add(item);
            }

            return countList;
        }

        /// <summary>
        /// Estimates a toner percentage from the device's web status page rather than over SNMP.
        /// The page is fetched from the device address, and both the page and the image name are
        /// lowercased before counting, so case differences do not matter. Each occurrence is worth
        /// 20, so 4 matches give 80.
        /// </summary>
        private int BuscaPercentual()
        {
            Utils utils = new Utils();
            string htmlResponse = utils.getHtmlResponse(_ipAddress, "/web/user/pt/websys/status.cgi");
            int x = utils.getStrCount(htmlResponse, "Tn01.gif");
            int y = utils.getStrCount(htmlResponse.ToLower(), "Tn01.gif".ToLower());
            return y * 20;
        }

        /// <summary>
        /// Builds the supply list in three passes over the same list. The third pass relies on the
        /// Level and Percent values set for toner entries in the second pass.
        /// </summary>
        public List<Supply> GetSuppliesList()
        {
            List<Supply> ItemsList = new List<Supply>();
            // This is the description column of the standard Printer MIB supplies table; the
            // 1-based index is appended to it.
            string oidDescription = ".1.3.6.1.2.1.43.11.1.1.6.1.";
            int index = 1;
            Supply item;

            // Stops at the first index whose read throws or returns an empty description, so any
            // gap in the table ends the walk.
            while (true)
            {
                item = new Supply();
                try
                {
                    item.Description = Snmp.ReadOID(_ipAddress, _community, oidDescription + index);
                    // This runs inside the try, so a null reply, which makes Replace throw, also
                    // ends the walk.
                    item.Description = item.Description.Replace("?", "ç").Replace("‡", "ç").Replace("Æ", "ã");
                }
                catch (Exception)
                {
                    break;
                }


                if (item.Description.Length == 0)
                {
                    break;
                }
                ItemsList.Add(item);
                index++;
            }

            for (int i = 0; i < ItemsList.Count; i++)
            {
                item = ItemsList[i];
                try
                {
                    // Matches any description containing "toner" in any case, whereas the later
                    // exact checks are case-sensitive.
                    if (item.Description.ToLower().IndexOf("toner") > -1)
                    {
                        ItemsList[i].ColorantValue = Enum_TonerTypes.Black;
                        ItemsList[i].MaxCapacity = 6000;
                        ItemsList[i].Unit = 19;
                        ItemsList[i].Type = 3;
                        // One status page request is made for each matching toner entry, and
                        // Percent then takes the same value as Level.
                        ItemsList[i].Level = BuscaPercentual();
                        ItemsList[i].Percent = item.Level;
                        // The colorant index is read at i + 1 because list position i came from
                        // table index i + 1 in the walk above.
                        ItemsList[i].ColorantIndex = Convert.ToInt32(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.2.1.43.11.1.1.3.1." + Convert.ToString(i + 1)));
                        ItemsList[i].DateTimeRead = DateTime.Now;
                    }
                }
                catch
                {
                    // On any failure the entry is marked as another type, and fields already set
                    // before the exception are kept.
                    item.ColorantValue = Enum_TonerTypes.IsOther;
                }
            }

            for (int i = 0; i < ItemsList.Count; i++)
            {
                try
                {
                    Supply item2 = ItemsList[i];
                    // Exact, case-sensitive description matches copy Percent back into Level.
                    if (item2.Description == "Fuser")
                    {
                        item2.Level = item2.Percent;
                    }

                    if (item2.Description == "laser")
                    {
                        item2.Level = item2.Percent;
                    }

                    if (item2.Description == "toner")
                    {
                        item2.Level = item2.Percent;
                    }

                    // A zero level is reported as -1; for example, no image matches on the status
                    // page makes BuscaPercentual return 0, so Level becomes -1 while Percent stays
                    // 0.
                    if (item2.Level == 0)
                    {
                        item2.Level = -1;
                    }

                    ItemsList[i] = item2;
                }
                catch (Exception)
                {
                }
            }
            return ItemsList;
        }
    }

}
