/*
 * Reads page counters over SNMP and builds a supply list for one device, implementing both the
 * counter and supply behaviors. Counters are booked wholly as mono, and the copy total sums two
 * OIDs. Supplies are found by walking the Printer MIB supply description column from index 1 until
 * a read throws or returns an empty string. Each entry that mentions toner is then filled with
 * fixed values, a level estimated from the device's web status page, and a colorant index read for
 * its row. The two list methods share no state and can be called in either order.
 */
using EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.RicohModelsRules;
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    public class CounterType34 : IRicohCounterBehavior, IRicohSupplyBehavior
    {
        private String _ipAddress;
        private bool _isColor;
        private String _community;

        public CounterType34(String ip, bool isColor, String snmpCommunity)
        {
            this._ipAddress = ip;
            this._isColor = isColor;
            this._community = snmpCommunity;
        }

        public List<Counter> GetCountersList()
        {
            List<Counter> lstCounters = new List<Counter>();
            Int32 s = 0;
            Boolean v = false;
            Counter counterGeneral = new Counter(CounterType.General);
            v = Int32.TryParse(Snmp.ReadOID(this._ipAddress, this._community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out s);
            if (v)
                counterGeneral.Total = s;
            counterGeneral.Mono = counterGeneral.Total;
            if (counterGeneral.Total > 0)
                lstCounters.Add(counterGeneral);
            Counter counterPrint = new Counter(CounterType.Print);
            v = Int32.TryParse(Snmp.ReadOID(this._ipAddress, this._community, ".1.3.6.1.4.1.367.3.2.1.2.19.2.0"), out s);
            if (v)
                counterPrint.Total = s;
            counterPrint.Mono = counterPrint.Total;
            if (counterPrint.Total > 0)
                lstCounters.Add(counterPrint);
            Counter counterCopy = new Counter(CounterType.Copy);
            v = Int32.TryParse(Snmp.ReadOID(this._ipAddress, this._community, ".1.3.6.1.4.1.367.3.2.1.2.19.4.0"), out s);
            if (v)
                counterCopy.Total = s;
            v = Int32.TryParse(Snmp.ReadOID(this._ipAddress, this._community, ".1.3.6.1.4.1.367.3.2.1.2.19.3.0"), out s);
            // For example, 7,000 from the first OID and 250 from the second give a copy total of
            // 7,250. If the first read fails, the sum starts from the Counter's initial Total.
            if (v)
                counterCopy.Total = counterCopy.Total + s;
            counterCopy.Mono = counterCopy.Total;
            if (counterCopy.Total > 0)
                lstCounters.Add(counterCopy);
            return lstCounters;
        }
        /// <summary>
        /// Gets the status page through Utils.getHtmlResponse and lowercases it. It then multiplies
        /// the count that getStrCount returns for "tn01.gif" by 20, so 4 gives 80. It runs once per
        /// toner entry, so each toner triggers its own page request. Any exception it raises lands
        /// in the caller's catch.
        /// </summary>
        int BuscaPercentual()
        {
            var util = new EVDEFEN.MFPM.Class.Utils();
            string html = util.getHtmlResponse(this._ipAddress, "/web/user/pt/websys/status.cgi"); 

            return (util.getStrCount(html.ToLower(), "Tn01.gif".ToLower()) * 20);
        }
        public List<Supply> GetSuppliesList()
        {
            List<Supply> lstSupplies = new List<Supply>();

            // The row index is appended to this prefix, starting at 1, to walk the supply
            // description column.
            String strRecordedDescTonnerOID = ".1.3.6.1.2.1.43.11.1.1.6.1.";
            int nLoopCnt = 1;
            while (true)
            {
                Supply supply = new Supply();

                try
                {
                    //Descrição
                    supply.Description = Snmp.ReadOID(this._ipAddress, this._community, strRecordedDescTonnerOID + nLoopCnt.ToString());
                    // Replaces '?', '‡' and 'Æ' with 'ç', 'ç' and 'ã', so any literal '?' in a
                    // description also becomes 'ç'.
                    supply.Description = supply.Description.Replace("?", "ç").Replace("‡", "ç").Replace("Æ", "ã");
                }
                catch
                {
                    // An exception from the read ends discovery, and the supplies found so far are
                    // kept.
                    break;
                }

                // An empty description marks the end of the table. Otherwise the supply is kept
                // and the next index is tried.
                if (supply.Description.Length == 0)
                {
                    break;
                }
                else
                {
                    lstSupplies.Add(supply);
                    nLoopCnt++;
                }
            }


            // List position i corresponds to the description row i + 1 that discovery read.
            for (int i = 0; i < lstSupplies.Count; i++)
            {
                Supply supply = lstSupplies[i];
                try
                {
                    // The match is case-insensitive and on a substring, so any description
                    // containing "toner" is treated as black toner with the fixed values below.
                    // Other supplies are returned with only Description filled in here.
                    if (supply.Description.ToLower().IndexOf("toner") > -1)
                    {
                        lstSupplies[i].ColorantValue = EVDEFEN.Commons.Core.EnumsControl.Enum_TonerTypes.Black;
                        lstSupplies[i].MaxCapacity = 6000;
                        lstSupplies[i].Unit = 19;
                        lstSupplies[i].Type = 3;
                        lstSupplies[i].Level = BuscaPercentual();
                        // supply and lstSupplies[i] refer to the same object, so Percent receives
                        // the Level just assigned.
                        lstSupplies[i].Percent  = supply.Level;
                        // Convert.ToInt32 throws on a non-numeric reply, which sends control to
                        // the catch below.
                        lstSupplies[i].ColorantIndex = Convert.ToInt32(Snmp.ReadOID(this._ipAddress, this._community, ".1.3.6.1.2.1.43.11.1.1.3.1." + Convert.ToString(i + 1)));
                        lstSupplies[i].DateTimeRead = DateTime.Now;
                    }
                }
                catch
                {
                    // On a failure in the block, ColorantValue becomes Empty. Values assigned
                    // before the failing step, such as capacity, unit, type and possibly level,
                    // stay set, and DateTimeRead is not stamped.
                    supply.ColorantValue = EVDEFEN.Commons.Core.EnumsControl.Enum_TonerTypes.Empty;
                }
            }
            return lstSupplies;

        }
    }
}
