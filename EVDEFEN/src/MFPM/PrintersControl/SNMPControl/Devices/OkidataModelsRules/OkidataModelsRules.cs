/*
 * Reads printer supply status over SNMP for several Okidata printer families, and page counters
 * for one of them. Each class keeps the address and community string given to its constructor and
 * passes them to every Snmp.ReadOID call. Every GetSuppliesList starts the same way: it walks the
 * Printer MIB supply description column from row 1 until a read throws or returns an empty string,
 * creating one Supply per row, and then works out each entry's colour. A second phase fills
 * MaxCapacity, Type, Level and Unit from vendor or standard columns, derives Percent either
 * directly or through Supply.CalcStatusSupply, and stamps DateTimeRead on each entry it fills. The
 * classes differ in which columns they read, which fallbacks they use and how Percent is chosen.
 */
using System;
using System.Collections.Generic;
using EVDEFEN.Commons.Core.EnumsControl;
using System.Windows.Forms;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.OkidataModelsRules
{
    /// <summary>
    /// Class for handling Okidata NA CLUB C830
    /// </summary>
    class c830 : IOkidataSuppliesBehavior// impresora a color
    {
        /// <summary>
        /// Target address and SNMP community string, set at construction and passed unchanged to
        /// every read.
        /// </summary>
        private string _ip;
        private string _community;

        /// <summary>
        /// Stores the arguments as given; no request is made until GetSuppliesList runs, and each
        /// call to it re-reads the device.
        /// </summary>
        public c830(string ip, string community)
        {
            _ip = ip;
            _community = community;

        }

        /// <summary>
        /// Implementation to get the the Okidata C830 supplies
        /// </summary>
        /// <returns></returns>
        public List<Supply> GetSuppliesList()
        {
            // Builds the list in several passes over the same Supply objects. The description walk
            // fixes how many entries there are, and every later pass indexes by list position y
            // with SNMP row y + 1, so positions must stay in the order the walk produced them.
            List<Supply> suppliesOutput = new List<Supply>();
            // read Descriptions
            string sOID_Base = ".1.3.6.1.2.1.43.11.1.1.6.1.";
            // i is the 1-based SNMP row, so the first request is for row .6.1.1.
            int i = 1;
            while (true)
            {
                // A fresh Supply is created per row; the one made for the row that ends the walk
                // is discarded.
                Supply s = new Supply();
                // An exception from the read ends the walk, so a failure on row 1 yields an empty
                // list and every later pass does nothing.
                try
                {
                    s.Description = Snmp.ReadOID(_ip, _community, sOID_Base + i.ToString());
                    // Maps '?' and '‡' to 'ç' and 'Æ' to 'ã' in the text as received; a
                    // description made only of such characters still counts as non-empty.
                    s.Description = s.Description.Replace('?', 'ç');
                    s.Description = s.Description.Replace('‡', 'ç');
                    s.Description = s.Description.Replace('Æ', 'ã');
                }
                catch
                {
                    break;
                }
                // An empty description is the other end-of-table signal, and the entry that
                // produced it is not added.
                if (s.Description.Length == 0)
                {
                    break;
                }
                suppliesOutput.Add(s);
                i++;
            }

            // read ColorantIndex (toner color)
            sOID_Base = ".1.3.6.1.2.1.43.11.1.1.3.1.";
            // The Printer MIB colorant index links each supply row to a row of the colorant table;
            // a failed read stores 0, which the next pass treats as no colour.
            for (int y = 0; y < suppliesOutput.Count; y++)
            {
                Supply s = suppliesOutput[y];
                try
                {
                    s.ColorantIndex = Convert.ToInt32(Snmp.ReadOID(_ip, _community, sOID_Base + Convert.ToString(y + 1)));
                }
                catch
                {
                    s.ColorantIndex = 0;
                }
            }

            // Printer MIB colorant value column, indexed by the colorant index just read rather
            // than by list position. Example: a supply with colorant index 2 reads row
            // .43.12.1.1.4.1.2.
            sOID_Base = ".1.3.6.1.2.1.43.12.1.1.4.1.";
            for (int y = 0; y < suppliesOutput.Count; y++)
            {
                Supply s = suppliesOutput[y];
                try
                {
                    // An index of 0 means the previous pass failed, so no request is made and the
                    // entry is marked Unknown.
                    if (s.ColorantIndex == 0)
                    {
                        s.ColorantValue = Enum_TonerTypes.Unknown;
                    }
                    else
                    {
                        // Keywords are tested case-insensitively in the order yellow, magenta,
                        // cyan (or cian), black, and the first match wins; a text matching none of
                        // them leaves ColorantValue unassigned by this method.
                        string colorantDescription = Snmp.ReadOID(_ip, _community, (sOID_Base + s.ColorantIndex.ToString()));
                        if (colorantDescription.ToLower().IndexOf("yellow") > -1)
                        {
                            s.ColorantValue = Enum_TonerTypes.Yellow;
                        }
                        else if (colorantDescription.ToLower().IndexOf("magenta") > -1)
                        {
                            s.ColorantValue = Enum_TonerTypes.Magenta;
                        }
                        else if ((colorantDescription.ToLower().IndexOf("cian") > -1) || (colorantDescription.ToLower().IndexOf("cyan") > -1))
                        {
                            s.ColorantValue = Enum_TonerTypes.Cyan;
                        }
                        else if (colorantDescription.ToLower().IndexOf("black") > -1)
                        {
                            s.ColorantValue = Enum_TonerTypes.Black;
                        }
                    }
                }
                catch
                {
                    // A failed colour read leaves the entry Unknown rather than dropping it from
                    // the list.
                    s.ColorantValue = Enum_TonerTypes.Unknown;
                }
            }

            //para supplies 0, 1 ,2 ,3 
            string nivelatual = (".1.3.6.1.4.1.2001.1.1.1.1.100.3.1.1.100.");
            // nivelatual supplies MaxCapacity and nivelreal supplies Level for the first four
            // positions, both from the vendor subtree.
            string nivelreal = ".1.3.6.1.4.1.2001.1.1.1.1.100.3.1.1.3.";
            // Positions 0 to 3 are read by index, as far as the walk found entries. The
            // vendor OIDs use the same index y + 1 as the
            // standard supplies table.
            for (int y = 0; y < 4 && y < suppliesOutput.Count; y++)
            {
                Supply s = suppliesOutput[y];
                try
                {

                    // A successful capacity read sets Unit to 7; the level read below overwrites
                    // it with 19 when that read succeeds.
                    s.MaxCapacity = Convert.ToInt32(Snmp.ReadOID(_ip, _community, nivelatual + Convert.ToString(y + 1)));
                    s.Unit = 7;
                }
                catch { }
                try
                {
                    // Type is fixed at 3 for these positions rather than read from the device.
                    s.Type = 3;
                }
                catch
                {
                    s.Type = 2;
                }
                try
                {
                    // When this read succeeds, Unit becomes 19, so the branch below copies Level
                    // into Percent. If it throws, Level and Unit keep their earlier values.
                    s.Level = Convert.ToInt32(Snmp.ReadOID(_ip, _community, nivelreal + Convert.ToString(y + 1)));
                    s.Unit = 19;
                }
                catch { }
                if (s.Unit == 19) //se o nivel do toner for em porcentagem o sistema n tem como calcular isso pois muitaz impressoras n dao nivel maximo do toner
                {
                    s.Percent = s.Level;
                }
                else
                {
                    // With any other unit, a level above capacity or below zero gives Percent 0,
                    // and otherwise CalcStatusSupply works Percent out. Example: capacity 2000 and
                    // level 2500 give Percent 0.
                    if ((s.Level > s.MaxCapacity) || (s.Level < 0))
                    {
                        s.Percent = 0;
                    }
                    else
                    {
                        s.CalcStatusSupply();
                    }
                }
                // The timestamp is taken per entry after its reads, so entries in one list can
                // carry slightly different times.
                s.DateTimeRead = DateTime.Now;
            }

            //supplies 4 ,5 ,6 , 7
            for (int y = 0; y <= 3 && y + 4 < suppliesOutput.Count; y++)
            {
                // Positions 4 to 7 are read by index, as far as the list holds
                // entries. The vendor subtree here uses 4.1.1 with SNMP index y + 1 (1 to 4), not
                // the list position + 1.
                Supply s = suppliesOutput[y + 4];
                try
                {
                   
                    // A failed capacity read stores -2, the Printer MIB value for unknown.
                    s.MaxCapacity = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.100.4.1.1.4." + Convert.ToString(y + 1)));
                    s.Unit = 7;
                }
                catch
                {
                    s.MaxCapacity = -2;
                }
                try
                {
                    // Type is fixed at 9 for positions 4 to 7.
                    s.Type = 9;
                }
                catch
                {
                    s.Type = 2;
                }
                try
                {
                    // Both the capacity and level reads here set Unit 7 on success, so these
                    // entries go through the out-of-range test or CalcStatusSupply. Example: a
                    // failed capacity read (-2) and a level of 500 give Percent 0, because the
                    // level exceeds capacity; a failed level read (-2) also gives 0.
                    s.Level = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.100.4.1.1.3." + Convert.ToString(y + 1)));
                    s.Unit = 7;
                }
                catch
                {
                    s.Level = -2;
                }
                if (s.Unit == 19) //se o nivel do toner for em porcentagem o sistema n tem como calcular isso pois muitaz impressoras n dao nivel maximo do toner
                {
                    s.Percent = s.Level;
                }
                else
                {
                    if ((s.Level > s.MaxCapacity) || (s.Level < 0))
                    {
                        s.Percent = 0;
                    }
                    else
                    {
                        s.CalcStatusSupply();
                    }
                }
                s.DateTimeRead = DateTime.Now;
            }


            //supplies 8 ,9 e 10
            for (int y = 8; y <= 10 && y < suppliesOutput.Count; y++)
            {
                // Positions 8 to 10 are read by index, as far as the list holds
                // entries. These use the standard Printer MIB supplies columns (8 max capacity, 5
                // type, 9 level) at index y + 1.
                Supply s = suppliesOutput[y];
                try
                {
            
                    // Positions 8 to 10 read the standard max capacity, type and level columns,
                    // using -2, type 2 and -2 as the fallbacks.
                    s.MaxCapacity = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.11.1.1.8.1." + Convert.ToString(y + 1)));
                    s.Unit = 7;
                }
                catch
                {
                    s.MaxCapacity = -2;
                }
                try
                {
                    // Unlike positions 0 to 7, the type here comes from the device, and the
                    // waste-box branch below depends on it.
                    s.Type = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.11.1.1.5.1." + Convert.ToString(y + 1)));

                }
                catch
                {
                    s.Type = 2;
                }
                try
                {
                    s.Level = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.11.1.1.9.1." + Convert.ToString(y + 1)));
                    s.Unit = 7;
                }
                catch
                {
                    s.Level = -2;
                }
                 //this the waste_box and drain unit, no show capacity
                if (s.Type == 4)
                {
                    s.Percent = -2; //not porcentage application attentive for 100%
                    s.MaxCapacity = -2;
                }
                else
                {
                    // Every other type passes capacity, level and false to the three-argument
                    // CalcStatusSupply overload, with no out-of-range check first.
                    s.CalcStatusSupply(s.MaxCapacity, s.Level, false);
                }
                s.DateTimeRead = DateTime.Now;
            }




            // Entries past position 10 keep only the description and colour from the first passes.
            return suppliesOutput;
        }


    }
    /// <summary>
    /// Supply reader whose capacity and level reads fall back from vendor columns to standard
    /// Printer MIB columns for every entry.
    /// </summary>
    public class Es2032 : IOkidataSuppliesBehavior
    {
        private string _ip;
        private string _community;

        public Es2032(string ip, string commnunty)
        {
            _community = commnunty;
            _ip = ip;
        }
        /// <summary>
        /// Implementation to get the the Okidata ES2032 supplies
        /// </summary>
        /// <returns></returns>
        public List<Supply> GetSuppliesList()
        {
            // Uses the same description walk and colour passes as the C830 handler. The capacity
            // and level pass covers every entry and falls back from vendor to standard columns.
            List<Supply> suppliesOutput = new List<Supply>();
            // read Descriptions
            string sOID_Base = ".1.3.6.1.2.1.43.11.1.1.6.1.";
            int i = 1;
            while (true)
            {
                Supply s = new Supply();
                // A throwing read, or an empty description below, stops the walk; rows are
                // requested as .6.1.1, .6.1.2 and so on.
                try
                {
                    s.Description = Snmp.ReadOID(_ip, _community, sOID_Base + i.ToString());
                    s.Description = s.Description.Replace('?', 'ç');
                    s.Description = s.Description.Replace('‡', 'ç');
                    s.Description = s.Description.Replace('Æ', 'ã');
                }
                catch
                {
                    break;
                }
                if (s.Description.Length == 0)
                {
                    break;
                }
                suppliesOutput.Add(s);
                i++;
            }

            // read ColorantIndex (toner color)
            sOID_Base = ".1.3.6.1.2.1.43.11.1.1.3.1.";
            for (int y = 0; y < suppliesOutput.Count; y++)
            {
                Supply s = suppliesOutput[y];
                try
                {
                    // A failed colorant index read stores 0, so the colour pass marks the entry
                    // Unknown without sending another request.
                    s.ColorantIndex = Convert.ToInt32(Snmp.ReadOID(_ip, _community, sOID_Base + Convert.ToString(y + 1)));
                }
                catch
                {
                    s.ColorantIndex = 0;
                }
            }

            sOID_Base = ".1.3.6.1.2.1.43.12.1.1.4.1.";
            for (int y = 0; y < suppliesOutput.Count; y++)
            {
                Supply s = suppliesOutput[y];
                try
                {
                    if (s.ColorantIndex == 0)
                    {
                        s.ColorantValue = Enum_TonerTypes.Unknown;
                    }
                    else
                    {
                        // Looks the colour up by colorant index, not by y + 1. Matching is by
                        // lowercase substring, and the first match wins in the order yellow,
                        // magenta, cyan or cian, black.
                        string colorantDescription = Snmp.ReadOID(_ip, _community, (sOID_Base + s.ColorantIndex.ToString()));
                        if (colorantDescription.ToLower().IndexOf("yellow") > -1)
                        {
                            s.ColorantValue = Enum_TonerTypes.Yellow;
                        }
                        else if (colorantDescription.ToLower().IndexOf("magenta") > -1)
                        {
                            s.ColorantValue = Enum_TonerTypes.Magenta;
                        }
                        else if ((colorantDescription.ToLower().IndexOf("cian") > -1) || (colorantDescription.ToLower().IndexOf("cyan") > -1))
                        {
                            s.ColorantValue = Enum_TonerTypes.Cyan;
                        }
                        else if (colorantDescription.ToLower().IndexOf("black") > -1)
                        {
                            s.ColorantValue = Enum_TonerTypes.Black;
                        }
                    }
                }
                catch
                {
                    s.ColorantValue = Enum_TonerTypes.Unknown;
                }
            }




            // Vendor capacity and level columns plus the standard type column, all indexed by y +
            // 1 for every entry.
            string nivelatual = (".1.3.6.1.4.1.2001.1.1.1.1.100.3.1.1.100.");
            string nivelreal = ".1.3.6.1.4.1.2001.1.1.1.1.100.3.1.1.3.";
            string type = ".1.3.6.1.2.1.43.11.1.1.5.1.";
            for (int y = 0; y < suppliesOutput.Count; y++)
            {
                Supply s = suppliesOutput[y];
                try
                {
                    // The vendor capacity read sets Unit 7. If it throws, the standard max
                    // capacity column is tried and sets Unit 19, and if that also throws,
                    // MaxCapacity becomes -2.
                    s.MaxCapacity = Convert.ToInt32(Snmp.ReadOID(_ip, _community, nivelatual + Convert.ToString(y + 1)));
                    s.Unit = 7;
                }
                catch
                {
                    try
                    {
                        s.MaxCapacity = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.11.1.1.8.1." + Convert.ToString(y + 1)));
                        s.Unit = 19;
                    }
                    catch
                    {
                        s.MaxCapacity = -2;
                    }
                }
                try
                {
                    // Type decides the percentage method further down; a failed read stores 2.
                    s.Type = Convert.ToInt32(Snmp.ReadOID(_ip, _community, type + Convert.ToString(y + 1)));
                }
                catch
                {
                    s.Type = 2;
                }
                try
                {
                    // Level uses the opposite pairing to capacity: the vendor column sets Unit 19
                    // and the standard fallback sets Unit 7. Whenever a level read succeeds, Unit
                    // therefore reflects the level source; if both reads fail, Level is -2 and
                    // Unit keeps the value from the capacity step.
                    s.Level = Convert.ToInt32(Snmp.ReadOID(_ip, _community, nivelreal + Convert.ToString(y + 1)));
                    s.Unit = 19;
                }
                catch
                {
                    try
                    {
                        s.Level = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.11.1.1.9.1." + Convert.ToString(y + 1)));
                        s.Unit = 7;
                    }
                    catch
                    {
                        s.Level = -2;
                    }
                }

                // For out-of-range levels, -1, -2 and -3 pass through to Percent unchanged, and
                // any other negative or above-capacity level gives 0. Example: level -3 gives
                // Percent -3, while level 5000 with capacity 4000 gives 0.
                if ((s.Level > s.MaxCapacity) || (s.Level < 0))
                {
                    if (s.Level == -1 || s.Level == -2 || s.Level == -3)
                    {
                        s.Percent = s.Level;
                    }
                    else
                    {
                        s.Percent = 0;
                    }
                }
                else
                {
                    // For in-range levels, type 9 uses the parameterless CalcStatusSupply, types
                    // 20 and 15 use the three-argument overload, and every other type copies Level
                    // into Percent as-is. Example: type 3, capacity 100 and level 40 give Percent
                    // 40.
                    if (s.Type == 9)
                    {
                        s.CalcStatusSupply();
                    }
                    else if (s.Type == 20 || s.Type == 15)
                    {
                        s.CalcStatusSupply(s.MaxCapacity, s.Level, false);
                    }
                    else
                    {
                        s.Percent = s.Level;
                    }

                }
                s.DateTimeRead = DateTime.Now;
            }

            return suppliesOutput;
        }

    }


    /// <summary>
    /// Class for handling Okidata B930
    /// </summary>
    public class OkidataB930 : IOkidataSuppliesBehavior //impresora mono
    {
        private string _ip;
        private string _community;

        public OkidataB930(string ip, string community)
        {
            _community = community;
            _ip = ip;
        }

        /// <summary>
        /// Uses the same description walk and colour passes as the other handlers. The last pass
        /// reads vendor capacity plus standard type and level for every entry, then chooses between
        /// a direct percentage and CalcStatusSupply.
        /// </summary>
        public List<Supply> GetSuppliesList()
        {
            List<Supply> suppliesOutput = new List<Supply>();
            // read Descriptions
            string sOID_Base = ".1.3.6.1.2.1.43.11.1.1.6.1.";
            int i = 1;
            while (true)
            {
                Supply s = new Supply();
                try
                {
                    s.Description = Snmp.ReadOID(_ip, _community, sOID_Base + i.ToString());
                    s.Description = s.Description.Replace('?', 'ç');
                    s.Description = s.Description.Replace('‡', 'ç');
                    s.Description = s.Description.Replace('Æ', 'ã');
                }
                catch
                {
                    break;
                }
                if (s.Description.Length == 0)
                {
                    break;
                }
                suppliesOutput.Add(s);
                i++;
            }

            // read ColorantIndex (toner color)
            sOID_Base = ".1.3.6.1.2.1.43.11.1.1.3.1.";
            for (int y = 0; y < suppliesOutput.Count; y++)
            {
                Supply s = suppliesOutput[y];
                try
                {
                    s.ColorantIndex = Convert.ToInt32(Snmp.ReadOID(_ip, _community, sOID_Base + Convert.ToString(y + 1)));
                }
                catch
                {
                    s.ColorantIndex = 0;
                }
            }

            sOID_Base = ".1.3.6.1.2.1.43.12.1.1.4.1.";
            for (int y = 0; y < suppliesOutput.Count; y++)
            {
                Supply s = suppliesOutput[y];
                try
                {
                    if (s.ColorantIndex == 0)
                    {
                        s.ColorantValue = Enum_TonerTypes.Unknown;
                    }
                    else
                    {
                        string colorantDescription = Snmp.ReadOID(_ip, _community, (sOID_Base + s.ColorantIndex.ToString()));
                        if (colorantDescription.ToLower().IndexOf("yellow") > -1)
                        {
                            s.ColorantValue = Enum_TonerTypes.Yellow;
                        }
                        else if (colorantDescription.ToLower().IndexOf("magenta") > -1)
                        {
                            s.ColorantValue = Enum_TonerTypes.Magenta;
                        }
                        else if ((colorantDescription.ToLower().IndexOf("cian") > -1) || (colorantDescription.ToLower().IndexOf("cyan") > -1))
                        {
                            s.ColorantValue = Enum_TonerTypes.Cyan;
                        }
                        else if (colorantDescription.ToLower().IndexOf("black") > -1)
                        {
                            s.ColorantValue = Enum_TonerTypes.Black;
                        }
                    }
                }
                catch
                {
                    s.ColorantValue = Enum_TonerTypes.Unknown;
                }
            }

            //read supplies Capacity (maximo de impressoes)
            sOID_Base = ".1.3.6.1.4.1.2001.1.1.1.1.100.3.1.1.100.";
            string sOID_Base1 = ".1.3.6.1.2.1.43.11.1.1.9.1.";
            string sOID_Base3 = ".1.3.6.1.2.1.43.11.1.1.5.1.";
            for (int y = 0; y < suppliesOutput.Count; y++)
            {
                Supply s = suppliesOutput[y];
                try
                {
                    // A capacity of 0 is rewritten to -2 and a failed read to -999, so the two
                    // cases stay distinct; only -2 enables the direct-percentage branch below.
                    s.MaxCapacity = Convert.ToInt32(Snmp.ReadOID(_ip, _community, sOID_Base + Convert.ToString(y + 1)));
                    if (s.MaxCapacity == 0)
                    {
                        s.MaxCapacity = -2;
                    }
                }
                catch
                {
                    s.MaxCapacity = -999;
                }

                try
                {
                    // Standard supply type column; a failed read stores 2.
                    s.Type = (Convert.ToInt32(Snmp.ReadOID(_ip, _community, (sOID_Base3 + Convert.ToString(y + 1)))));
                }
                catch
                {
                    s.Type = 2;
                }

                //read supplies level (impressoes realizadas)
                try
                {
                    // Level comes from the standard level column, and a failed read stores -999.
                    s.Level = (Convert.ToInt32(Snmp.ReadOID(_ip, _community, sOID_Base1 + Convert.ToString(y + 1))));
                }
                catch
                {
                    s.Level = -999;
                }

                //porcentagem restante no toner
                if ((s.MaxCapacity == -2) && (s.Level <= 100))
                {
                    // Reached when capacity was reported as 0 (now -2) and level is at most 100,
                    // so the level is taken as a percentage. Example: capacity 0 and level 45 give
                    // Percent 45. A failed level read (-999) also passes the test and gives
                    // Percent -999.
                    s.Percent = s.Level;
                }
                else
                {
                    // Every other combination, including a capacity of -999, leaves the percentage
                    // to CalcStatusSupply.
                    s.CalcStatusSupply();
                }
                s.DateTimeRead = DateTime.Now;
            }

            return suppliesOutput;
        }
    }

    /// <summary>
    /// Class for handling Okidata
    /// </summary>
    public class OkidataC3530 : IOkidataCountersBehavior  //impresora a color
    {
        private string _ip;
        private string _community;

        public OkidataC3530(string ip, string community)
        {
            _community = community;
            _ip = ip;
        }

        /// <summary>
        /// Reads up to five counters and returns only those with a positive Total. Each counter
        /// gets a new Counter object before it is filled, so entries already added are not changed.
        /// </summary>
        public List<Counter> GetCounterssList()
        {
            List<Counter> CountersOutput = new List<Counter>();

            Counter f = new Counter(CounterType.General);
            // The general total comes from the Printer MIB marker life count. This read is outside
            // any try, so an exception here leaves the method without returning a list.
            f.Total = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"));
            try
            {
                // Mono is derived as Total minus the vendor colour count. Example: total 1000 and
                // colour 300 give mono 700. If the colour read throws, Color and Mono keep
                // whatever the Counter constructor set.
                f.Color = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.11.1.10.140.0"));
                f.Mono = f.Total - f.Color;
            }
            catch { }

            // Counters with a Total of 0 or less are left out of the result.
            if (f.Total > 0) CountersOutput.Add(f);

            try
            {
                f = new Counter(CounterType.Print);
                // The print total is the sum of the vendor colour and mono reads; if either read
                // throws, the whole print counter is skipped.
                f.Color = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.4.2.1.1.11.0"));
                f.Mono = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.4.2.1.1.12.0"));
                f.Total = f.Mono + f.Color;

                if (f.Total > 0) CountersOutput.Add(f);
            }
            catch { }

            try
            {
                f = new Counter(CounterType.FaxSent);
                // Fax sent, fax received and scan each come from a single vendor value, and each
                // is skipped on an exception or a non-positive total.
                f.Total = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.4.2.1.2.10.0"));
                if (f.Total > 0) CountersOutput.Add(f);
            }
            catch { }

            try
            {
                f = new Counter(CounterType.FaxReceived);
                f.Total = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.4.2.1.2.20.0"));
                if (f.Total > 0) CountersOutput.Add(f);
            }
            catch { }


            try
            {
                f = new Counter(CounterType.Scan);
                f.Total = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.4.2.1.3.10.0"));
                if (f.Total > 0) CountersOutput.Add(f);
            }
            catch { }

            return CountersOutput;
        }

        /// <summary>
        /// Follows the same supply steps and reads the same columns as the B930 handler.
        /// </summary>
        public List<Supply> GetSuppliesList()
        {
            List<Supply> suppliesOutput = new List<Supply>();
            // read Descriptions
            string sOID_Base = ".1.3.6.1.2.1.43.11.1.1.6.1.";
            int i = 1;
            while (true)
            {
                Supply s = new Supply();
                try
                {
                    s.Description = Snmp.ReadOID(_ip, _community, sOID_Base + i.ToString());
                    s.Description = s.Description.Replace('?', 'ç');
                    s.Description = s.Description.Replace('‡', 'ç');
                    s.Description = s.Description.Replace('Æ', 'ã');
                }
                catch
                {
                    break;
                }
                if (s.Description.Length == 0)
                {
                    break;
                }
                suppliesOutput.Add(s);
                i++;
            }

            // read ColorantIndex (toner color)
            sOID_Base = ".1.3.6.1.2.1.43.11.1.1.3.1.";
            for (int y = 0; y < suppliesOutput.Count; y++)
            {
                Supply s = suppliesOutput[y];
                try
                {
                    s.ColorantIndex = Convert.ToInt32(Snmp.ReadOID(_ip, _community, sOID_Base + Convert.ToString(y + 1)));
                }
                catch
                {
                    s.ColorantIndex = 0;
                }
            }

            sOID_Base = ".1.3.6.1.2.1.43.12.1.1.4.1.";
            for (int y = 0; y < suppliesOutput.Count; y++)
            {
                Supply s = suppliesOutput[y];
                try
                {
                    if (s.ColorantIndex == 0)
                    {
                        s.ColorantValue = Enum_TonerTypes.Unknown;
                    }
                    else
                    {
                        string colorantDescription = Snmp.ReadOID(_ip, _community, (sOID_Base + s.ColorantIndex.ToString()));
                        if (colorantDescription.ToLower().IndexOf("yellow") > -1)
                        {
                            s.ColorantValue = Enum_TonerTypes.Yellow;
                        }
                        else if (colorantDescription.ToLower().IndexOf("magenta") > -1)
                        {
                            s.ColorantValue = Enum_TonerTypes.Magenta;
                        }
                        else if ((colorantDescription.ToLower().IndexOf("cian") > -1) || (colorantDescription.ToLower().IndexOf("cyan") > -1))
                        {
                            s.ColorantValue = Enum_TonerTypes.Cyan;
                        }
                        else if (colorantDescription.ToLower().IndexOf("black") > -1)
                        {
                            s.ColorantValue = Enum_TonerTypes.Black;
                        }
                    }
                }
                catch
                {
                    s.ColorantValue = Enum_TonerTypes.Unknown;
                }
            }

            //read supplies Capacity (maximo de impressoes)
            sOID_Base = ".1.3.6.1.4.1.2001.1.1.1.1.100.3.1.1.100.";
            string sOID_Base1 = ".1.3.6.1.2.1.43.11.1.1.9.1.";
            string sOID_Base3 = ".1.3.6.1.2.1.43.11.1.1.5.1.";
            for (int y = 0; y < suppliesOutput.Count; y++)
            {
                Supply s = suppliesOutput[y];
                try
                {
                    // A capacity of 0 becomes -2 and a failed read becomes -999; the percentage
                    // branch below relies on that distinction.
                    s.MaxCapacity = Convert.ToInt32(Snmp.ReadOID(_ip, _community, sOID_Base + Convert.ToString(y + 1)));
                    if (s.MaxCapacity == 0)
                    {
                        s.MaxCapacity = -2;
                    }
                }
                catch
                {
                    s.MaxCapacity = -999;
                }

                try
                {
                    s.Type = (Convert.ToInt32(Snmp.ReadOID(_ip, _community, (sOID_Base3 + Convert.ToString(y + 1)))));
                }
                catch
                {
                    s.Type = 2;
                }

                //read supplies level (impressoes realizadas)
                try
                {
                    s.Level = (Convert.ToInt32(Snmp.ReadOID(_ip, _community, sOID_Base1 + Convert.ToString(y + 1))));
                }
                catch
                {
                    s.Level = -999;
                }

                //porcentagem restante no toner
                if ((s.MaxCapacity == -2) && (s.Level <= 100))
                {
                    // Direct percentage applies when capacity was reported as 0 and the level is
                    // 100 or less.
                    s.Percent = s.Level;
                }
                else
                {
                    // All other cases, including read failures stored as -999, go to
                    // CalcStatusSupply.
                    s.CalcStatusSupply();
                }
                s.DateTimeRead = DateTime.Now;
            }

            return suppliesOutput;
        }
    }


    /// <summary>
    /// Class for handling Okidata
    /// </summary>
    public class OkidataC9850 : IOkidataSuppliesBehavior
    {// impresora COLOR
        private string _ip;
        private string _community;

        public OkidataC9850(string ip, string community)
        {
            _community = community;
            _ip = ip;
        }

        /// <summary>
        /// Repeats the B930 sequence: description walk, colour lookup through the colorant table,
        /// then vendor capacity plus standard type and level for each entry.
        /// </summary>
        public List<Supply> GetSuppliesList()
        {
            List<Supply> suppliesOutput = new List<Supply>();
            // read Descriptions
            string sOID_Base = ".1.3.6.1.2.1.43.11.1.1.6.1.";
            int i = 1;
            while (true)
            {
                Supply s = new Supply();
                try
                {
                    s.Description = Snmp.ReadOID(_ip, _community, sOID_Base + i.ToString());
                    s.Description = s.Description.Replace('?', 'ç');
                    s.Description = s.Description.Replace('‡', 'ç');
                    s.Description = s.Description.Replace('Æ', 'ã');
                }
                catch
                {
                    break;
                }
                if (s.Description.Length == 0)
                {
                    break;
                }
                suppliesOutput.Add(s);
                i++;
            }

            // read ColorantIndex (toner color)
            sOID_Base = ".1.3.6.1.2.1.43.11.1.1.3.1.";
            for (int y = 0; y < suppliesOutput.Count; y++)
            {
                Supply s = suppliesOutput[y];
                try
                {
                    s.ColorantIndex = Convert.ToInt32(Snmp.ReadOID(_ip, _community, sOID_Base + Convert.ToString(y + 1)));
                }
                catch
                {
                    s.ColorantIndex = 0;
                }
            }

            sOID_Base = ".1.3.6.1.2.1.43.12.1.1.4.1.";
            for (int y = 0; y < suppliesOutput.Count; y++)
            {
                Supply s = suppliesOutput[y];
                try
                {
                    if (s.ColorantIndex == 0)
                    {
                        s.ColorantValue = Enum_TonerTypes.Unknown;
                    }
                    else
                    {
                        string colorantDescription = Snmp.ReadOID(_ip, _community, (sOID_Base + s.ColorantIndex.ToString()));
                        if (colorantDescription.ToLower().IndexOf("yellow") > -1)
                        {
                            s.ColorantValue = Enum_TonerTypes.Yellow;
                        }
                        else if (colorantDescription.ToLower().IndexOf("magenta") > -1)
                        {
                            s.ColorantValue = Enum_TonerTypes.Magenta;
                        }
                        else if ((colorantDescription.ToLower().IndexOf("cian") > -1) || (colorantDescription.ToLower().IndexOf("cyan") > -1))
                        {
                            s.ColorantValue = Enum_TonerTypes.Cyan;
                        }
                        else if (colorantDescription.ToLower().IndexOf("black") > -1)
                        {
                            s.ColorantValue = Enum_TonerTypes.Black;
                        }
                    }
                }
                catch
                {
                    s.ColorantValue = Enum_TonerTypes.Unknown;
                }
            }

            //read supplies Capacity (maximo de impressoes)
            sOID_Base = ".1.3.6.1.4.1.2001.1.1.1.1.100.3.1.1.100.";
            string sOID_Base1 = ".1.3.6.1.2.1.43.11.1.1.9.1.";
            string sOID_Base3 = ".1.3.6.1.2.1.43.11.1.1.5.1.";
            for (int y = 0; y < suppliesOutput.Count; y++)
            {
                Supply s = suppliesOutput[y];
                try
                {
                    // A capacity of 0 maps to -2 and a read failure to -999.
                    s.MaxCapacity = Convert.ToInt32(Snmp.ReadOID(_ip, _community, sOID_Base + Convert.ToString(y + 1)));
                    if (s.MaxCapacity == 0)
                    {
                        s.MaxCapacity = -2;
                    }
                }
                catch
                {
                    s.MaxCapacity = -999;
                }

                try
                {
                    s.Type = (Convert.ToInt32(Snmp.ReadOID(_ip, _community, (sOID_Base3 + Convert.ToString(y + 1)))));
                }
                catch
                {
                    s.Type = 2;
                }

                //read supplies level (impressoes realizadas)
                try
                {
                    s.Level = (Convert.ToInt32(Snmp.ReadOID(_ip, _community, sOID_Base1 + Convert.ToString(y + 1))));
                }
                catch
                {
                    s.Level = -999;
                }

                //porcentagem restante no toner
                if ((s.MaxCapacity == -2) && (s.Level <= 100))
                {
                    // Example: capacity 0 and level 80 give Percent 80, while capacity 8000 and
                    // level 2000 go to CalcStatusSupply instead.
                    s.Percent = s.Level;
                }
                else
                {
                    s.CalcStatusSupply();
                }
                s.DateTimeRead = DateTime.Now;
            }

            return suppliesOutput;
        }
    }


    /// <summary>
    /// Class for handling Okidata ES3640
    /// </summary>
    public class OkidataES3640 : IOkidataSuppliesBehavior
    {
        private string _ip;
        private string _community;

        public OkidataES3640(string ip, string community)
        {
            _community = community;
            _ip = ip;
        }

        /// <summary>
        /// Unlike the other handlers, this one infers colour from the description text during the
        /// walk, so no colorant table is read. The unit is also read per entry from the device
        /// instead of being assumed.
        /// </summary>
        public List<Supply> GetSuppliesList()
        {
            List<Supply> suppliesOutput = new List<Supply>();
            string sOID_Base = ".1.3.6.1.2.1.43.11.1.1.6.1.";
            int i = 1;

            #region leitura do nome
            while (true)
            {
                Supply s = new Supply();
                try
                {
                    s.Description = Snmp.ReadOID(_ip, _community, sOID_Base + i.ToString());
                    s.Description = s.Description.Replace('?', 'ç');
                    s.Description = s.Description.Replace('‡', 'ç');
                    s.Description = s.Description.Replace('Æ', 'ã');
                    // Checks English, Portuguese and Spanish spellings in the order cyan, magenta,
                    // yellow, black, by lowercase substring, and the first match wins; no match
                    // gives Unknown. Example: a description containing "Toner Preto" yields Black.
                    if (s.Description.ToLower().IndexOf("cyan") > -1 || s.Description.ToLower().IndexOf("ciano") > -1) s.ColorantValue = Enum_TonerTypes.Cyan;
                    else if (s.Description.ToLower().IndexOf("magenta") > -1) s.ColorantValue = Enum_TonerTypes.Magenta;
                    else if (s.Description.ToLower().IndexOf("yellow") > -1 || s.Description.ToLower().IndexOf("amarelo") > -1 || s.Description.ToLower().IndexOf("amarillo") > -1) s.ColorantValue = Enum_TonerTypes.Yellow;
                    else if (s.Description.ToLower().IndexOf("black") > -1 || s.Description.ToLower().IndexOf("preto") > -1 || s.Description.ToLower().IndexOf("negro") > -1) s.ColorantValue = Enum_TonerTypes.Black;
                    else s.ColorantValue = Enum_TonerTypes.Unknown;
                }
                catch
                {
                    // An exception anywhere in the block ends the walk, and the entry in progress
                    // is not added.
                    break;
                }

                if (s.Description.Length == 0)
                {
                    break;
                }
                suppliesOutput.Add(s);
                i++;
            }
            #endregion

            #region leitura do Capacity
            string capacityOid = ".1.3.6.1.4.1.2001.1.1.1.1.100.3.1.1.100.";
            string levelOid = ".1.3.6.1.2.1.43.11.1.1.9.1.";
            string typeOid = ".1.3.6.1.2.1.43.11.1.1.5.1.";
            // Standard supply unit column; the unit read decides how Percent is derived.
            string unitOid = ".1.3.6.1.2.1.43.11.1.1.7.1.";

            for (int y = 0; y < suppliesOutput.Count; y++)
            {
                Supply s = suppliesOutput[y];
                try
                {
                    // The vendor capacity column is tried first, and a reported 0 becomes -2.
                    s.MaxCapacity = Convert.ToInt32(Snmp.ReadOID(_ip, _community, capacityOid + Convert.ToString(y + 1)));
                    if (s.MaxCapacity == 0) s.MaxCapacity = -2;
                }
                catch
                {
                    try
                    {
                        // On failure, capacityOid switches to the standard max capacity column and
                        // stays switched. Every later entry in this call then reads the standard
                        // column, and tries it twice if it fails.
                        capacityOid = ".1.3.6.1.2.1.43.11.1.1.8.1.";
                        s.MaxCapacity = Convert.ToInt32(Snmp.ReadOID(_ip, _community, capacityOid + Convert.ToString(y + 1)));
                        if (s.MaxCapacity == 0) s.MaxCapacity = -2;
                    }
                    catch
                    {

                        // -999 marks that neither capacity source answered.
                        s.MaxCapacity = -999;
                    }
                }

                try
                {
                    s.Type = (Convert.ToInt32(Snmp.ReadOID(_ip, _community, (typeOid + Convert.ToString(y + 1)))));
                }
                catch
                {
                    s.Type = 2;
                }
                #endregion

                #region leitura o Level
                try
                {
                    // Level comes only from the standard level column, with -999 on failure.
                    s.Level = (Convert.ToInt32(Snmp.ReadOID(_ip, _community, levelOid + Convert.ToString(y + 1))));
                }
                catch
                {
                    s.Level = -999;
                }
                #endregion
                try
                {
                    // If the unit read throws, 19 is assumed, so the level is treated as a
                    // percentage.
                    s.Unit = Convert.ToInt32(Snmp.ReadOID(_ip, _community, unitOid + Convert.ToString(y + 1)));
                }
                catch
                {
                    s.Unit = 19;
                }

                #region calculos para saber o porcentual
                // The three checks are independent and run in order, so a later one overwrites
                // Percent set by an earlier one. Example: unit 7, capacity 0 (stored as -2) and
                // level 60 first run CalcStatusSupply, then the last check sets Percent to 60. A
                // unit other than 7 or 19 with a nonzero capacity leaves Percent unset here.
                if (s.Unit == 7)
                {
                    s.CalcStatusSupply();
                }
                if (s.Unit == 19)
                {
                    s.Percent = s.Level;
                }
                if ((s.MaxCapacity == -2) && (s.Level <= 100))
                {
                    s.Percent = s.Level;
                }
                #endregion
                s.DateTimeRead = DateTime.Now;
            }
            // The list is empty when the first description read throws or returns an empty string.
            return suppliesOutput;
        }
    }
}
