/*
 * Reads page counters and supply states from one printer over SNMP, using the address and
 * community string given to the constructor for every query. GetCountersList fills a general
 * counter and a scan counter, each from a single OID. GetSuppliesList first walks the supply table
 * by row until a description read fails or comes back empty. It then fills each supply's colorant
 * index, capacity and level, maps the colorant name to a toner colour, and finally rewrites some
 * levels. The two methods share no state beyond the address and community.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using EVDEFEN.Commons.Core.EnumsControl;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.HPModelsRules
{
    public class HPLaserMFP432fdn : IHPCounterBehavior, IHPSupplyBehavior
    {
        private string _ip;
        private string _community;
        public HPLaserMFP432fdn(string ip, string community)
        {
            _ip = ip;
            _community = community;
        }
        public List<Counter> GetCountersList()
        {
            List<Counter> Cs = new List<Counter>();
            int tr = 0;
            bool ok = false;

            // Counter Total
            Counter c = new Counter(CounterType.General);
            // tr is reused for both reads; Total and Mono are set to the same value, and only when
            // the reply parses as an integer.
            ok = int.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out tr);
            if (ok)
            {
                c.Total = tr;
                c.Mono = tr;
            }
            Cs.Add(c);

            Counter sc = new Counter(CounterType.Scan);
            // The same parse rule applies here, so an unreadable scan count still adds a counter,
            // just without values assigned.
            ok = Int32.TryParse(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.236.11.5.11.53.11.2.1.7.1.35"), out tr);
            if (ok)
            {
                sc.Total = tr;
                sc.Mono = tr;
            }
            Cs.Add(sc);
          
            return Cs;
        }
        public List<Supply> GetSuppliesList()
        {
            List<Supply> Resp = new List<Supply>();
            string OIDDescription = ".1.3.6.1.2.1.43.11.1.1.6.1.";
            int i = 1;
            // Rows are numbered from 1, so i starts at 1. A null reply makes Replace throw, which
            // is caught and ends the loop, as does an empty description.
            while (true)
            {
                Supply sp = new Supply();
                try
                {
                    sp.Description = Snmp.ReadOID(_ip, _community, OIDDescription + i.ToString());
                    sp.Description = sp.Description.Replace("?", "ç").Replace("‡", "ç").Replace("Æ", "ã");
                }
                catch
                {
                    break;
                }

                if (sp.Description.Length == 0)
                    break;

                Resp.Add(sp);
                i += 1;
            }

           

            string colorOid = ".1.3.6.1.2.1.43.11.1.1.3.1.";
            for (int c = 0; c < Resp.Count; c++)
            {
                Supply s = Resp[c];
                try
                {
                    // List position c holds table row c + 1, matching the order rows were added
                    // above; a failed read or conversion leaves index 0, which later maps to no
                    // colour.
                    s.ColorantIndex = Convert.ToInt32(Snmp.ReadOID(_ip, _community, colorOid + Convert.ToString(c + 1)));
                }
                catch
                {
                    s.ColorantIndex = 0;
                }
                // Capacity and level are read at the same index, and give the percent used below.
                try
                {
                    s.MaxCapacity = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.11.1.1.8.1." + Convert.ToString(c + 1)));
                    s.Level = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.11.1.1.9.1." + Convert.ToString(c + 1)));
                }
                catch
                {
                }
                // If either read above throws, the supply keeps whatever MaxCapacity or Level it
                // already had when this is called.
                s.CalcStatusSupply();
            }

            string OID = ".1.3.6.1.2.1.43.12.1.1.4.1.";
            for (int k = 0; k < Resp.Count; k++)
            {
                Supply s = Resp[k];
                try
                {
                    if (s.ColorantIndex == 0)
                        s.ColorantValue = Enum_TonerTypes.None;
                    else
                    {
                        // The colorant table is looked up by ColorantIndex, not by the supply's
                        // position in the list.
                        string colorValue = Snmp.ReadOID(_ip, _community, OID + s.ColorantIndex.ToString());

                        // Matching is a case-insensitive substring test in the order yellow,
                        // magenta, cyan (or "cian"), black. A name matching none leaves
                        // ColorantValue unchanged.
                        if (colorValue.ToLower().IndexOf("yellow") > -1)
                        {
                            s.ColorantValue = Enum_TonerTypes.Yellow;
                        }
                        else if (colorValue.ToLower().IndexOf("magenta") > -1)
                        {
                            s.ColorantValue = Enum_TonerTypes.Magenta;
                        }
                        else if (colorValue.ToLower().IndexOf("cian") > -1 || colorValue.ToLower().IndexOf("cyan") > -1)
                        {
                            s.ColorantValue = Enum_TonerTypes.Cyan;
                        }
                        else if (colorValue.ToLower().IndexOf("black") > -1)
                        {
                            s.ColorantValue = Enum_TonerTypes.Black;
                        }
                    }
                }
                catch
                {
                    s.ColorantValue = Enum_TonerTypes.None;
                }
            }

            for (int c = 0; c < Resp.Count; c++)
            {
                Supply s = Resp[c];
                // These comparisons are exact and case-sensitive, so "fuser" or "Toner" keep their
                // read level instead of taking Percent.
                if (s.Description == "Fuser")
                {
                    s.Level = s.Percent;
                }
                if (s.Description == "laser")
                {
                    s.Level = s.Percent;
                }
                if (s.Description == "toner")
                {
                    s.Level = s.Percent;
                }

                // Any level that is 0 at this point, whether read or copied from Percent, is
                // stored as -1.
                if (s.Level == 0) s.Level = -1;

            }
            return Resp;
        }
    }
}
