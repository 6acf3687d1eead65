/*
 * Reads the black supply and the general page counter of this model purely by SNMP.
 * GetSuppliesList fills one Supply field by field with suffix-1 reads. It treats the colour and
 * colorant index as fixed, derives the part number from the description, and reads the serial
 * number from a separate value. GetStatusGeneric builds a generic supply entry whose Percent is
 * taken from one bit of a status value.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text.RegularExpressions;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.HPModelsRules
{
    public class HPLaserJet4100  : IHPSupplyBehavior, IHPCounterBehavior
    {
        private string _ipAddress;
        private string _community;

        public HPLaserJet4100(string ip, string community)
        {
            _ipAddress = ip;
            _community = community;
        }

        public List<Supply> GetSuppliesList()
        {
            List<Supply> supplies = new List<Supply>();

            Supply supply = new Supply();

            //Description
            string description = "";
            // Unlike the later fields, this read is not wrapped, so an SNMP failure here ends the
            // method.
            description = Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.2.1.43.11.1.1.6.1.1");
            supply.Description = description.Replace("?", "ç").Replace("‡", "ç").Replace("Æ", "ã");

            //ColorantIndex
            supply.ColorantIndex = 1;

            //ColorantValue
            supply.ColorantValue = (Enum_TonerTypes)Enum_TonerTypes.Black;

            //Maximum Number                                                                                                                                                                     
             try
            {                                     
                    supply.MaxCapacity = System.Convert.ToInt32(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.2.1.43.11.1.1.8.1.1"));
                    supply.Unit = System.Convert.ToInt32(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.2.1.43.11.1.1.7.1.1"));
                    // Unit 13 scales capacity and level by 2.5 with rounding, so 400 becomes 1000;
                    // unit 19 sets capacity to -2 and skips CalcStatusSupply.
                    if (supply.Unit == 13)
                    {
                        double calcSupply = System.Convert.ToDouble(supply.MaxCapacity) * 2.5;
                        supply.MaxCapacity = System.Convert.ToInt32(calcSupply);
                    }
                    else if (supply.Unit == 19)
                        supply.MaxCapacity = -2;
            }
            catch
            {
                // -999 marks a failed capacity or unit read, as it does for Level below; Type
                // falls back to 2.
                supply.MaxCapacity = -999;
            }

            //Type
            try
            {
                supply.Type = System.Convert.ToInt32(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.2.1.43.11.1.1.5.1.1"));
            }
            catch
            {
                supply.Type = 2;
            }

            //Supply Level
            try
            {
                supply.Level = System.Convert.ToInt32(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.2.1.43.11.1.1.9.1.1"));

                if (supply.Unit == 13)
                {
                    double calcSupply = System.Convert.ToDouble(supply.Level) * 2.5;
                    supply.Level = System.Convert.ToInt32(calcSupply);
                }
            }
            catch
            {
                supply.Level = -999;
            }

            if (supply.Unit != 19) supply.CalcStatusSupply();
            supply.DateTimeRead = DateTime.Now;

            //SerialNumber
            string sn;
            sn = "";
            sn = Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.4.1.11.2.3.9.4.2.1.4.1.10.1.3.0");                                                   
            // Drops the first two characters of the returned value; a value shorter than two
            // characters throws ArgumentOutOfRangeException, which is not caught here.
            sn = sn.Substring(2);
            supply.SerialNumber = sn;

            if (supplies.Count == 0)
                supplies = GetStatusGeneric();

           //PartNumber
           try
           {
              // The part number is the last space-separated word of the description, so 'Black
              // Cartridge X1234Y' gives 'X1234Y'; with no space, start is -1, Substring throws,
              // and the catch stores an empty part number.
              int start = supply.Description.LastIndexOf(" ");
              int length = supply.Description.Length - start;
              string strAux = supply.Description.Substring(start, length).Trim();
              // Together with the length check, this makes the word exactly one non-space
              // character, four digits and one non-space character.
              Regex miExpresion = new Regex(@"\S\d\d\d\d\S");

              if (miExpresion.IsMatch(strAux) && strAux.Length == 6)
                supply.PartNumber = strAux;
              else
                supply.PartNumber = "";
             }
             catch
             {
                supply.PartNumber = "";
             }

           supplies.Add(supply);

           return supplies;
                   
        }

        /// <summary>
        /// Builds one generic supply entry; Percent is -3 for an empty status value or when the
        /// tested bit is 0, and -2 when that bit is 1.
        /// </summary>
        public List<Supply> GetStatusGeneric()
        {
            string PageCountCheck = null;
            PageCountCheck = Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.2.1.25.3.5.1.2.1");
            Supply s = new Supply();
           
            s.Description = "Supply Toner/Catridge";
            s.Type = 2;
            s.DateTimeRead = DateTime.Now;
            s.ColorantValue = (Enum_TonerTypes)Enum_TonerTypes.Unknow;

           

            if (PageCountCheck.Length == 0)
            {
                s.Percent = -3;
            }
            else
            {
                Byte[] byteArray = System.Text.Encoding.Default.GetBytes(PageCountCheck);
                // The first byte is written as 8 binary digits, most significant first, so index 3
                // is the bit worth 16: 0x10 gives '00010000', status 1 and Percent -2, while 0x20
                // gives status 0 and Percent -3.
                String bitsStr = Convert.ToString(byteArray[0], 2).PadLeft(8, '0');
                int status = System.Convert.ToInt32(bitsStr[3].ToString());
                if (status == 0) s.Percent = -3; else s.Percent = -2;


            }

          
            List<Supply> listSupply = new List<Supply>();
            listSupply.Add(s);

            return listSupply;
        }

        /// <summary>
        /// Returns at most one General counter, with Mono equal to Total; the list is empty when
        /// the value does not parse or is not positive.
        /// </summary>
        public List<Counter> GetCountersList()
        {
            List<Counter> counterList = new List<Counter>();
            int res = 0;
            bool convOk;

            Counter Total = new Counter(CounterType.General);

            convOk = int.TryParse(Snmp.ReadOID(_ipAddress, _community, ".1.3.6.1.2.1.43.10.2.1.4.1.1"), out res);
            if (convOk)
            {
                Total.Total = res;
                Total.Mono = Total.Total;
                if (Total.Total > 0) counterList.Add(Total);
            }

            return counterList;
        }
    }
}
