/*
 * Reads job and page counters from a printer's built-in web server over raw HTTP and turns them
 * into a list of Counter objects. GetCountersList calls DoAuth. DoAuth posts the stored password
 * to the login form, takes session_id and session_key from the reply, and requests the device
 * statistics page with those values as cookies. Both requests go through SendPacket, which writes
 * the bytes to a TCP socket on port 80 and reads until the peer closes or the receive times out.
 * GetCountersListHtmlParserInPortuguese then finds each value by searching the raw reply for fixed
 * label fragments and cutting out the text up to the next closing cell tag. Each counter section
 * sits in its own try block, so a section that cannot be parsed is left out of the list and the
 * other sections still appear.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Net.Sockets;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    /// <summary>
    /// Implements ILexmarkCounterBehavior by screen-scraping the statistics page. Every call to
    /// GetCountersList performs a fresh login and page fetch; no session or HTML is kept between
    /// calls.
    /// </summary>
    public class LexmarkC734 : ILexmarkCounterBehavior
    {
        #region Variables
        /// <summary>
        /// Used as the TCP target, as the Host header and inside the Referer headers. SendPacket
        /// parses it with IPAddress.Parse, so it must be an IPv4 address literal, not a host name.
        /// </summary>
        private string _ipAddress;
        private string _httpUser;
        /// <summary>
        /// Sent URL-escaped as the only login field. A null value is posted as an empty password.
        /// </summary>
        private string _httpPass;
        private string _urlDeviceStatistics;
        #endregion

        #region Public Methods
        /// <summary>
        /// Takes the password before the user name. Swapping the two arguments at a call site would
        /// post the user name as the password.
        /// </summary>
        public LexmarkC734(string ip, string httpPass, string httpUser)
        {
            _httpPass = httpPass;
            _httpUser = httpUser;
            _ipAddress = ip;
            _urlDeviceStatistics = "http://" + _ipAddress + "/cgi-bin/dynamic/printer/login.html?login_type=password_only&accid=13&goto=%2Fcgi%2Dbin%2Fdynamic%2Freports_and_information.html";
        }

        /// <summary>
        /// Leaves the password null. DoAuth still performs the login POST, but with an empty
        /// password value.
        /// </summary>
        public LexmarkC734(string ip)
        {
            _httpPass = null;
            _httpUser = null;
            _ipAddress = ip;
            _urlDeviceStatistics = "http://" + _ipAddress + "/cgi-bin/dynamic/printer/config/reports/devicestatistics.html";
        }

        /// <summary>
        /// Network errors from SendPacket, missing session values in the login reply, and a
        /// statistics page without the expected side-count table all surface as exceptions from
        /// this call. A failure inside a single counter section only removes that counter from the
        /// list.
        /// </summary>
        public List<Counter> GetCountersList()
        {
            string html = "";
            html = DoAuth(_ipAddress);

            // The parser receives the full HTTP response, headers included. The label searches
            // simply skip over the header text.
            return GetCountersListHtmlParserInPortuguese(html);

        }
        #endregion

        #region Private Methods
       
        /// <summary>
        /// Builds the list in a fixed order: print, general, fax received, copy, then A3, A4, A5,
        /// Oficio, Executive and Letter, then duplex and scan. Every value is cut out with IndexOf
        /// and Substring, then passed to Convert.ToInt32 after spaces are removed. A value
        /// formatted with thousands separators therefore fails to parse, and its section is
        /// skipped.
        /// </summary>
        private List<Counter> GetCountersListHtmlParserInPortuguese(string html)
        {            
            List<Counter> lstcounters = new List<Counter>();
            // If this anchor is absent, begin is -1. The IndexOf call with a negative start then
            // throws ArgumentOutOfRangeException, which is not caught anywhere in this method.
            // Cutting at the first </TABLE> keeps the print, fax, copy and page searches inside
            // this one table.
            int begin = html.IndexOf("ontagem lados de");
            int end = html.IndexOf("</TABLE>", begin);
            string htmlCounters = html.Substring(begin, end - begin);

            #region impressões
            try
            {

                // The end bound is 60 characters past the start of the next Total label. That
                // label is 21 characters long, which leaves 39 characters for the value and its
                // closing tags. If the table text ends sooner, Substring throws and the whole
                // print section is skipped.
                begin = htmlCounters.IndexOf("<b>Imprimir</b></p></td><td><p>");
                end = htmlCounters.IndexOf("Total</p></td><td><p>", begin) + 60;
                string htmlparcial = htmlCounters.Substring(begin, end - begin);
                // The start skips a full label length past the shorter fragment it searched for.
                // The response is decoded as ASCII, so accented letters show up as question marks,
                // and the labels are matched on unaccented fragments. If the computed start falls
                // one character early, onto the '>' of the opening <p>, the Replace below removes
                // it.
                begin = htmlparcial.IndexOf("Monocrom") + ("Monocromatica</p></td><td><p>").Length;
                end = htmlparcial.IndexOf("</p></td>", begin);
                string mono = htmlparcial.Substring(begin, end - begin).Replace(" ", "").Replace(">", "");
                // The Total value is searched again inside the narrowed slice, so a Total label
                // earlier in htmlCounters cannot be picked up here.
                begin = htmlparcial.IndexOf("Total</p></td><td><p>") + ("Total</p></td><td><p>").Length;
                end = htmlparcial.IndexOf("</p></td>", begin);
                string total = htmlparcial.Substring(begin, end - begin).Replace(" ", "");
                Counter counter = new Counter(CounterType.Print);
                counter.Mono = Convert.ToInt32(mono);
                counter.Total = Convert.ToInt32(total);
                // Color is derived only when Mono is positive. For example, Total 1500 and Mono
                // 1200 give Color 300. When Mono is 0, Color is not assigned.
                if (counter.Mono > 0) counter.Color = counter.Total - counter.Mono;

                // A counter whose total is 0 is not reported.
                if (counter.Total > 0) lstcounters.Add(counter);

                // The same mono and total figures are recorded a second time under the General
                // type, with the same zero filter.
                counter = new Counter(CounterType.General);
                counter.Mono = Convert.ToInt32(mono);
                counter.Total = Convert.ToInt32(total);
                if (counter.Mono > 0) counter.Color = counter.Total - counter.Mono;

                if (counter.Total > 0) lstcounters.Add(counter);
            }
            catch
            {
            }
            #endregion

            #region fax recebido
            try
            {
                // The fax block is cut out the same way as the print block, from its row header to
                // 60 characters past the next Total label.
                begin = htmlCounters.IndexOf("<b>Fax</b></p></td><td><p>");
                end = htmlCounters.IndexOf("Total</p></td><td><p>", begin) + 60;
                string htmlparcial = htmlCounters.Substring(begin, end - begin);
                // This skip string is one character shorter than the one in the print section, so
                // the start offset is 28 instead of 29. The '>' stripping below covers a start
                // that lands one character early.
                begin = htmlparcial.IndexOf("Monocrom") + ("Monocromtica</p></td><td><p>").Length;
                end = htmlparcial.IndexOf("</p></td>", begin);
                string mono = htmlparcial.Substring(begin, end - begin).Replace(" ", "").Replace(">", "");
                begin = htmlparcial.IndexOf("Total</p></td><td><p>") + ("Total</p></td><td><p>").Length;
                end = htmlparcial.IndexOf("</p></td>", begin);
                string total = htmlparcial.Substring(begin, end - begin).Replace(" ", "");
                // Fax gets only Mono and Total. Color is never assigned for this type.
                Counter counter = new Counter();
                counter.DateTimeRead = DateTime.Now;
                counter.Type = CounterType.FaxReceived;
                counter.Total = Convert.ToInt32(total);
                counter.Mono = Convert.ToInt32(mono);
                if (counter.Total > 0) lstcounters.Add(counter);
            }
            catch
            {
            }
            #endregion

            #region cópias
            try
            {
                // Anchors on the tail of the copy row name. A literal accented character would be
                // decoded as a question mark and could not match.
                begin = htmlCounters.IndexOf("pia</b></p></td><td><p>");
                end = htmlCounters.IndexOf("Total</p></td><td><p>", begin) + 60;
                string htmlparcial = htmlCounters.Substring(begin, end - begin);
                // The offset here is 30 characters past the fragment, one more than in the print
                // section. If it lands early, the '>' is still stripped, and if it lands on a
                // digit the parse does not fail.
                begin = htmlparcial.IndexOf("Monocrom") + ("Monocrom?tica</p></td><td><p>").Length + 1;
                end = htmlparcial.IndexOf("</p></td>", begin);
                string mono = htmlparcial.Substring(begin, end - begin).Replace(" ", "").Replace(">", "");
                begin = htmlparcial.IndexOf("Total</p></td><td><p>") + ("Total</p></td><td><p>").Length;
                end = htmlparcial.IndexOf("</p></td>", begin);
                string total = htmlparcial.Substring(begin, end - begin).Replace(" ", "");
                Counter counter = new Counter(CounterType.Copy);
                counter.Total = Convert.ToInt32(total);
                counter.Mono = Convert.ToInt32(mono);

                // The color value is derived as in the print section: total minus mono, and only
                // when mono is positive.
                if (counter.Mono > 0) counter.Color = counter.Total - counter.Mono;

                if (counter.Total > 0) lstcounters.Add(counter);
            }
            catch
            {
            }
            #endregion

            #region páginas
            // htmlpage1 holds the mono sides-printed block and htmlpage2 the color block. Each is
            // cut from its heading to the next occurrence of "Total". Every paper-size section
            // below reads mono values from the first block and color values from the second.
            string htmlpage1 = "", htmlpage2 = "";
            try
            {
                // If the mono heading is missing, begin is -1 and the next IndexOf throws. The
                // method then returns early, so all size counters, the duplex counter and the scan
                // counter are left out.
                begin = htmlCounters.IndexOf("ticos impressos</b></p></td><td><p>");
                end = htmlCounters.IndexOf("Total", begin);
                htmlpage1 = htmlCounters.Substring(begin, end - begin);
                try
                {
                    // A missing color block only leaves htmlpage2 empty. The size sections then
                    // treat the device as mono-only and set each Total equal to its Mono value.
                    begin = htmlCounters.IndexOf("Lados coloridos impressos</b></p></td><td><p>");
                    end = htmlCounters.IndexOf("Total", begin);
                    htmlpage2 = htmlCounters.Substring(begin, end - begin);
                }
                catch { }
            }
            catch
            {
                return lstcounters;
            }
            #region A3

            try
            {
                // When the label is absent, IndexOf returns -1, so begin becomes the label length
                // minus one. The text found there is still passed to Convert.ToInt32. A
                // non-numeric slice throws, and the catch drops the whole A3 counter, because
                // plain paper is its required base value.
                begin = htmlpage1.IndexOf("A3-Papel comum</p></td><td><p>") + ("A3-Papel comum</p></td><td><p>").Length;
                end = htmlpage1.IndexOf("</p></td>", begin);
                string valuepage = htmlpage1.Substring(begin, end - begin).Replace(" ", "");
                Counter counter = new Counter();
                counter.DateTimeRead = DateTime.Now;
                counter.Type = CounterType.A3;
                counter.Mono = Convert.ToInt32(valuepage);
                // Custom-type rows are optional additions. Each one has its own try, so a missing
                // row adds nothing and leaves the running Mono value untouched.
                try
                {
                    begin = htmlpage1.IndexOf("A3-Tipo personalizado 6</p></td><td><p>") + ("A3-Tipo personalizado 6</p></td><td><p>").Length;
                    end = htmlpage1.IndexOf("</p></td>", begin);
                    valuepage = htmlpage1.Substring(begin, end - begin).Replace(" ", "");
                    counter.Mono = counter.Mono + Convert.ToInt32(valuepage);
                }
                catch
                {
                }
                try
                {
                    begin = htmlpage1.IndexOf("A3-Tipo personalizado 2</p></td><td><p>") + ("A3-Tipo personalizado 2</p></td><td><p>").Length;
                    end = htmlpage1.IndexOf("</p></td>", begin);
                    valuepage = htmlpage1.Substring(begin, end - begin).Replace(" ", "");
                    counter.Mono = counter.Mono + Convert.ToInt32(valuepage);
                }
                catch
                {
                }
                // Color totals are read only when the color block was found.
                if (htmlpage2 != "")
                {
                    // The plain-paper color value has no try of its own. If it fails to parse, the
                    // exception leaves this branch and reaches the outer catch, and the A3 counter
                    // is dropped even though its mono value was read.
                    begin = htmlpage2.IndexOf("A3-Papel comum</p></td><td><p>") + ("A3-Papel comum</p></td><td><p>").Length;
                    end = htmlpage2.IndexOf("</p></td>", begin);
                    valuepage = htmlpage2.Substring(begin, end - begin).Replace(" ", "");
                    counter.Color = Convert.ToInt32(valuepage);
                    try
                    {
                        begin = htmlpage2.IndexOf("A3-Tipo personalizado 6</p></td><td><p>") + ("A3-Tipo personalizado 6</p></td><td><p>").Length;
                        end = htmlpage2.IndexOf("</p></td>", begin);
                        valuepage = htmlpage2.Substring(begin, end - begin).Replace(" ", "");
                        counter.Color = counter.Color + Convert.ToInt32(valuepage);
                    }
                    catch
                    {
                    }
                    try
                    {
                        begin = htmlpage2.IndexOf("A3-Tipo personalizado 2</p></td><td><p>") + ("A3-Tipo personalizado 2</p></td><td><p>").Length;
                        end = htmlpage2.IndexOf("</p></td>", begin);
                        valuepage = htmlpage2.Substring(begin, end - begin).Replace(" ", "");
                        counter.Color = counter.Color + Convert.ToInt32(valuepage);
                    }
                    catch
                    {
                    }
                    // For example, mono plain 100 plus custom 6 at 5 gives Mono 105. Color plain
                    // 40 with no custom rows gives Total 145.
                    counter.Total = counter.Mono + counter.Color;
                }
                else
                    counter.Total = counter.Mono;
                // A3 is added even when its total is 0, unlike the print, fax, copy, A4 and A5
                // counters.
                lstcounters.Add(counter);
            }
            catch
            {
            }
            #endregion
            #region A4

            try
            {
                // The A4 mono value is plain paper plus custom types 1 to 6, labels, letterhead
                // and the row found by the "ncia" fragment below. Each addition after plain paper
                // is optional.
                begin = htmlpage1.IndexOf("A4-Papel comum</p></td><td><p>") + ("A4-Papel comum</p></td><td><p>").Length;
                end = htmlpage1.IndexOf("</p></td>", begin);
                string valuepage = htmlpage1.Substring(begin, end - begin).Replace(" ", "");
                // This counter uses the type-taking constructor. The A3, A5 and other size
                // sections instead set DateTimeRead and Type by hand.
                Counter counter = new Counter(CounterType.A4);
                counter.Mono = Convert.ToInt32(valuepage);
                try
                {
                    begin = htmlpage1.IndexOf("A4-Tipo personalizado 1</p></td><td><p>") + ("A4-Tipo personalizado 1</p></td><td><p>").Length;
                    end = htmlpage1.IndexOf("</p></td>", begin);
                    valuepage = htmlpage1.Substring(begin, end - begin).Replace(" ", "");
                    counter.Mono = counter.Mono + Convert.ToInt32(valuepage);
                }
                catch
                {
                }
                try
                {
                    begin = htmlpage1.IndexOf("A4-Tipo personalizado 3</p></td><td><p>") + ("A4-Tipo personalizado 3</p></td><td><p>").Length;
                    end = htmlpage1.IndexOf("</p></td>", begin);
                    valuepage = htmlpage1.Substring(begin, end - begin).Replace(" ", "");
                    counter.Mono = counter.Mono + Convert.ToInt32(valuepage);
                }
                catch
                {
                }
                try
                {
                    begin = htmlpage1.IndexOf("A4-Tipo personalizado 4</p></td><td><p>") + ("A4-Tipo personalizado 4</p></td><td><p>").Length;
                    end = htmlpage1.IndexOf("</p></td>", begin);
                    valuepage = htmlpage1.Substring(begin, end - begin).Replace(" ", "");
                    counter.Mono = counter.Mono + Convert.ToInt32(valuepage);
                }
                catch
                {
                }
                try
                {
                    begin = htmlpage1.IndexOf("A4-Tipo personalizado 5</p></td><td><p>") + ("A4-Tipo personalizado 5</p></td><td><p>").Length;
                    end = htmlpage1.IndexOf("</p></td>", begin);
                    valuepage = htmlpage1.Substring(begin, end - begin).Replace(" ", "");
                    counter.Mono = counter.Mono + Convert.ToInt32(valuepage);
                }
                catch
                {
                }
                try
                {
                    begin = htmlpage1.IndexOf("A4-Tipo personalizado 6</p></td><td><p>") + ("A4-Tipo personalizado 6</p></td><td><p>").Length;
                    end = htmlpage1.IndexOf("</p></td>", begin);
                    valuepage = htmlpage1.Substring(begin, end - begin).Replace(" ", "");
                    counter.Mono = counter.Mono + Convert.ToInt32(valuepage);
                }
                catch
                {
                }
                try
                {
                    begin = htmlpage1.IndexOf("A4-Tipo personalizado 2</p></td><td><p>") + ("A4-Tipo personalizado 2</p></td><td><p>").Length;
                    end = htmlpage1.IndexOf("</p></td>", begin);
                    valuepage = htmlpage1.Substring(begin, end - begin).Replace(" ", "");
                    counter.Mono = counter.Mono + Convert.ToInt32(valuepage);
                }
                catch
                {
                }
                try
                {
                    begin = htmlpage1.IndexOf("A4-Etiquetas</p></td><td><p>") + ("A4-Etiquetas</p></td><td><p>").Length;
                    end = htmlpage1.IndexOf("</p></td>", begin);
                    valuepage = htmlpage1.Substring(begin, end - begin).Replace(" ", "");
                    counter.Mono = counter.Mono + Convert.ToInt32(valuepage);
                }
                catch
                {
                }
                try
                {
                    begin = htmlpage1.IndexOf("A4-Timbrado</p></td><td><p>") + ("A4-Timbrado</p></td><td><p>").Length;
                    end = htmlpage1.IndexOf("</p></td>", begin);
                    valuepage = htmlpage1.Substring(begin, end - begin).Replace(" ", "");
                    counter.Mono = counter.Mono + Convert.ToInt32(valuepage);
                }
                catch
                {
                }
                try
                {
                    // This short fragment matches the first row in the mono block whose label ends
                    // with it, wherever that row sits in the block.
                    begin = htmlpage1.IndexOf("ncia</p></td><td><p>") + ("ncia</p></td><td><p>").Length;
                    end = htmlpage1.IndexOf("</p></td>", begin);
                    valuepage = htmlpage1.Substring(begin, end - begin).Replace(" ", "");
                    counter.Mono = counter.Mono + Convert.ToInt32(valuepage);
                }
                catch
                {
                }
                // The color block mirrors the mono additions above, each optional except the
                // plain-paper base value.
                if (htmlpage2 != "")
                {
                    begin = htmlpage2.IndexOf("A4-Papel comum</p></td><td><p>") + ("A4-Papel comum</p></td><td><p>").Length;
                    end = htmlpage2.IndexOf("</p></td>", begin);
                    valuepage = htmlpage2.Substring(begin, end - begin).Replace(" ", "");
                    counter.Color = Convert.ToInt32(valuepage);
                    try
                    {
                        begin = htmlpage2.IndexOf("A4-Tipo personalizado 1</p></td><td><p>") + ("A4-Tipo personalizado 1</p></td><td><p>").Length;
                        end = htmlpage2.IndexOf("</p></td>", begin);
                        valuepage = htmlpage2.Substring(begin, end - begin).Replace(" ", "");
                        counter.Color = counter.Color + Convert.ToInt32(valuepage);
                    }
                    catch
                    {
                    }
                    try
                    {
                        begin = htmlpage2.IndexOf("A4-Tipo personalizado 2</p></td><td><p>") + ("A4-Tipo personalizado 2</p></td><td><p>").Length;
                        end = htmlpage2.IndexOf("</p></td>", begin);
                        valuepage = htmlpage2.Substring(begin, end - begin).Replace(" ", "");
                        counter.Color = counter.Color + Convert.ToInt32(valuepage);
                    }
                    catch
                    {
                    }
                    try
                    {
                        begin = htmlpage2.IndexOf("A4-Tipo personalizado 3</p></td><td><p>") + ("A4-Tipo personalizado 3</p></td><td><p>").Length;
                        end = htmlpage2.IndexOf("</p></td>", begin);
                        valuepage = htmlpage2.Substring(begin, end - begin).Replace(" ", "");
                        counter.Color = counter.Color + Convert.ToInt32(valuepage);
                    }
                    catch
                    {
                    }
                    try
                    {
                        begin = htmlpage2.IndexOf("A4-Tipo personalizado 4</p></td><td><p>") + ("A4-Tipo personalizado 4</p></td><td><p>").Length;
                        end = htmlpage2.IndexOf("</p></td>", begin);
                        valuepage = htmlpage2.Substring(begin, end - begin).Replace(" ", "");
                        counter.Color = counter.Color + Convert.ToInt32(valuepage);
                    }
                    catch
                    {
                    }
                    try
                    {
                        begin = htmlpage2.IndexOf("A4-Tipo personalizado 5</p></td><td><p>") + ("A4-Tipo personalizado 5</p></td><td><p>").Length;
                        end = htmlpage2.IndexOf("</p></td>", begin);
                        valuepage = htmlpage2.Substring(begin, end - begin).Replace(" ", "");
                        counter.Color = counter.Color + Convert.ToInt32(valuepage);
                    }
                    catch
                    {
                    }
                    try
                    {
                        begin = htmlpage2.IndexOf("A4-Tipo personalizado 6</p></td><td><p>") + ("A4-Tipo personalizado 6</p></td><td><p>").Length;
                        end = htmlpage2.IndexOf("</p></td>", begin);
                        valuepage = htmlpage2.Substring(begin, end - begin).Replace(" ", "");
                        counter.Color = counter.Color + Convert.ToInt32(valuepage);
                    }
                    catch
                    {
                    }
                    try
                    {
                        begin = htmlpage2.IndexOf("A4-Etiquetas</p></td><td><p>") + ("A4-Etiquetas</p></td><td><p>").Length;
                        end = htmlpage2.IndexOf("</p></td>", begin);
                        valuepage = htmlpage2.Substring(begin, end - begin).Replace(" ", "");
                        counter.Color = counter.Color + Convert.ToInt32(valuepage);
                    }
                    catch
                    {
                    }
                    try
                    {
                        begin = htmlpage2.IndexOf("A4-Timbrado</p></td><td><p>") + ("A4-Timbrado</p></td><td><p>").Length;
                        end = htmlpage2.IndexOf("</p></td>", begin);
                        valuepage = htmlpage2.Substring(begin, end - begin).Replace(" ", "");
                        counter.Color = counter.Color + Convert.ToInt32(valuepage);
                    }
                    catch
                    {
                    }
                    try
                    {
                        // The same short-fragment match as in the mono block: the first color row
                        // whose label ends this way.
                        begin = htmlpage2.IndexOf("ncia</p></td><td><p>") + ("ncia</p></td><td><p>").Length;
                        end = htmlpage2.IndexOf("</p></td>", begin);
                        valuepage = htmlpage2.Substring(begin, end - begin).Replace(" ", "");
                        counter.Color = counter.Color + Convert.ToInt32(valuepage);
                    }
                    catch
                    {
                    }
                    // Mono and Color are summed into Total only when color data exists. Otherwise
                    // Total equals Mono.
                    counter.Total = counter.Mono + counter.Color;
                }
                else
                    counter.Total = counter.Mono;
                // A4 is reported only when the summed total is positive.
                if (counter.Total > 0) lstcounters.Add(counter);
            }
            catch
            {
            }
            #endregion
            #region A5
            try
            {
                // A5 sums only plain paper and custom type 6, in each of the two blocks.
                begin = htmlpage1.IndexOf("A5-Papel comum</p></td><td><p>") + ("A5-Papel comum</p></td><td><p>").Length;
                end = htmlpage1.IndexOf("</p></td>", begin);
                string valuepage = htmlpage1.Substring(begin, end - begin).Replace(" ", "");
                Counter counter = new Counter();
                counter.DateTimeRead = DateTime.Now;
                counter.Type = CounterType.A5;
                counter.Mono = Convert.ToInt32(valuepage);
                try
                {
                    begin = htmlpage1.IndexOf("A5-Tipo personalizado 6</p></td><td><p>") + ("A5-Tipo personalizado 6</p></td><td><p>").Length;
                    end = htmlpage1.IndexOf("</p></td>", begin);
                    valuepage = htmlpage1.Substring(begin, end - begin).Replace(" ", "");
                    counter.Mono = counter.Mono + Convert.ToInt32(valuepage);
                }
                catch
                {
                }
                // Without a color block, the A5 total is its mono sum alone.
                if (htmlpage2 != "")
                {
                    begin = htmlpage2.IndexOf("A5-Papel comum</p></td><td><p>") + ("A5-Papel comum</p></td><td><p>").Length;
                    end = htmlpage2.IndexOf("</p></td>", begin);
                    valuepage = htmlpage2.Substring(begin, end - begin).Replace(" ", "");
                    counter.Color = Convert.ToInt32(valuepage);
                    try
                    {
                        begin = htmlpage2.IndexOf("A5-Tipo personalizado 6</p></td><td><p>") + ("A5-Tipo personalizado 6</p></td><td><p>").Length;
                        end = htmlpage2.IndexOf("</p></td>", begin);
                        valuepage = htmlpage2.Substring(begin, end - begin).Replace(" ", "");
                        counter.Color = counter.Color + Convert.ToInt32(valuepage);
                    }
                    catch
                    {
                    }
                    counter.Total = counter.Mono + counter.Color;
                }
                else
                    counter.Total = counter.Mono;
                // A5 is reported only when its total is positive.
                if (counter.Total > 0) lstcounters.Add(counter);
            }
            catch
            {
            }
            #endregion
            #region Ofício
            try
            {
                // Anchors on the tail of the size name, so the accented letter before it does not
                // have to match.
                begin = htmlpage1.IndexOf("cio-Papel comum</p></td><td><p>") + ("cio-Papel comum</p></td><td><p>").Length;
                end = htmlpage1.IndexOf("</p></td>", begin);
                string valuepage = htmlpage1.Substring(begin, end - begin).Replace(" ", "");
                Counter counter = new Counter();
                counter.DateTimeRead = DateTime.Now;
                counter.Type = CounterType.Oficio;
                counter.Mono = Convert.ToInt32(valuepage);
                try
                {
                    // Custom type 6 is the only optional addition for this size, in both the mono
                    // and color blocks.
                    begin = htmlpage1.IndexOf("cio-Tipo personalizado 6</p></td><td><p>") + ("cio-Tipo personalizado 6</p></td><td><p>").Length;
                    end = htmlpage1.IndexOf("</p></td>", begin);
                    valuepage = htmlpage1.Substring(begin, end - begin).Replace(" ", "");
                    counter.Mono = counter.Mono + Convert.ToInt32(valuepage);
                }
                catch
                {
                }
                if (htmlpage2 != "")
                {
                    begin = htmlpage2.IndexOf("cio-Papel comum</p></td><td><p>") + ("cio-Papel comum</p></td><td><p>").Length;
                    end = htmlpage2.IndexOf("</p></td>", begin);
                    valuepage = htmlpage2.Substring(begin, end - begin).Replace(" ", "");
                    counter.Color = Convert.ToInt32(valuepage);
                    try
                    {
                        begin = htmlpage2.IndexOf("cio-Tipo personalizado 6</p></td><td><p>") + ("cio-Tipo personalizado 6</p></td><td><p>").Length;
                        end = htmlpage2.IndexOf("</p></td>", begin);
                        valuepage = htmlpage2.Substring(begin, end - begin).Replace(" ", "");
                        counter.Color = counter.Color + Convert.ToInt32(valuepage);
                    }
                    catch
                    {
                    }
                    // Total is mono plus color. If the plain-paper color value fails to parse, the
                    // whole Oficio counter is dropped by the outer catch.
                    counter.Total = counter.Mono + counter.Color;
                }
                else
                    counter.Total = counter.Mono;
                // Added without a zero check, like A3.
                lstcounters.Add(counter);
            }
            catch
            {
            }
            #endregion
            #region Executive
            try
            {
                // Executive follows the same pattern as A5: plain paper plus optional custom type
                // 6, in each block.
                begin = htmlpage1.IndexOf("Executivo-Papel comum</p></td><td><p>") + ("Executivo-Papel comum</p></td><td><p>").Length;
                end = htmlpage1.IndexOf("</p></td>", begin);
                string valuepage = htmlpage1.Substring(begin, end - begin).Replace(" ", "");
                Counter counter = new Counter();
                counter.DateTimeRead = DateTime.Now;
                counter.Type = CounterType.Executive;
                counter.Mono = Convert.ToInt32(valuepage);
                try
                {
                    begin = htmlpage1.IndexOf("Executivo-Tipo personalizado 6</p></td><td><p>") + ("Executivo-Tipo personalizado 6</p></td><td><p>").Length;
                    end = htmlpage1.IndexOf("</p></td>", begin);
                    valuepage = htmlpage1.Substring(begin, end - begin).Replace(" ", "");
                    counter.Mono = counter.Mono + Convert.ToInt32(valuepage);
                }
                catch
                {
                }
                if (htmlpage2 != "")
                {
                    begin = htmlpage2.IndexOf("Executivo-Papel comum</p></td><td><p>") + ("Executivo-Papel comum</p></td><td><p>").Length;
                    end = htmlpage2.IndexOf("</p></td>", begin);
                    valuepage = htmlpage2.Substring(begin, end - begin).Replace(" ", "");
                    counter.Color = Convert.ToInt32(valuepage);
                    try
                    {
                        begin = htmlpage2.IndexOf("Executivo-Tipo personalizado 6</p></td><td><p>") + ("Executivo-Tipo personalizado 6</p></td><td><p>").Length;
                        end = htmlpage2.IndexOf("</p></td>", begin);
                        valuepage = htmlpage2.Substring(begin, end - begin).Replace(" ", "");
                        counter.Color = counter.Color + Convert.ToInt32(valuepage);
                    }
                    catch
                    {
                    }
                    counter.Total = counter.Mono + counter.Color;
                }
                else
                    counter.Total = counter.Mono;
                // Added without a zero check, like A3.
                lstcounters.Add(counter);
            }
            catch
            {
            }
            #endregion
            #region Letter
            try
            {
                // Letter follows the same pattern: plain paper plus optional custom type 6, in
                // each block.
                begin = htmlpage1.IndexOf("Carta-Papel comum</p></td><td><p>") + ("Carta-Papel comum</p></td><td><p>").Length;
                end = htmlpage1.IndexOf("</p></td>", begin);
                string valuepage = htmlpage1.Substring(begin, end - begin).Replace(" ", "");
                Counter counter = new Counter();
                counter.DateTimeRead = DateTime.Now;
                counter.Type = CounterType.Letter;
                counter.Mono = Convert.ToInt32(valuepage);
                try
                {
                    begin = htmlpage1.IndexOf("Carta-Tipo personalizado 6</p></td><td><p>") + ("Carta-Tipo personalizado 6</p></td><td><p>").Length;
                    end = htmlpage1.IndexOf("</p></td>", begin);
                    valuepage = htmlpage1.Substring(begin, end - begin).Replace(" ", "");
                    counter.Mono = counter.Mono + Convert.ToInt32(valuepage);
                }
                catch
                {
                }
                if (htmlpage2 != "")
                {
                    begin = htmlpage2.IndexOf("Carta-Papel comum</p></td><td><p>") + ("Carta-Papel comum</p></td><td><p>").Length;
                    end = htmlpage2.IndexOf("</p></td>", begin);
                    valuepage = htmlpage2.Substring(begin, end - begin).Replace(" ", "");
                    counter.Color = Convert.ToInt32(valuepage);
                    try
                    {
                        begin = htmlpage2.IndexOf("Carta-Tipo personalizado 6</p></td><td><p>") + ("Carta-Tipo personalizado 6</p></td><td><p>").Length;
                        end = htmlpage2.IndexOf("</p></td>", begin);
                        valuepage = htmlpage2.Substring(begin, end - begin).Replace(" ", "");
                        counter.Color = counter.Color + Convert.ToInt32(valuepage);
                    }
                    catch
                    {
                    }
                    counter.Total = counter.Mono + counter.Color;
                }
                else
                    counter.Total = counter.Mono;
                // Added without a zero check, like A3.
                lstcounters.Add(counter);
            }
            catch
            {
            }
            #endregion
            #endregion

            #region duplex
            try
            {

                // Duplex searches the whole page, not htmlCounters. It finds the sheet-count
                // heading, then its used-pages row, then that row's value cell.
                begin = html.ToLower().IndexOf("contagem folhas de m");
                begin = html.ToLower().IndexOf("ginas usadas", begin);
                // 16 is the length of "</p></td><td><p>", so begin lands on the first character of
                // the value.
                begin = html.ToLower().IndexOf("</p></td><td><p>", begin) + 16;
                end = html.ToLower().IndexOf("</p></td>", begin);
                // Positions found in the lowercased copy are applied to the original text. This
                // relies on lowercasing keeping every character at the same index.
                string paginas = html.Substring(begin, end - begin).Replace(" ", "");
                int paginasint = Convert.ToInt32(paginas);
                // The duplex sides value is the first "lados selecionados" match anywhere on the
                // page. Its search does not start from the sheet section found above.
                begin = html.ToLower().IndexOf("lados selecionados");
                begin = html.ToLower().IndexOf("</p></td><td><p>", begin) + 16;
                end = html.ToLower().IndexOf("</p></td>", begin);
                string ladosDuplex = html.Substring(begin, end - begin).Replace(" ", "");
                int ladosDuplexint = Convert.ToInt32(ladosDuplex);
                // A duplex counter is produced only when the selected sides exceed the sheet
                // count. Otherwise the thrown exception is swallowed just below, and no Duplex
                // entry is added.
                if (ladosDuplexint > paginasint)
                {
                    Counter counter = new Counter(CounterType.Duplex);
                    // For example, 1000 sides on 800 sheets gives (1000 - 800) * 2 = 400.
                    counter.Total = (ladosDuplexint - paginasint) * 2;
                    lstcounters.Add(counter);
                }
                else
                    throw new Exception("Valores inválidos para calculo de contador duplex.");

            }
            catch
            {
            }
            #endregion
            #region Digitalização
            try
            {
                // Scan also searches the whole page: the scan-usage heading, then the next "rede"
                // label after it, then that row's value cell.
                begin = html.ToLower().IndexOf("uso de digitaliza");
                begin = html.ToLower().IndexOf("rede", begin);
                begin = html.ToLower().IndexOf("</p></td><td><p>", begin) + 16;
                end = html.ToLower().IndexOf("</p></td>", begin);
                string digitalizacoes = html.Substring(begin, end - begin).Replace(" ", "");
                Counter counter = new Counter(CounterType.Scan);
                // A scan total of 0 is still added. Only a parse or search failure leaves it out.
                counter.Total = Convert.ToInt32(digitalizacoes);
                lstcounters.Add(counter);


            }
            catch
            {
            }
            #endregion
            // The list is never null. It may be empty, and its order follows the section order
            // above.
            return lstcounters;
        }

        

        /// <summary>
        /// Reads the selected option of the first &lt;SELECT&gt; on the page and maps its text to a
        /// Device.Language value. Text that matches none of the three names gives Unknown. A page
        /// with no select element makes Substring throw, since begin is then -1.
        /// </summary>
        private Device.Language GetLanguageHtmlParser(string html)
        {
            int begin = html.IndexOf("<SELECT NAME=");
            int end = html.IndexOf("</SELECT>", begin);
            string htmlMenu = html.Substring(begin, end - begin);
            begin = htmlMenu.IndexOf("<OPTION SELECTED VALUE=");
            end = htmlMenu.IndexOf("</OPTION>", begin);
            string htmlLanguage = htmlMenu.Substring(begin, end - begin);
            // The comparison uses "> 0" rather than ">= 0". That is enough here, because
            // htmlLanguage always starts with "<OPTION", so a language name can never be found at
            // index 0.
            if (htmlLanguage.ToLower().IndexOf("english") > 0)
                return Device.Language.EN_EN;
            else if (htmlLanguage.ToLower().IndexOf("español") > 0)
                return Device.Language.ES_ES;
            else if (htmlLanguage.ToLower().IndexOf("português") > 0)
                return Device.Language.PT_BR;
            else
                return Device.Language.Unknown;
        }

        /// <summary>
        /// Logs in and fetches the statistics page with two separate TCP connections. The second
        /// request depends on the session values parsed from the first reply, so the order of the
        /// two steps is fixed. The raw response to the second request, headers included, is
        /// returned.
        /// </summary>
        private string DoAuth(string ip)
        {
            string httppost = "";
            // The password is escaped with Uri.EscapeDataString, so characters such as '&' or '='
            // cannot split the form fields.
            string postbody = "login_type=password_only&goto=%2Fcgi-bin%2Fdynamic%2Freports_and_information.html&accid=13&password=" + Uri.EscapeDataString(_httpPass ?? "");

            StringBuilder packetbuild = new StringBuilder();
            packetbuild.Append("POST /cgi-bin/posttest/printer/login.html HTTP/1.1\r\n");
            packetbuild.Append("Accept: image/jpeg, application/x-ms-application, image/gif, application/xaml+xml, image/pjpeg, application/x-ms-xbap, application/vnd.ms-excel, application/vnd.ms-powerpoint, application/msword, application/x-shockwave-flash, */*\r\n");
            packetbuild.Append("Referer: http://" + ip + "/cgi-bin/dynamic/printer/login.html?login_type=password_only&accid=13&goto=%2Fcgi%2Dbin%2Fdynamic%2Freports_and_information.html\r\n");
            packetbuild.Append("Accept-Language: pt-BR\r\n");
            packetbuild.Append("Content-Type: application/x-www-form-urlencoded\r\n");
            packetbuild.Append("User-Agent: Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 6.1; Trident/4.0; GTB6; SLCC2; .NET CLR 2.0.50727; .NET CLR 3.5.30729; .NET CLR 3.0.30729; Media Center PC 6.0; OfficeLiveConnector.1.4; OfficeLivePatch.1.3; InfoPath.2; FDM; MS-RTC LM 8; MS-RTC EA 2) chromeframe/5.0.342.0\r\n");
            packetbuild.Append("Accept-Encoding: gzip, deflate\r\n");
            packetbuild.Append("Host: " + ip + "\r\n");
            // Content-Length counts UTF-8 bytes, not characters. That matches the encoding used to
            // send the request, so a non-ASCII password still gets the right length.
            packetbuild.Append("Content-Length: " + Encoding.UTF8.GetByteCount(postbody) + "\r\n");
            packetbuild.Append("Connection: Keep-Alive\r\n");
            packetbuild.Append("Cache-Control: no-cache\r\n");
            // The empty line ends the header block. The form body follows it directly.
            packetbuild.Append("\r\n");
            packetbuild.Append(postbody);

            httppost = packetbuild.ToString();

            byte[] httppostarray = new byte[httppost.Length];
            httppostarray = System.Text.Encoding.UTF8.GetBytes(httppost);

            // The reply is searched as plain text. Only the cookie values inside it are used.
            string result = SendPacket(httppostarray, ip, 80);

            // Takes each value up to the next semicolon. If "session_id=" is missing, begin
            // becomes 10 and the text cut from there is sent as the cookie, or Substring throws,
            // and the exception propagates to GetCountersList.
            int begin = result.IndexOf("session_id=") + "session_id=".Length;
            int end = result.IndexOf(";", begin);
            string sessionid = result.Substring(begin, end - begin);

            // session_key is cut out the same way. Both values are reused below, in the Referer
            // and in the Cookie header.
            begin = result.IndexOf("session_key=") + "session_key=".Length;
            end = result.IndexOf(";", begin);
            string sessionkey = result.Substring(begin, end - begin);

            packetbuild = new StringBuilder();
            // A GET request with no body, so no Content-Length or Content-Type header is sent.
            // Authentication rests entirely on the Cookie header below.
            packetbuild.Append("GET /cgi-bin/dynamic/printer/config/reports/devicestatistics.html HTTP/1.1\r\n");
            packetbuild.Append("Accept: image/jpeg, application/x-ms-application, image/gif, application/xaml+xml, image/pjpeg, application/x-ms-xbap, application/vnd.ms-excel, application/vnd.ms-powerpoint, application/msword, application/x-shockwave-flash, */*\r\n");
            packetbuild.Append("Referer: http://" + ip + "/cgi-bin/dynamic/reports_and_information.html?sessionid=" + sessionid + "&sessionkey=" + sessionkey + "\r\n");
            packetbuild.Append("Accept-Language: pt-BR\r\n");
            packetbuild.Append("User-Agent: Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 6.1; Trident/4.0; GTB6; SLCC2; .NET CLR 2.0.50727; .NET CLR 3.5.30729; .NET CLR 3.0.30729; Media Center PC 6.0; OfficeLiveConnector.1.4; OfficeLivePatch.1.3; InfoPath.2; FDM; MS-RTC LM 8; MS-RTC EA 2) chromeframe/5.0.342.0\r\n");
            packetbuild.Append("Accept-Encoding: gzip, deflate\r\n");
            packetbuild.Append("Host: " + ip + "\r\n");
            packetbuild.Append("Connection: Keep-Alive\r\n");
            // Both session values are sent back as cookies. This request is sent on a new
            // connection, so the cookies are what tie it to the login.
            packetbuild.Append("Cookie: session_id=" + sessionid + "; session_key=" + sessionkey + "\r\n");
            packetbuild.Append("\r\n");
            

            httppost = packetbuild.ToString();

            httppostarray = new byte[httppost.Length];
            httppostarray = System.Text.Encoding.UTF8.GetBytes(httppost);

            // The whole response, status line and headers included, is handed to the parser.
            result = SendPacket(httppostarray, ip, 80);
            return result;
        }



        /// <summary>
        /// Sends one request over a new IPv4 TCP connection and returns everything received,
        /// decoded as ASCII. Connection and send failures are rethrown as plain Exception with the
        /// host and port in the message, so the original exception type is lost.
        /// </summary>
        public string SendPacket(byte[] packet, string ipAddressDestination, int port)
        {
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream,
                      ProtocolType.Tcp);
            // Each receive call waits at most 10 seconds. A receive that times out ends the read
            // loop below.
            socket.ReceiveTimeout = 10000;
            socket.DontFragment = true;

            // IPAddress.Parse throws FormatException for anything other than an address literal.
            // This happens before the connection attempt and is not wrapped like the errors below.
            IPEndPoint ep =  new IPEndPoint(IPAddress.Parse(ipAddressDestination), port);

           

            try
            {
                socket.Connect(ipAddressDestination, port);
            }
            catch (Exception ex)
            {
                throw new Exception("Falha ao se conectar ao host " + ipAddressDestination + ":" + port + ". " + ex.Message);
            }

            try
            {
                // The socket is already connected, so this call delivers the bytes to the same
                // peer that Connect reached.
                socket.SendTo(packet, SocketFlags.None, ep);
            }
            catch (Exception ex)
            {
                throw new Exception("Falha ao enviar pacote ao host " + ipAddressDestination + ":" + port + ". " + ex.Message);
            }

            EndPoint senderRemote = new IPEndPoint(IPAddress.Any, 0);
            string pack = "";
            // Each read takes at most 10240 bytes. Longer responses arrive across several loop
            // passes, appended in order.
            byte[] receivedPacket = new byte[10240];


            int len = 0;
            // Reading stops when the peer closes the connection (a read returns 0) or when a read
            // throws, for example on the receive timeout.
            do
            {
                try
                {
                    len = socket.ReceiveFrom(receivedPacket, ref senderRemote);
                    // Encoding.ASCII turns every byte above 127 into a question mark. This is why
                    // the parser anchors on unaccented fragments of the labels.
                    pack = pack + Encoding.ASCII.GetString(receivedPacket, 0, len);
                }
                catch
                {
                    // Any receive error, the timeout included, ends the loop and keeps the data
                    // read so far instead of failing.
                    len = 0;
                }
            } while (len != 0);

            try
            {
                // Errors while closing are ignored, so the text already received is always
                // returned.
                socket.Close();
            }
            catch
            {
            }
            return pack;
        }

       

        #endregion

        
    }

    
}
