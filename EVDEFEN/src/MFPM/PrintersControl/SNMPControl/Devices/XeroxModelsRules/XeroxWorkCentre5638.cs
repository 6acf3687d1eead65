/*
 * Reads usage counters and consumable supply data from one printer over SNMP. Every Snmp.ReadOID
 * call uses the address and community string given to the constructor. GetCountersList reads
 * vendor-branch counter OIDs plus the Printer MIB life count, builds one Counter per reading and
 * keeps only readings above zero. GetSuppliesList walks the Printer MIB supplies table in passes:
 * the first pass finds the rows by description, and each later pass fills more fields of the same
 * Supply objects by list position. The two methods share only the two fields and can be called in
 * any order.
 */
using System;
using System.Collections.Generic;
using System.Security;

using EVDEFEN.Commons.Core.EnumsControl;





namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.XeroxModelsRules
{
    /// <summary>
    /// decorator class for adding custom functions for Xerox WorkCentre 5638 device
    /// </summary>
    public class XeroxWorkCentre5638 : IXeroxCounterBehavior,IXeroxSupplyBehavior
    {
        #region required parameters

            /// <summary>
            /// Both fields are set once by the constructor and only read afterwards. Every SNMP
            /// query in this class goes to this address with this community.
            /// </summary>
            private string _ip;
            private string _community;
        
        #endregion

       
        #region Constructor

            /// <summary>
            /// Neither value is checked here. An empty or wrong address or community shows up only
            /// later, as failed or missing readings in the list methods.
            /// </summary>
            public XeroxWorkCentre5638(string ip,string community)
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
                // Each counter reading below sits in its own try block. A failing or non-numeric
                // OID skips only that counter, and the remaining counters are still read.
                List<Counter> l = new List<Counter>();
                //a4 mono
                Counter c = new Counter(CounterType.Print);
                // The first Counter is created before this try, and later ones are created inside
                // their own blocks. All of them reuse the variable c.
                try
                {
                    c.Total = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.7"));
                    c.Mono = c.Total;
                    // A zero or negative reading adds nothing, and neither does a failed one. The
                    // returned list can therefore be empty, and its length can change between
                    // calls.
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
                    // The copy count is read from the .6.11.20.3 vendor OID and, like print and
                    // A3, is copied into Mono.
                    c.Total = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.11.20.3"));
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
                    // Unlike the other counters, the fax-sent reading sets only Total and leaves
                    // Mono as the new Counter started.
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
                    // The duplex reading is copied into Mono. A failure here is swallowed without
                    // touching any field.
                    c.Total = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.253.8.53.13.2.1.6.1.20.9"));
                    c.Mono = c.Total;
                    if (c.Total > 0) l.Add(c);
                }
                catch
                {
                }

                //General
                try
                {
                    // The general count comes from the Printer MIB prtMarkerLifeCount for marker
                    // 1, not from the vendor branch used above.
                    c = new Counter(CounterType.General);
                    // A failure here leaves the general counter out of the list and keeps every
                    // counter gathered above.
                    c.Total = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"));
                    if (c.Total > 0) l.Add(c);
                }
                catch
                {
                }

                // Counters come out in a fixed order: print, A3, copy, fax received, fax sent,
                // duplex, general. Any that were skipped are simply absent.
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
                // The first pass reads prtMarkerSuppliesDescription for rows 1, 2, 3 and so on. It
                // stops at the first row whose read throws or whose text is empty, so rows after a
                // gap are never reached.
                List<Supply> l = new List<Supply>();

                //Get Description
                //get all suplies that start with 1.3.6.1.2.1.43.11.1.1.6.1
                string index = ".1.3.6.1.2.1.43.11.1.1.6.1.";
                // Rows start at 1. The later passes rely on row i sitting at list position i - 1,
                // and read it back as k + 1.
                int i = 1;
                while (true)
                {
                    Supply s = new Supply();

                    try
                    {
                        s.Description = Snmp.ReadOID(_ip, _community, index + i.ToString());
                        // Each '?' and '‡' becomes 'ç', and each 'Æ' becomes 'ã'. The keyword
                        // checks in the colour pass run on this replaced text, not on the raw
                        // device reply.
                        s.Description = s.Description.Replace("?", "ç").Replace("‡", "ç").Replace("Æ", "ã");

                    }
                    catch
                    {
                        break;
                    }

                    // An empty description ends the scan. The list then holds exactly the rows
                    // before it, and a first empty row yields an empty list.
                    if (s.Description.Length == 0)
                    {
                        break;
                    }
                    l.Add(s);
                    i = i + 1;


                }

                //get colorant index
                string indexColorantIndex = ".1.3.6.1.2.1.43.11.1.1.3.1.";
                // prtMarkerSuppliesColorantIndex links each supply to a row of the colorant table.
                // A failed or non-numeric read stores 0, which the next pass treats as having no
                // colorant row.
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
                // Colour is resolved in one of two ways, chosen by the colorant index. The
                // previous pass must therefore run first.
                for (int j = 0; j < l.Count; j++)
                {
                    Supply s = l[j];
                    try
                    {
                        // With no colorant row, the colour is guessed from the lower-cased
                        // description, checked in the order black, cyan, magenta, yellow. For
                        // example, "black and cyan kit" becomes Black.
                        if (s.ColorantIndex == 0)
                        {
                            if (s.Description.ToLower().IndexOf("black") > -1) s.ColorantValue = Enum_TonerTypes.Black;
                            else if (s.Description.ToLower().IndexOf("cyan") > -1) s.ColorantValue = Enum_TonerTypes.Cyan;
                            else if (s.Description.ToLower().IndexOf("magenta") > -1) s.ColorantValue = Enum_TonerTypes.Magenta;
                            else if (s.Description.ToLower().IndexOf("yellow") > -1) s.ColorantValue = Enum_TonerTypes.Yellow;

                            else s.ColorantValue = Enum_TonerTypes.Unknown;

                            // continue skips the colorant-table read for this supply.
                            continue;
                        }

                        // The colour name is read from prtMarkerColorantValue at the colorant
                        // index and checked for yellow, magenta, cyan (also "cian") and black, in
                        // that order. If none matches, ColorantValue is not assigned here.
                        string snmpValueColor = Snmp.ReadOID(_ip, _community, indexColorantDescription + s.ColorantIndex.ToString());
                        if (snmpValueColor.ToLower().IndexOf("yellow") > -1) s.ColorantValue = Enum_TonerTypes.Yellow;
                        else if (snmpValueColor.ToLower().IndexOf("magenta") > -1) s.ColorantValue = Enum_TonerTypes.Magenta;
                        else if ((snmpValueColor.ToLower().IndexOf("cian") > -1) || (snmpValueColor.ToLower().IndexOf("cyan") > -1)) s.ColorantValue = Enum_TonerTypes.Cyan;
                        else if (snmpValueColor.ToLower().IndexOf("black") > -1) s.ColorantValue = Enum_TonerTypes.Black;

                    }
                    catch
                    {
                        // Any exception in either branch, such as a failed colorant read, marks
                        // the colour Unknown.
                        s.ColorantValue = Enum_TonerTypes.Unknown;
                    }
                }

                //Get max capacity
                string indexMaxCapacity = ".1.3.6.1.2.1.43.11.1.1.8.1.";
                string indexLevel = ".1.3.6.1.2.1.43.11.1.1.9.1.";
                string indexType = ".1.3.6.1.2.1.43.11.1.1.5.1.";
                string indexUnit = ".1.3.6.1.2.1.43.11.1.1.7.1.";
                // The final pass reads capacity, unit, type and level for row k + 1. It then lets
                // the Supply compute its status from these values.
                for (int k = 0; k < l.Count; k++)
                {
                    Supply s = l[k];
                    try
                    {
                        s.MaxCapacity = Convert.ToInt32(Snmp.ReadOID(_ip, _community, indexMaxCapacity + Convert.ToString(k + 1)));
                        // Capacity and unit share one try. A failure in either sets MaxCapacity to
                        // -999, and a failed unit read leaves Unit as it was.
                        s.Unit = Convert.ToInt32(Snmp.ReadOID(_ip, _community, indexUnit + Convert.ToString(k + 1)));
                        // For unit 13, the capacity is scaled by 3.09 and rounded. For example, a
                        // reported 200 becomes 618. Math.Round on a decimal rounds halves to the
                        // even neighbour.
                        if (s.Unit == 13)
                        {
                            try
                            {
                                double z = Convert.ToDouble(s.MaxCapacity) * 3.09;
                                s.MaxCapacity = Convert.ToInt32(Math.Round(Convert.ToDecimal(z), 0));
                            }
                            catch
                            {
                                // This fallback runs if the scaled value cannot be converted to
                                // Int32. It uses a plain integer multiply by 3 instead.
                                s.MaxCapacity = s.MaxCapacity * 3;
                            }
                        }

                    }
                    catch
                    {
                        // -999 marks a capacity that could not be read, or a unit that could not
                        // be read.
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
                        // The level is stored as read. It does not get the unit-13 scaling that
                        // the capacity gets.
                        s.Level = Convert.ToInt32(Snmp.ReadOID(_ip, _community, indexLevel + Convert.ToString(k + 1)));
                    }
                    catch
                    {
                        // -999 marks an unreadable level, matching the capacity marker.
                        s.Level = -999;
                    }

                    //calc status of supply

                    s.CalcStatusSupply();
                    // CalcStatusSupply runs only after MaxCapacity, Type and Level are all set.
                    // The read time is local time, taken after the status calculation.
                    s.DateTimeRead = DateTime.Now;
                }

                return l;

            }
            #endregion
        #endregion

    }
}
