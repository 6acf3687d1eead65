/*
 * Reads page counters and supply data from Samsung devices over SNMP, with one class per model
 * family. Each class keeps the address and community from its constructor and passes them to
 * Snmp.ReadOID on every read, so no session is held between calls. Replies are parsed with
 * Int32.TryParse, so an empty or non-numeric reply leaves a counter's fields unset rather than
 * throwing. Samsung4070 builds its supply list in four passes over the same list: descriptions
 * first, which fix how many supplies exist, then colorant indexes, colorant names and levels.
 */
using System;
using System.Collections.Generic;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.SamsungModelsRules
{
    public class Samsung4070 : ISamsungCounterBehavior, ISamsungSuppliesBehavior
    {
        private string _ip;
        private string _community;

        public Samsung4070(string ip, string community)
        {
            _ip = ip;
            _community = community;
        }

        public List<Counter> GetCountersList()
        {
            //=== INICIO DO PROCESSO DE LEITURA DOS CONATDORES ===
            List<Counter> _countersList = new List<Counter>();
            int _int = 0;
            bool _boolean = false;

            Counter _count = new Counter(CounterType.General);
            // The Printer MIB marker life count fills both Total and Mono. The general counter is
            // added even when the read fails, keeping whatever values the Counter constructor set.
            _boolean = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out _int);
            if (_boolean)
            {
                _count.Total = _int;
                _count.Mono = _int;
            }

            //--Add
            _countersList.Add(_count);

            _count = new Counter(CounterType.Scan);
            // The scan counter is also added unconditionally, so the result always holds two
            // counters, general first.
            _boolean = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.236.11.5.11.53.11.2.1.7.1.35"), out _int);
            if (_boolean)
            {
                _count.Total = _int;
                _count.Mono = _int;
            }

            //--Add
            _countersList.Add(_count);

            return _countersList;
        }

        public List<Supply> GetSuppliesList()
        {
            //Consumiveis
            string PREFIXO = ".1.3.6.1.2.1.43.11.1.1.6.1.";
            // Supply rows are numbered from 1, and cont is appended to the description column of
            // the Printer MIB supplies table.
            int cont = 1;
            List<Supply> lSupplies = new List<Supply>();
            // The walk stops at the first empty description or exception. ReadOID turns SNMP
            // errors into an empty string. In debug mode it can return null, and Replace then
            // throws, which the catch also treats as the end. Example: rows 1 to 4 answer and row
            // 5 is empty, giving four supplies.
            do
            {
                Supply supply = new Supply();
                try
                {
                    supply.Description = Snmp.ReadOID(_ip, _community, PREFIXO + cont);//supply description
                    supply.Description = supply.Description.Replace("?", "ç").Replace("‡", "ç").Replace("Æ", "ã"); //GAMBIAAAAAAA
                }
                catch
                {
                    break;
                }

                if (supply.Description.Length == 0)
                {
                    break;
                }
                lSupplies.Add(supply);

                //Proximo
                cont++;
            } while (true);
            //Colorant Index

            PREFIXO = ".1.3.6.1.2.1.43.11.1.1.3.1.";
            for (int i = 0; i < lSupplies.Count; i++)
            {
                Supply supply = lSupplies[i];
                try
                {
                    // Supply i sits at row i + 1, which holds because the first loop added rows 1,
                    // 2, 3 and so on without gaps. An empty reply makes Convert.ToInt32 throw, so
                    // the index falls back to 0.
                    supply.ColorantIndex = Convert.ToInt32(Snmp.ReadOID(_ip, _community, PREFIXO + Convert.ToString(i + 1)));
                }
                catch
                {
                    supply.ColorantIndex = 0;
                }
            }

            // Colorant Value
            PREFIXO = ".1.3.6.1.2.1.43.12.1.1.4.1.";
            for (int i = 0; i < lSupplies.Count; i++)
            {
                Supply supply = lSupplies[i];
                try
                {
                    // Index 0 means the supply has no colorant row, so no read is made.
                    if (supply.ColorantIndex == 0)
                        supply.ColorantValue = Enum_TonerTypes.tonerOther;
                    else
                    {
                        // The name is matched case-insensitively by substring, in the order
                        // yellow, magenta, cyan (either spelling), then black. A name matching
                        // none of these leaves ColorantValue unchanged.
                        string value = Snmp.ReadOID(_ip, _community, PREFIXO + supply.ColorantIndex);
                        if (value.ToLower().IndexOf("yellow") > -1)
                        {
                            supply.ColorantValue = Enum_TonerTypes.tonerYellow;
                        }
                        else if (value.ToLower().IndexOf("magenta") > -1)
                        {
                            supply.ColorantValue = Enum_TonerTypes.tonerMagenta;
                        }
                        else if (value.ToLower().IndexOf("cian") > -1 || value.ToLower().IndexOf("cyan") > -1)
                        {
                            supply.ColorantValue = Enum_TonerTypes.tonerCyan;
                        }
                        else if (value.ToLower().IndexOf("black") > -1)
                        {
                            supply.ColorantValue = Enum_TonerTypes.tonerBlack;
                        }
                    }
                }
                catch
                {
                    supply.ColorantValue = Enum_TonerTypes.tonerOther;
                }
            }

            //Nivel
            for (int i = 0; i < lSupplies.Count; i++)
            {
                Supply supply = lSupplies[i];
                // These comparisons are exact and case-sensitive.
                if (supply.Description == "Fuser")
                {
                    supply.Level = supply.Percent;
                }
                if (supply.Description == "laser")
                {
                    supply.Level = supply.Percent;
                }
                if (supply.Description == "toner")
                {
                    supply.Level = supply.Percent;
                }
                // Any level still 0 after the copies is stored as -1.
                if (supply.Level == 0) supply.Level = -1; 
            }

            return lSupplies;
        }
    }

    public class Samsung6545 : ISamsungCounterBehavior
    {
        private string _ip;
        private string _community;
        private string _urlCounters;

        /// <summary>
        /// Constructor
        /// </summary>
        public Samsung6545(string ip, string community)
        {
            _ip = ip;
            _community = community;
            _urlCounters = "http://" + _ip + "/Information/billing_counters.htm";
        }

        /// <summary>
        /// Returns a new empty list on every call without reading anything.
        /// </summary>
        public List<Counter> GetCountersList()
        {
            List<Counter> _counters = new List<Counter>();

            return _counters;
        }
    }

    public class SamsungC3060FR : ISamsungCounterBehavior
    {
        private string IpAddress;
        private string UrlCounters;
        private Trace Trace = null;
        private string Community = "";

        #region CONSTRUTOR
        
        /// <summary>
        /// GetCountersList writes to this trace first, so it must not be null.
        /// </summary>
        public SamsungC3060FR(string ip, string community, Trace trace)
        {
            Trace = trace;
            IpAddress = ip;
            Community = community;

        }

        #endregion

        public List<Counter> GetCountersList()
        {
            Trace.Write("Lendo dados de contadores...");

            List<Counter> _listCounters = new List<Counter>();

            int _int = 0;
            Counter general = new Counter(CounterType.General);
            Counter leituraScan = new Counter(CounterType.Scan);

            //get counters SNMP
            bool _boolean = Int32.TryParse(Snmp.ReadOID(IpAddress, Community, ".1.3.6.1.4.1.236.11.5.11.53.11.1.2.0"), out _int);
            if (_boolean)
            {
                general.Mono = _int;
            }
            
            _boolean = Int32.TryParse(Snmp.ReadOID(IpAddress, Community, ".1.3.6.1.4.1.236.11.5.11.53.11.1.1.0"), out _int);
            if (_boolean)
            {
                general.Color = _int;
            }
            // Total is mono plus color, for example 1200 + 300 = 1500. A failed read leaves its
            // part at the constructor value.
            general.Total = general.Mono + general.Color;

            // Counters are added only when the total is positive, so the list can hold zero, one
            // or two entries.
            if (general.Total > 0)
            { _listCounters.Add(general); }
            _boolean = Int32.TryParse(Snmp.ReadOID(IpAddress, Community, ".1.3.6.1.4.1.236.11.5.11.53.11.2.1.7.1.67"), out _int);
            if (_boolean)
            {
                leituraScan.Mono = _int;
            }
            leituraScan.Total = leituraScan.Mono;

            if (leituraScan.Total > 0)
            { _listCounters.Add(leituraScan); }

            return _listCounters;
        }
    }
}
