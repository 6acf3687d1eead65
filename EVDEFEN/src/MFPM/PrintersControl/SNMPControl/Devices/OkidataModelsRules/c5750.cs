/*
 * Builds the supply list by walking the standard printer supplies description column until it
 * ends, then resolving each row's colorant through the colorant table. Capacity, type and level
 * are then filled by list position rather than by description. Positions 0 to 3 and 4 to 7 read
 * vendor-specific capacity and level with fixed type codes 3 and 9. Positions 8 to 10 read
 * capacity, level and type from the standard table. Each step depends on the list built by the
 * description walk, so the walks must run in this order. Entries beyond position 10 keep only
 * their description and colorant fields.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.MFPM.PrintersControl;
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.OkidataModelsRules
{
    internal class c5750 : IOkidataSuppliesBehavior
    {
        /// <summary>
        /// Address and community passed to every ReadOID call.
        /// </summary>
        string _ip, _community;

        public c5750(string ip, string community)
        {
            _ip = ip;
            _community = community;
        }

        public List<Supply> GetSuppliesList()
        {
            List<Supply> _SuppliesList = new List<Supply>();

            string _StartOIDSuppliesDescription = ".1.3.6.1.2.1.43.11.1.1.6.1.";
            // Supply table rows are numbered from 1, so the walk starts at row 1.
            int _it = 1;

            // Objeto a ser obtido: Descrição dos Suprimentos
            while (true)
            {

                Supply tempSupply = new Supply();
                try
                {
                    tempSupply.Description = Snmp.ReadOID(_ip, _community, _StartOIDSuppliesDescription + _it.ToString());
                    tempSupply.Description = tempSupply.Description.Replace("?", "ç").Replace("‡", "ç").Replace("Æ", "ã");
                }
                catch
                {
                    break;
                }

                // There is no fixed upper bound. The walk ends at the first read that throws or
                // returns an empty description, so a gap in the rows ends the list there.
                if (tempSupply.Description.Length == 0)
                    break;

                _SuppliesList.Add(tempSupply);
                _it++;
            }

            // Objeto a ser obtido: Linkagem do prximidade
            string _StartOIDSuppliesColorantLink = ".1.3.6.1.2.1.43.11.1.1.3.1.";
            // List position _j maps to table row _j + 1. A failed read stores 0, which the next
            // loop treats as "no colorant".
            for (int _j = 0; _j < _SuppliesList.Count; _j++)
            {
                Supply _TempSupply = _SuppliesList[_j];
                try
                {
                    _TempSupply.ColorantIndex = Convert.ToInt32(Snmp.ReadOID
                    (_ip, _community, _StartOIDSuppliesColorantLink + Convert.ToString(_j + 1)));
                }
                catch
                {
                    _TempSupply.ColorantIndex = 0;
                }
            }

            // Descobre qual é a cor do suprimento
            string _StartOIDSuppliesClorantValue = ".1.3.6.1.2.1.43.12.1.1.4.1.";
            for (int _k = 0; _k < _SuppliesList.Count; _k++)
            {
                Supply _TempSupply = _SuppliesList[_k];

                try
                {
                    // Index 0 skips the colorant lookup entirely and marks the entry invalid.
                    if (_TempSupply.ColorantIndex == 0)
                        _TempSupply.ColorantValue = Enum_TonerTypes.TonerType_Invalid;
                    else
                    {
                        string SuppColorResult = Snmp.ReadOID(_ip, _community, _StartOIDSuppliesClorantValue + _TempSupply.ColorantIndex.ToString());

                        // Matching is by substring in this order, so a name containing both
                        // "yellow" and "black" counts as yellow. A name matching none of the four
                        // words leaves ColorantValue unassigned here.
                        if (SuppColorResult.ToLower().IndexOf("yellow") > -1)
                        {
                            _TempSupply.ColorantValue = Enum_TonerTypes.TonerType_Yellow;
                        }
                        else if (SuppColorResult.ToLower().IndexOf("magenta") > -1)
                        {
                            _TempSupply.ColorantValue = Enum_TonerTypes.TonerType_Magenta;
                        }
                        else if ((SuppColorResult.ToLower().IndexOf("cian") > -1) || (SuppColorResult.ToLower().IndexOf("cyan") > -1))
                        {
                            _TempSupply.ColorantValue = Enum_TonerTypes.TonerType_Cian;
                        }
                        else if (SuppColorResult.ToLower().IndexOf("black") > -1)
                        {
                            _TempSupply.ColorantValue = Enum_TonerTypes.TonerType_Black;
                        }
                    }
                }
                catch
                {
                    _TempSupply.ColorantValue = Enum_TonerTypes.TonerType_Invalid;
                    continue;
                }
            }

            string _StartOIDSuppliesMaxCapacity = ".1.3.6.1.4.1.2001.1.1.1.1.100.3.1.1.100.";
            string _StartOIDSuppliesLevel = ".1.3.6.1.4.1.2001.1.1.1.1.100.3.1.1.3.";

            // Fixed positions are read as far as the table has rows.
            for (int _l = 0; _l < 4 && _l < _SuppliesList.Count; _l++)
            {
                Supply _TempSupply = _SuppliesList[_l];

                try
                {
                    // Position _l reads vendor row _l + 1, so list positions 0 to 3 map to rows 1
                    // to 4. A failed read leaves capacity and unit untouched.
                    _TempSupply.MaxCapacity = Convert.ToInt32(Snmp.ReadOID(_ip, _community, _StartOIDSuppliesMaxCapacity + Convert.ToString(_l + 1)));
                    _TempSupply.Unit = 7;

                }
                catch
                {

                }

                try
                {
                    _TempSupply.Type = 3;
                }
                catch
                {
                    _TempSupply.Type = 2;
                }

                try
                {
                    _TempSupply.Level = Convert.ToInt32(Snmp.ReadOID(_ip, _community, _StartOIDSuppliesLevel + Convert.ToString(_l + 1)));
                    // Unit 19 records that the level read succeeded. The check below then copies
                    // the raw level as the percentage; if the read failed, the range test and
                    // CalcStatusSupply are used instead.
                    _TempSupply.Unit = 19;
                }
                catch
                {

                }

                if (_TempSupply.Unit != 19)
                {
                    if ((_TempSupply.Level > _TempSupply.MaxCapacity) || (_TempSupply.Level < 0))
                    {
                        // Type is set to 3 above, so only a description containing "waste" gives
                        // -2 here.
                        if ((_TempSupply.Type == 4) || (_TempSupply.Description.ToLower().IndexOf("waste") > -1))
                            _TempSupply.Percent = -2;
                        else
                            _TempSupply.Percent = 0;
                    }
                    else
                    {
                        _TempSupply.CalcStatusSupply();
                    }
                }
                else
                {
                    _TempSupply.Percent = _TempSupply.Level;
                }
                _TempSupply.DateTimeRead = DateTime.Now;
            }

            _StartOIDSuppliesMaxCapacity = ".1.3.6.1.4.1.2001.1.1.1.1.100.4.1.1.4.";
            _StartOIDSuppliesLevel = ".1.3.6.1.4.1.2001.1.1.1.1.100.4.1.1.3.";

            // List positions 4 to 7 map to rows 1 to 4 of a second vendor-specific table, through
            // the offset of 4 applied below.
            for (int _l = 0; _l <= 3 && _l + 4 < _SuppliesList.Count; _l++)
            {
                Supply _TempSupply = _SuppliesList[_l + 4];

                try
                {
                    _TempSupply.MaxCapacity = Convert.ToInt32(Snmp.ReadOID(_ip, _community, _StartOIDSuppliesMaxCapacity + Convert.ToString(_l + 1)));
                    _TempSupply.Unit = 7;

                }
                catch
                {
                    // A failed read stores -2 instead of skipping. A failed capacity read with
                    // level 10 gives 10 > -2, so the percentage becomes 0.
                    _TempSupply.MaxCapacity = -2;
                }

                try
                {
                    _TempSupply.Type = 9;
                }
                catch
                {
                    _TempSupply.Type = 2;
                }

                try
                {
                    _TempSupply.Level = Convert.ToInt32(Snmp.ReadOID(_ip, _community, _StartOIDSuppliesLevel + Convert.ToString(_l + 1)));
                    _TempSupply.Unit = 7;
                }
                catch
                {
                    // A failed level read stores -2, which is negative and so also gives
                    // percentage 0 below.
                    _TempSupply.Level = -2;
                }

                if (_TempSupply.Unit != 19)
                {
                    if ((_TempSupply.Level > _TempSupply.MaxCapacity) || (_TempSupply.Level < 0))
                    {
                        _TempSupply.Percent = 0;
                    }
                    else
                    {
                        _TempSupply.CalcStatusSupply(_TempSupply.MaxCapacity, _TempSupply.Level, false);
                    }
                }
                else
                {
                    _TempSupply.Percent = _TempSupply.Level;
                }
                _TempSupply.DateTimeRead = DateTime.Now;

            }

            _StartOIDSuppliesMaxCapacity = ".1.3.6.1.2.1.43.11.1.1.8.1.";
            _StartOIDSuppliesLevel = ".1.3.6.1.2.1.43.11.1.1.9.1.";
            string _StartOIDSuppliesType = ".1.3.6.1.2.1.43.11.1.1.5.1.";

            // List positions 8 to 10 map to standard rows 9 to 11, with the type read from the
            // device rather than fixed.
            for (int _l = 8; _l <= 10 && _l < _SuppliesList.Count; _l++)
            {
                Supply _TempSupply = _SuppliesList[_l];

                try
                {
                    _TempSupply.MaxCapacity = Convert.ToInt32(Snmp.ReadOID(_ip, _community, _StartOIDSuppliesMaxCapacity + Convert.ToString(_l + 1)));
                    _TempSupply.Unit = 7;

                }
                catch
                {
                    _TempSupply.MaxCapacity = -2;
                }

                try
                {
                    _TempSupply.Type = Convert.ToInt32(Snmp.ReadOID(_ip, _community, _StartOIDSuppliesType + Convert.ToString(_l + 1)));
                }
                catch
                {
                    _TempSupply.Type = 2;
                }

                try
                {
                    _TempSupply.Level = Convert.ToInt32(Snmp.ReadOID(_ip, _community, _StartOIDSuppliesLevel + Convert.ToString(_l + 1)));
                    _TempSupply.Unit = 7;
                }
                catch
                {
                    _TempSupply.Level = -2;
                }

                // Type 4 sets both percentage and capacity to -2. Every other type goes to
                // CalcStatusSupply, even when capacity or level holds the -2 left by a failed
                // read.
                if (_TempSupply.Type != 4)
                {
                    _TempSupply.CalcStatusSupply(_TempSupply.MaxCapacity, _TempSupply.Level, false);
                }
                else
                {
                    _TempSupply.Percent = -2;
                    _TempSupply.MaxCapacity = -2;
                }
                _TempSupply.DateTimeRead = DateTime.Now;

            }

            return _SuppliesList;
        }
    }

}
