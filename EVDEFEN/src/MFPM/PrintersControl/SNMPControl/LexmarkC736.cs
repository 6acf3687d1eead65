/*
 * Scrapes usage counters from a printer's built-in web pages over HTTP. GetCountersList first
 * fetches the general settings page and reads which interface language is selected there. It then
 * fetches the device statistics page and passes it to the parser for that language; only English,
 * Spanish and Portuguese are handled. Each parser cuts out a side-count table and takes each
 * number by plain string search: the text between a fixed label and the next closing cell tag,
 * with spaces stripped, converted to an int. Every counter is read inside its own try block, so a
 * missing or malformed value drops only that counter from the returned list.
 */
using System;
using System.Collections.Generic;
using HtmlAgilityPack;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    /// <summary>
    /// Construction only stores strings; no request is made until GetCountersList is called, and
    /// nothing is kept between calls.
    /// </summary>
    public class LexmarkC736 : ILexmarkCounterBehavior
    {
        /// <summary>
        /// Used as the host part of both URLs and quoted in the exception messages of
        /// GetCountersList.
        /// </summary>
        string _ipAddress;
        string _httpUser;
        string _httpPass;
        string _urlGeneralSettings;
        string _urlDeviceStatistics;

        /// <summary>
        /// Parameter order is ip, password, user, while HttpInspector takes user before password,
        /// so positional callers must not swap the two.
        /// </summary>
        public LexmarkC736(string ip, string httpPass, string httpUser)
        {
            _httpPass = httpPass;
            _httpUser = httpUser;
            _ipAddress = ip;
            // Both URLs are fixed here from the address, and nothing in the class rebuilds them
            // afterwards.
            _urlGeneralSettings = "http://" + _ipAddress + "/cgi-bin/dynamic/config/gen/general.html";
            _urlDeviceStatistics = "http://" + _ipAddress + "/cgi-bin/dynamic/config/reports/devicestatistics.html";
        }

        /// <summary>
        /// Leaves both credentials null; they are handed unchanged to each HttpInspector that
        /// GetCountersList creates.
        /// </summary>
        public LexmarkC736(string ip)
        {
            _httpPass = null;
            _httpUser = null;
            _ipAddress = ip;
            _urlGeneralSettings = "http://" + _ipAddress + "/cgi-bin/dynamic/config/gen/general.html";
            _urlDeviceStatistics = "http://" + _ipAddress + "/cgi-bin/dynamic/config/reports/devicestatistics.html";
        }

        /// <summary>
        /// Makes two requests per call in a fixed order: the settings page must come first because
        /// the language selected there decides which parser reads the statistics page. Request
        /// failures and language-detection exceptions are not caught here and reach the caller. A
        /// parser can also return a short or empty list without any error.
        /// </summary>
        public List<Counter> GetCountersList()
        {
            /* Verificar se o contador será adquirido da interface HTML */
            HttpInspector httpInspector = new HttpInspector(_urlGeneralSettings, _httpUser, _httpPass); //Página principal de configurações da impressora@admin
            // The general settings page, and the statistics page for the English and Portuguese
            // parsers, are lowercased, so their markers are written in lower case. The Spanish
            // parser's labels are mixed-case, so it gets the statistics page as served.
            string html = httpInspector.RequestHTML().ToLower();
            // Detection runs on the lowercased settings page, which matches the lowercase markers
            // in GetLanguageHtmlParser.
            Device.Language systemLanguage = GetLanguageHtmlParser(html);
            if (systemLanguage == Device.Language.Unknown)
                throw new Exception("Não será possível realizar o parser para buscar a lista de contadores porque a página HMTL do dispositivo " + _ipAddress + " encontra-se em linguagem nao homologada.");
            // A new inspector is built for the second URL with the same credentials as the first
            // request.
            httpInspector = new HttpInspector(_urlDeviceStatistics, _httpUser, _httpPass); //Página de estatísticas dos contadores da impressora@admin
            string statisticsPage = httpInspector.RequestHTML();
            html = statisticsPage.ToLower();
            switch (systemLanguage)
            {
                case Device.Language.EN_EN:
                    return GetCountersListHtmlParserInEnglish(html);
                case Device.Language.ES_ES:
                    return GetCountersListHtmlParserInEspanol(statisticsPage);
                case Device.Language.PT_BR:
                    return GetCountersListHtmlParserInPortuguese(html);
                default:
                    throw new Exception("Não será possível realizar o parser para buscar a lista de contadores porque a página HMTL do dispositivo " + _ipAddress + " encontra-se em linguagem nao homologada.");
            }
        }

        /// <summary>
        /// Returns at most seven counters, in block order: General, Print, FaxReceived, Copy, A3,
        /// A4, Scan. Each appears only if its own block succeeded. The table cut below is outside
        /// any try. If "contagem lados de" is missing, IndexOf returns -1, and the next IndexOf
        /// with start -1 throws out to the caller.
        /// </summary>
        private List<Counter> GetCountersListHtmlParserInPortuguese(string html)
        {
            List<Counter> countersList = new List<Counter>();
            int indexStart = html.IndexOf("contagem lados de");
            int indexEnd = html.IndexOf("</table>", indexStart);
            // htmlTable runs from the label to the first "</table>" after it. Every block except
            // Scan searches only inside this slice.
            string htmlTable = html.Substring(indexStart, indexEnd - indexStart);

            #region Get General Total Counter

            try
            {
                // Adding the marker length moves the index past the label to the first character
                // of the value cell. If the label is absent, IndexOf gives -1, so the index
                // becomes the marker length minus one inside htmlTable rather than failing at this
                // step.
                indexStart = htmlTable.IndexOf("lados selecionados</p></td><td><p>") + "lados selecionados</p></td><td><p>".Length;
                indexEnd = htmlTable.IndexOf("</p></td>", indexStart);
                // The value is the text up to the next "</p></td>" with spaces removed, so "12
                // 345" becomes 12345. Any other separator left in it, such as a dot or comma,
                // makes Convert.ToInt32 throw, and the catch drops this counter.
                string val = htmlTable.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");
                Counter counter = new Counter(CounterType.General);
                counter.Total = Convert.ToInt32(val);
                countersList.Add(counter);
            }
            catch { }

            #endregion

            #region Get Print Counters

            try
            {
                // The print slice stops at the next fax heading, so its first "total" row is the
                // print total rather than a later section's.
                indexStart = htmlTable.IndexOf("<b>imprimir</b></p></td>");
                indexEnd = htmlTable.IndexOf("fax</b></p>", indexStart);
                string htmlTableAux = htmlTable.Substring(indexStart, indexEnd - indexStart);
                indexStart = htmlTableAux.IndexOf("total</p></td><td><p>") + "total</p></td><td><p>".Length;
                indexEnd = htmlTableAux.IndexOf("</p></td>", indexStart);
                string val = htmlTableAux.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");
                Counter counter = new Counter(CounterType.Print);
                counter.Total = Convert.ToInt32(val);
                countersList.Add(counter);
            }
            catch { }

            #endregion

            #region Get FaxReceived Counters

            try
            {
                // The fax slice ends at the next heading containing "pia", which bounds it before
                // the copy section's rows.
                indexStart = htmlTable.IndexOf("<b>fax</b></p></td>");
                indexEnd = htmlTable.IndexOf("pia</b></p>", indexStart);
                string htmlTableAux = htmlTable.Substring(indexStart, indexEnd - indexStart);
                indexStart = htmlTableAux.IndexOf("total</p></td><td><p>") + "total</p></td><td><p>".Length;
                indexEnd = htmlTableAux.IndexOf("</p></td>", indexStart);
                string val = htmlTableAux.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");
                Counter counter = new Counter(CounterType.FaxReceived);
                counter.Total = Convert.ToInt32(val);
                countersList.Add(counter);
            }
            catch { }

            #endregion
            #region Get Copy Counters

            try
            {
                indexStart = htmlTable.IndexOf("pia</b></p></td>");
                // No heading follows the copy section, so the slice ends 60 characters past its
                // first "total</p></td>". That text is 14 characters and "<td><p>" adds 7, which
                // leaves 39 for the number and its closing tag. If those 60 characters run past
                // the end of htmlTable, Substring throws and the copy counter is dropped.
                indexEnd = htmlTable.IndexOf("total</p></td>", indexStart) + 60;
                string htmlTableAux = htmlTable.Substring(indexStart, indexEnd - indexStart);
                indexStart = htmlTableAux.IndexOf("total</p></td><td><p>") + "total</p></td><td><p>".Length;
                indexEnd = htmlTableAux.IndexOf("</p></td>", indexStart);
                string val = htmlTableAux.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");
                Counter counter = new Counter(CounterType.Copy);
                counter.Total = Convert.ToInt32(val);
                countersList.Add(counter);
            }
            catch { }

            #endregion

            #region Get Paper and Print Format Counters

            try
            {
                // A3 and A4 each take the first plain-paper row for that size anywhere in the
                // table. Each is stored as a single Total with no mono/colour split.
                indexStart = htmlTable.IndexOf("a3-papel comum</p></td><td><p>") + "a3-papel comum</p></td><td><p>".Length;
                indexEnd = htmlTable.IndexOf("</p></td>", indexStart);
                string val = htmlTable.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");
                Counter counter = new Counter(CounterType.A3);
                counter.Total = Convert.ToInt32(val);
                countersList.Add(counter);
            }
            catch { }

            try
            {
                indexStart = htmlTable.IndexOf("a4-papel comum</p></td><td><p>") + "a4-papel comum</p></td><td><p>".Length;
                indexEnd = htmlTable.IndexOf("</p></td>", indexStart);
                string val = htmlTable.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");
                Counter counter = new Counter(CounterType.A4);
                counter.Total = Convert.ToInt32(val);
                countersList.Add(counter);
            }
            catch { }

            #endregion

            #region Get Scan Counters

            try
            {
                // The search starts from whatever indexStart the A4 block left, which is an offset
                // inside htmlTable. It is applied to the whole page rather than the slice, so the
                // matched "rede" cell can lie outside the side-count table.
                indexStart = html.ToLower().IndexOf("rede</p></td><td><p>", indexStart) + "rede</p></td><td><p>".Length;
                indexEnd = html.ToLower().IndexOf("</p></td>", indexStart);
                string val = html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");
                Counter counter = new Counter(CounterType.Scan);
                counter.Total = Convert.ToInt32(val);
                countersList.Add(counter);
            }
            catch { }

            #endregion

            // The list is empty, with no exception, when every block failed.
            return countersList;
        }

        /// <summary>
        /// Produces at most three counters: General, Print with a mono/colour split, and A4 summed
        /// from the mono and colour sections. There are no fax, copy or scan blocks. As in the
        /// Portuguese parser, a missing "media side count" label throws out of the method before
        /// any counter is read.
        /// </summary>
        private List<Counter> GetCountersListHtmlParserInEnglish(string html)
        {
            List<Counter> countersList = new List<Counter>();
            int indexStart = html.IndexOf("media side count");
            int indexEnd = html.IndexOf("</table>", indexStart);
            string htmlTable = html.Substring(indexStart, indexEnd - indexStart);

            #region Get General Total Counter

            try
            {
                // General is the first "picked sides" value cell inside the media side count
                // table.
                indexStart = htmlTable.IndexOf("picked sides</p></td><td><p>") + "picked sides</p></td><td><p>".Length;
                indexEnd = htmlTable.IndexOf("</p></td>", indexStart);
                string val = htmlTable.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");
                Counter counter = new Counter(CounterType.General);
                counter.Total = Convert.ToInt32(val);
                countersList.Add(counter);
            }
            catch { }

            #endregion

            #region Get Print Counters

            try
            {
                indexStart = htmlTable.IndexOf("<b>print</b></p></td>");
                // The print slice stops at the mono-sides heading, so the total and mono rows read
                // here belong to the print section only.
                indexEnd = htmlTable.IndexOf("mono sides printed</b></p>", indexStart);
                string htmlTableAux = htmlTable.Substring(indexStart, indexEnd - indexStart);
                indexStart = htmlTableAux.IndexOf("total</p></td><td><p>") + "total</p></td><td><p>".Length;
                indexEnd = htmlTableAux.IndexOf("</p></td>", indexStart);
                string val = htmlTableAux.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");
                // Mono is searched from the start of the slice, not after the total row, so the
                // two rows may appear in either order.
                indexStart = htmlTableAux.IndexOf("mono</p></td><td><p>") + "mono</p></td><td><p>".Length;
                indexEnd = htmlTableAux.IndexOf("</p></td>", indexStart);
                string val2 = htmlTableAux.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");
                Counter counter = new Counter(CounterType.Print);
                counter.Total = Convert.ToInt32(val);
                counter.Mono = Convert.ToInt32(val2);
                // Colour is derived, not read: total 1500 and mono 1200 give Color 300. A mono
                // value above total gives a negative Color.
                counter.Color = counter.Total - counter.Mono;
                countersList.Add(counter);
            }
            catch { }

            #endregion

            #region Get Paper and Print Format Counters

            try
            {
                // This block searches the whole page, not htmlTable. Both slices end at "supply
                // information", so the mono slice also spans the colour section. Taking the first
                // "a4-plain paper" there relies on the mono rows coming first.
                indexStart = html.IndexOf("mono sides printed</b></p></td><td><p>");
                indexEnd = html.IndexOf("supply information", indexStart);
                string htmlTableMono = html.Substring(indexStart, indexEnd - indexStart);
                indexStart = htmlTableMono.IndexOf("a4-plain paper</p></td><td><p>") + "a4-plain paper</p></td><td><p>".Length;
                indexEnd = htmlTableMono.IndexOf("</p></td>", indexStart);
                string valMono = htmlTableMono.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                indexStart = html.IndexOf("color sides printed</b></p></td><td><p>");
                indexEnd = html.IndexOf("supply information", indexStart);
                string htmlTableColor = html.Substring(indexStart, indexEnd - indexStart);
                indexStart = htmlTableColor.IndexOf("a4-plain paper</p></td><td><p>") + "a4-plain paper</p></td><td><p>".Length;
                indexEnd = htmlTableColor.IndexOf("</p></td>", indexStart);
                string valColor = htmlTableColor.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                Counter counter = new Counter(CounterType.A4);
                counter.Mono = Convert.ToInt32(valMono);
                counter.Color = Convert.ToInt32(valColor);
                // Here Total is the sum, e.g. mono 800 and colour 300 give 1100. If either value
                // fails to read or convert, the whole A4 counter is dropped.
                counter.Total = counter.Mono + counter.Color;
                countersList.Add(counter);
            }
            catch { }

            #endregion

            return countersList;
        }

        /// <summary>
        /// Works on the page as served, so every marker must match the page's letter case. It reads
        /// General, Print, FaxReceived and Copy with mono/colour splits, then per-size counters
        /// from the black-side and colour-side sections, then Duplex and Scan. Counters here are
        /// built with the parameterless constructor and each gets its own DateTime.Now, so their
        /// read times differ slightly.
        /// </summary>
        private List<Counter> GetCountersListHtmlParserInEspanol(string html)
        {
            List<Counter> countersList = new List<Counter>();
            int indexStart = html.IndexOf("<b>Cmputo de caras del papel</b></p></td><td><p>");//Procura o contador na tabela
            // The end tag is searched in upper case only. If the page has just "</table>", IndexOf
            // returns -1 and the negative length makes Substring throw out of the method. A
            // missing start label does the same through IndexOf with start -1.
            int indexEnd = html.IndexOf("</TABLE>", indexStart);
            string htmlTable = html.Substring(indexStart, indexEnd - indexStart);

            #region Get General Total Counter

            try
            {
                indexStart = htmlTable.IndexOf("Caras cargadas</p></td><td><p>") + "Caras cargadas</p></td><td><p>".Length;
                indexEnd = htmlTable.IndexOf("</p></td>", indexStart);
                // Both spaces and '>' are stripped from this value. The Total values below strip
                // only spaces, so a stray '>' there makes the conversion fail.
                string val = htmlTable.Substring(indexStart, indexEnd - indexStart).Replace(" ", "").Replace(">", "");
                Counter counter = new Counter();
                counter.DateTimeRead = DateTime.Now;
                counter.Type = CounterType.General;
                counter.Total = Convert.ToInt32(val);
                countersList.Add(counter);
            }
            catch { }

            #endregion

            #region Get Print Counters

            try
            {
                indexStart = htmlTable.IndexOf("<b>Impresas</b></p></td><td><p>");
                // Each section slice runs from its heading to 60 characters past its first
                // "Total</p></td><td><p>", which is 21 characters long. That leaves 39 for the
                // total and its closing tag. Mono is looked for only inside this slice.
                indexEnd = htmlTable.IndexOf("Total</p></td><td><p>", indexStart) + 60;
                string htmlTableAux = htmlTable.Substring(indexStart, indexEnd - indexStart);
                indexStart = htmlTableAux.IndexOf("Mono</p></td><td><p>") + "Mono</p></td><td><p>".Length;
                indexEnd = htmlTableAux.IndexOf("</p></td>", indexStart);
                string val2 = htmlTableAux.Substring(indexStart, indexEnd - indexStart).Replace(" ", "").Replace(">", "");
                // Total is searched from the start of the slice again. Since the slice ends just
                // after the first Total row, that row is the one read.
                indexStart = htmlTableAux.IndexOf("Total</p></td><td><p>") + "Total</p></td><td><p>".Length;
                indexEnd = htmlTableAux.IndexOf("</p></td>", indexStart);
                string val = htmlTableAux.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");
                Counter counter = new Counter();
                counter.DateTimeRead = DateTime.Now;
                counter.Type = CounterType.Print;
                counter.Total = Convert.ToInt32(val);
                counter.Mono = Convert.ToInt32(val2);
                // Colour is derived: Total 2000 and Mono 1500 give Color 500.
                counter.Color = counter.Total - counter.Mono;
                countersList.Add(counter);
            }
            catch { }

            #endregion

            #region Get FaxReceived Counters

            try
            {
                indexStart = htmlTable.IndexOf("<b>Fax</b></p></td><td><p>");
                // Same slice shape as Print. The slice stops at the first Total after the fax
                // heading, so the copy rows that follow are not reached.
                indexEnd = htmlTable.IndexOf("Total</p></td><td><p>", indexStart) + 60;
                string htmlTableAux = htmlTable.Substring(indexStart, indexEnd - indexStart);
                indexStart = htmlTableAux.IndexOf("Mono</p></td><td><p>") + "Mono</p></td><td><p>".Length;
                indexEnd = htmlTableAux.IndexOf("</p></td>", indexStart);
                string val2 = htmlTableAux.Substring(indexStart, indexEnd - indexStart).Replace(" ", "").Replace(">", "");
                indexStart = htmlTableAux.IndexOf("Total</p></td><td><p>") + "Total</p></td><td><p>".Length;
                indexEnd = htmlTableAux.IndexOf("</p></td>", indexStart);
                string val = htmlTableAux.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");
                Counter counter = new Counter();
                counter.DateTimeRead = DateTime.Now;
                counter.Type = CounterType.FaxReceived;
                counter.Total = Convert.ToInt32(val);
                counter.Mono = Convert.ToInt32(val2);
                counter.Color = counter.Total - counter.Mono;
                countersList.Add(counter);
            }
            catch { }

            #endregion

            #region Get Copy Counters

            try
            {
                indexStart = htmlTable.IndexOf("<b>Copia</b></p></td><td><p>");
                indexEnd = htmlTable.IndexOf("Total</p></td><td><p>", indexStart) + 60;
                string htmlTableAux = htmlTable.Substring(indexStart, indexEnd - indexStart);
                indexStart = htmlTableAux.IndexOf("Mono</p></td><td><p>") + "Mono</p></td><td><p>".Length;
                indexEnd = htmlTableAux.IndexOf("</p></td>", indexStart);
                string val2 = htmlTableAux.Substring(indexStart, indexEnd - indexStart).Replace(" ", "").Replace(">", "");
                indexStart = htmlTableAux.IndexOf("Total</p></td><td><p>") + "Total</p></td><td><p>".Length;
                indexEnd = htmlTableAux.IndexOf("</p></td>", indexStart);
                string val = htmlTableAux.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");
                Counter counter = new Counter();
                counter.DateTimeRead = DateTime.Now;
                counter.Type = CounterType.Copy;
                counter.Total = Convert.ToInt32(val);
                counter.Mono = Convert.ToInt32(val2);
                counter.Color = counter.Total - counter.Mono;
                countersList.Add(counter);
            }
            catch { }

            #endregion

            #region Get Paper and Print Format Counters

            // Stay empty when a section is not found. The size blocks compare html_COLOR with ""
            // to decide whether to read colour figures.
            string html_MONO = "";
            string html_COLOR = "";

            try
            {
                // Each slice ends at the first "Total" after its heading, so only size rows before
                // that word are searched. If the black section is not found, the method returns
                // early, which skips every size block as well as Duplex and Scan. If only the
                // colour section is missing, html_COLOR stays empty.
                indexStart = htmlTable.IndexOf("Caras impresas en negro</b></p></td><td><p>");
                indexEnd = htmlTable.IndexOf("Total", indexStart);
                html_MONO = htmlTable.Substring(indexStart, indexEnd - indexStart);

                try
                {
                    indexStart = htmlTable.IndexOf("Caras impresas en color</b></p></td><td><p>");
                    indexEnd = htmlTable.IndexOf("Total", indexStart);
                    html_COLOR = htmlTable.Substring(indexStart, indexEnd - indexStart);
                }
                catch { }
            }
            catch
            {
                return countersList;
            }

            #region A3

            try
            {
                // The plain-paper row is required: if it fails, no A3 counter is added. The two
                // custom-type rows are each added only if they read and convert. For example,
                // plain 100 plus custom 6 of 10 gives Mono 110.
                indexStart = html_MONO.IndexOf("A3-Papel normal</p></td><td><p>") + "A3-Papel normal</p></td><td><p>".Length;
                indexEnd = html_MONO.IndexOf("</p></td>", indexStart);
                string val = html_MONO.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                Counter counter = new Counter();
                counter.DateTimeRead = DateTime.Now;
                counter.Type = CounterType.A3;
                counter.Mono = Convert.ToInt32(val);

                try
                {
                    indexStart = html_MONO.IndexOf("A3-Tipo personalizado 6</p></td><td><p>") + "A3-Tipo personalizado 6</p></td><td><p>".Length;
                    indexEnd = html_MONO.IndexOf("</p></td>", indexStart);
                    val = html_MONO.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");
                    counter.Mono += Convert.ToInt32(val);
                }
                catch { }

                try
                {
                    indexStart = html_MONO.IndexOf("A3-Tipo personalizado 2</p></td><td><p>") + "A3-Tipo personalizado 2</p></td><td><p>".Length;
                    indexEnd = html_MONO.IndexOf("</p></td>", indexStart);
                    val = html_MONO.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");
                    counter.Mono += Convert.ToInt32(val);
                }
                catch { }

                // Colour figures are read only when the colour section was found. Otherwise the
                // counter is still added, with Total equal to Mono and Color never set.
                if (html_COLOR != "")
                {
                    // Once the colour section exists, its plain-paper row is required too. A
                    // failure here escapes to the outer catch and discards the mono figures
                    // already read for A3.
                    indexStart = html_COLOR.IndexOf("A3-Papel normal</p></td><td><p>") + "A3-Papel normal</p></td><td><p>".Length;
                    indexEnd = html_COLOR.IndexOf("</p></td>", indexStart);
                    val = html_COLOR.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");
                    counter.Color = Convert.ToInt32(val);

                    try
                    {
                        indexStart = html_COLOR.IndexOf("A3-Tipo personalizado 6</p></td><td><p>") + "A3-Tipo personalizado 6</p></td><td><p>".Length;
                        indexEnd = html_COLOR.IndexOf("</p></td>", indexStart);
                        val = html_COLOR.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");
                        counter.Color += Convert.ToInt32(val);
                    }
                    catch { }

                    try
                    {
                        indexStart = html_COLOR.IndexOf("A3-Tipo personalizado 2</p></td><td><p>") + "A3-Tipo personalizado 2</p></td><td><p>".Length;
                        indexEnd = html_COLOR.IndexOf("</p></td>", indexStart);
                        val = html_COLOR.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");
                        counter.Color += Convert.ToInt32(val);
                    }
                    catch { }

                    // For example, Mono 110 and Color 40 give Total 150.
                    counter.Total = counter.Mono + counter.Color;
                }
                else
                    counter.Total = counter.Mono;

                countersList.Add(counter);
            }
            catch { }

            #endregion

            #region A4

            /*
             * Non-Customize 1 = Plain Paper  ("A4")
             * Non-Customize 2 = Card         ("A4-Cardstock")
             * Custom 2        = Plain Paper  ("A4-Custom Type 2")
             * Custom 6        = Plain Paper  ("A4-Custom Type 6")
             */

            try
            {
                // A4 follows the A3 pattern and also adds the A4-Cartulina row to both the mono
                // and the colour figures.
                indexStart = html_MONO.IndexOf("A4-Papel normal</p></td><td><p>") + "A4-Papel normal</p></td><td><p>".Length;
                indexEnd = html_MONO.IndexOf("</p></td>", indexStart);
                string val = html_MONO.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                Counter counter = new Counter();
                counter.DateTimeRead = DateTime.Now;
                counter.Type = CounterType.A4;
                counter.Mono = Convert.ToInt32(val);

                try
                {
                    indexStart = html_MONO.IndexOf("A4-Tipo personalizado 6</p></td><td><p>") + "A4-Tipo personalizado 6</p></td><td><p>".Length;
                    indexEnd = html_MONO.IndexOf("</p></td>", indexStart);
                    val = html_MONO.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");
                    counter.Mono += Convert.ToInt32(val);
                }
                catch { }

                try
                {
                    indexStart = html_MONO.IndexOf("A4-Tipo personalizado 2</p></td><td><p>") + "A4-Tipo personalizado 2</p></td><td><p>".Length;
                    indexEnd = html_MONO.IndexOf("</p></td>", indexStart);
                    val = html_MONO.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");
                    counter.Mono += Convert.ToInt32(val);
                }
                catch { }

                try
                {
                    indexStart = html_MONO.IndexOf("A4-Cartulina</p></td><td><p>") + "A4-Cartulina</p></td><td><p>".Length;
                    indexEnd = html_MONO.IndexOf("</p></td>", indexStart);
                    val = html_MONO.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");
                    counter.Mono += Convert.ToInt32(val);
                }
                catch { }

                if (html_COLOR != "")
                {
                    indexStart = html_COLOR.IndexOf("A4-Papel normal</p></td><td><p>") + "A4-Papel normal</p></td><td><p>".Length;
                    indexEnd = html_COLOR.IndexOf("</p></td>", indexStart);
                    val = html_COLOR.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");
                    counter.Color = Convert.ToInt32(val);

                    try
                    {
                        indexStart = html_COLOR.IndexOf("A4-Tipo personalizado 6</p></td><td><p>") + "A4-Tipo personalizado 6</p></td><td><p>".Length;
                        indexEnd = html_COLOR.IndexOf("</p></td>", indexStart);
                        val = html_COLOR.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");
                        counter.Color += Convert.ToInt32(val);
                    }
                    catch { }

                    try
                    {
                        indexStart = html_COLOR.IndexOf("A4-Tipo personalizado 2</p></td><td><p>") + "A4-Tipo personalizado 2</p></td><td><p>".Length;
                        indexEnd = html_COLOR.IndexOf("</p></td>", indexStart);
                        val = html_COLOR.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");
                        counter.Color += Convert.ToInt32(val);
                    }
                    catch { }

                    try
                    {
                        indexStart = html_COLOR.IndexOf("A4-Cartulina</p></td><td><p>") + "A4-Cartulina</p></td><td><p>".Length;
                        indexEnd = html_COLOR.IndexOf("</p></td>", indexStart);
                        val = html_COLOR.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");
                        counter.Color += Convert.ToInt32(val);
                    }
                    catch { }

                    counter.Total = counter.Mono + counter.Color;
                }
                else
                    counter.Total = counter.Mono;

                countersList.Add(counter);
            }
            catch { }

            #endregion

            #region A5

            try
            {
                // Same pattern as A3: the plain-paper row is required, and custom types 6 and 2
                // are optional additions.
                indexStart = html_MONO.IndexOf("A5-Papel normal</p></td><td><p>") + "A5-Papel normal</p></td><td><p>".Length;
                indexEnd = html_MONO.IndexOf("</p></td>", indexStart);
                string val = html_MONO.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                Counter counter = new Counter();
                counter.DateTimeRead = DateTime.Now;
                counter.Type = CounterType.A5;
                counter.Mono = Convert.ToInt32(val);

                try
                {
                    indexStart = html_MONO.IndexOf("A5-Tipo personalizado 6</p></td><td><p>") + "A5-Tipo personalizado 6</p></td><td><p>".Length;
                    indexEnd = html_MONO.IndexOf("</p></td>", indexStart);
                    val = html_MONO.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");
                    counter.Mono += Convert.ToInt32(val);
                }
                catch { }

                try
                {
                    indexStart = html_MONO.IndexOf("A5-Tipo personalizado 2</p></td><td><p>") + "A5-Tipo personalizado 2</p></td><td><p>".Length;
                    indexEnd = html_MONO.IndexOf("</p></td>", indexStart);
                    val = html_MONO.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");
                    counter.Mono += Convert.ToInt32(val);
                }
                catch { }

                if (html_COLOR != "")
                {
                    indexStart = html_COLOR.IndexOf("A5-Papel normal</p></td><td><p>") + "A5-Papel normal</p></td><td><p>".Length;
                    indexEnd = html_COLOR.IndexOf("</p></td>", indexStart);
                    val = html_COLOR.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");
                    counter.Color = Convert.ToInt32(val);

                    try
                    {
                        indexStart = html_COLOR.IndexOf("A5-Tipo personalizado 6</p></td><td><p>") + "A5-Tipo personalizado 6</p></td><td><p>".Length;
                        indexEnd = html_COLOR.IndexOf("</p></td>", indexStart);
                        val = html_COLOR.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");
                        counter.Color += Convert.ToInt32(val);
                    }
                    catch { }

                    try
                    {
                        indexStart = html_COLOR.IndexOf("A5-Tipo personalizado 2</p></td><td><p>") + "A5-Tipo personalizado 2</p></td><td><p>".Length;
                        indexEnd = html_COLOR.IndexOf("</p></td>", indexStart);
                        val = html_COLOR.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");
                        counter.Color += Convert.ToInt32(val);
                    }
                    catch { }

                    counter.Total = counter.Mono + counter.Color;
                }
                else
                    counter.Total = counter.Mono;

                countersList.Add(counter);
            }
            catch { }

            #endregion

            #region Legal

            try
            {
                // Legal rows are stored as CounterType.Oficio. Only custom type 6 is added to the
                // plain-paper figure, on each side.
                indexStart = html_MONO.IndexOf("Legal-Papel normal</p></td><td><p>") + "Legal-Papel normal</p></td><td><p>".Length;
                indexEnd = html_MONO.IndexOf("</p></td>", indexStart);
                string val = html_MONO.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                Counter counter = new Counter();
                counter.DateTimeRead = DateTime.Now;
                counter.Type = CounterType.Oficio;
                counter.Mono = Convert.ToInt32(val);

                try
                {
                    indexStart = html_MONO.IndexOf("Legal-Tipo personalizado 6</p></td><td><p>") + "Legal-Tipo personalizado 6</p></td><td><p>".Length;
                    indexEnd = html_MONO.IndexOf("</p></td>", indexStart);
                    val = html_MONO.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");
                    counter.Mono += Convert.ToInt32(val);
                }
                catch { }

                if (html_COLOR != "")
                {
                    indexStart = html_COLOR.IndexOf("Legal-Papel normal</p></td><td><p>") + "Legal-Papel normal</p></td><td><p>".Length;
                    indexEnd = html_COLOR.IndexOf("</p></td>", indexStart);
                    val = html_COLOR.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");
                    counter.Color = Convert.ToInt32(val);

                    try
                    {
                        indexStart = html_COLOR.IndexOf("Legal-Tipo personalizado 6</p></td><td><p>") + "Legal-Tipo personalizado 6</p></td><td><p>".Length;
                        indexEnd = html_COLOR.IndexOf("</p></td>", indexStart);
                        val = html_COLOR.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");
                        counter.Color += Convert.ToInt32(val);
                    }
                    catch { }

                    counter.Total = counter.Mono + counter.Color;
                }
                else
                    counter.Total = counter.Mono;

                countersList.Add(counter);
            }
            catch { }

            #endregion

            #region Executive

            try
            {
                // Same shape as Legal: plain paper plus custom type 6, stored as
                // CounterType.Executive.
                indexStart = html_MONO.IndexOf("Ejecutivo-Papel normal</p></td><td><p>") + "Ejecutivo-Papel normal</p></td><td><p>".Length;
                indexEnd = html_MONO.IndexOf("</p></td>", indexStart);
                string val = html_MONO.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                Counter counter = new Counter();
                counter.DateTimeRead = DateTime.Now;
                counter.Type = CounterType.Executive;
                counter.Mono = Convert.ToInt32(val);

                try
                {
                    indexStart = html_MONO.IndexOf("Ejecutivo-Tipo personalizado 6</p></td><td><p>") + "Ejecutivo-Tipo personalizado 6</p></td><td><p>".Length;
                    indexEnd = html_MONO.IndexOf("</p></td>", indexStart);
                    val = html_MONO.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");
                    counter.Mono += Convert.ToInt32(val);
                }
                catch { }

                if (html_COLOR != "")
                {
                    indexStart = html_COLOR.IndexOf("Ejecutivo-Papel normal</p></td><td><p>") + "Ejecutivo-Papel normal</p></td><td><p>".Length;
                    indexEnd = html_COLOR.IndexOf("</p></td>", indexStart);
                    val = html_COLOR.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");
                    counter.Color = Convert.ToInt32(val);

                    try
                    {
                        indexStart = html_COLOR.IndexOf("Ejecutivo-Tipo personalizado 6</p></td><td><p>") + "Ejecutivo-Tipo personalizado 6</p></td><td><p>".Length;
                        indexEnd = html_COLOR.IndexOf("</p></td>", indexStart);
                        val = html_COLOR.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");
                        counter.Color += Convert.ToInt32(val);
                    }
                    catch { }

                    counter.Total = counter.Mono + counter.Color;
                }
                else
                    counter.Total = counter.Mono;

                countersList.Add(counter);
            }
            catch { }

            #endregion

            #region Letter

            try
            {
                // Rows labelled "Carta" are stored as CounterType.Letter, with the same plain
                // paper plus custom type 6 shape as Legal.
                indexStart = html_MONO.IndexOf("Carta-Papel normal</p></td><td><p>") + "Carta-Papel normal</p></td><td><p>".Length;
                indexEnd = html_MONO.IndexOf("</p></td>", indexStart);
                string val = html_MONO.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                Counter counter = new Counter();
                counter.DateTimeRead = DateTime.Now;
                counter.Type = CounterType.Letter;
                counter.Mono = Convert.ToInt32(val);

                try
                {
                    indexStart = html_MONO.IndexOf("Carta-Tipo personalizado 6</p></td><td><p>") + "Carta-Tipo personalizado 6</p></td><td><p>".Length;
                    indexEnd = html_MONO.IndexOf("</p></td>", indexStart);
                    val = html_MONO.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");
                    counter.Mono += Convert.ToInt32(val);
                }
                catch { }

                if (html_COLOR != "")
                {
                    indexStart = html_COLOR.IndexOf("Carta-Papel normal</p></td><td><p>") + "Carta-Papel normal</p></td><td><p>".Length;
                    indexEnd = html_COLOR.IndexOf("</p></td>", indexStart);
                    val = html_COLOR.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");
                    counter.Color = Convert.ToInt32(val);

                    try
                    {
                        indexStart = html_COLOR.IndexOf("Carta-Tipo personalizado 6</p></td><td><p>") + "Carta-Tipo personalizado 6</p></td><td><p>".Length;
                        indexEnd = html_COLOR.IndexOf("</p></td>", indexStart);
                        val = html_COLOR.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");
                        counter.Color += Convert.ToInt32(val);
                    }
                    catch { }

                    counter.Total = counter.Mono + counter.Color;
                }
                else
                    counter.Total = counter.Mono;

                countersList.Add(counter);
            }
            catch { }

            #endregion

            #endregion

            #region Get Duplex Counters

            try
            {
                // Searches the whole page, not htmlTable, in a lowercased copy so the labels match
                // whatever their case. Values are then cut from the original string at the same
                // offsets, which relies on ToLower keeping every character in place. The sheets
                // value is the first cell after "hojas cargadas" that follows the sheet-count
                // label.
                indexStart = html.ToLower().IndexOf("mputo de hojas de papel");
                indexStart = html.ToLower().IndexOf("hojas cargadas", indexStart);
                indexStart = html.ToLower().IndexOf("</p></td><td><p>", indexStart) + "</p></td><td><p>".Length;
                indexEnd = html.ToLower().IndexOf("</p></td>", indexStart);
                string val = html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");
                int sheetsPicked = Convert.ToInt32(val);

                // Sides come from the first "caras cargadas" on the page, the same label the
                // General counter reads.
                indexStart = html.ToLower().IndexOf("caras cargadas");
                indexStart = html.ToLower().IndexOf("</p></td><td><p>", indexStart) + "</p></td><td><p>".Length;
                indexEnd = html.ToLower().IndexOf("</p></td>", indexStart);
                val = html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");
                int sidesPicked = Convert.ToInt32(val);

                // A two-sided sheet adds two sides but only one sheet, so sides minus sheets
                // counts the two-sided sheets, and doubling gives their sides. For example, 1000
                // sheets and 1300 sides give (1300 - 1000) * 2 = 600. When sides do not exceed
                // sheets, the throw is caught at once and no Duplex counter is added.
                if (sidesPicked > sheetsPicked)
                {
                    Counter counter = new Counter(CounterType.Duplex);
                    counter.Total = (sidesPicked - sheetsPicked) * 2;
                    countersList.Add(counter);
                }
                else
                    throw new Exception("Valores inválidos para calculo de contador duplex.");
            }
            catch { }

            #endregion

            #region Get Scan Counters

            try
            {
                // Finds "uso de esc", then the first "red" after it, then the next value cell. Any
                // text containing "red" after the label matches, so the first such occurrence
                // decides which cell is read.
                indexStart = html.ToLower().IndexOf("uso de esc");
                indexStart = html.ToLower().IndexOf("red", indexStart);
                indexStart = html.ToLower().IndexOf("</p></td><td><p>", indexStart) + "</p></td><td><p>".Length;
                indexEnd = html.ToLower().IndexOf("</p></td>", indexStart);
                string val = html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");
                Counter counter = new Counter(CounterType.Scan);
                counter.Total = Convert.ToInt32(val);
                countersList.Add(counter);
            }
            catch { }

            #endregion

            // Counters missing from the page are simply absent, so callers have to look entries up
            // by Type rather than by position.
            return countersList;
        }

        //Define qual é a linguagem que a interface HTML está configurada.
        private Device.Language GetLanguageHtmlParser(string html)
        {
            int indexStart;
            int indexEnd;
            // The settings page must contain the select named "0.printer.1.14". If it does not,
            // IndexOf gives -1 and the next IndexOf with that start throws
            // ArgumentOutOfRangeException, which GetCountersList does not catch.
            indexStart = html.IndexOf("<select name=\"0.printer.1.14\">");
            indexEnd = html.IndexOf("</select>", indexStart);
            string htmlSelect = html.Substring(indexStart, indexEnd - indexStart);
            // Only an option written exactly as "<option selected value=" is found. Any other
            // attribute order gives -1, and the next IndexOf throws.
            indexStart = htmlSelect.IndexOf("<option selected value=");
            indexEnd = htmlSelect.IndexOf("</option>", indexStart);
            string htmlSelectedOption = htmlSelect.Substring(indexStart, indexEnd - indexStart);
            // Testing for > 0 is enough here: the slice always starts with "<option", so a
            // language name can never sit at offset 0.
            if (htmlSelectedOption.ToLower().IndexOf("english") > 0)
            {
                return Device.Language.EN_EN;
            }
            else if (htmlSelectedOption.ToLower().IndexOf("español") > 0)
            {
                return Device.Language.ES_ES;
            }
            else if (htmlSelectedOption.ToLower().IndexOf("português") > 0)
            {
                return Device.Language.PT_BR;
            }
            else
            {
                // Unknown makes GetCountersList throw before the statistics page is requested.
                return Device.Language.Unknown;
            }
        }
    }
}
