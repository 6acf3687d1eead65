/*
 * Queries one printer over SNMP for its usage counters and consumable supplies, using the stored
 * address and community for every read. Counters are read one OID at a time, each in its own try
 * block, and only positive totals are returned. Supplies are found by scanning the Printer MIB
 * descriptions from row 1 until a read fails or returns empty text. Three further passes then fill
 * in colour, capacity, type and level on those same objects by list position. No state is kept
 * between calls.
 */
using System;
using System.Collections.Generic;
using System.Security;

using EVDEFEN.Commons.Core.EnumsControl;





namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.XeroxModelsRules
{
    /// <summary>
    /// decorator class for adding custom functions for Xerox WorkCentre 5645 device
    /// </summary>
    public class XeroxWorkCentre5645 : IXeroxCounterBehavior, IXeroxSupplyBehavior
    {
        #region required parameters

        /// <summary>
        /// These fields are assigned only in the constructor and passed to every Snmp.ReadOID call
        /// below.
        /// </summary>
        private string _ip;
        private string _community;
       
        #endregion


        #region Constructor

        /// <summary>
        /// The values are stored unchecked. Bad input only surfaces as counters or supplies missing
        /// from the returned lists.
        /// </summary>
        public XeroxWorkCentre5645(string ip, string community)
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
            // Each counter is gathered independently, so one failed read or conversion drops only
            // that counter.
            List<Counter> l = new List<Counter>();
            //a4 mono
            Counter c = new Counter(CounterType.Print);
            try
            {
                c.Total = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.7"));
                c.Mono = c.Total;
                // Only a positive total is kept. A zero or missing counter never reaches the list.
                if (c.Total > 0) l.Add(c);
            }
            catch
            {
                c.Mono = 0;
            }
            //a3 and bigger mono
            try
            {
                c = new Counter(CounterType.A3AndBiggerSizes);
                c.Total = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.44"));
                c.Mono = c.Total;
                if (c.Total > 0) l.Add(c);
            }
            catch
            {
                c.Mono = 0;
            }

            //copies mono
            try
            {
                c = new Counter(CounterType.Copy);
                // Copies are read from the .6.13.20.3 vendor OID and mirrored into Mono.
                c.Total = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.13.20.3"));
                c.Mono = c.Total;
                if (c.Total > 0) l.Add(c);
            }
            catch
            {
                c.Mono = 0;
            }
            //fax received
            try
            {
                c = new Counter(CounterType.FaxReceived);
                c.Total = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.12.20.14"));
                c.Mono = c.Total;
                if (c.Total > 0) l.Add(c);
            }
            catch
            {
                c.Mono = 0;
            }
            //faxes sent
            try
            {
                c = new Counter(CounterType.FaxSent);
                // Fax-sent sets only Total. Mono stays at the Counter's starting value.
                c.Total = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.12.20.13"));

                if (c.Total > 0) l.Add(c);
            }
            catch
            {
            }
            //duplex
            try
            {
                c = new Counter(CounterType.Duplex);
                // The duplex total is the sum of two vendor OIDs. For example, 1200 and 300 give
                // 1500. If either read throws or is not numeric, the whole duplex counter is
                // skipped rather than using one half.
                c.Total = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.9")) + Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.13.20.5"));
                c.Mono = c.Total;
                if (c.Total > 0) l.Add(c);
            }
            catch
            {
            }

            //General
            try
            {
                // General uses the Printer MIB life count for marker 1.
                c = new Counter(CounterType.General);
                // A failed read leaves the general counter out of the list.
                c.Total = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"));
                if (c.Total > 0) l.Add(c);
            }
            catch
            {
            }

            // The list order is print, A3, copy, fax received, fax sent, duplex, general, with any
            // skipped counters left out.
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
            // The supply scan and the later passes share one list. The position in the list stands
            // for the table row, as row = position + 1.
            List<Supply> l = new List<Supply>();

            //Get Description
            
            //get all suplies that start with 1.3.6.1.2.1.43.11.1.1.6.1
            string index = ".1.3.6.1.2.1.43.11.1.1.6.1.";
            // Row numbering starts at 1. The loop ends at the first row whose description read
            // throws or comes back empty.
            int i = 1;
            while (true)
            {
                Supply s = new Supply();

                try
                {
                    s.Description = Snmp.ReadOID(_ip, _community, index + i.ToString());
                    // Each '?' and '‡' is replaced by 'ç', and each 'Æ' by 'ã', before the text is
                    // stored. Later keyword matching sees only the replaced text.
                    s.Description = s.Description.Replace("?", "ç").Replace("‡", "ç").Replace("Æ", "ã");

                }
                catch
                {
                    break;
                }

                // A first empty row leaves the list empty, and all later passes then do nothing.
                if (s.Description.Length == 0)
                {
                    break;
                }
                l.Add(s);
                i = i + 1;


            }

            //get colorant index
            string indexColorantIndex = ".1.3.6.1.2.1.43.11.1.1.3.1.";
            // A failed or non-numeric colorant-index read stores 0. The colour pass then falls
            // back to the description for that supply.
            for (int k = 0; k < l.Count; k++)
            {
                Supply s = l[k];
                try
                {
                    s.ColorantIndex = Convert.ToInt32(Snmp.ReadOID(_ip, _community, indexColorantIndex + Convert.ToString(k + 1)));
                }
                catch
                {
                    s.ColorantIndex = 0;
                }

            }

            //get color of description

            string indexColorantDescription = ".1.3.6.1.2.1.43.12.1.1.4.1.";
            // This pass needs the colorant indexes set just above.
            for (int j = 0; j < l.Count; j++)
            {
                Supply s = l[j];
                try
                {
                    // Index 0 means no colorant row. The lower-cased description is searched for
                    // black, cyan, magenta, then yellow, and the first match wins. If nothing
                    // matches, the colour is Unknown.
                    if (s.ColorantIndex == 0)
                    {
                        if (s.Description.ToLower().IndexOf("black") > -1) s.ColorantValue = Enum_TonerTypes.Black;
                        else if (s.Description.ToLower().IndexOf("cyan") > -1) s.ColorantValue = Enum_TonerTypes.Cyan;
                        else if (s.Description.ToLower().IndexOf("magenta") > -1) s.ColorantValue = Enum_TonerTypes.Magenta;
                        else if (s.Description.ToLower().IndexOf("yellow") > -1) s.ColorantValue = Enum_TonerTypes.Yellow;

                        else s.ColorantValue = Enum_TonerTypes.Unknown;

                        // This skips the colorant-table read, which would otherwise use row 0.
                        continue;
                    }

                    // The colorant name is matched as yellow, magenta, cyan or "cian", then black.
                    // If none matches, ColorantValue keeps whatever value it had.
                    string snmpValueColor = Snmp.ReadOID(_ip, _community, indexColorantDescription + s.ColorantIndex.ToString());
                    if (snmpValueColor.ToLower().IndexOf("yellow") > -1) s.ColorantValue = Enum_TonerTypes.Yellow;
                    else if (snmpValueColor.ToLower().IndexOf("magenta") > -1) s.ColorantValue = Enum_TonerTypes.Magenta;
                    else if ((snmpValueColor.ToLower().IndexOf("cian") > -1) || (snmpValueColor.ToLower().IndexOf("cyan") > -1)) s.ColorantValue = Enum_TonerTypes.Cyan;
                    else if (snmpValueColor.ToLower().IndexOf("black") > -1) s.ColorantValue = Enum_TonerTypes.Black;

                }
                catch
                {
                    // A failed colorant read or any other exception in this pass sets Unknown.
                    s.ColorantValue = Enum_TonerTypes.Unknown;
                }
            }

            //Get max capacity
            string indexMaxCapacity = ".1.3.6.1.2.1.43.11.1.1.8.1.";
            string indexLevel = ".1.3.6.1.2.1.43.11.1.1.9.1.";
            string indexType = ".1.3.6.1.2.1.43.11.1.1.5.1.";
            string indexUnit = ".1.3.6.1.2.1.43.11.1.1.7.1.";
            // The final pass reads each row's capacity, unit, type and level, then computes status
            // and stamps the read time.
            for (int k = 0; k < l.Count; k++)
            {
                Supply s = l[k];
                try
                {
                    s.MaxCapacity = Convert.ToInt32(Snmp.ReadOID(_ip, _community, indexMaxCapacity + Convert.ToString(k + 1)));
                    // The unit read shares the capacity try, so failing either one stores -999 as
                    // the capacity.
                    s.Unit = Convert.ToInt32(Snmp.ReadOID(_ip, _community, indexUnit + Convert.ToString(k + 1)));
                    // Unit 13 capacities are multiplied by 3.09 and rounded to the nearest
                    // integer, with halves going to even. For example, 500 becomes 1545.
                    if (s.Unit == 13)
                    {
                        try
                        {
                            double z = Convert.ToDouble(s.MaxCapacity) * 3.09;
                            s.MaxCapacity = Convert.ToInt32(Math.Round(Convert.ToDecimal(z), 0));
                        }
                        catch
                        {
                            // If the scaled value overflows Int32, an integer multiply by 3 is
                            // used instead.
                            s.MaxCapacity = s.MaxCapacity * 3;
                        }
                    }
                }
                catch
                {
                    // -999 means the capacity or unit could not be read.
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
                    // The level is taken as read, without any unit scaling.
                    s.Level = Convert.ToInt32(Snmp.ReadOID(_ip, _community, indexLevel + Convert.ToString(k + 1)));
                }
                catch
                {
                    // -999 means the level could not be read.
                    s.Level = -999;
                }

                //calc status of supply

                s.CalcStatusSupply();
                // DateTimeRead is the local time after the status calculation, and it is set for
                // every supply.
                s.DateTimeRead = DateTime.Now;
            }

            // One Supply is returned for each contiguous description row found, in row order.
            return l;

        }
        #endregion
        #endregion

    }
}
