/*
 * Reads two supplies from fixed SNMP addresses into Supply objects: a black entry and an entry
 * with the invalid colorant tag. Both entries are built in separate try blocks whose catches are
 * empty, so a read or conversion failure leaves that entry out and the list may be shorter than
 * two. The black entry has no special out-of-range codes and stores its raw level, while the
 * second keeps -1, -2 and -3 and passes valid levels to CalcStatusSupply.
 */
using System;
using System.Collections.Generic;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.MFPM.PrintersControl;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.OkidataModelsRules
{
    internal class b4600 : IOkidataSuppliesBehavior
    {

        /// <summary>
        /// Connection settings shared by every ReadOID call in GetSuppliesList.
        /// </summary>
        string _ip, _community;

        public b4600(string ip, string community)
        {
            _ip = ip;
            _community = community;
        }

        public List<Supply> GetSuppliesList()
        {
            List<Supply> _SuppliesList = new List<Supply>();
            Supply _TempSupply = new Supply();

            try
            {
                _TempSupply.Description = Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.11.1.1.6.1.1");
                _TempSupply.Description = _TempSupply.Description.Replace("?", "ç").Replace("‡", "ç").Replace("Æ", "ã");
                _TempSupply.ColorantValue = Enum_TonerTypes.TonerType_Black;
                _TempSupply.MaxCapacity = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.100.3.1.1.110.1"));
                _TempSupply.Unit = 7;
                _TempSupply.Level = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.100.3.1.1.3.1"));
                _TempSupply.Type = 3;

                // Every out-of-range level becomes 0 here, including negative values such as -1
                // and descriptions that mention waste.
                if ((_TempSupply.Level > _TempSupply.MaxCapacity) || (_TempSupply.Level < 0))
                {
                    _TempSupply.Percent = 0;
                }
                else
                {
                    // The level is stored directly as the percentage; for example, level 45 stores
                    // 45 whatever the capacity.
                    _TempSupply.Percent = _TempSupply.Level;
                }
                _TempSupply.DateTimeRead = DateTime.Now;
                _SuppliesList.Add(_TempSupply);
            }
            catch
            {
            }

            _TempSupply = new Supply();

            try
            {
                _TempSupply.Description = Snmp.ReadOID(_ip, _community, ".1.3.6.1.2.1.43.11.1.1.6.1.2");
                _TempSupply.Description = _TempSupply.Description.Replace("?", "ç").Replace("‡", "ç").Replace("Æ", "ã");
                _TempSupply.ColorantValue = Enum_TonerTypes.TonerType_Invalid;
                _TempSupply.MaxCapacity = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.100.4.1.1.4.1"));
                _TempSupply.Unit = 7;
                _TempSupply.Level = Convert.ToInt32(Snmp.ReadOID(_ip, _community, ".1.3.6.1.4.1.2001.1.1.1.1.100.4.1.1.3.1"));
                _TempSupply.Type = 9;

                // Out-of-range levels of -1, -2 or -3 are kept as the percentage, and all others
                // become 0.
                if ((_TempSupply.Level > _TempSupply.MaxCapacity) || (_TempSupply.Level < 0))
                {
                    if ((_TempSupply.Level == -1) || (_TempSupply.Level == -2) || _TempSupply.Level == -3)
                        _TempSupply.Percent = _TempSupply.Level;
                    else
                        _TempSupply.Percent = 0;
                }
                else
                {
                    // Only in-range readings reach CalcStatusSupply, with capacity and level
                    // passed explicitly.
                    _TempSupply.CalcStatusSupply(_TempSupply.MaxCapacity, _TempSupply.Level, false);
                }

                _TempSupply.DateTimeRead = DateTime.Now;
                _SuppliesList.Add(_TempSupply);
            }
            catch
            {
            }

            return _SuppliesList;
        }

    }
}
