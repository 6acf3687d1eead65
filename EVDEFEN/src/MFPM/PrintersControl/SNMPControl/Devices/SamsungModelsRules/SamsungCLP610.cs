/*
 * Reads the supply list of a Samsung CLP-610, first by SNMP and then from the printer's supplies
 * status page. The description walk fixes the length and order of the list, and each later SNMP
 * loop addresses entry k by table index k + 1. The colorant-value loop depends on the indexes
 * stored by the loop before it. Capacities come only from fixed values matched on the description;
 * none is read by SNMP. A parsing error for one supply does not stop the others, and the list is
 * still returned.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.SamsungModelsRules
{
    /// <summary>  
    ///  Regras de leitura de suprimentos da Samsung CLP-610
    /// </summary>
    public class SamsungCLP610 : ISamsungSuppliesBehavior
    {
        /// <summary>
        /// Target of every SNMP read and host of the status page URL.
        /// </summary>
        private string _ipAddress;
        private string _httpUser;
        private string _httpPass;
        /// <summary>
        /// Built from the address by both constructors and requested once per GetSuppliesList call.
        /// </summary>
        private string _urlSuppliesStatus;
        /// <summary>
        /// Community string passed with each Snmp.ReadOID call.
        /// </summary>
        private string _community;

        /// <summary>
        /// Inicializa uma nova instância da classe SamsungCLP610 com parâmetros genéricos
        /// </summary>
        public SamsungCLP610(string ip, string community, string httpPass, string httpUser)
        {
            _httpPass = httpPass;
            _httpUser = httpUser;
            _ipAddress = ip;
            _community = community;
            _urlSuppliesStatus = "http://" + _ipAddress + "/Information/supplies_status.htm";
        }


        /// <summary>
        /// Two-argument form: the HTTP user and password stay null.
        /// </summary>
        public SamsungCLP610(string ip, string community)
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
            // The walk starts at index 1 and stops at the first read that throws or returns an
            // empty description. For example, if entries 1 to 7 answer and entry 8 fails, the list
            // holds seven supplies.
            int i = 1;
            while (true)
            {
                Supply s = new Supply();
                try
                {
                    s.Description = Snmp.ReadOID(_ipAddress, _community, oid + i.ToString());
                    // Replaces characters that arrive in place of ç and ã. Every "?" becomes ç,
                    // not only the mis-encoded ones.
                    s.Description = s.Description.Replace("?", "ç").Replace("‡", "ç").Replace("Æ", "ã");
                }
                catch
                {
                    break;
                }

                if (s.Description.Length == 0)
                {
                    break;
                }

                list.Add(s);
                i++;
            }

            // OID COLOR INDEX
            string final_colorant = ".1.3.6.1.2.1.43.11.1.1.3.1.";
            // Using k + 1 ties each colorant read to the description read for the same entry. A
            // failed or non-numeric answer stores index 0.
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

            string colorant_value = ".1.3.6.1.2.1.43.12.1.1.4.1.";
            for (int k = 0; k < list.Count; k++)
            {
                Supply c = list[k];

                try
                {
                    // A colorant index of 0 skips the colorant read and marks the supply
                    // OtherSupply.
                    if (c.ColorantIndex != 0)
                    {
                        // The colorant text alone decides the colour; the description is never
                        // consulted. An empty or unmatched text sets no colour, so ColorantValue
                        // keeps the value the new Supply started with.
                        string colorant_value_content = Snmp.ReadOID(_ipAddress, _community, colorant_value + c.ColorantIndex.ToString());

                        // Checked case-insensitively in the order yellow, magenta, cian or cyan,
                        // black, and the first hit wins. For example, a text containing both
                        // "cyan" and "black" becomes Cyan.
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
            string level = ".1.3.6.1.2.1.43.11.1.1.9.1.";
            string type = ".1.3.6.1.2.1.43.11.1.1.5.1.";
            string unit = ".1.3.6.1.2.1.43.11.1.1.7.1.";
            for (int k = 0; k < list.Count; k++)
            {
                Supply s = list[k];

                try
                {
                    // Capacities are fixed by description: black toner 5500, cyan, magenta and
                    // yellow toner 5000 each, and transfer belt 35000. Any other supply gets no
                    // assignment here and keeps its initial MaxCapacity. The -999 catch runs only
                    // if these description checks themselves throw.
                    if (s.Description.ToLower().IndexOf("black toner cartridge") > -1) s.MaxCapacity = 5500;
                    else if (s.Description.ToLower().IndexOf("cyan toner cartridge") > -1) s.MaxCapacity = 5000;
                    else if (s.Description.ToLower().IndexOf("magenta toner cartridge") > -1) s.MaxCapacity = 5000;
                    else if (s.Description.ToLower().IndexOf("yellow toner cartridge") > -1) s.MaxCapacity = 5000;
                    else if (s.Description.ToLower().IndexOf("transfer belt") > -1) s.MaxCapacity = 35000; 
                }
                catch
                {
                    s.MaxCapacity = -999;
                }
                try
                {
                    // A failed type read or conversion stores 2.
                    s.Type = Convert.ToInt32(Snmp.ReadOID(_ipAddress, _community, type + Convert.ToString(k + 1)));
                }
                catch
                {
                    s.Type = 2;
                }

                try
                {
                    // A failed level read or conversion stores -999.
                    s.Level = Convert.ToInt32(Snmp.ReadOID(_ipAddress, _community, level + Convert.ToString(k + 1)));
                }
                catch
                {
                    s.Level = -999;
                }

                try
                {
                    s.Unit = Convert.ToInt32(Snmp.ReadOID(_ipAddress, _community, unit + Convert.ToString(k + 1)));
                }
                catch
                {
                    // The fallback of 19 also prevents the status calculation below.
                    s.Unit = 19;
                }

                // The status is computed only when the unit is not 19. Every supply gets the local
                // read time either way.
                if (s.Unit != 19) s.CalcStatusSupply();
                s.DateTimeRead = DateTime.Now;
            }

            HttpInspector inspHtml = new HttpInspector(_urlSuppliesStatus);
            // One request serves all supplies. It sits outside the try, so a failure here
            // propagates out of GetSuppliesList.
            string htmlSupplies = inspHtml.RequestHTML();

            for (int j = 0; j < list.Count; j++)
            {
                Supply s = list[j];

                // Each block slices from the label to the next "plainFont" row, strips whitespace
                // and &nbsp;, then reads the "valueFont" cell. A missing marker gives -1, and
                // Substring throws.
                try
                {
                    int pos = 0, pos1 = 0;
                    string htmlLocal;
                    string resultado = "";

                    // Supplies that are not one of the four toners, such as OtherSupply or an
                    // unset colour, hit default and get nothing from the page.
                    switch (s.ColorantValue)
                    {
                        case Enum_TonerTypes.Cyan:
                            // If the label is absent, -1 is passed as the start index of the next
                            // IndexOf, which throws and lands in the catch.
                            pos = htmlSupplies.IndexOf("Cyan Toner - Vendor ID");
                            pos1 = htmlSupplies.IndexOf("<td class=\"plainFont\">", pos);
                            htmlLocal = htmlSupplies.Substring(pos, pos1 - pos).Replace("\r", "").Replace("\n", "").Replace("\t", "").Replace("&nbsp;", "");
                            pos = htmlLocal.IndexOf("<td class=\"valueFont\">");
                            // Skips the 22-character valueFont tag. Example: a tag at 40 makes pos
                            // 62, and "XY-123</td>" then gives pos1 68 and the value Substring(62,
                            // 6). If the tag is missing, pos becomes 21 instead of failing.
                            pos += "<td class=\"valueFont\">".Length;
                            // The value ends at the next </td> after its start.
                            pos1 = htmlLocal.IndexOf("</td>", pos);
                            resultado = htmlLocal.Substring(pos, pos1 - pos);

                            // Only the exact, case-sensitive text "Unidenti" is blanked for the
                            // cyan part number. The cyan serial is stored as read.
                            if (resultado == "Unidenti") resultado = "";
                            s.PartNumber = resultado;

                            pos = htmlSupplies.IndexOf("Cyan Toner - Serial Number");
                            pos1 = htmlSupplies.IndexOf("<td class=\"plainFont\">", pos);
                            htmlLocal = htmlSupplies.Substring(pos, pos1 - pos).Replace("\r", "").Replace("\n", "").Replace("\t", "").Replace("&nbsp;", "");
                            pos = htmlLocal.IndexOf("<td class=\"valueFont\">");
                            pos += "<td class=\"valueFont\">".Length;
                            pos1 = htmlLocal.IndexOf("</td>", pos);
                            resultado = htmlLocal.Substring(pos, pos1 - pos);

                            s.SerialNumber = resultado;                            
                            break;
                        case Enum_TonerTypes.Magenta:
                            pos = htmlSupplies.IndexOf("Magenta Toner - Vendor ID");
                            pos1 = htmlSupplies.IndexOf("<td class=\"plainFont\">", pos);
                            htmlLocal = htmlSupplies.Substring(pos, pos1 - pos).Replace("\r", "").Replace("\n", "").Replace("\t", "").Replace("&nbsp;", "");
                            pos = htmlLocal.IndexOf("<td class=\"valueFont\">");
                            pos = pos + "<td class=\"valueFont\">".Length;
                            pos1 = htmlLocal.IndexOf("</td>", pos);
                            resultado = htmlLocal.Substring(pos, pos1 - pos);

                            // Magenta uses the same exact-match rule. Its serial number is not
                            // checked.
                            if (resultado == "Unidenti") resultado = "";
                            s.PartNumber = resultado;

                            pos = htmlSupplies.IndexOf("Magenta Toner - Serial Number");
                            pos1 = htmlSupplies.IndexOf("<td class=\"plainFont\">", pos);
                            htmlLocal = htmlSupplies.Substring(pos, pos1 - pos).Replace("\r", "").Replace("\n", "").Replace("\t", "").Replace("&nbsp;", "");
                            pos = htmlLocal.IndexOf("<td class=\"valueFont\">");
                            pos += "<td class=\"valueFont\">".Length;
                            pos1 = htmlLocal.IndexOf("</td>", pos);
                            resultado = htmlLocal.Substring(pos, pos1 - pos);
                            s.SerialNumber = resultado;
                            break;
                        case Enum_TonerTypes.Yellow:
                            pos = htmlSupplies.IndexOf("Yellow Toner - Vendor ID");
                            pos1 = htmlSupplies.IndexOf("<td class=\"plainFont\">", pos);
                            htmlLocal = htmlSupplies.Substring(pos, pos1 - pos).Replace("\r", "").Replace("\n", "").Replace("\t", "").Replace("&nbsp;", "");
                            pos = htmlLocal.IndexOf("<td class=\"valueFont\">");
                            pos += "<td class=\"valueFont\">".Length;
                            pos1 = htmlLocal.IndexOf("</td>", pos);
                            resultado = htmlLocal.Substring(pos, pos1 - pos);

                            // Yellow differs: any part number containing "unid" in any case is
                            // blanked, and the yellow serial below gets the same check.
                            if (resultado.ToLower().IndexOf("unid") > -1) resultado = "";
                            s.PartNumber = resultado;

                            pos = htmlSupplies.IndexOf("Yellow Toner - Serial Number");
                            // The yellow serial slice ends at the row's "</tr>" rather than at the
                            // next plainFont cell. The value then runs to the last "</td>" inside
                            // that slice.
                            pos1 = htmlSupplies.IndexOf("</tr>", pos);
                            htmlLocal = htmlSupplies.Substring(pos, pos1 - pos).Replace("\r", "").Replace("\n", "").Replace("\t", "").Replace("&nbsp;", "");
                            pos = htmlLocal.IndexOf("<td class=\"valueFont\">");
                            pos += "<td class=\"valueFont\">".Length;
                            pos1 = htmlLocal.LastIndexOf("</td>");
                            resultado = htmlLocal.Substring(pos, pos1 - pos);
                            if (resultado.ToLower().IndexOf("unid") > -1) resultado = "";
                            s.SerialNumber = resultado;                            
                            break;
                        case Enum_TonerTypes.Black:
                            pos = htmlSupplies.IndexOf("Black Toner - Vendor ID");
                            pos1 = htmlSupplies.IndexOf("<td class=\"plainFont\">", pos);
                            htmlLocal = htmlSupplies.Substring(pos, pos1 - pos).Replace("\r", "").Replace("\n", "").Replace("\t", "").Replace("&nbsp;", "");
                            pos = htmlLocal.IndexOf("<td class=\"valueFont\">");
                            pos += "<td class=\"valueFont\">".Length;
                            pos1 = htmlLocal.IndexOf("</td>", pos);
                            resultado = htmlLocal.Substring(pos, pos1 - pos);

                            // Black uses the exact "Unidenti" rule again. The black serial number
                            // is stored without any check.
                            if (resultado == "Unidenti") resultado = "";
                            s.PartNumber = resultado;

                            pos = htmlSupplies.IndexOf("Black Toner - Serial Number");
                            pos1 = htmlSupplies.IndexOf("<td class=\"plainFont\">", pos);
                            htmlLocal = htmlSupplies.Substring(pos, pos1 - pos).Replace("\r", "").Replace("\n", "").Replace("\t", "").Replace("&nbsp;", "");
                            pos = htmlLocal.IndexOf("<td class=\"valueFont\">");
                            pos += "<td class=\"valueFont\">".Length;
                            pos1 = htmlLocal.IndexOf("</td>", pos);
                            resultado = htmlLocal.Substring(pos, pos1 - pos);
                            s.SerialNumber = resultado;
                            break;
                        default:
                            break;
                    }
                }
                catch (Exception)
                {
                    // Clears the part number and keeps the entry; the rest of the list is still returned.
                    s.PartNumber = "";
                }
            }

            

            // Returned even when some toner blocks failed. Such supplies have an empty part number
            // and keep any serial number set before the failure.
            return list;
        }
    }
}
