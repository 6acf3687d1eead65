/*
 * Reads page, print, fax, copy, scan, duplex and paper-size counters from a Lexmark device's
 * statistics web page by searching the page text as plain strings. GetCountersList fetches the
 * page in one of two ways. Without a user name it uses HttpInspector. With a user name it calls
 * DoAuth, which logs in with the password through hand-built HTTP requests sent by SendPacket,
 * then requests the page with the session cookies. The text, which includes response headers on
 * the login path, goes to GetCountersListHtmlParserInPortuguese. That parser finds Portuguese
 * labels by accent-free fragments and reads the number in the next table cell. Each counter block
 * has its own try, so a block that cannot be read is left out of the list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.IO;
using HtmlAgilityPack;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    /// <summary>
    /// Classe para controle do contador de impressoras Lexmark x656de Colors
    /// </summary>
    public class LexmarkX656de : ILexmarkCounterBehavior
    {
        #region Atributos

        /// <summary>
        /// Device address used in every URL. On the login path SendPacket passes it to
        /// IPAddress.Parse, so there it must be a literal IP address rather than a host name.
        /// </summary>
        private string _ipAddress;
        /// <summary>
        /// Only its emptiness is tested. A non-empty value makes GetCountersList take the login
        /// path, but the login form itself carries only the password.
        /// </summary>
        private string _httpUser;
        /// <summary>
        /// Sent URL-encoded as the password field of the login form; a null value is sent as an
        /// empty password.
        /// </summary>
        private string _httpPass;
        /// <summary>
        /// Statistics page URL used only by the unauthenticated path; DoAuth writes the same path
        /// into its own GET request.
        /// </summary>
        private string _urlDeviceStatistics;

        #endregion

        #region Construtor

        /// <summary>
        /// Construtor padrão
        /// </summary>
        /// <param name="ip">Ip do dispositivo</param>
        public LexmarkX656de(string ip, string httpPass, string httpUser)
        {
            // The parameter order puts the password second and the user name third.
            _httpPass = httpPass;
            _httpUser = httpUser;

            _ipAddress = ip;
            _urlDeviceStatistics = @"http://" + _ipAddress + "/cgi-bin/dynamic/printer/config/reports/devicestatistics.html";
        }

        public LexmarkX656de(string ip)
        {
            // Null credentials make GetCountersList use the unauthenticated HttpInspector request.
            _httpPass = null;
            _httpUser = null;

            _ipAddress = ip;
            _urlDeviceStatistics = @"http://" + _ipAddress + "/cgi-bin/dynamic/printer/config/reports/devicestatistics.html";
        }

        #endregion

        #region Método de Contador

        /// <summary>
        /// Returns the counters found on the statistics page. Blocks that cannot be read are
        /// missing from the list rather than reported. An exception from fetching, from DoAuth's
        /// session parsing or from locating the first table in the parser reaches the caller.
        /// </summary>
        public List<Counter> GetCountersList()
        {
            string htmlPage = "";

            // A null or empty user name selects the plain request. Any other value runs the login
            // exchange, which returns the raw HTTP response with its headers; the parser searches
            // that text the same way.
            if (!string.IsNullOrEmpty(_httpUser))
                htmlPage = this.DoAuth(_ipAddress);
            else
            {
                // The unauthenticated request goes to the stored statistics URL, and its text is
                // parsed unchanged.
                HttpInspector http = new HttpInspector(_urlDeviceStatistics);
                htmlPage = http.RequestHTML();
            }

            return GetCountersListHtmlParserInPortuguese(htmlPage);
        }

        #endregion

        #region Parser

        /// <summary>
        /// Função temporária para contemplar os parsers temporários
        /// </summary>
        /// <param name="html"></param>
        /// <returns></returns>
        private List<Counter> GetCountersListHtmlParserInPortuguese(string html)
        {
            // Counters are appended in page order: general sides, print, fax, copy, then paper
            // sizes, duplex and scan, and the list may be empty. Each value is found the same way.
            // The code locates a label fragment and skips the '</p></td><td><p>' that closes the
            // label cell and opens the value cell. It then takes the text up to the next
            // '</p></td>' and removes the spaces.
            List<Counter> l = new List<Counter>();

            #region Página principal do dispositivo

            // The first table runs from the fragment 'ontagem lados de' to the next '</TABLE>'.
            // These lookups are outside any try. If the fragment is missing, IndexOf returns -1,
            // the next IndexOf or Substring throws, and the exception leaves GetCountersList.
            int ini = html.IndexOf("ontagem lados de");
            int idx = html.IndexOf("</TABLE>", ini);
            // Every print, fax, copy and paper-section search below runs inside this slice, not
            // the whole page.
            string rootHTML = html.Substring(ini, idx - ini);

            #region duplex

            try
            {

                // The search pattern ends in a space that the added length does not count, so the
                // slice starts on that space; the Replace removes it along with any other spaces.
                ini = rootHTML.IndexOf("Lados selecionados</p></td><td><p> ") + ("Lados selecionados</p></td><td><p>").Length;
                idx = rootHTML.IndexOf("</p></td>", ini);
                string val = rootHTML.Substring(ini, idx - ini).Replace(" ", "");

                Counter dp = new Counter(CounterType.General);
                // Convert.ToInt32 throws on empty or non-numeric text, and the empty catch then
                // drops only this counter.
                dp.Mono = Convert.ToInt32(val);
                dp.Total = dp.Mono;

                // A zero value is not added to the list.
                if (dp.Total > 0)
                    l.Add(dp);
            }
            catch
            {
            }

            #endregion

            #region print

            try
            {
                // The print block is cut from its bold heading to 60 characters past the start of
                // its 'Total' label. That is long enough to include the total's value cell, and it
                // keeps the later 'Monocrom' and 'Total' searches from matching rows of the fax or
                // copy blocks.
                ini = rootHTML.IndexOf("<b>Imprimir</b></p></td><td><p>");
                idx = rootHTML.IndexOf("Total</p></td><td><p>", ini) + 60;
                string ret = rootHTML.Substring(ini, idx - ini);

                // The offset assumes the page label is as long as the sample label. Replace(">",
                // "") removes a leftover '>' when the slice starts on the closing bracket of the
                // value cell's tag.
                ini = ret.IndexOf("Monocrom") + ("Monocromatica</p></td><td><p>").Length;
                idx = ret.IndexOf("</p></td>", ini);
                string vMono = ret.Substring(ini, idx - ini).Replace(" ", "").Replace(">", "");

                // The total is read from the first 'Total' label inside this block's slice.
                ini = ret.IndexOf("Total</p></td><td><p>") + ("Total</p></td><td><p>").Length;
                idx = ret.IndexOf("</p></td>", ini);
                string vTotal = ret.Substring(ini, idx - ini).Replace(" ", "");

                Counter dp = new Counter(CounterType.Print);
                dp.Mono = Convert.ToInt32(vMono);
                dp.Total = Convert.ToInt32(vTotal);
                // Color is derived only when a mono count exists. With Total 1500 and Mono 1200,
                // Color becomes 300; with Mono 0, Color is not assigned.
                if (dp.Mono > 0)
                    dp.Color = dp.Total - dp.Mono;

                if (dp.Total > 0)
                    l.Add(dp);
            }
            catch
            {
            }

            #endregion

            #region fax

            try
            {
                // Same slicing as the print block. The sample label here is one character shorter
                // than the print block's, so the slice starts one character earlier, on the '>'
                // that the Replace strips.
                ini = rootHTML.IndexOf("<b>Fax</b></p></td><td><p>");
                idx = rootHTML.IndexOf("Total</p></td><td><p>", ini) + 60;
                string ret = rootHTML.Substring(ini, idx - ini);

                ini = ret.IndexOf("Monocrom") + ("Monocromtica</p></td><td><p>").Length;
                idx = ret.IndexOf("</p></td>", ini);
                string vMono = ret.Substring(ini, idx - ini).Replace(" ", "").Replace(">", "");

                ini = ret.IndexOf("Total</p></td><td><p>") + ("Total</p></td><td><p>").Length;
                idx = ret.IndexOf("</p></td>", ini);
                string vTotal = ret.Substring(ini, idx - ini).Replace(" ", "");

                // The fax counter keeps Mono and Total but no Color, and its type and read time
                // are set through properties.
                Counter dp = new Counter();
                dp.DateTimeRead = DateTime.Now;
                dp.Type = CounterType.FaxReceived;
                dp.Total = Convert.ToInt32(vTotal);
                dp.Mono = Convert.ToInt32(vMono);

                if (dp.Total > 0)
                    l.Add(dp);
            }
            catch
            {
            }

            #endregion

            #region copiar

            try
            {
                // The copy heading is found by its ending fragment 'pia</b>'; the slice again ends
                // 60 characters into its 'Total' label.
                ini = rootHTML.IndexOf("pia</b></p></td><td><p>");
                idx = rootHTML.IndexOf("Total</p></td><td><p>", ini) + 60;
                string ret = rootHTML.Substring(ini, idx - ini);

                ini = ret.IndexOf("Monocrom") + ("Monocrom?tica</p></td><td><p>").Length + 1;
                idx = ret.IndexOf("</p></td>", ini);
                string vMono = ret.Substring(ini, idx - ini).Replace(" ", "").Replace(">", "");

                ini = ret.IndexOf("Total</p></td><td><p>") + ("Total</p></td><td><p>").Length;
                idx = ret.IndexOf("</p></td>", ini);
                string vTotal = ret.Substring(ini, idx - ini).Replace(" ", "");

                Counter dp = new Counter(CounterType.Copy);

                dp.Total = Convert.ToInt32(vTotal);
                dp.Mono = Convert.ToInt32(vMono);
                // As in the print block, Color is Total minus Mono only when Mono is positive.
                if (dp.Mono > 0)
                    dp.Color = dp.Total - dp.Mono;

                if (dp.Total > 0)
                    l.Add(dp);
            }
            catch
            {
            }

            #endregion

            #endregion

            #region Página secundária: primeira página do dispositivo

            // retPHB receives the mono paper-size rows and retPHBColor the color paper-size rows.
            // Each slice runs from its bold heading to the next 'Total'. An empty retPHBColor
            // means later blocks set Total to Mono and read no color values.
            string retPHB = "";
            string retPHBColor = "";

            try
            {
                ini = rootHTML.IndexOf("ticos impressos</b></p></td><td><p>");
                idx = rootHTML.IndexOf("Total", ini);
                // If the mono section is missing, IndexOf gives -1 and the next call throws. The
                // outer catch then ends the method.
                retPHB = rootHTML.Substring(ini, idx - ini);

                try
                {
                    ini = rootHTML.IndexOf("Lados coloridos impressos</b></p></td><td><p>");
                    idx = rootHTML.IndexOf("Total", ini);
                    // A missing color section is swallowed here and leaves retPHBColor empty.
                    retPHBColor = rootHTML.Substring(ini, idx - ini);
                }
                catch
                {
                }

            }
            catch
            {
                // Returns only the counters gathered so far, so the paper sizes, duplex and scan
                // counters are left out.
                return l;
            }

            #region A3

            try
            {

                // A3 mono is the Papel comum row plus custom types 6 and 2. The Papel comum row is
                // required: if it fails, the whole A3 counter is skipped.
                ini = retPHB.IndexOf("A3-Papel comum</p></td><td><p>") + ("A3-Papel comum</p></td><td><p>").Length;
                idx = retPHB.IndexOf("</p></td>", ini);
                string val = retPHB.Substring(ini, idx - ini).Replace(" ", "");

                Counter dp = new Counter();
                dp.DateTimeRead = DateTime.Now;
                dp.Type = CounterType.A3;
                dp.Mono = Convert.ToInt32(val);

                try
                {
                    // An exception in an optional row leaves the running sum as it was.
                    ini = retPHB.IndexOf("A3-Tipo personalizado 6</p></td><td><p>") + ("A3-Tipo personalizado 6</p></td><td><p>").Length;
                    idx = retPHB.IndexOf("</p></td>", ini);
                    val = retPHB.Substring(ini, idx - ini).Replace(" ", "");
                    dp.Mono += Convert.ToInt32(val);
                }
                catch
                {
                }

                try
                {
                    ini = retPHB.IndexOf("A3-Tipo personalizado 2</p></td><td><p>") + ("A3-Tipo personalizado 2</p></td><td><p>").Length;
                    idx = retPHB.IndexOf("</p></td>", ini);
                    val = retPHB.Substring(ini, idx - ini).Replace(" ", "");
                    dp.Mono += Convert.ToInt32(val);
                }
                catch
                {
                }

                // The color Papel comum row has no inner try. If the color section exists but this
                // row fails, the whole A3 counter is dropped, mono included.
                if (retPHBColor != "")
                {
                    ini = retPHBColor.IndexOf("A3-Papel comum</p></td><td><p>") + ("A3-Papel comum</p></td><td><p>").Length;
                    idx = retPHBColor.IndexOf("</p></td>", ini);
                    val = retPHBColor.Substring(ini, idx - ini).Replace(" ", "");
                    dp.Color = Convert.ToInt32(val);

                    try
                    {
                        ini = retPHBColor.IndexOf("A3-Tipo personalizado 6</p></td><td><p>") + ("A3-Tipo personalizado 6</p></td><td><p>").Length;
                        idx = retPHBColor.IndexOf("</p></td>", ini);
                        val = retPHBColor.Substring(ini, idx - ini).Replace(" ", "");
                        dp.Color += Convert.ToInt32(val);
                    }
                    catch
                    {
                    }

                    try
                    {
                        ini = retPHBColor.IndexOf("A3-Tipo personalizado 2</p></td><td><p>") + ("A3-Tipo personalizado 2</p></td><td><p>").Length;
                        idx = retPHBColor.IndexOf("</p></td>", ini);
                        val = retPHBColor.Substring(ini, idx - ini).Replace(" ", "");
                        dp.Color += Convert.ToInt32(val);
                    }
                    catch
                    {
                    }

                    // Example: Mono 40 and Color 15 give Total 55. Without a color section, Total
                    // equals Mono.
                    dp.Total = dp.Mono + dp.Color;
                }
                else
                    dp.Total = dp.Mono;

                // A3 is added even when its Total is 0, unlike A4 and A5.
                l.Add(dp);
            }
            catch
            {
            }

            #endregion

            #region A4

            try
            {
                // A4 mono sums Papel comum with custom types 1 to 6, Etiquetas, Timbrado and the
                // row ending in 'ncia'. Only Papel comum is required.
                ini = retPHB.IndexOf("A4-Papel comum</p></td><td><p>") + ("A4-Papel comum</p></td><td><p>").Length;
                idx = retPHB.IndexOf("</p></td>", ini);
                string val = retPHB.Substring(ini, idx - ini).Replace(" ", "");

                Counter dp = new Counter(CounterType.A4);
                dp.Mono = Convert.ToInt32(val);


                try
                {
                    // Each optional row repeats the same find, cut and add step, and a failed row
                    // adds nothing.
                    ini = retPHB.IndexOf("A4-Tipo personalizado 1</p></td><td><p>") + ("A4-Tipo personalizado 1</p></td><td><p>").Length;
                    idx = retPHB.IndexOf("</p></td>", ini);
                    val = retPHB.Substring(ini, idx - ini).Replace(" ", "");
                    dp.Mono += Convert.ToInt32(val);
                }
                catch
                {
                }

                try
                {
                    ini = retPHB.IndexOf("A4-Tipo personalizado 3</p></td><td><p>") + ("A4-Tipo personalizado 3</p></td><td><p>").Length;
                    idx = retPHB.IndexOf("</p></td>", ini);
                    val = retPHB.Substring(ini, idx - ini).Replace(" ", "");
                    dp.Mono += Convert.ToInt32(val);
                }
                catch
                {
                }

                try
                {
                    ini = retPHB.IndexOf("A4-Tipo personalizado 4</p></td><td><p>") + ("A4-Tipo personalizado 4</p></td><td><p>").Length;
                    idx = retPHB.IndexOf("</p></td>", ini);
                    val = retPHB.Substring(ini, idx - ini).Replace(" ", "");
                    dp.Mono += Convert.ToInt32(val);
                }
                catch
                {
                }

                try
                {
                    ini = retPHB.IndexOf("A4-Tipo personalizado 5</p></td><td><p>") + ("A4-Tipo personalizado 5</p></td><td><p>").Length;
                    idx = retPHB.IndexOf("</p></td>", ini);
                    val = retPHB.Substring(ini, idx - ini).Replace(" ", "");
                    dp.Mono += Convert.ToInt32(val);
                }
                catch
                {
                }

                try
                {
                    ini = retPHB.IndexOf("A4-Tipo personalizado 6</p></td><td><p>") + ("A4-Tipo personalizado 6</p></td><td><p>").Length;
                    idx = retPHB.IndexOf("</p></td>", ini);
                    val = retPHB.Substring(ini, idx - ini).Replace(" ", "");
                    dp.Mono += Convert.ToInt32(val);
                }
                catch
                {
                }

                try
                {
                    ini = retPHB.IndexOf("A4-Tipo personalizado 2</p></td><td><p>") + ("A4-Tipo personalizado 2</p></td><td><p>").Length;
                    idx = retPHB.IndexOf("</p></td>", ini);
                    val = retPHB.Substring(ini, idx - ini).Replace(" ", "");
                    dp.Mono += Convert.ToInt32(val);
                }
                catch
                {
                }

                try
                {
                    ini = retPHB.IndexOf("A4-Etiquetas</p></td><td><p>") + ("A4-Etiquetas</p></td><td><p>").Length;
                    idx = retPHB.IndexOf("</p></td>", ini);
                    val = retPHB.Substring(ini, idx - ini).Replace(" ", "");
                    dp.Mono += Convert.ToInt32(val);
                }
                catch
                {
                }

                try
                {
                    ini = retPHB.IndexOf("A4-Timbrado</p></td><td><p>") + ("A4-Timbrado</p></td><td><p>").Length;
                    idx = retPHB.IndexOf("</p></td>", ini);
                    val = retPHB.Substring(ini, idx - ini).Replace(" ", "");
                    dp.Mono += Convert.ToInt32(val);
                }
                catch
                {
                }

                try
                {
                    // The fragment 'ncia' matches the first label in the section that ends with
                    // it.
                    ini = retPHB.IndexOf("ncia</p></td><td><p>") + ("ncia</p></td><td><p>").Length;
                    idx = retPHB.IndexOf("</p></td>", ini);
                    val = retPHB.Substring(ini, idx - ini).Replace(" ", "");
                    dp.Mono += Convert.ToInt32(val);
                }
                catch
                {
                }

                // The color side sums the same rows as mono. As in A3, a failure of its Papel
                // comum row drops the A4 counter.
                if (retPHBColor != "")
                {
                    ini = retPHBColor.IndexOf("A4-Papel comum</p></td><td><p>") + ("A4-Papel comum</p></td><td><p>").Length;
                    idx = retPHBColor.IndexOf("</p></td>", ini);
                    val = retPHBColor.Substring(ini, idx - ini).Replace(" ", "");
                    dp.Color = Convert.ToInt32(val);

                    try
                    {
                        ini = retPHBColor.IndexOf("A4-Tipo personalizado 1</p></td><td><p>") + ("A4-Tipo personalizado 1</p></td><td><p>").Length;
                        idx = retPHBColor.IndexOf("</p></td>", ini);
                        val = retPHBColor.Substring(ini, idx - ini).Replace(" ", "");
                        dp.Color += Convert.ToInt32(val);
                    }
                    catch
                    {
                    }

                    try
                    {
                        ini = retPHBColor.IndexOf("A4-Tipo personalizado 2</p></td><td><p>") + ("A4-Tipo personalizado 2</p></td><td><p>").Length;
                        idx = retPHBColor.IndexOf("</p></td>", ini);
                        val = retPHBColor.Substring(ini, idx - ini).Replace(" ", "");
                        dp.Color += Convert.ToInt32(val);
                    }
                    catch
                    {
                    }

                    try
                    {
                        ini = retPHBColor.IndexOf("A4-Tipo personalizado 3</p></td><td><p>") + ("A4-Tipo personalizado 3</p></td><td><p>").Length;
                        idx = retPHBColor.IndexOf("</p></td>", ini);
                        val = retPHBColor.Substring(ini, idx - ini).Replace(" ", "");
                        dp.Color += Convert.ToInt32(val);
                    }
                    catch
                    {
                    }

                    try
                    {
                        ini = retPHBColor.IndexOf("A4-Tipo personalizado 4</p></td><td><p>") + ("A4-Tipo personalizado 4</p></td><td><p>").Length;
                        idx = retPHBColor.IndexOf("</p></td>", ini);
                        val = retPHBColor.Substring(ini, idx - ini).Replace(" ", "");
                        dp.Color += Convert.ToInt32(val);
                    }
                    catch
                    {
                    }

                    try
                    {
                        ini = retPHBColor.IndexOf("A4-Tipo personalizado 5</p></td><td><p>") + ("A4-Tipo personalizado 5</p></td><td><p>").Length;
                        idx = retPHBColor.IndexOf("</p></td>", ini);
                        val = retPHBColor.Substring(ini, idx - ini).Replace(" ", "");
                        dp.Color += Convert.ToInt32(val);
                    }
                    catch
                    {
                    }

                    try
                    {
                        ini = retPHBColor.IndexOf("A4-Tipo personalizado 6</p></td><td><p>") + ("A4-Tipo personalizado 6</p></td><td><p>").Length;
                        idx = retPHBColor.IndexOf("</p></td>", ini);
                        val = retPHBColor.Substring(ini, idx - ini).Replace(" ", "");
                        dp.Color += Convert.ToInt32(val);
                    }
                    catch
                    {
                    }

                    try
                    {
                        ini = retPHBColor.IndexOf("A4-Etiquetas</p></td><td><p>") + ("A4-Etiquetas</p></td><td><p>").Length;
                        idx = retPHBColor.IndexOf("</p></td>", ini);
                        val = retPHBColor.Substring(ini, idx - ini).Replace(" ", "");
                        dp.Color += Convert.ToInt32(val);
                    }
                    catch
                    {
                    }

                    try
                    {
                        ini = retPHBColor.IndexOf("A4-Timbrado</p></td><td><p>") + ("A4-Timbrado</p></td><td><p>").Length;
                        idx = retPHBColor.IndexOf("</p></td>", ini);
                        val = retPHBColor.Substring(ini, idx - ini).Replace(" ", "");
                        dp.Color += Convert.ToInt32(val);
                    }
                    catch
                    {
                    }

                    try
                    {
                        ini = retPHBColor.IndexOf("ncia</p></td><td><p>") + ("ncia</p></td><td><p>").Length;
                        idx = retPHBColor.IndexOf("</p></td>", ini);
                        val = retPHBColor.Substring(ini, idx - ini).Replace(" ", "");
                        dp.Color += Convert.ToInt32(val);
                    }
                    catch
                    {
                    }

                    dp.Total = dp.Mono + dp.Color;
                }
                else
                    dp.Total = dp.Mono;

                // A4 is added only with a positive Total.
                if (dp.Total > 0)
                    l.Add(dp);
            }
            catch
            {
            }

            #endregion

            #region A5

            try
            {

                // A5 sums Papel comum and custom type 6, for mono and, when the color section
                // exists, for color. It is added only with a positive Total.
                ini = retPHB.IndexOf("A5-Papel comum</p></td><td><p>") + ("A5-Papel comum</p></td><td><p>").Length;
                idx = retPHB.IndexOf("</p></td>", ini);
                string val = retPHB.Substring(ini, idx - ini).Replace(" ", "");

                Counter dp = new Counter();
                dp.DateTimeRead = DateTime.Now;
                dp.Type = CounterType.A5;
                dp.Mono = Convert.ToInt32(val);

                try
                {
                    ini = retPHB.IndexOf("A5-Tipo personalizado 6</p></td><td><p>") + ("A5-Tipo personalizado 6</p></td><td><p>").Length;
                    idx = retPHB.IndexOf("</p></td>", ini);
                    val = retPHB.Substring(ini, idx - ini).Replace(" ", "");
                    dp.Mono += Convert.ToInt32(val);
                }
                catch
                {
                }

                if (retPHBColor != "")
                {
                    ini = retPHBColor.IndexOf("A5-Papel comum</p></td><td><p>") + ("A5-Papel comum</p></td><td><p>").Length;
                    idx = retPHBColor.IndexOf("</p></td>", ini);
                    val = retPHBColor.Substring(ini, idx - ini).Replace(" ", "");
                    dp.Color = Convert.ToInt32(val);

                    try
                    {
                        ini = retPHBColor.IndexOf("A5-Tipo personalizado 6</p></td><td><p>") + ("A5-Tipo personalizado 6</p></td><td><p>").Length;
                        idx = retPHBColor.IndexOf("</p></td>", ini);
                        val = retPHBColor.Substring(ini, idx - ini).Replace(" ", "");
                        dp.Color += Convert.ToInt32(val);
                    }
                    catch
                    {
                    }

                    dp.Total = dp.Mono + dp.Color;
                }
                else
                    dp.Total = dp.Mono;

                if (dp.Total > 0)
                    l.Add(dp);
            }
            catch
            {
            }

            #endregion

            #region Ofício

            try
            {

                // The Ofício rows are found by the accent-free fragment 'cio-'. The block sums
                // Papel comum and custom type 6 like A5 but is added even at Total 0.
                ini = retPHB.IndexOf("cio-Papel comum</p></td><td><p>") + ("cio-Papel comum</p></td><td><p>").Length;
                idx = retPHB.IndexOf("</p></td>", ini);
                string val = retPHB.Substring(ini, idx - ini).Replace(" ", "");

                Counter dp = new Counter();
                dp.DateTimeRead = DateTime.Now;
                dp.Type = CounterType.Oficio;
                dp.Mono = Convert.ToInt32(val);

                try
                {
                    ini = retPHB.IndexOf("cio-Tipo personalizado 6</p></td><td><p>") + ("cio-Tipo personalizado 6</p></td><td><p>").Length;
                    idx = retPHB.IndexOf("</p></td>", ini);
                    val = retPHB.Substring(ini, idx - ini).Replace(" ", "");
                    dp.Mono += Convert.ToInt32(val);
                }
                catch
                {
                }

                if (retPHBColor != "")
                {
                    // As in the other sizes, a failure of this color row drops the whole Ofício
                    // counter.
                    ini = retPHBColor.IndexOf("cio-Papel comum</p></td><td><p>") + ("cio-Papel comum</p></td><td><p>").Length;
                    idx = retPHBColor.IndexOf("</p></td>", ini);
                    val = retPHBColor.Substring(ini, idx - ini).Replace(" ", "");
                    dp.Color = Convert.ToInt32(val);

                    try
                    {
                        ini = retPHBColor.IndexOf("cio-Tipo personalizado 6</p></td><td><p>") + ("cio-Tipo personalizado 6</p></td><td><p>").Length;
                        idx = retPHBColor.IndexOf("</p></td>", ini);
                        val = retPHBColor.Substring(ini, idx - ini).Replace(" ", "");
                        dp.Color += Convert.ToInt32(val);
                    }
                    catch
                    {
                    }

                    dp.Total = dp.Mono + dp.Color;
                }
                else
                    dp.Total = dp.Mono;

                l.Add(dp);
            }
            catch
            {
            }

            #endregion

            #region Executivo

            try
            {

                // Executivo follows the Ofício pattern: Papel comum plus custom type 6, added even
                // at Total 0.
                ini = retPHB.IndexOf("Executivo-Papel comum</p></td><td><p>") + ("Executivo-Papel comum</p></td><td><p>").Length;
                idx = retPHB.IndexOf("</p></td>", ini);
                string val = retPHB.Substring(ini, idx - ini).Replace(" ", "");

                Counter dp = new Counter();
                dp.DateTimeRead = DateTime.Now;
                dp.Type = CounterType.Executive;
                dp.Mono = Convert.ToInt32(val);

                try
                {
                    ini = retPHB.IndexOf("Executivo-Tipo personalizado 6</p></td><td><p>") + ("Executivo-Tipo personalizado 6</p></td><td><p>").Length;
                    idx = retPHB.IndexOf("</p></td>", ini);
                    val = retPHB.Substring(ini, idx - ini).Replace(" ", "");
                    dp.Mono += Convert.ToInt32(val);
                }
                catch
                {
                }

                if (retPHBColor != "")
                {
                    ini = retPHBColor.IndexOf("Executivo-Papel comum</p></td><td><p>") + ("Executivo-Papel comum</p></td><td><p>").Length;
                    idx = retPHBColor.IndexOf("</p></td>", ini);
                    val = retPHBColor.Substring(ini, idx - ini).Replace(" ", "");
                    dp.Color = Convert.ToInt32(val);

                    try
                    {
                        ini = retPHBColor.IndexOf("Executivo-Tipo personalizado 6</p></td><td><p>") + ("Executivo-Tipo personalizado 6</p></td><td><p>").Length;
                        idx = retPHBColor.IndexOf("</p></td>", ini);
                        val = retPHBColor.Substring(ini, idx - ini).Replace(" ", "");
                        dp.Color += Convert.ToInt32(val);
                    }
                    catch
                    {
                    }

                    dp.Total = dp.Mono + dp.Color;
                }
                else
                    dp.Total = dp.Mono;

                l.Add(dp);
            }
            catch
            {
            }

            #endregion

            #region Carta

            try
            {

                // Carta follows the same pattern and is also added even at Total 0.
                ini = retPHB.IndexOf("Carta-Papel comum</p></td><td><p>") + ("Carta-Papel comum</p></td><td><p>").Length;
                idx = retPHB.IndexOf("</p></td>", ini);
                string val = retPHB.Substring(ini, idx - ini).Replace(" ", "");

                Counter dp = new Counter();
                dp.DateTimeRead = DateTime.Now;
                dp.Type = CounterType.Letter;
                dp.Mono = Convert.ToInt32(val);

                try
                {
                    ini = retPHB.IndexOf("Carta-Tipo personalizado 6</p></td><td><p>") + ("Carta-Tipo personalizado 6</p></td><td><p>").Length;
                    idx = retPHB.IndexOf("</p></td>", ini);
                    val = retPHB.Substring(ini, idx - ini).Replace(" ", "");
                    dp.Mono += Convert.ToInt32(val);
                }
                catch
                {
                }

                if (retPHBColor != "")
                {
                    ini = retPHBColor.IndexOf("Carta-Papel comum</p></td><td><p>") + ("Carta-Papel comum</p></td><td><p>").Length;
                    idx = retPHBColor.IndexOf("</p></td>", ini);
                    val = retPHBColor.Substring(ini, idx - ini).Replace(" ", "");
                    dp.Color = Convert.ToInt32(val);

                    try
                    {
                        ini = retPHBColor.IndexOf("Carta-Tipo personalizado 6</p></td><td><p>") + ("Carta-Tipo personalizado 6</p></td><td><p>").Length;
                        idx = retPHBColor.IndexOf("</p></td>", ini);
                        val = retPHBColor.Substring(ini, idx - ini).Replace(" ", "");
                        dp.Color += Convert.ToInt32(val);
                    }
                    catch
                    {
                    }

                    dp.Total = dp.Mono + dp.Color;
                }
                else
                    dp.Total = dp.Mono;

                l.Add(dp);
            }
            catch
            {
            }

            #endregion

            #region página usada

            try
            {
                // The duplex count is read from the whole page, lowercased for the search. The
                // first value is in the cell after 'ginas usadas', which must follow 'contagem
                // folhas de m'; 16 is the length of '</p></td><td><p>'. Positions found in the
                // lowercased text are then used on the original html.
                ini = html.ToLower().IndexOf("contagem folhas de m");
                ini = html.ToLower().IndexOf("ginas usadas", ini);
                ini = html.ToLower().IndexOf("</p></td><td><p>", ini) + 16;
                idx = html.ToLower().IndexOf("</p></td>", ini);

                string temp = html.Substring(ini, idx - ini).Replace(" ", "");

                int pagUsada = Convert.ToInt32(temp);

                // This reads the first 'lados selecionados' row anywhere in the page, because the
                // search starts at the beginning.
                ini = html.ToLower().IndexOf("lados selecionados");
                ini = html.ToLower().IndexOf("</p></td><td><p>", ini) + 16;
                idx = html.ToLower().IndexOf("</p></td>", ini);

                temp = html.Substring(ini, idx - ini).Replace(" ", "");

                int ladSelecionados = Convert.ToInt32(temp);

                // A Duplex counter is produced only when sides exceed the used value. For 1000
                // sides and 700 used it gives (1000 - 700) * 2 = 600. Otherwise the thrown
                // exception is caught and nothing is added.
                if (ladSelecionados > pagUsada)
                {
                    Counter c = new Counter(CounterType.Duplex);

                    c.Mono = (ladSelecionados - pagUsada) * 2;
                    c.Total = c.Mono;

                    l.Add(c);
                }
                else
                    throw new Exception("Valores inválidos para calculo de contador duplex.");
            }
            catch
            {
            }

            #endregion

            #region scanner

            // Uso do digitalizador - rede
            try
            {
                // The scan count is the value cell after the first 'rede' that follows 'uso de
                // digitaliza' in the lowercased page; it is added even when zero.
                ini = html.ToLower().IndexOf("uso de digitaliza");
                ini = html.ToLower().IndexOf("rede", ini);
                ini = html.ToLower().IndexOf("</p></td><td><p>", ini) + 16;
                idx = html.ToLower().IndexOf("</p></td>", ini);

                string temp = html.Substring(ini, idx - ini).Replace(" ", "");

                Counter c = new Counter(CounterType.Scan);

                c.Mono = Convert.ToInt32(temp);
                c.Total = c.Mono;

                l.Add(c);
            }
            catch
            {
            }

            #endregion

            #endregion

            return l;
        }

        //////////////// FUNÇÃO DE PARSER TEMPORÁRIA
        private Device.Language GetLanguageHtmlParser(string html)
        {

            // Pega somente a substring sobre os textos
            int iniCutLanguage = html.IndexOf("<SELECT NAME=");
            // Reads the selected device language from the first <SELECT NAME= list on a page. It
            // cuts that list, then the option marked SELECTED, and looks for a language name in
            // it. A test of IndexOf > 0 is enough because the cut text starts with '<OPTION
            // SELECTED VALUE=', so a name is never at position 0. If the tags are missing, IndexOf
            // returns -1 and the next call throws.
            int idxCutLanguage = html.IndexOf("</SELECT>", iniCutLanguage);
            string htmlLanguage = html.Substring(iniCutLanguage, idxCutLanguage - iniCutLanguage);

            iniCutLanguage = htmlLanguage.IndexOf("<OPTION SELECTED VALUE=");
            idxCutLanguage = htmlLanguage.IndexOf("</OPTION>", iniCutLanguage);
            htmlLanguage = htmlLanguage.Substring(iniCutLanguage, idxCutLanguage - iniCutLanguage);

            if (htmlLanguage.ToLower().IndexOf("english") > 0)
                return Device.Language.EN_EN;
            else if (htmlLanguage.ToLower().IndexOf("español") > 0)
                return Device.Language.ES_ES;
            else if (htmlLanguage.ToLower().IndexOf("português") > 0)
                return Device.Language.PT_BR;
            else
                return Device.Language.Unknown;
        }
        #endregion

        #region Metodos

        /// <summary>
        /// Logs in with two requests on port 80. First it POSTs the password form to the login
        /// page; that reply must contain session_id= and session_key= values. Then it GETs the
        /// statistics page and sends both values back as cookies and in the Referer query. It
        /// returns the second response as received, headers included, and uses the ip argument
        /// rather than the field.
        /// </summary>
        private string DoAuth(string ip)
        {
            String input = "";
            StringBuilder str = new StringBuilder();
            // The headers end in CRLF and an empty line separates them from the body, as HTTP/1.1
            // requires.
            str.Append("POST /cgi-bin/posttest/printer/login.html HTTP/1.1\r\n");
            str.Append("Accept: image/jpeg, application/x-ms-application, image/gif, application/xaml+xml, image/pjpeg, application/x-ms-xbap, application/vnd.ms-excel, application/vnd.ms-powerpoint, application/msword, application/x-shockwave-flash, */*\r\n");
            str.Append("Referer: http://" + ip + "/cgi-bin/dynamic/printer/login.html?login_type=password_only&accid=13&goto=%2Fcgi%2Dbin%2Fdynamic%2Freports_and_information.html\r\n");
            str.Append("Accept-Language: pt-BR\r\n");
            str.Append("Content-Type: application/x-www-form-urlencoded\r\n");
            str.Append("User-Agent: Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 6.1; Trident/4.0; GTB6; SLCC2; .NET CLR 2.0.50727; .NET CLR 3.5.30729; .NET CLR 3.0.30729; Media Center PC 6.0; OfficeLiveConnector.1.4; OfficeLivePatch.1.3; InfoPath.2; FDM; MS-RTC LM 8; MS-RTC EA 2) chromeframe/5.0.342.0\r\n");
            str.Append("Accept-Encoding: gzip, deflate\r\n");
            str.Append("Host: " + ip + "\r\n");
            // Content-Length is the byte count of the form body. The device reads
            // the body according to this header.
            string body = "login_type=password_only&goto=%2Fcgi-bin%2Fdynamic%2Freports_and_information.html&accid=13&password=" + Uri.EscapeDataString(this._httpPass ?? "");
            str.Append("Content-Length: " + System.Text.Encoding.UTF8.GetByteCount(body) + "\r\n");
            str.Append("Connection: Keep-Alive\r\n");
            str.Append("Cache-Control: no-cache\r\n");
            // This empty line ends the header block.
            str.Append("\r\n");
            // The password is added URL encoded.
            str.Append(body);
            input = str.ToString();

            byte[] packet = new byte[input.Length];
            packet = System.Text.Encoding.UTF8.GetBytes(input);
            // The login reply is read until the device closes the connection or SendPacket's
            // 10-second receive timeout ends the read.
            string result = SendPacket(packet, ip, 80);

            // Each session value is the text after its name up to the next ';'. No try surrounds
            // this, so a reply without a following ';' makes Substring throw out to
            // GetCountersList's caller.
            int ini = result.IndexOf("session_id=") + "session_id=".Length;
            int idx = result.IndexOf(";", ini);
            string sessionID = result.Substring(ini, idx - ini);

            ini = result.IndexOf("session_key=") + "session_key=".Length;
            idx = result.IndexOf(";", ini);
            string sessionKey = result.Substring(ini, idx - ini);

            str = new StringBuilder();
            // The GET has no body, so it sends no Content-Length.
            str.Append("GET /cgi-bin/dynamic/printer/config/reports/devicestatistics.html HTTP/1.1\r\n");
            str.Append("Accept: image/jpeg, application/x-ms-application, image/gif, application/xaml+xml, image/pjpeg, application/x-ms-xbap, application/vnd.ms-excel, application/vnd.ms-powerpoint, application/msword, application/x-shockwave-flash, */*\r\n");
            str.Append("Referer: http://" + ip + "/cgi-bin/dynamic/reports_and_information.html?sessionid=" + sessionID + "&sessionkey=" + sessionKey + "\r\n");
            str.Append("Accept-Language: pt-BR\r\n");
            str.Append("User-Agent: Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 6.1; Trident/4.0; GTB6; SLCC2; .NET CLR 2.0.50727; .NET CLR 3.5.30729; .NET CLR 3.0.30729; Media Center PC 6.0; OfficeLiveConnector.1.4; OfficeLivePatch.1.3; InfoPath.2; FDM; MS-RTC LM 8; MS-RTC EA 2) chromeframe/5.0.342.0\r\n");
            str.Append("Accept-Encoding: gzip, deflate\r\n");
            str.Append("Host: " + ip + "\r\n");
            str.Append("Connection: Keep-Alive\r\n");
            // The page is requested with the session values as cookies instead of the password.
            str.Append("Cookie: session_id=" + sessionID + "; session_key=" + sessionKey + "\r\n");
            str.Append("\r\n");

            input = str.ToString();

            packet = new byte[input.Length];
            packet = System.Text.Encoding.UTF8.GetBytes(input);
            // The returned text starts with the status line and headers, and the parser's label
            // searches skip past them.
            result = SendPacket(packet, ip, 80);
            return result;
        }
        #endregion

        #region conexao socket

        public string SendPacket(byte[] packet, string ipAddressDestination, int port)
        {
            // Opens a TCP connection, sends the packet, and reads until the peer closes or a
            // receive fails or times out. It returns the joined text, which may be empty. Connect
            // and send failures are thrown again as a plain Exception whose message names the host
            // and port.
            Socket server = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            // Each receive waits at most 10 000 ms. Both requests ask for Keep-Alive, so if the
            // device keeps the connection open, only this timeout ends the read.
            server.ReceiveTimeout = 10000;
            server.DontFragment = true;

            // IPAddress.Parse runs before any try, so a host name or malformed address throws
            // FormatException directly, without the wrapped connect message.
            IPEndPoint endPoint = new IPEndPoint(IPAddress.Parse(ipAddressDestination), port);

            // Tenta conectar
            try
            {
                server.Connect(ipAddressDestination, port);
            }
            catch (Exception e)
            {
                throw new Exception("Falha ao se conectar ao host " + ipAddressDestination + ":" + port.ToString() + ". " + e.Message);
            }

            // Tenta enviar o pacote
            try
            {
                // The socket is already connected, so the data goes to the same endpoint that
                // Connect used.
                server.SendTo(packet, SocketFlags.None, endPoint);
            }
            catch (Exception e)
            {
                throw new Exception("Falha ao enviar pacote ao host " + ipAddressDestination + ":" + port.ToString() + ". " + e.Message);
            }

            EndPoint client = new IPEndPoint(IPAddress.Any, 0);
            string result = "";

            // The reply is gathered in 10 KB chunks, each appended to result.
            byte[] receivedData = new byte[1024 * 10];
            int length = 0;

            // The loop stops when a receive returns 0 bytes, which means the server has
            // closed. A failed receive, such as a timeout, also ends the loop.
            // The reply is decoded as ASCII, so any non-ASCII byte becomes '?'. That is why the
            // parser searches by accent-free fragments.
            do
            {
                try
                {
                    length = server.ReceiveFrom(receivedData, ref client);
                    result += Encoding.ASCII.GetString(receivedData, 0, length);
                }
                catch
                {
                    // Setting length to 0 ends the loop but keeps the text already received.
                    length = 0;
                }
            }
            while (length != 0);

            try
            {
                // An error while closing is ignored so the received text is still returned.
                server.Close();
            }
            catch
            {
            }
            return result;
        }
        #endregion


    }
}
