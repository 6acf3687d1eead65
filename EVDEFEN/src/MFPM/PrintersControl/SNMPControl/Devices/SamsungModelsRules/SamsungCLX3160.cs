/*
 * Collects supply data for one printer model from two sources. First, SNMP reads of the standard
 * printer supplies table give each row's description, colorant, capacity, type, level and unit.
 * Then one HTTP fetch of the device's supplies status page gives part and serial numbers for the
 * four toner colours. The HTML step selects labels by each entry's ColorantValue, so the colorant
 * loops must run before it. SNMP failures fall back to stored placeholder values, but any failure
 * while cutting values out of the HTML throws a wrapped exception, and the caller gets no list at
 * all.
 */
using System;
using System.Collections.Generic;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.MFPM.PrintersControl;
using HtmlAgilityPack;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.SamsungModelsRules
{
    public class SamsungCLX3160 : ISamsungSuppliesBehavior
    {
        /// <summary>
        /// Connection details set once per constructor. _urlSuppliesStatus is the page parsed for
        /// part and serial numbers.
        /// </summary>
        string _ipAddress, _httpUser, _httpPass, _urlSuppliesStatus, _community;

        /// <summary>
        /// Classe para obter os suprimentos das impressoras
        /// </summary>
        /// <param name="ip">Endereço IP</param>
        /// <param name="community">Senha SNMP</param>
        /// <param name="httpPass">Senha HTTP</param>
        /// <param name="httpUser">Usuario HTTP</param>
        public SamsungCLX3160(string ip, string community, string httpPass, string httpUser)
        {
            _httpPass = httpPass;
            _httpUser = httpUser;
            _ipAddress = ip;
            _community = community;
            // The page address is built from the IP alone over plain http; both constructors build
            // the same address.
            _urlSuppliesStatus = "http://" + _ipAddress + "/Information/supplies_status.htm";
        }

        /// <summary>
        /// Classe para obter os suprimentos das impressoras
        /// </summary>
        /// <param name="ip">Endereço IP</param>
        /// <param name="community">Senha SNMP</param>
        public SamsungCLX3160(string ip, string community)
        {
            // This overload stores no HTTP credentials.
            _httpPass = null;
            _httpUser = null;
            _ipAddress = ip;
            _community = community;
            _urlSuppliesStatus = "http://" + _ipAddress + "/Information/supplies_status.htm";
        }

        /// <summary>
        /// Obtem a lista de suprimentos via SNMP e HTTP
        /// </summary>
        /// <returns>Lista de Suprimentos</returns>
        public List<Supply> GetSuppliesList()
        {
            List<Supply> _SuppliesList = new List<Supply>();

            // Prefix of the standard supplies description column; the row number is appended to
            // it, starting at 1.
            string _StartOIDSuppliesDescription = ".1.3.6.1.2.1.43.11.1.1.6.1.";
            int _it = 1;

            // Objeto a ser obtido: Descrição dos Suprimentos
            while (true)
            {

                Supply tempSupply = new Supply();
                try
                {
                    tempSupply.Description = Snmp.ReadOID(_ipAddress, _community, _StartOIDSuppliesDescription + _it.ToString());
                    tempSupply.Description = tempSupply.Description.Replace("?", "ç").Replace("‡", "ç").Replace("Æ", "ã");
                }
                catch
                {
                    break;
                }

                // The walk stops at the first read that throws or returns an empty description.
                // Rows after a gap are never read, and every later loop covers only the rows found
                // here.
                if (tempSupply.Description.Length == 0)
                    break;

                _SuppliesList.Add(tempSupply);
                _it++;
            }

            // Objeto a ser obtido: Linkagem do prximidade
            string _StartOIDSuppliesColorantLink = ".1.3.6.1.2.1.43.11.1.1.3.1.";
            // List position _j reads table row _j + 1. A failure stores 0, which the colorant loop
            // treats as no colorant.
            for (int _j = 0; _j < _SuppliesList.Count; _j++)
            {
                Supply _TempSupply = _SuppliesList[_j];
                try
                {
                    _TempSupply.ColorantIndex = Convert.ToInt32(Snmp.ReadOID
                    (_ipAddress, _community, _StartOIDSuppliesColorantLink + Convert.ToString(_j + 1)));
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
                    // Index 0 skips the lookup and marks the entry invalid. Such entries match no
                    // case in the HTML step, so they get no part or serial number.
                    if (_TempSupply.ColorantIndex == 0)
                        _TempSupply.ColorantValue = Enum_TonerTypes.TonerType_Invalid;
                    else
                    {
                        string SuppColorResult = Snmp.ReadOID(_ipAddress, _community, _StartOIDSuppliesClorantValue + _TempSupply.ColorantIndex.ToString());

                        // Tests are substring matches in a fixed order, and "cian" and "cyan" both
                        // map to the cyan tag. A colorant name matching none of the four words
                        // leaves ColorantValue unassigned here.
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

            string _StartOIDSuppliesMaxCapacity = ".1.3.6.1.2.1.43.11.1.1.8.1.";
            string _StartOIDSuppliesLevel = ".1.3.6.1.2.1.43.11.1.1.9.1.";
            string _StartOIDSuppliesType = ".1.3.6.1.2.1.43.11.1.1.5.1.";
            string _StartOIDSuppliesUnitOfCapacity = ".1.3.6.1.2.1.43.11.1.1.7.1.";

            // Every row found by the walk is processed, and each field has its own try block, so
            // one failed read does not stop the others.
            for (int _l = 0; _l < _SuppliesList.Count; _l++)
            {
                Supply _TempSupply = _SuppliesList[_l];

                try
                {
                    // The comparison is case-insensitive. Descriptions naming a colour cartridge
                    // get a fixed capacity of 2000 for black and 1000 for cyan, magenta and
                    // yellow, so only other rows read capacity from the device.
                    if (_TempSupply.Description.ToLower().IndexOf("black color cartridge") > -1)
                        _TempSupply.MaxCapacity = 2000;
                    else if (_TempSupply.Description.ToLower().IndexOf("cyan color cartridge") > -1)
                        _TempSupply.MaxCapacity = 1000;
                    else if (_TempSupply.Description.ToLower().IndexOf("magenta color cartridge") > -1)
                        _TempSupply.MaxCapacity = 1000;
                    else if (_TempSupply.Description.ToLower().IndexOf("yellow color cartridge") > -1)
                        _TempSupply.MaxCapacity = 1000;
                    else
                        _TempSupply.MaxCapacity = Convert.ToInt32(Snmp.ReadOID(_ipAddress, _community, _StartOIDSuppliesMaxCapacity + Convert.ToString(_l + 1)));

                }
                catch
                {
                    // -999 marks a failed capacity read and stays in the entry as its capacity.
                    _TempSupply.MaxCapacity = -999;
                }

                try
                {
                    _TempSupply.Type = Convert.ToInt32(Snmp.ReadOID(_ipAddress, _community, _StartOIDSuppliesType + Convert.ToString(_l + 1)));
                }
                catch
                {
                    // A failed type read falls back to type code 2.
                    _TempSupply.Type = 2;
                }

                try
                {
                    _TempSupply.Level = Convert.ToInt32(Snmp.ReadOID(_ipAddress, _community, _StartOIDSuppliesLevel + Convert.ToString(_l + 1)));
                }
                catch
                {
                    // -999 marks a failed level read.
                    _TempSupply.Level = -999;
                }

                try
                {
                    _TempSupply.Unit = Convert.ToInt32(Snmp.ReadOID(_ipAddress, _community, _StartOIDSuppliesUnitOfCapacity + Convert.ToString(_l + 1)));
                }
                catch
                {
                    // A failed unit read stores 19, which makes the check below skip
                    // CalcStatusSupply.
                    _TempSupply.Unit = 19;
                }

                // Rows whose unit is 19, whether reported by the device or set by the fallback,
                // get no percentage from this loop.
                if (_TempSupply.Unit != 19)
                    _TempSupply.CalcStatusSupply();

                _TempSupply.DateTimeRead = DateTime.Now;

            }

            //Pegua Status Supply
            HttpInspector _httpsSuppStatus = new HttpInspector(_urlSuppliesStatus);
            // The page is fetched once and the same text is searched for every entry.
            string Response = _httpsSuppStatus.RequestHTML();

            // Entries are matched to the page by colorant, so two entries with the same colour
            // receive the same part and serial numbers.
            for (int _l = 0; _l < _SuppliesList.Count; _l++)
            {
                Supply _TempSupply = _SuppliesList[_l];

                try
                {
                    int start = 0;
                    int end = 0;
                    string cutFwV = "";
                    string PartNumberSuppStatus, SerialNumberSuppStatus;

                    // Only the four toner colours have cases. Any other ColorantValue leaves
                    // PartNumber and SerialNumber as they were.
                    switch (_TempSupply.ColorantValue)
                    {
                        case Enum_TonerTypes.TonerType_Cian:
                            // If the label is missing, IndexOf returns -1, and the next search
                            // from index -1 throws, which ends in the catch below.
                            start = Response.IndexOf("Cyan Toner - Vendor ID");
                            end = Response.IndexOf("<td class=\"plainFont\">", start);
                            // The slice runs from the label to the next plainFont cell. Line
                            // breaks, tabs and &nbsp; are removed so the cell markup can be found
                            // by plain string search.
                            cutFwV = Response.Substring(start, end - start)
                                            .Replace("\r", "")
                                            .Replace("\n", "")
                                            .Replace("\t", "")
                                            .Replace("&nbsp;", "");
                            start = cutFwV.IndexOf("<td class=\"valueFont\">");
                            // start moves past the 22-character opening tag to the first character
                            // of the value.
                            start += "<td class=\"valueFont\">".Length;
                            // The search covers only 24 characters, and the "</td>" it looks for
                            // must fit inside them, so a value longer than 19 characters is not
                            // found. end is then -1, and Substring throws. For example,
                            // "ABC123</td>" gives "ABC123".
                            end = cutFwV.IndexOf("</td>", start, 0x18);
                            PartNumberSuppStatus = cutFwV.Substring(start, end - start);
                            // Only the exact text "Unidenti" is cleared here. Other spellings are
                            // kept as the part number.
                            if (PartNumberSuppStatus == "Unidenti")
                                PartNumberSuppStatus = "";
                            _TempSupply.PartNumber = PartNumberSuppStatus;

                            start = Response.IndexOf("Cyan Toner - Serial Number");
                            end = Response.IndexOf("<td class=\"plainFont\">", start);
                            cutFwV = Response.Substring(start, end - start)
                                            .Replace("\r", "")
                                            .Replace("\n", "")
                                            .Replace("\t", "")
                                            .Replace("&nbsp;", "");
                            start = cutFwV.IndexOf("<td class=\"valueFont\">");
                            start += "<td class=\"valueFont\">".Length;
                            end = cutFwV.IndexOf("</td>", start, 0x18);
                            SerialNumberSuppStatus = cutFwV.Substring(start, end - start);
                            _TempSupply.SerialNumber = SerialNumberSuppStatus;
                            break;

                        case Enum_TonerTypes.TonerType_Magenta:
                            start = Response.IndexOf("Magenta Toner - Vendor ID");
                            end = Response.IndexOf("<td class=\"plainFont\">", start);
                            cutFwV = Response.Substring(start, end - start)
                                            .Replace("\r", "")
                                            .Replace("\n", "")
                                            .Replace("\t", "")
                                            .Replace("&nbsp;", "");
                            start = cutFwV.IndexOf("<td class=\"valueFont\">");
                            start += "<td class=\"valueFont\">".Length;
                            end = cutFwV.IndexOf("</td>", start, 0x18);
                            PartNumberSuppStatus = cutFwV.Substring(start, end - start);
                            if (PartNumberSuppStatus == "Unidenti")
                                PartNumberSuppStatus = "";
                            _TempSupply.PartNumber = PartNumberSuppStatus;

                            start = Response.IndexOf("Magenta Toner - Serial Number");
                            end = Response.IndexOf("<td class=\"plainFont\">", start);
                            cutFwV = Response.Substring(start, end - start)
                                            .Replace("\r", "")
                                            .Replace("\n", "")
                                            .Replace("\t", "")
                                            .Replace("&nbsp;", "");
                            start = cutFwV.IndexOf("<td class=\"valueFont\">");
                            start += "<td class=\"valueFont\">".Length;
                            end = cutFwV.IndexOf("</td>", start, 0x18);
                            SerialNumberSuppStatus = cutFwV.Substring(start, end - start);
                            _TempSupply.SerialNumber = SerialNumberSuppStatus;
                            break;

                        case Enum_TonerTypes.TonerType_Yellow:
                            start = Response.IndexOf("Yellow Toner - Vendor ID");
                            end = Response.IndexOf("<td class=\"plainFont\">", start);
                            cutFwV = Response.Substring(start, end - start)
                                            .Replace("\r", "")
                                            .Replace("\n", "")
                                            .Replace("\t", "")
                                            .Replace("&nbsp;", "");
                            start = cutFwV.IndexOf("<td class=\"valueFont\">");
                            start += "<td class=\"valueFont\">".Length;
                            end = cutFwV.IndexOf("</td>", start, 0x18);
                            PartNumberSuppStatus = cutFwV.Substring(start, end - start);
                            // For yellow, any value containing "unid" in any case is cleared, not
                            // only the exact text.
                            if (PartNumberSuppStatus.ToLower().IndexOf("unid") > -1)
                                PartNumberSuppStatus = "";
                            _TempSupply.PartNumber = PartNumberSuppStatus;

                            start = Response.IndexOf("Yellow Toner - Serial Number");
                            // The yellow serial slice ends at the row's closing "</tr>" instead of
                            // the next plainFont cell.
                            end = Response.IndexOf("</tr>", start);
                            cutFwV = Response.Substring(start, end - start)
                                            .Replace("\r", "")
                                            .Replace("\n", "")
                                            .Replace("\t", "")
                                            .Replace("&nbsp;", "");
                            start = cutFwV.IndexOf("<td class=\"valueFont\">");
                            start += "<td class=\"valueFont\">".Length;
                            // The value ends at the last "</td>" in the slice, with no
                            // 24-character limit.
                            end = cutFwV.LastIndexOf("</td>");
                            SerialNumberSuppStatus = cutFwV.Substring(start, end - start);
                            // Only the yellow serial is cleared on "unid". The cyan, magenta and
                            // black serials are stored as read.
                            if (SerialNumberSuppStatus.ToLower().IndexOf("unid") > -1)
                                SerialNumberSuppStatus = "";
                            _TempSupply.SerialNumber = SerialNumberSuppStatus;

                            break;

                        case Enum_TonerTypes.TonerType_Black:
                            start = Response.IndexOf("Black Toner - Vendor ID");
                            end = Response.IndexOf("<td class=\"plainFont\">", start);
                            cutFwV = Response.Substring(start, end - start)
                                            .Replace("\r", "")
                                            .Replace("\n", "")
                                            .Replace("\t", "")
                                            .Replace("&nbsp;", "");
                            start = cutFwV.IndexOf("<td class=\"valueFont\">");
                            start += "<td class=\"valueFont\">".Length;
                            end = cutFwV.IndexOf("</td>", start, 0x18);
                            PartNumberSuppStatus = cutFwV.Substring(start, end - start);
                            if (PartNumberSuppStatus == "Unidenti")
                                PartNumberSuppStatus = "";
                            _TempSupply.PartNumber = PartNumberSuppStatus;

                            start = Response.IndexOf("Black Toner - Serial Number");
                            end = Response.IndexOf("<td class=\"plainFont\">", start);
                            cutFwV = Response.Substring(start, end - start)
                                            .Replace("\r", "")
                                            .Replace("\n", "")
                                            .Replace("\t", "")
                                            .Replace("&nbsp;", "");
                            start = cutFwV.IndexOf("<td class=\"valueFont\">");
                            start += "<td class=\"valueFont\">".Length;
                            end = cutFwV.IndexOf("</td>", start, 0x18);
                            SerialNumberSuppStatus = cutFwV.Substring(start, end - start);
                            _TempSupply.SerialNumber = SerialNumberSuppStatus;
                            break;
                    }

                }
                catch (Exception ex)
                {
                    // The part number is cleared and then a wrapped exception is thrown, so later
                    // entries are not parsed and the list built so far is not returned.
                    _TempSupply.PartNumber = "";
                    throw new Exception("Erro ao pegar Part Number e Serial", ex);
                }

            }

            return _SuppliesList;
        }
        
        
    }
}
