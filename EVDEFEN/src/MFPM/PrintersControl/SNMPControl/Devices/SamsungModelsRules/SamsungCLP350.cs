/*
 * Builds the supply list for a Samsung CLP-350 in two stages. SNMP reads through Snmp.ReadOID fill
 * in each supply's description, colorant, capacity, type, level and unit, and then a single page
 * fetched by HttpInspector supplies the toner part and serial numbers. The first loop fixes the
 * list, and every later loop addresses entry k by table index k + 1. The loops must therefore run
 * in this order, and no entry may be added, removed or reordered between them. Most failed SNMP
 * reads are absorbed by storing a fixed fallback value, but a failure while parsing the page is
 * rethrown and no list is returned.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.SamsungModelsRules
{
    /// <summary>  
    ///  Regras de leitura de suprimentos da Samsung CLP-350
    /// </summary>
    public class SamsungCLP350 : ISamsungSuppliesBehavior
    {
        /// <summary>
        /// Printer address: the target of every SNMP read and the host part of the supplies status
        /// URL.
        /// </summary>
        private string _ipAddress;
        private string _httpUser;
        private string _httpPass;
        /// <summary>
        /// Set once by each constructor from the address. GetSuppliesList requests this page to
        /// fill part and serial numbers.
        /// </summary>
        private string _urlSuppliesStatus;
        /// <summary>
        /// Community string sent with every Snmp.ReadOID call made by this instance.
        /// </summary>
        private string _community;

        /// <summary>
        /// Inicializa uma nova instância da classe SamsungCLP350 com parâmetros genéricos
        /// </summary>
        public SamsungCLP350(string ip, string community, string httpPass, string httpUser)
        {
            _httpPass = httpPass;
            _httpUser = httpUser;
            _ipAddress = ip;
            _community = community;
            _urlSuppliesStatus = "http://" + _ipAddress + "/Information/supplies_status.htm";
        }

        /// <summary>
        /// Same setup as the four-argument constructor, except that the HTTP user and password are
        /// left null.
        /// </summary>
        public SamsungCLP350(string ip, string community)
        {
            _httpPass = null;
            _httpUser = null;
            _ipAddress = ip;
            _community = community;
            _urlSuppliesStatus = "http://" + _ipAddress + "/Information/supplies_status.htm";
        }

        /// <summary>
        /// Obtém os suprimentos da impressora
        /// </summary>
        public List<Supply> GetSuppliesList()
        {
            List<Supply> list = new List<Supply>();


            // OID DESCRIPTION
            string oid = ".1.3.6.1.2.1.43.11.1.1.6.1.";            
            // Indexes start at 1. The walk stops at the first read that throws or returns an empty
            // description. For example, if indexes 1 to 5 answer and index 6 returns "", the list
            // has five entries and every later loop uses indexes 1 to 5.
            int i = 1;
            while (true)
            {
                Supply s = new Supply();
                try
                {
                    s.Description = Snmp.ReadOID(_ipAddress, _community, oid + i.ToString());
                    // Maps three characters that arrive in place of accented letters to ç and ã.
                    // Every "?" in a description becomes ç, wherever it appears.
                    s.Description = s.Description.Replace("?", "ç").Replace("‡", "ç").Replace("Æ", "ã");
                }
                catch
                {
                    break;
                }

                // An empty description marks the end of the table. That entry is dropped rather
                // than added.
                if (s.Description.Length == 0)
                {
                    break;
                }

                list.Add(s);
                i++;
            }

            // OID COLOR INDEX
            string final_colorant = ".1.3.6.1.2.1.43.11.1.1.3.1.";            
            // Reads the colorant index for each entry at k + 1, the same index its description
            // came from. A failed read or non-numeric text stores 0, which the next loop treats as
            // having no colorant.
            for (int k = 0; k < list.Count; k++)
            {
                Supply c = list[k];

                try
                {
                    c.ColorantIndex = Convert.ToInt32(Snmp.ReadOID(_ipAddress, _community, final_colorant + Convert.ToString(k + 1)));
                }
                catch
                {
                    c.ColorantIndex = 0;
                }
            }

            // Resolves each stored colorant index into a toner colour by text matching. The
            // colorant index read above, not the list position, selects the entry that is read
            // here.
            string colorant_value = ".1.3.6.1.2.1.43.12.1.1.4.1.";           
            for (int k = 0; k < list.Count; k++)
            {
                Supply c = list[k];

                try
                {
                    // An index of 0, whether from a failed read or from the device itself, makes
                    // the supply OtherSupply without another read.
                    if (c.ColorantIndex != 0)
                    {
                        string colorant_value_content = Snmp.ReadOID(_ipAddress, _community, colorant_value + c.ColorantIndex.ToString());
                        // When the colorant text is empty, the supply's own description is
                        // searched instead, using the same order: yellow, magenta, cian or cyan,
                        // then black. If nothing matches, ColorantValue stays as it was on the new
                        // Supply.
                        if (colorant_value_content == "")
                        {
                            if (c.Description.ToLower().IndexOf("yellow") > -1) c.ColorantValue = Enum_TonerTypes.Yellow;
                            else if (c.Description.ToLower().IndexOf("magenta") > -1) c.ColorantValue = Enum_TonerTypes.Magenta;
                            else if (c.Description.ToLower().IndexOf("cian") > -1 || c.Description.ToLower().IndexOf("cyan") > -1) c.ColorantValue = Enum_TonerTypes.Cyan;
                            else if (c.Description.ToLower().IndexOf("black") > -1) c.ColorantValue = Enum_TonerTypes.Black;
                        }
                        else
                        {
                            // The checks are case-insensitive and the first match wins, so a text
                            // "Cyan" gives Cyan. A non-empty text that holds none of the four
                            // words leaves ColorantValue unchanged, whereas a read that throws
                            // sets OtherSupply in the catch.
                            if (colorant_value_content.ToLower().IndexOf("yellow") > -1)
                            {
                                c.ColorantValue = Enum_TonerTypes.Yellow;
                            }
                            else if (colorant_value_content.ToLower().IndexOf("magenta") > -1)
                            {
                                c.ColorantValue = Enum_TonerTypes.Magenta;
                            }
                            else if (colorant_value_content.ToLower().IndexOf("cian") > -1 || colorant_value_content.ToLower().IndexOf("cyan") > -1)
                            {
                                c.ColorantValue = Enum_TonerTypes.Cyan;
                            }
                            else if (colorant_value_content.ToLower().IndexOf("black") > -1)
                            {
                                c.ColorantValue = Enum_TonerTypes.Black;
                            }
                        }

                    }
                    else
                    {
                        c.ColorantValue = Enum_TonerTypes.OtherSupply;
                    }
                }
                catch
                {
                    c.ColorantValue = Enum_TonerTypes.OtherSupply;
                }
            }

            // OID MAX CAPACITY
            string max = ".1.3.6.1.2.1.43.11.1.1.8.1.";
            string level = ".1.3.6.1.2.1.43.11.1.1.9.1.";
            string type = ".1.3.6.1.2.1.43.11.1.1.5.1.";
            string unit = ".1.3.6.1.2.1.43.11.1.1.7.1.";

            for (int k = 0; k < list.Count; k++)
            {
                Supply s = list[k];

                try
                {
                    // Toner cartridges get fixed capacities matched on the lower-cased
                    // description: black 4000, and cyan, magenta and yellow 2000 each. Any other
                    // supply reads its maximum by SNMP at index k + 1. A failed read or conversion
                    // stores -999.
                    if (s.Description.ToLower().IndexOf("black color cartridge") > -1) s.MaxCapacity = 4000;
                    else if (s.Description.ToLower().IndexOf("cyan color cartridge") > -1) s.MaxCapacity = 2000;
                    else if (s.Description.ToLower().IndexOf("magenta color cartridge") > -1) s.MaxCapacity = 2000;
                    else if (s.Description.ToLower().IndexOf("yellow color cartridge") > -1) s.MaxCapacity = 2000;
                    else s.MaxCapacity = Convert.ToInt32(Snmp.ReadOID(_ipAddress, _community, max + Convert.ToString(k + 1)));
                }
                catch
                {
                    s.MaxCapacity = -999;
                }
                try
                {
                    // Type falls back to 2 when the read or the integer conversion fails.
                    s.Type = Convert.ToInt32(Snmp.ReadOID(_ipAddress, _community, type + Convert.ToString(k + 1)));
                }
                catch
                {
                    s.Type = 2;
                }

                try
                {
                    // Level is read at the same k + 1 index. A failed read or conversion stores
                    // -999.
                    s.Level = Convert.ToInt32(Snmp.ReadOID(_ipAddress, _community, level + Convert.ToString(k + 1)));
                }
                catch
                {
                    s.Level = -999;
                }

                try
                {
                    // A failed unit read stores 19, the same value that skips the status
                    // calculation below. A supply without a readable unit therefore gets no
                    // computed status.
                    s.Unit = Convert.ToInt32(Snmp.ReadOID(_ipAddress, _community, unit + Convert.ToString(k + 1)));
                }
                catch
                {
                    s.Unit = 19;
                }

                // The status is computed only for units other than 19. Every supply is stamped
                // with the local read time, whether or not its reads succeeded.
                if (s.Unit != 19) s.CalcStatusSupply();
                s.DateTimeRead = DateTime.Now;
            }
            // The page is requested once for all supplies and outside any try. An exception from
            // RequestHTML therefore ends GetSuppliesList without a result.
            HttpInspector inspHtml = new HttpInspector(_urlSuppliesStatus);
            string htmlSupplies = inspHtml.RequestHTML();

            for (int j = 0; j < list.Count; j++)
            {
                Supply s = list[j];

                // Each colour block cuts from the label to the next "plainFont" cell, strips
                // whitespace and &nbsp;, then takes the text after the first "valueFont" cell. If
                // a marker is missing, IndexOf returns -1 and Substring throws.
                try
                {
                    int pos = 0, pos1 = 0;
                    string htmlLocal;
                    string resultado = "";

                    // Only the four toner colours are parsed. OtherSupply and any unset colour
                    // fall to default and keep whatever part and serial numbers they already had.
                    switch (s.ColorantValue)
                    {
                        case Enum_TonerTypes.Cyan:
                            // If the label is absent, pos is -1. The next IndexOf is then called
                            // with a start index of -1, which throws and reaches the catch.
                            pos = htmlSupplies.IndexOf("Cyan Toner - Vendor ID");
                            pos1 = htmlSupplies.IndexOf("<td class=\"plainFont\">", pos);
                            // The slice stops at the next plainFont cell, so the valueFont search
                            // below stays inside this label's section of the page.
                            htmlLocal = htmlSupplies.Substring(pos, pos1 - pos).Replace("\r", "").Replace("\n", "").Replace("\t", "").Replace("&nbsp;", "");
                            pos = htmlLocal.IndexOf("<td class=\"valueFont\">");
                            // Adds 22, the length of the valueFont tag, so pos points at the first
                            // character of the value. If the tag is missing, pos becomes -1 + 22 =
                            // 21 and reading carries on inside the slice instead of failing.
                            // Example: a tag found at 30 gives pos 52, and with "ABC123</td>"
                            // next, pos1 is 58 and the value is Substring(52, 6) = "ABC123".
                            pos += "<td class=\"valueFont\">".Length;
                            // The count of 24 limits the search to the 24 characters starting at
                            // pos, and the whole closing tag must fall inside them. Values of up
                            // to 19 characters are read; a longer value gives -1 and Substring
                            // throws.
                            pos1 = htmlLocal.IndexOf("</td>", pos, 24);
                            resultado = htmlLocal.Substring(pos, pos1 - pos);

                            // For cyan, any part number containing "unid" in any case is blanked.
                            // Magenta, yellow and black below blank only the exact text
                            // "Unidenti".
                            if (resultado.ToLower().IndexOf("unid") > -1) resultado = "";
                            s.PartNumber = resultado;

                            pos = htmlSupplies.IndexOf("Cyan Toner - Serial Number");
                            pos1 = htmlSupplies.IndexOf("<td class=\"plainFont\">", pos);
                            htmlLocal = htmlSupplies.Substring(pos, pos1 - pos).Replace("\r", "").Replace("\n", "").Replace("\t", "").Replace("&nbsp;", "");
                            pos = htmlLocal.IndexOf("<td class=\"valueFont\">");
                            pos += "<td class=\"valueFont\">".Length;
                            pos1 = htmlLocal.IndexOf("</td>", pos, 24);
                            resultado = htmlLocal.Substring(pos, pos1 - pos);

                            // The cyan serial number gets the same "unid" check. The magenta,
                            // yellow and black serials are stored exactly as read.
                            if (resultado.ToLower().IndexOf("unid") > -1) resultado = "";
                            s.SerialNumber = resultado;								
                            break;
                        case Enum_TonerTypes.Magenta:
                            pos = htmlSupplies.IndexOf("Magenta Toner - Vendor ID");
                            pos1 = htmlSupplies.IndexOf("<td class=\"plainFont\">", pos);
                            htmlLocal = htmlSupplies.Substring(pos, pos1 - pos).Replace("\r", "").Replace("\n", "").Replace("\t", "").Replace("&nbsp;", "");
                            pos = htmlLocal.IndexOf("<td class=\"valueFont\">");
                            pos += "<td class=\"valueFont\">".Length;
                            pos1 = htmlLocal.IndexOf("</td>", pos, 24);
                            resultado = htmlLocal.Substring(pos, pos1 - pos);

                            // This is an exact, case-sensitive comparison, so a lower-case variant
                            // or a longer text containing it is kept as the part number.
                            if (resultado == "Unidenti") resultado = "";
                            s.PartNumber = resultado;

                            pos = htmlSupplies.IndexOf("Magenta Toner - Serial Number");
                            pos1 = htmlSupplies.IndexOf("<td class=\"plainFont\">", pos);
                            htmlLocal = htmlSupplies.Substring(pos, pos1 - pos).Replace("\r", "").Replace("\n", "").Replace("\t", "").Replace("&nbsp;", "");
                            pos = htmlLocal.IndexOf("<td class=\"valueFont\">");
                            pos += "<td class=\"valueFont\">".Length;
                            pos1 = htmlLocal.IndexOf("</td>", pos, 24);
                            resultado = htmlLocal.Substring(pos, pos1 - pos);                            
                            s.SerialNumber = resultado;							
                            break;
                        case Enum_TonerTypes.Yellow:
                            pos = htmlSupplies.IndexOf("Yellow Toner - Vendor ID");
                            pos1 = htmlSupplies.IndexOf("<td class=\"plainFont\">", pos);
                            htmlLocal = htmlSupplies.Substring(pos, pos1 - pos).Replace("\r", "").Replace("\n", "").Replace("\t", "").Replace("&nbsp;", "");
                            pos = htmlLocal.IndexOf("<td class=\"valueFont\">");
                            pos += "<td class=\"valueFont\">".Length;
                            pos1 = htmlLocal.IndexOf("</td>", pos, 24);
                            resultado = htmlLocal.Substring(pos, pos1 - pos);

                            if (resultado == "Unidenti") resultado = "";
                            s.PartNumber = resultado;

                            pos = htmlSupplies.IndexOf("Yellow Toner - Serial Number");
                            // The yellow serial uses a different window. The slice ends at the
                            // next "</tr>", and the value runs to the last "</td>" in that slice,
                            // with no 24-character limit. Everything between the valueFont tag and
                            // that last closing cell is taken.
                            pos1 = htmlSupplies.IndexOf("</tr>", pos);
                            htmlLocal = htmlSupplies.Substring(pos, pos1 - pos).Replace("\r", "").Replace("\n", "").Replace("\t", "").Replace("&nbsp;", "");
                            pos = htmlLocal.IndexOf("<td class=\"valueFont\">");
                            pos += "<td class=\"valueFont\">".Length;
                            pos1 = htmlLocal.LastIndexOf("</td>");
                            resultado = htmlLocal.Substring(pos, pos1 - pos);                            
                            s.SerialNumber = resultado;							
                            break;
                        case Enum_TonerTypes.Black:
                            pos = htmlSupplies.IndexOf("Black Toner - Vendor ID");
                            pos1 = htmlSupplies.IndexOf("<td class=\"plainFont\">", pos);
                            htmlLocal = htmlSupplies.Substring(pos, pos1 - pos).Replace("\r", "").Replace("\n", "").Replace("\t", "").Replace("&nbsp;", "");
                            pos = htmlLocal.IndexOf("<td class=\"valueFont\">");
                            pos += "<td class=\"valueFont\">".Length;
                            pos1 = htmlLocal.IndexOf("</td>", pos, 24);
                            resultado = htmlLocal.Substring(pos, pos1 - pos);

                            // Same exact "Unidenti" rule as magenta and yellow. The black serial
                            // below is not checked.
                            if (resultado == "Unidenti") resultado = "";
                            s.PartNumber = resultado;

                            pos = htmlSupplies.IndexOf("Black Toner - Serial Number");
                            pos1 = htmlSupplies.IndexOf("<td class=\"plainFont\">", pos);
                            htmlLocal = htmlSupplies.Substring(pos, pos1 - pos).Replace("\r", "").Replace("\n", "").Replace("\t", "").Replace("&nbsp;", "");
                            pos = htmlLocal.IndexOf("<td class=\"valueFont\">");
                            pos += "<td class=\"valueFont\">".Length;
                            pos1 = htmlLocal.IndexOf("</td>", pos, 24);
                            resultado = htmlLocal.Substring(pos, pos1 - pos);                            
                            s.SerialNumber = resultado;
							break;
                        default:
                            break;
                    }
                    
                }
                catch (Exception ex)
                {
                    // The part number is cleared, then the error is rethrown with the original as
                    // its inner exception. The caller gets no list, so supplies filled before the
                    // failure are not returned.
                    s.PartNumber = "";
                    throw new Exception("Erro ao pegar Part Number e Serial", ex);
                }
            }
            // Reached only when every toner supply was parsed from the page without an exception.
            return list;
        }

         
    }
}
