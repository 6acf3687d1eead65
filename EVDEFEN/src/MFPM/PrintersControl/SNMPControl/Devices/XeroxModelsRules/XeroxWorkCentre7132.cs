/*
 * Gathers page counters and supply data from one printer over SNMP, using the address and
 * community given at construction. The counter method parses each reply with Int32.TryParse
 * instead of catching exceptions. Several counters are sums of more than one OID, and a counter is
 * listed only when its total is positive. The supply method finds the Printer MIB supply rows by
 * description, then fills colour, capacity, type and level by list position. It scales unit-13
 * capacity and level readings by the same factor and treats unit-19 supplies apart: their capacity
 * is replaced and their status is not calculated.
 */
using System;
using System.Collections.Generic;
using System.Security;

using EVDEFEN.Commons.Core.EnumsControl;





namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.XeroxModelsRules
{
    /// <summary>
    /// decorator class for adding custom functions for Xerox WorkCentre 7132 device
    /// </summary>
    public class XeroxWorkCentre7132 : IXeroxCounterBehavior,IXeroxSupplyBehavior
    {
        #region required parameters

            /// <summary>
            /// Both fields come only from the constructor and are used unchanged for every query.
            /// </summary>
            private string _ip;
            private string _community;
        
        #endregion

       
        #region Constructor

            /// <summary>
            /// Nothing is validated here. An unreachable or misconfigured device appears later as
            /// empty or missing results.
            /// </summary>
            public XeroxWorkCentre7132(string ip, string community)
            {
                _ip = ip;
                _community = community;
                
            }
        #endregion

        #region public methods

        #region Counter

            /// <summary>
            /// Get Counters counter
            /// </summary>
            /// <returns></returns>
            public List<Counter> GetCountersList()
            {
                // Counters here use TryParse, not try/catch. A non-numeric reply just leaves the
                // field unset, but an exception thrown by Snmp.ReadOID itself is not caught and
                // leaves the whole method.
                List<Counter> l = new List<Counter>();

                // ret and intRet are reused by every read. TryParse sets intRet to 0 on failure,
                // and each assignment is guarded by ret.
                int intRet = 0;
                bool ret = false;

                //General
                Counter c = new Counter(CounterType.General);
                // The general count comes from a vendor OID here, not from the Printer MIB life
                // count.
                ret = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.1"), out intRet);
                if (ret) c.Total = intRet;
                if (c.Total > 0) l.Add(c);


                //total Print
                c = new Counter(CounterType.Print);
                ret = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.34"), out intRet);
                if (ret) c.Mono = intRet;
                ret = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.33"), out intRet);
                if (ret) c.Color = intRet;
                // Total is mono plus colour. For example, 5000 mono and 2000 colour give 7000. A
                // failed half contributes whatever value the new Counter started with.
                c.Total = c.Mono + c.Color;
                if (c.Total > 0) l.Add(c);


                //CopyTotal
                c = new Counter(CounterType.Copy);
                // Copies follow the same pattern as print: mono and colour are read separately and
                // summed into Total.
                ret = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.103.20.3"), out intRet);
                if (ret) c.Mono = intRet;
                ret = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.103.20.25"), out intRet);
                if (ret) c.Color = intRet;
                c.Total = c.Mono + c.Color;
                if (c.Total > 0) l.Add(c);


                //fax received
                c = new Counter(CounterType.FaxReceived);
                // Fax received is a single vendor reading with no mono or colour split.
                ret = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.71"), out intRet);
                if (ret) c.Total = intRet;
                if (c.Total > 0) l.Add(c);


                //fax sent
                c = new Counter(CounterType.FaxSent);
                // Fax sent is read from the .104 vendor branch and stored as Total only.
                ret = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.104.20.13"), out intRet);
                if (ret) c.Total = intRet;
                if (c.Total > 0) l.Add(c);


                //a3 and bigger mono
                c = new Counter(CounterType.A3AndBiggerSizes);
                // The A3 total adds two OIDs. If the first parse fails, += adds the second value
                // to the Counter's starting Total.
                ret = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.44"), out intRet);
                if (ret) c.Total = intRet;
                ret = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.43"), out intRet);
                if (ret) c.Total += intRet;
                if (c.Total > 0) l.Add(c);

                //a4 and smaller
                c = new Counter(CounterType.A4);
                // The A4 total adds three readings from the .1, .103 and .104 vendor branches. For
                // example, 100, 50 and 10 give 160.
                ret = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.8"), out intRet);
                if (ret) c.Total = intRet;
                ret = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.103.20.4"), out intRet);
                if (ret) c.Total += intRet;
                ret = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.104.20.15"), out intRet);
                if (ret) c.Total += intRet;
                if (c.Total > 0) l.Add(c);


                // The list order is general, print, copy, fax received, fax sent, A3, A4, with
                // non-positive totals left out.
                return l;

            }
        #endregion


        #region Supply
            /// <summary>
            /// Get Supply list
            /// </summary>
            /// <returns></returns>
            public List<Supply> GetSuppliesList()
            {
                // The scan reads descriptions from row 1 upward and stops at the first failed read
                // or empty text. Each later pass reads row k + 1 for list position k.
                List<Supply> l = new List<Supply>();

                //Get Description
                //get all suplies that start with 1.3.6.1.2.1.43.11.1.1.6.1
                string index = ".1.3.6.1.2.1.43.11.1.1.6.1.";
                int i = 1;
                while (true)
                {
                    Supply s = new Supply();

                    try
                    {
                        s.Description = Snmp.ReadOID(_ip, _community, index + i.ToString());
                        // Each '?' and '‡' becomes 'ç', and each 'Æ' becomes 'ã', before the
                        // description is stored and used for colour matching.
                        s.Description = s.Description.Replace("?", "ç").Replace("‡", "ç").Replace("Æ", "ã");

                    }
                    catch
                    {
                        break;
                    }

                    if (s.Description.Length == 0)
                    {
                        break;
                    }
                    l.Add(s);
                    i = i + 1;


                }

                //get colorant index
                string indexColorantIndex = ".1.3.6.1.2.1.43.11.1.1.3.1.";
                for (int k = 0; k < l.Count; k++)
                {
                    Supply s = l[k];
                    try
                    {
                        // A failed or non-numeric colorant index becomes 0, which sends the colour
                        // pass to description matching.
                        s.ColorantIndex = Convert.ToInt32(Snmp.ReadOID(_ip, _community, indexColorantIndex + Convert.ToString(k + 1)));
                    }
                    catch
                    {
                        s.ColorantIndex = 0;
                    }

                }

                //get color of description

                string indexColorantDescription = ".1.3.6.1.2.1.43.12.1.1.4.1.";
                for (int j = 0; j < l.Count; j++)
                {
                    Supply s = l[j];
                    try
                    {
                        // With no colorant row, the first keyword found in the description (black,
                        // cyan, magenta, yellow) sets the colour. Otherwise the colour is Unknown.
                        if (s.ColorantIndex == 0)
                        {
                            if (s.Description.ToLower().IndexOf("black") > -1) s.ColorantValue = Enum_TonerTypes.Black;
                            else if (s.Description.ToLower().IndexOf("cyan") > -1) s.ColorantValue = Enum_TonerTypes.Cyan;
                            else if (s.Description.ToLower().IndexOf("magenta") > -1) s.ColorantValue = Enum_TonerTypes.Magenta;
                            else if (s.Description.ToLower().IndexOf("yellow") > -1) s.ColorantValue = Enum_TonerTypes.Yellow;

                            else s.ColorantValue = Enum_TonerTypes.Unknown;

                            continue;
                        }

                        // The colour name comes from the colorant table at that index and is
                        // checked for yellow, magenta, cyan or "cian", then black. An unmatched
                        // name leaves ColorantValue unassigned.
                        string snmpValueColor = Snmp.ReadOID(_ip, _community, indexColorantDescription + s.ColorantIndex.ToString());
                        if (snmpValueColor.ToLower().IndexOf("yellow") > -1) s.ColorantValue = Enum_TonerTypes.Yellow;
                        else if (snmpValueColor.ToLower().IndexOf("magenta") > -1) s.ColorantValue = Enum_TonerTypes.Magenta;
                        else if ((snmpValueColor.ToLower().IndexOf("cian") > -1) || (snmpValueColor.ToLower().IndexOf("cyan") > -1)) s.ColorantValue = Enum_TonerTypes.Cyan;
                        else if (snmpValueColor.ToLower().IndexOf("black") > -1) s.ColorantValue = Enum_TonerTypes.Black;

                    }
                    catch
                    {
                        // Any exception while resolving the colour sets Unknown.
                        s.ColorantValue = Enum_TonerTypes.Unknown;
                    }
                }

                //Get max capacity
                string indexMaxCapacity = ".1.3.6.1.2.1.43.11.1.1.8.1.";
                string indexLevel = ".1.3.6.1.2.1.43.11.1.1.9.1.";
                string indexType = ".1.3.6.1.2.1.43.11.1.1.5.1.";
                string indexUnit = ".1.3.6.1.2.1.43.11.1.1.7.1.";
                // For each row, capacity and unit are read together, then type and level. Level
                // scaling uses the Unit set here, so this order matters.
                for (int k = 0; k < l.Count; k++)
                {
                    Supply s = l[k];
                    try
                    {
                        s.MaxCapacity = Convert.ToInt32(Snmp.ReadOID(_ip, _community, indexMaxCapacity + Convert.ToString(k + 1)));
                        s.Unit = Convert.ToInt32(Snmp.ReadOID(_ip, _community, indexUnit + Convert.ToString(k + 1)));
                        // Unit 13 capacities are multiplied by 6.45 and rounded. For example, 100
                        // becomes 645. Unit 19, which the Printer MIB defines as percent, has its
                        // capacity replaced by -2 whatever the device reported.
                        if (s.Unit == 13)
                        {
                            try
                            {
                                double z = Convert.ToDouble(s.MaxCapacity) * 6.45;
                                s.MaxCapacity = Convert.ToInt32(Math.Round(Convert.ToDecimal(z), 0));
                            }
                            catch
                            {
                                // If the scaled value overflows Int32, a plain integer multiply by
                                // 6 is used instead.
                                s.MaxCapacity = s.MaxCapacity * 6;
                            }
                        }
                        else if (s.Unit == 19)
                        {
                            //sometimes returns 0 ex: waste toner
                            s.MaxCapacity = -2;
                        }

                    }
                    catch
                    {
                        // -999 marks a failed capacity or unit read. In that case Unit keeps the
                        // value it had before.
                        s.MaxCapacity = -999;
                    }
                    //get type ( container or other)
                    try
                    {
                        //type: 2 = container
                        s.Type = Convert.ToInt32(Snmp.ReadOID(_ip, _community, indexType + Convert.ToString(k + 1)));
                    }
                    catch
                    {
                        //container
                        s.Type = 2;
                    }

                    //Get Level
                    try
                    {
                        // The level is read first and then scaled by the same unit rule as the
                        // capacity, so the two stay comparable.
                        s.Level = Convert.ToInt32(Snmp.ReadOID(_ip, _community, indexLevel + Convert.ToString(k + 1)));
                        //levels must be converted depending on unit 
                        //13 = quarter of inch,19 = percent?
                        if (s.Unit == 13)
                        {
                            // For unit 13, the level gets the same 6.45 factor and rounding. For
                            // example, 40 becomes 258. Percent levels are left as read.
                            try
                            {
                                double z = Convert.ToDouble(s.Level) * 6.45;
                                s.Level = Convert.ToInt32(Math.Round(Convert.ToDecimal(z), 0));
                            }
                            catch
                            {
                                // If the scaled level overflows Int32, an integer multiply by 6 is
                                // used instead.
                                s.Level = s.Level * 6;
                            }

                        }
                        

                    }
                    catch
                    {
                        // -999 marks a level that could not be read or converted.
                        s.Level = -999;
                    }

                    //calc status of supply
                    s.DateTimeRead = DateTime.Now;
                    // The read time is set for every supply before this check. Status is
                    // calculated only when the unit is not 19, so percent-based supplies skip
                    // CalcStatusSupply.
                    if (s.Unit != 19) s.CalcStatusSupply();

                }

                // Supplies come back in row order, one for each description found before the first
                // gap.
                return l;

            }
            #endregion
        #endregion

    }
}
