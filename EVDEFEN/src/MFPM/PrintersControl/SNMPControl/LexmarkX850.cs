/*
 * Reads page and sheet counters from a networked device by scraping two pages of its built-in web
 * interface with plain string searches. GetCountersList first fetches the general-settings page to
 * find which interface language is selected. It then fetches the device-statistics page and hands
 * it to the parser written for that language's labels. Each parser cuts the counter table out of
 * the page, then, block by block, finds a label, reads the text of the following table cell and
 * converts it to an int. Most blocks sit in their own try with an empty catch, so a label that
 * cannot be found or parsed drops just that counter while the rest still run; the instance keeps
 * only the address, credentials and two URLs set by a constructor.
 */
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    /// <summary>
    /// Holds no parsed state: every GetCountersList call requests both pages again and builds a new
    /// list, so each result reflects the pages exactly as they were returned during that call.
    /// </summary>
    public class LexmarkX850 : ILexmarkCounterBehavior
    {
        /// <summary>
        /// Device address inserted into both URLs and quoted in the exception message raised when
        /// the selected language is not one of the three recognised ones.
        /// </summary>
        string _ipAddress;
        /// <summary>
        /// Credentials passed unchanged to every HttpInspector this class creates; the one-argument
        /// constructor leaves both of them null.
        /// </summary>
        string _httpUser;
        string _httpPass;

        /// <summary>
        /// Page read first, used only to find which interface language is selected on the device.
        /// </summary>
        string _urlGeneralSettings;
        /// <summary>
        /// Page holding the counter tables that the three language-specific parsers search through.
        /// </summary>
        string _urlDeviceStatistics;

        /// <summary>
        /// Takes the password before the user name, so callers must pass them in that order. Both
        /// URLs are built here once from the address with plain http, and nothing in the class
        /// reassigns them afterwards.
        /// </summary>
        public LexmarkX850(string ip, string httpPass, string httpUser)
        {
            _httpPass = httpPass;
            _httpUser = httpUser;
            _ipAddress = ip;
            _urlGeneralSettings = "http://" + this._ipAddress + "/cgi-bin/dynamic/config/gen/general.html";
            _urlDeviceStatistics = "http://" + this._ipAddress + "/cgi-bin/dynamic/config/reports/devicestatistics.html";
        }

        /// <summary>
        /// Builds the same two URLs as the other constructor but sets both credentials to null,
        /// which are then handed as such to each HttpInspector.
        /// </summary>
        public LexmarkX850(string ip)
        {
          
            _httpPass = null;
            _httpUser = null;
            _ipAddress = ip;
            _urlGeneralSettings = "http://" + this._ipAddress + "/cgi-bin/dynamic/config/gen/general.html";
            _urlDeviceStatistics = "http://" + this._ipAddress + "/cgi-bin/dynamic/config/reports/devicestatistics.html";
        }

        #region Seleção de parser

        /// <summary>
        /// Fetches two device pages in a fixed order. The general-settings page comes first and
        /// only gates the run by language. The statistics page is requested only after that check
        /// passes. The general-settings page is lower-cased before parsing. The statistics page is
        /// lower-cased only for the Portuguese parser, whose labels match that casing.
        /// </summary>
        public List<Counter> GetCountersList()
        {
            // Lower-casing at this point is what lets GetLanguageHtmlParser match its
            // all-lowercase select and option markers, whatever casing the device uses for its
            // tags and attribute values.
            HttpInspector inspector = new HttpInspector(_urlGeneralSettings, _httpUser, _httpPass);
            string html = inspector.RequestHTML().ToLower();
            // GetLanguageHtmlParser does not catch its own failures: a page without the language
            // select or without a selected option makes it throw, and that exception leaves this
            // method before the statistics page is ever requested.
            Device.Language deviceLanguage = GetLanguageHtmlParser(html);
         
            // Unknown means the selected option named none of the three recognised languages;
            // raising here stops the run rather than handing the page to a parser whose labels
            // would not match it.
            if (deviceLanguage == Device.Language.Unknown)
                throw new Exception("Não será possível realizar o parser para buscar a lista de contadores porque a página HMTL do dispositivo " + _ipAddress + " encontra-se em linguagem nao homologada.");
            // A fresh inspector is created for the second URL, reusing the same credentials as the
            // first request.
            inspector = new HttpInspector(_urlDeviceStatistics, _httpUser, _httpPass);
            html = inspector.RequestHTML();
            // English and Spanish labels are matched in the page's original casing. Any other
            // known language is parsed with the lower-cased Portuguese labels.
            if (deviceLanguage == Device.Language.EN_EN)
                return GetCountersListHtmlParserInEnglish(html);
            if (deviceLanguage == Device.Language.ES_ES)
                return GetCountersListHtmlParserInEspanol(html);
            return GetCountersListHtmlParserInPortuguese(html.ToLower());
        }

        #endregion

        #region Métodos de Busca

        /// <summary>
        /// Parses a lower-cased statistics page, so every marker here is written in lowercase. Each
        /// counter it adds gets only Total, set after the Counter(CounterType) constructor; no Mono
        /// or Color split is read by this method. The list can hold at most seven counters, in the
        /// order General, Print, FaxReceived, Copy, A3, A4, Scan, with any whose block failed left
        /// out.
        /// </summary>
        private List<Counter> GetCountersListHtmlParserInPortuguese(string html)
        {
            List<Counter> counters = new List<Counter>();

            // The section start and end are searched outside any try: if the start label is
            // missing, IndexOf with a start index of -1 throws ArgumentOutOfRangeException, which
            // escapes to GetCountersList's caller instead of yielding an empty list.
            int indexStart = html.IndexOf("contagem lados de");

            int indexEnd = html.IndexOf("</table>", indexStart);

            // htmlCounters runs from the start label up to the first closing table tag after it;
            // every block below except Scan searches only inside this slice.
            string htmlCounters = html.Substring(indexStart, indexEnd - indexStart);

            try
            {
                // Adding the marker's length moves the index past the label to the first character
                // of the value cell. If the marker is absent, IndexOf gives -1 and the sum becomes
                // the marker length minus one, an offset near the start of the slice.
                indexStart = htmlCounters.IndexOf("lados selecionados</p></td><td><p>") + ("lados selecionados</p></td><td><p>".Length);
                indexEnd = htmlCounters.IndexOf("</p></td>", indexStart);
                // The cell text up to the next closing cell is taken and its spaces removed, so a
                // value shown as "12 345" reaches Convert.ToInt32 as "12345"; any other
                // non-numeric text throws FormatException and the empty catch drops the General
                // counter.
                string valor = htmlCounters.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                // Only Total is assigned afterwards; this method sets no read time, Mono or Color
                // on any counter it builds.
                Counter cont = new Counter(CounterType.General);
                cont.Total = Convert.ToInt32(valor);

                counters.Add(cont);
            }
            catch { }

            #region Impressão

            try
            {
                // The print slice ends at the fax header, so this block relies on the fax section
                // following print in the table. If it does not, the end search returns -1,
                // Substring receives a negative length and throws, and no Print counter is added.
                indexStart = htmlCounters.IndexOf("<b>imprimir</b></p></td>");
                indexEnd = htmlCounters.IndexOf("fax</b></p>", indexStart);
                string htmlImpressao = htmlCounters.Substring(indexStart, indexEnd - indexStart);

                // Within the print slice the first Total row is taken; narrowing to the slice
                // first is what keeps this lookup away from the table's other Total rows.
                indexStart = htmlImpressao.IndexOf("total</p></td><td><p>") + ("total</p></td><td><p>").Length;
                indexEnd = htmlImpressao.IndexOf("</p></td>", indexStart);
                string valor = htmlImpressao.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                Counter c = new Counter(CounterType.Print);
                c.Total = Convert.ToInt32(valor);

                counters.Add(c);
            }
            catch { }

            #endregion

            #region Fax

            try
            {
                // The fax slice stops at the marker that opens the next header, so print, fax and
                // that following section must appear in this order for both slices to be cut.
                indexStart = htmlCounters.IndexOf("<b>fax</b></p></td>");
                indexEnd = htmlCounters.IndexOf("pia</b></p>", indexStart);
                string htmlFax = htmlCounters.Substring(indexStart, indexEnd - indexStart);

                // Same label-plus-length step as the print block, applied only to the fax slice so
                // its own Total is the first one found.
                indexStart = htmlFax.IndexOf("total</p></td><td><p>") + "total</p></td><td><p>".Length;
                indexEnd = htmlFax.IndexOf("</p></td>", indexStart);
                string valor = htmlFax.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                // The fax section's Total is stored under FaxReceived.
                Counter c = new Counter(CounterType.FaxReceived);
                c.Total = Convert.ToInt32(valor);

                counters.Add(c);
            }
            catch { }

            #endregion

            #region 3.Cópia

            try
            {
                // The copy slice starts at the same header marker that ended the fax slice, so the
                // two slices meet without overlapping.
                indexStart = htmlCounters.IndexOf("pia</b></p></td>");

                // The end is pushed 60 characters past the start of the Total label so that the
                // label and the value cell after it fall inside the slice. If fewer than 60
                // characters remain after the label, Substring throws and no Copy counter is
                // added.
                indexEnd = htmlCounters.IndexOf("total</p></td>", indexStart) + 60;
                string htmlCopia = htmlCounters.Substring(indexStart, indexEnd - indexStart);

                indexStart = htmlCopia.IndexOf("total</p></td><td><p>") + ("total</p></td><td><p>").Length;
                indexEnd = htmlCopia.IndexOf("</p></td>", indexStart);
                string valor = htmlCopia.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                Counter c = new Counter(CounterType.Copy);
                c.Total = Convert.ToInt32(valor);

                counters.Add(c);
            }
            catch { }

            #endregion

            #region 4.A3

            try
            {
                // A3 and A4 take the first matching plain-paper row anywhere in the table, without
                // separating mono from colour rows as the other two parsers do.
                indexStart = htmlCounters.IndexOf("a3-papel comum</p></td><td><p>") + ("a3-papel comum</p></td><td><p>").Length;
                indexEnd = htmlCounters.IndexOf("</p></td>", indexStart);
                string valor = htmlCounters.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                Counter c = new Counter(CounterType.A3);
                c.Total = Convert.ToInt32(valor);

                counters.Add(c);
            }
            catch { }

            #endregion

            #region 5.A4

            try
            {
                // Same lookup as A3 with the A4 plain-paper label; the result is again a single
                // Total.
                indexStart = htmlCounters.IndexOf("a4-papel comum</p></td><td><p>") + ("a4-papel comum</p></td><td><p>").Length;
                indexEnd = htmlCounters.IndexOf("</p></td>", indexStart);
                string valor = htmlCounters.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                Counter c = new Counter(CounterType.A4);
                c.Total = Convert.ToInt32(valor);

                counters.Add(c);
            }
            catch { }

            #endregion

            #region 6.Scan

            try
            {
                // Unlike the blocks above, this one searches the whole page, and it begins from
                // whatever indexStart the A4 block, or an earlier block that threw, left behind,
                // so reordering or removing the blocks above changes where the network row is
                // looked for.
                indexStart = html.ToLower().IndexOf("rede</p></td><td><p>", indexStart) + ("rede</p></td><td><p>").Length;
                indexEnd = html.ToLower().IndexOf("</p></td>", indexStart);
                string valor = html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                Counter c = new Counter(CounterType.Scan);
                c.Total = Convert.ToInt32(valor);

                counters.Add(c);
            }
            catch { }

            #endregion

            // The list may be empty when every block failed; nothing reports which counters were
            // missing.
            return counters;
        }

        /// <summary>
        /// Parses the statistics page in its original casing, so labels and the closing TABLE tag
        /// are matched case-sensitively. Print, fax and copy counters get Total and Mono read from
        /// the page and Color derived from them. Paper-size counters add up plain-paper and
        /// custom-type rows from separate mono and colour sections, then duplex and scan are read
        /// from the whole page.
        /// </summary>
        private List<Counter> GetCountersListHtmlParserInEnglish(string html)
        {
            List<Counter> counters = new List<Counter>();

            // The closing tag is searched in upper case; if the start label is absent or no such
            // tag follows it, the IndexOf or Substring call throws outside any try and the
            // exception leaves the method.
            int indexStart = html.IndexOf("<b>Media Side Count</b></p></td><td><p>");

            int indexEnd = html.IndexOf("</TABLE>", indexStart);

            string htmlCounters = html.Substring(indexStart, indexEnd - indexStart);

            #region 1.General

            try
            {
                // General comes from the Picked Sides row found inside the counter table.
                indexStart = htmlCounters.IndexOf("Picked Sides</p></td><td><p>") + ("Picked Sides</p></td><td><p>").Length;
                indexEnd = htmlCounters.IndexOf("</p></td>", indexStart);
                // Both spaces and any stray > characters are stripped from the cell before
                // conversion.
                string valor = htmlCounters.Substring(indexStart, indexEnd - indexStart).Replace(" ", "").Replace(">", "");

                // This parser uses the parameterless constructor and sets the read time, type and
                // totals itself.
                Counter cont = new Counter();

                // Stamped with the local clock at the moment of parsing, not with any time
                // reported by the device.
                cont.DateTimeRead = DateTime.Now;
                cont.Type = CounterType.General;
                cont.Total = Convert.ToInt32(valor);

                counters.Add(cont);
            }
            catch { }

            #endregion

            #region 2.Impressão

            try
            {
                indexStart = htmlCounters.IndexOf("<b>Print</b></p></td><td><p>");
                // The 60-character overshoot past the Total label keeps its value cell inside the
                // slice; because the slice starts at the print header, the first Mono and Total
                // rows in it belong to print.
                indexEnd = htmlCounters.IndexOf("Total</p></td><td><p>", indexStart) + 60;
                string htmlImpressao = htmlCounters.Substring(indexStart, indexEnd - indexStart);

                // Mono is read first from the slice; Total is then searched again from the slice
                // start, not from after the Mono row.
                indexStart = htmlImpressao.IndexOf("Mono</p></td><td><p>") + ("Mono</p></td><td><p>").Length;
                indexEnd = htmlImpressao.IndexOf("</p></td>", indexStart);
                string mono = htmlImpressao.Substring(indexStart, indexEnd - indexStart).Replace(" ", "").Replace(">", "");

                indexStart = htmlImpressao.IndexOf("Total</p></td><td><p>") + ("Total</p></td><td><p>").Length;
                indexEnd = htmlImpressao.IndexOf("</p></td>", indexStart);
                string valor = htmlImpressao.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                Counter c = new Counter();

                c.DateTimeRead = DateTime.Now;
                c.Type = CounterType.Print;
                c.Total = Convert.ToInt32(valor);
                c.Mono = Convert.ToInt32(mono);
                // Color is not read from the page but derived: with Total 5000 and Mono 4200 it
                // becomes 800.
                c.Color = c.Total - c.Mono;

                counters.Add(c);
            }
            catch { }

            #endregion

            #region 3.Fax

            try
            {
                indexStart = htmlCounters.IndexOf("<b>Fax</b></p></td><td><p>");
                // Same slicing as print, anchored at the fax header so that its own Mono and Total
                // rows are the first ones found.
                indexEnd = htmlCounters.IndexOf("Total</p></td><td><p>", indexStart) + 60;
                string Fax = htmlCounters.Substring(indexStart, indexEnd - indexStart);

                indexStart = Fax.IndexOf("Mono</p></td><td><p>") + ("Mono</p></td><td><p>").Length;
                indexEnd = Fax.IndexOf("</p></td>", indexStart);
                string mono = Fax.Substring(indexStart, indexEnd - indexStart).Replace(" ", "").Replace(">", "");

                indexStart = Fax.IndexOf("Total</p></td><td><p>") + ("Total</p></td><td><p>").Length;
                indexEnd = Fax.IndexOf("</p></td>", indexStart);
                string valor = Fax.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                Counter c = new Counter();

                c.DateTimeRead = DateTime.Now;
                c.Type = CounterType.FaxReceived;
                c.Total = Convert.ToInt32(valor);
                c.Mono = Convert.ToInt32(mono);
                // FaxReceived gets the same Total-minus-Mono colour figure as the print and copy
                // counters.
                c.Color = c.Total - c.Mono;

                counters.Add(c);
            }
            catch { }

            #endregion

            #region 4.Cópia

            try
            {
                // The copy header anchors this slice; the order of the Mono and Total rows inside
                // it matches the print and fax blocks.
                indexStart = htmlCounters.IndexOf("<b>Copy</b></p></td><td><p>");
                indexEnd = htmlCounters.IndexOf("Total</p></td><td><p>", indexStart) + 60;
                string Copia = htmlCounters.Substring(indexStart, indexEnd - indexStart);


                indexStart = Copia.IndexOf("Mono</p></td><td><p>") + ("Mono</p></td><td><p>").Length;
                indexEnd = Copia.IndexOf("</p></td>", indexStart);
                string mono = Copia.Substring(indexStart, indexEnd - indexStart).Replace(" ", "").Replace(">", "");

                indexStart = Copia.IndexOf("Total</p></td><td><p>") + ("Total</p></td><td><p>").Length;
                indexEnd = Copia.IndexOf("</p></td>", indexStart);
                string valor = Copia.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                Counter c = new Counter();

                c.DateTimeRead = DateTime.Now;
                c.Type = CounterType.Copy;
                c.Total = Convert.ToInt32(valor);
                c.Mono = Convert.ToInt32(mono);
                // If either conversion above throws, the counter is never added, so a Copy entry
                // appears only when both Mono and Total were read.
                c.Color = c.Total - c.Mono;

                counters.Add(c);
            }
            catch { }

            #endregion

            #region 5.Folhas PBC

            // An empty Color_html is the signal the size blocks below use to treat the device as
            // mono-only, so it must start empty and stay so when no colour section is found.
            string mono_html = "", Color_html = "";

            try
            {
                // mono_html runs from the mono sides label up to the first "Total" after it, so it
                // holds the per-size rows of that section and nothing beyond.
                indexStart = htmlCounters.IndexOf("Mono Sides Printed</b></p></td><td><p>");
                indexEnd = htmlCounters.IndexOf("Total", indexStart);
                mono_html = htmlCounters.Substring(indexStart, indexEnd - indexStart);

                try
                {
                    // The colour section is optional: if its label is absent, IndexOf with a start
                    // of -1 throws, the inner catch swallows it and Color_html stays empty.
                    indexStart = htmlCounters.IndexOf("Color Sides Printed</b></p></td><td><p>");
                    indexEnd = htmlCounters.IndexOf("Total", indexStart);
                    Color_html = htmlCounters.Substring(indexStart, indexEnd - indexStart);
                }
                catch { }
            }
            catch
            {
                // Without a mono section the method returns straight away, which also skips the
                // duplex and scan blocks further down even though those search the whole page.
                return counters;
            }

            #region 5.3.A3

            try
            {

                string valor = "";

                // Plain paper is the required row for each size: it sits outside the nested try
                // blocks, so if it cannot be read the whole A3 counter is skipped.
                indexStart = mono_html.IndexOf("A3-Plain Paper</p></td><td><p>") + ("A3-Plain Paper</p></td><td><p>").Length;
                indexEnd = mono_html.IndexOf("</p></td>", indexStart);
                valor = mono_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                Counter c = new Counter();

                c.DateTimeRead = DateTime.Now;
                c.Type = CounterType.A3;
                c.Mono = Convert.ToInt32(valor);

                #region custon type

                try
                {
                    // Each custom-type row is optional and has its own try; a missing or
                    // unreadable row adds nothing and the sum built so far is kept.
                    indexStart = mono_html.IndexOf("A3-Custom Type 6</p></td><td><p>") + ("A3-Custom Type 6</p></td><td><p>").Length;
                    indexEnd = mono_html.IndexOf("</p></td>", indexStart);
                    valor = mono_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                    c.Mono += Convert.ToInt32(valor);
                }
                catch { }

                try
                {
                    indexStart = mono_html.IndexOf("A3-Custom Type 2</p></td><td><p>") + ("A3-Custom Type 2</p></td><td><p>").Length;
                    indexEnd = mono_html.IndexOf("</p></td>", indexStart);
                    valor = mono_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                    c.Mono += Convert.ToInt32(valor);
                }
                catch { }

                #endregion

                #region 3.2.Color_html

                // With a colour section present, Color is built the same way from that section and
                // Total becomes the sum of both; otherwise Total equals Mono and Color is not
                // assigned here.
                if (Color_html != "")
                {
                    // The colour plain-paper read has no try of its own, so a failure here jumps
                    // to the outer catch and drops the A3 counter even though Mono was already
                    // read.
                    indexStart = Color_html.IndexOf("A3-Plain Paper</p></td><td><p>") + ("A3-Plain Paper</p></td><td><p>").Length;
                    indexEnd = Color_html.IndexOf("</p></td>", indexStart);
                    valor = Color_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                    c.Color = Convert.ToInt32(valor);

                    #region ct

                    try
                    {
                        indexStart = Color_html.IndexOf("A3-Custom Type 6</p></td><td><p>") + ("A3-Custom Type 6</p></td><td><p>").Length;
                        indexEnd = Color_html.IndexOf("</p></td>", indexStart);
                        valor = Color_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                        c.Color += Convert.ToInt32(valor);
                    }
                    catch { }

                    try
                    {
                        indexStart = Color_html.IndexOf("A3-Custom Type 2</p></td><td><p>") + ("A3-Custom Type 2</p></td><td><p>").Length;
                        indexEnd = Color_html.IndexOf("</p></td>", indexStart);
                        valor = Color_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                        c.Color += Convert.ToInt32(valor);
                    }
                    catch { }

                    #endregion

                    // Worked example: mono plain 300 plus custom types 6 and 2 of 10 and 0 gives
                    // Mono 310; colour plain 50 plus 5 and 0 gives Color 55; Total is 365.
                    c.Total = c.Mono + c.Color;
                }

                else c.Total = c.Mono;

              

                counters.Add(c);

                #endregion
            }

            catch { }

            #endregion

            #region 5.2.A4
            try
            {
                string valor = "";

                // A4 follows the A3 pattern and also adds a card-stock row to both the mono and
                // colour sums.
                indexStart = mono_html.IndexOf("A4-Plain Paper</p></td><td><p>") + ("A4-Plain Paper</p></td><td><p>").Length;
                indexEnd = mono_html.IndexOf("</p></td>", indexStart);
                valor = mono_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                Counter c = new Counter();

                c.DateTimeRead = DateTime.Now;
                c.Type = CounterType.A4;
                c.Mono = Convert.ToInt32(valor);

                #region custom

                try
                {
                    indexStart = mono_html.IndexOf("A4-Custom Type 6</p></td><td><p>") + ("A4-Custom Type 6</p></td><td><p>").Length;
                    indexEnd = mono_html.IndexOf("</p></td>", indexStart);
                    valor = mono_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                    c.Mono += Convert.ToInt32(valor);
                }
                catch { }

                try
                {
                    indexStart = mono_html.IndexOf("A4-Custom Type 2</p></td><td><p>") + ("A4-Custom Type 2</p></td><td><p>").Length;
                    indexEnd = mono_html.IndexOf("</p></td>", indexStart);
                    valor = mono_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                    c.Mono += Convert.ToInt32(valor);
                }
                catch { }

                try
                {
                    // Card stock is summed only for A4; every other size reads plain paper and
                    // custom types alone.
                    indexStart = mono_html.IndexOf("A4-Card Stock</p></td><td><p>") + ("A4-Card Stock</p></td><td><p>").Length;
                    indexEnd = mono_html.IndexOf("</p></td>", indexStart);
                    valor = mono_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                    c.Mono += Convert.ToInt32(valor);
                }
                catch { }

                #endregion

                #region color

                if (Color_html != "")
                {
                    indexStart = Color_html.IndexOf("A4-Plain Paper</p></td><td><p>") + ("A4-Plain Paper</p></td><td><p>").Length;
                    indexEnd = Color_html.IndexOf("</p></td>", indexStart);
                    valor = Color_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                    c.Color = Convert.ToInt32(valor);


                    #region custom
                    try
                    {
                        indexStart = Color_html.IndexOf("A4-Custom Type 6</p></td><td><p>") + ("A4-Custom Type 6</p></td><td><p>").Length;
                        indexEnd = Color_html.IndexOf("</p></td>", indexStart);
                        valor = Color_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                        c.Color += Convert.ToInt32(valor);
                    }
                    catch { }


                    try
                    {
                        indexStart = Color_html.IndexOf("A4-Custom Type 2</p></td><td><p>") + ("A4-Custom Type 2</p></td><td><p>").Length;
                        indexEnd = Color_html.IndexOf("</p></td>", indexStart);
                        valor = Color_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                        c.Color += Convert.ToInt32(valor);
                    }
                    catch { }
                    try
                    {
                        indexStart = Color_html.IndexOf("A4-Card Stock</p></td><td><p>") + ("A4-Card Stock</p></td><td><p>").Length;
                        indexEnd = Color_html.IndexOf("</p></td>", indexStart);
                        valor = Color_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                        c.Color += Convert.ToInt32(valor);
                    }
                    catch { }

                    #endregion

                    // Worked example: Mono 1000 + 20 + 5 + 3 = 1028 and Color 400 + 7 + 0 + 1 =
                    // 408 give Total 1436.
                    c.Total = c.Mono + c.Color;
                }

                else c.Total = c.Mono;
                

                counters.Add(c);

                #endregion


            }
            catch { }

            #endregion

            #region 5.4.A5

            try
            {
                string valor = "";

                // For A5 the mono sum uses plain paper and custom type 6 only, while the colour
                // sum below adds both custom types 6 and 2.
                indexStart = mono_html.IndexOf("A5-Plain Paper</p></td><td><p>") + ("A5-Plain Paper</p></td><td><p>").Length;
                indexEnd = mono_html.IndexOf("</p></td>", indexStart);
                valor = mono_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                Counter c = new Counter();

                c.DateTimeRead = DateTime.Now;
                c.Type = CounterType.A5;
                c.Mono = Convert.ToInt32(valor);

                #region monctom

                try
                {
                    indexStart = mono_html.IndexOf("A5-Custom Type 6</p></td><td><p>") + ("A5-Custom Type 6</p></td><td><p>").Length;
                    indexEnd = mono_html.IndexOf("</p></td>", indexStart);
                    valor = mono_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                    c.Mono += Convert.ToInt32(valor);
                }
                catch { }

                #endregion

                #region color

                if (Color_html != "")
                {
                    indexStart = Color_html.IndexOf("A5-Plain Paper</p></td><td><p>") + ("A5-Plain Paper</p></td><td><p>").Length;
                    indexEnd = Color_html.IndexOf("</p></td>", indexStart);
                    valor = Color_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                    c.Color = Convert.ToInt32(valor);


                    #region custom

                    try
                    {
                        indexStart = Color_html.IndexOf("A5-Custom Type 6</p></td><td><p>") + ("A5-Custom Type 6</p></td><td><p>").Length;
                        indexEnd = Color_html.IndexOf("</p></td>", indexStart);
                        valor = Color_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                        c.Color += Convert.ToInt32(valor);
                    }
                    catch { }


                    try
                    {
                        indexStart = Color_html.IndexOf("A5-Custom Type 2</p></td><td><p>") + ("A5-Custom Type 2</p></td><td><p>").Length;
                        indexEnd = Color_html.IndexOf("</p></td>", indexStart);
                        valor = Color_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                        c.Color += Convert.ToInt32(valor);
                    }
                    catch { }

                    #endregion

                    c.Total = c.Mono + c.Color;
                }

                else c.Total = c.Mono;

                

                counters.Add(c);

                #endregion
            }
            catch { }

            #endregion

            #region 5.5.Ofício - Power Point

            try
            {
                string valor = "";

                // Legal rows feed the counter typed Oficio; its sums cover plain paper and custom
                // type 6 in each section.
                indexStart = mono_html.IndexOf("Legal-Plain Paper</p></td><td><p>") + ("Legal-Plain Paper</p></td><td><p>").Length;
                indexEnd = mono_html.IndexOf("</p></td>", indexStart);
                valor = mono_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                Counter c = new Counter();

                c.DateTimeRead = DateTime.Now;
                c.Type = CounterType.Oficio;
                c.Mono = Convert.ToInt32(valor);

                #region ct


                try
                {
                    indexStart = mono_html.IndexOf("Legal-Custom Type 6</p></td><td><p>") + ("Legal-Custom Type 6</p></td><td><p>").Length;
                    indexEnd = mono_html.IndexOf("</p></td>", indexStart);
                    valor = mono_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                    c.Mono += Convert.ToInt32(valor);
                }
                catch { }

                #endregion

                #region color

                if (Color_html != "")
                {
                    indexStart = Color_html.IndexOf("Legal-Plain Paper</p></td><td><p>") + ("Legal-Plain Paper</p></td><td><p>").Length;
                    indexEnd = Color_html.IndexOf("</p></td>", indexStart);
                    valor = Color_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                    c.Color = Convert.ToInt32(valor);


                    #region custom
                    try
                    {
                        indexStart = Color_html.IndexOf("Legal-Custom Type 6</p></td><td><p>") + ("Legal-Custom Type 6</p></td><td><p>").Length;
                        indexEnd = Color_html.IndexOf("</p></td>", indexStart);
                        valor = Color_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                        c.Color += Convert.ToInt32(valor);
                    }
                    catch { }

                    #endregion

                    c.Total = c.Mono + c.Color;
                }

                else c.Total = c.Mono;
                

                counters.Add(c);
                #endregion
            }
            catch { }

            #endregion

            #region 5.6.Executivo

            try
            {
                string valor = "";

                // Executive rows, plain paper plus custom type 6, follow the same mono-then-colour
                // pattern as the sizes above.
                indexStart = mono_html.IndexOf("Executive-Plain Paper</p></td><td><p>") + ("Executive-Plain Paper</p></td><td><p>").Length;
                indexEnd = mono_html.IndexOf("</p></td>", indexStart);
                valor = mono_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                Counter c = new Counter();

                c.DateTimeRead = DateTime.Now;
                c.Type = CounterType.Executive;
                c.Mono = Convert.ToInt32(valor);

                #region ct
                try
                {
                    indexStart = mono_html.IndexOf("Executive-Custom Type 6</p></td><td><p>") + ("Executive-Custom Type 6</p></td><td><p>").Length;
                    indexEnd = mono_html.IndexOf("</p></td>", indexStart);
                    valor = mono_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                    c.Mono += Convert.ToInt32(valor);
                }
                catch { }
                #endregion

                #region color

                if (Color_html != "")
                {
                    indexStart = Color_html.IndexOf("Executive-Plain Paper</p></td><td><p>") + ("Executive-Plain Paper</p></td><td><p>").Length;
                    indexEnd = Color_html.IndexOf("</p></td>", indexStart);
                    valor = Color_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                    c.Color = Convert.ToInt32(valor);


                    #region custom
                    try
                    {
                        indexStart = Color_html.IndexOf("Executive-Custom Type 6</p></td><td><p>") + ("Executive-Custom Type 6</p></td><td><p>").Length;
                        indexEnd = Color_html.IndexOf("</p></td>", indexStart);
                        valor = Color_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                        c.Color += Convert.ToInt32(valor);
                    }
                    catch { }


                    #endregion

                    c.Total = c.Mono + c.Color;
                }

                else c.Total = c.Mono;



                counters.Add(c);
                #endregion

            }
            catch { }

            #endregion

            #region 5.7.Letter

            try
            {
                string valor = "";

                // Letter is the last size read; after it control reaches the whole-page duplex and
                // scan blocks.
                indexStart = mono_html.IndexOf("Letter-Plain Paper</p></td><td><p>") + ("Letter-Plain Paper</p></td><td><p>").Length;
                indexEnd = mono_html.IndexOf("</p></td>", indexStart);
                valor = mono_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                Counter c = new Counter();

                c.DateTimeRead = DateTime.Now;
                c.Type = CounterType.Letter;
                c.Mono = Convert.ToInt32(valor);

                #region ct
                try
                {
                    indexStart = mono_html.IndexOf("Letter-Custom Type 6</p></td><td><p>") + ("Letter-Custom Type 6</p></td><td><p>").Length;
                    indexEnd = mono_html.IndexOf("</p></td>", indexStart);
                    valor = mono_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                    c.Mono += Convert.ToInt32(valor);
                }
                catch { }

                #endregion

                #region color

                if (Color_html != "")
                {
                    indexStart = Color_html.IndexOf("Letter-Plain Paper</p></td><td><p>") + ("Letter-Plain Paper</p></td><td><p>").Length;
                    indexEnd = Color_html.IndexOf("</p></td>", indexStart);
                    valor = Color_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                    c.Color = Convert.ToInt32(valor);

                    #region ct
                    try
                    {
                        indexStart = Color_html.IndexOf("Letter-Custom Type 6</p></td><td><p>") + ("Letter-Custom Type 6</p></td><td><p>").Length;
                        indexEnd = Color_html.IndexOf("</p></td>", indexStart);
                        valor = Color_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                        c.Color += Convert.ToInt32(valor);
                    }
                    catch { }

                    #endregion


                    c.Total = c.Mono + c.Color;
                }

                else c.Total = c.Mono;


                counters.Add(c);
                #endregion

            }
            catch { }

            #endregion

            #endregion

            #region 6.Duplex

            try
            {
                // Each search starts from the previous hit: the sheet-count heading, then its
                // picked-sheets row, then the next value cell. Positions come from a lower-cased
                // copy of the page but are applied to the original html, relying on lower-casing
                // keeping every character at the same index.
                indexStart = html.ToLower().IndexOf("media sheet count");
                indexStart = html.ToLower().IndexOf("picked sheets", indexStart);
                indexStart = html.ToLower().IndexOf("</p></td><td><p>", indexStart) + ("</p></td><td><p>").Length;
                indexEnd = html.ToLower().IndexOf("</p></td>", indexStart);

                string valor = html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");
                // hojasSelecionadas holds the picked-sheets value read from that cell.
                int hojasSelecionadas = Convert.ToInt32(valor);

                // This search starts from the top of the page rather than from the sheet row, so
                // the first picked-sides row anywhere in the page is used.
                indexStart = html.ToLower().IndexOf("picked sides");
                indexStart = html.ToLower().IndexOf("</p></td><td><p>", indexStart) + ("</p></td><td><p>").Length;
                indexEnd = html.ToLower().IndexOf("</p></td>", indexStart);

                valor = html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");
                int faces = Convert.ToInt32(valor);

                // Duplex is derived, not read: with 1000 picked sheets and 1300 picked sides, the
                // difference of 300 is doubled to 600. When sides do not exceed sheets the thrown
                // exception is caught just below, so no Duplex counter is added and its message is
                // discarded.
                if (faces > hojasSelecionadas)
                {
                    Counter c = new Counter(CounterType.Duplex);
                    c.Total = (faces - hojasSelecionadas) * 2;
                    counters.Add(c);
                }
                else throw new Exception("Valores inválidos para calculo de contador duplex.");
            }
            catch { }

            #endregion

            #region 7.Scan

            try
            {
                // Scan is the value cell after the first network row that follows the scan-usage
                // heading, searched across the whole page.
                indexStart = html.ToLower().IndexOf("scan usage");
                indexStart = html.ToLower().IndexOf("network", indexStart);
                indexStart = html.ToLower().IndexOf("</p></td><td><p>", indexStart) + ("</p></td><td><p>").Length;
                indexEnd = html.ToLower().IndexOf("</p></td>", indexStart);

                string valor = html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                Counter c = new Counter(CounterType.Scan);
                c.Total = Convert.ToInt32(valor);
                counters.Add(c);
            }
            catch { }

            #endregion

            // Holds whatever blocks succeeded, in block order; an early return at the section
            // split above gives only the general, print, fax and copy counters that were read.
            return counters;
        }

        /// <summary>
        /// Spanish counterpart of the English parser: same sections, same order and the same
        /// arithmetic, with Spanish labels. Like the English version it receives the page in its
        /// original casing, so every label below must match the device's casing exactly.
        /// </summary>
        private List<Counter> GetCountersListHtmlParserInEspanol(string html)
        {
            List<Counter> counters = new List<Counter>();

            // Start label of the counter table; as in the English parser, a missing label or
            // closing TABLE tag throws outside any try.
            int indexStart = html.IndexOf("<b>Cmputo de caras del papel</b></p></td><td><p>");

            int indexEnd = html.IndexOf("</TABLE>", indexStart);

            string htmlCounters = html.Substring(indexStart, indexEnd - indexStart);

            #region 1.General

            try
            {
                // General comes from the Caras cargadas row inside the table.
                indexStart = htmlCounters.IndexOf("Caras cargadas</p></td><td><p>") + ("Caras cargadas</p></td><td><p>").Length;
                indexEnd = htmlCounters.IndexOf("</p></td>", indexStart);
                string valor = htmlCounters.Substring(indexStart, indexEnd - indexStart).Replace(" ", "").Replace(">", "");

                Counter cont = new Counter();

                cont.DateTimeRead = DateTime.Now;
                cont.Type = CounterType.General;
                cont.Total = Convert.ToInt32(valor);

                counters.Add(cont);
            }
            catch { }

            #endregion

            #region 2.Impressão

            try
            {
                indexStart = htmlCounters.IndexOf("<b>Impresas</b></p></td><td><p>");
                // Print anchors on the Impresas header; the 60-character overshoot past Total
                // serves the same purpose as in the other parsers.
                indexEnd = htmlCounters.IndexOf("Total</p></td><td><p>", indexStart) + 60;
                string htmlImpressao = htmlCounters.Substring(indexStart, indexEnd - indexStart);

                indexStart = htmlImpressao.IndexOf("Mono</p></td><td><p>") + ("Mono</p></td><td><p>").Length;
                indexEnd = htmlImpressao.IndexOf("</p></td>", indexStart);
                string mono = htmlImpressao.Substring(indexStart, indexEnd - indexStart).Replace(" ", "").Replace(">", "");

                indexStart = htmlImpressao.IndexOf("Total</p></td><td><p>") + ("Total</p></td><td><p>").Length;
                indexEnd = htmlImpressao.IndexOf("</p></td>", indexStart);
                string valor = htmlImpressao.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                Counter c = new Counter();

                c.DateTimeRead = DateTime.Now;
                c.Type = CounterType.Print;
                c.Total = Convert.ToInt32(valor);
                c.Mono = Convert.ToInt32(mono);
                // Color = Total - Mono, so 2000 total and 1500 mono give 500.
                c.Color = c.Total - c.Mono;

                counters.Add(c);
            }
            catch { }

            #endregion

            #region 3.Fax

            try
            {
                indexStart = htmlCounters.IndexOf("<b>Fax</b></p></td><td><p>");
                indexEnd = htmlCounters.IndexOf("Total</p></td><td><p>", indexStart) + 60;
                string Fax = htmlCounters.Substring(indexStart, indexEnd - indexStart);

                indexStart = Fax.IndexOf("Mono</p></td><td><p>") + ("Mono</p></td><td><p>").Length;
                indexEnd = Fax.IndexOf("</p></td>", indexStart);
                string mono = Fax.Substring(indexStart, indexEnd - indexStart).Replace(" ", "").Replace(">", "");

                indexStart = Fax.IndexOf("Total</p></td><td><p>") + ("Total</p></td><td><p>").Length;
                indexEnd = Fax.IndexOf("</p></td>", indexStart);
                string valor = Fax.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                Counter c = new Counter();

                c.DateTimeRead = DateTime.Now;
                c.Type = CounterType.FaxReceived;
                c.Total = Convert.ToInt32(valor);
                c.Mono = Convert.ToInt32(mono);
                c.Color = c.Total - c.Mono;

                counters.Add(c);
            }
            catch { }

            #endregion

            #region 4.Cópia

            try
            {
                // Copy anchors on the Copia header, with Mono and Total read in the same order as
                // print and fax.
                indexStart = htmlCounters.IndexOf("<b>Copia</b></p></td><td><p>");
                indexEnd = htmlCounters.IndexOf("Total</p></td><td><p>", indexStart) + 60;
                string Copia = htmlCounters.Substring(indexStart, indexEnd - indexStart);


                indexStart = Copia.IndexOf("Mono</p></td><td><p>") + ("Mono</p></td><td><p>").Length;
                indexEnd = Copia.IndexOf("</p></td>", indexStart);
                string mono = Copia.Substring(indexStart, indexEnd - indexStart).Replace(" ", "").Replace(">", "");

                indexStart = Copia.IndexOf("Total</p></td><td><p>") + ("Total</p></td><td><p>").Length;
                indexEnd = Copia.IndexOf("</p></td>", indexStart);
                string valor = Copia.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                Counter c = new Counter();

                c.DateTimeRead = DateTime.Now;
                c.Type = CounterType.Copy;
                c.Total = Convert.ToInt32(valor);
                c.Mono = Convert.ToInt32(mono);
                c.Color = c.Total - c.Mono;

                counters.Add(c);
            }
            catch { }

            #endregion

            #region 5.Folhas PBC

            // Same mono-only signal as in the English parser: Color_html left empty means no
            // colour section was cut.
            string mono_html = "", Color_html = "";

            try
            {
                // mono_html ends at the first Total after the Caras impresas en negro label, as in
                // the English parser.
                indexStart = htmlCounters.IndexOf("Caras impresas en negro</b></p></td><td><p>");
                indexEnd = htmlCounters.IndexOf("Total", indexStart);
                mono_html = htmlCounters.Substring(indexStart, indexEnd - indexStart);

                try
                {
                    // The colour label is optional here too; its failure is swallowed and leaves
                    // Color_html empty.
                    indexStart = htmlCounters.IndexOf("Caras impresas en color</b></p></td><td><p>");
                    indexEnd = htmlCounters.IndexOf("Total", indexStart);
                    Color_html = htmlCounters.Substring(indexStart, indexEnd - indexStart);
                }
                catch { }
            }
            catch
            {
                // Returning here skips every size block as well as the duplex and scan blocks.
                return counters;
            }

            #region 5.3.A3

            try
            {

                string valor = "";

                // Plain paper is again the required row; the Tipo personalizado rows after it are
                // each optional.
                indexStart = mono_html.IndexOf("A3-Papel normal</p></td><td><p>") + ("A3-Papel normal</p></td><td><p>").Length;
                indexEnd = mono_html.IndexOf("</p></td>", indexStart);
                valor = mono_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                Counter c = new Counter();

                c.DateTimeRead = DateTime.Now;
                c.Type = CounterType.A3;
                c.Mono = Convert.ToInt32(valor);

                #region Tipo personalizado

                try
                {
                    indexStart = mono_html.IndexOf("A3-Tipo personalizado 6</p></td><td><p>") + ("A3-Tipo personalizado 6</p></td><td><p>").Length;
                    indexEnd = mono_html.IndexOf("</p></td>", indexStart);
                    valor = mono_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                    c.Mono += Convert.ToInt32(valor);
                }
                catch { }

                try
                {
                    indexStart = mono_html.IndexOf("A3-Tipo personalizado 2</p></td><td><p>") + ("A3-Tipo personalizado 2</p></td><td><p>").Length;
                    indexEnd = mono_html.IndexOf("</p></td>", indexStart);
                    valor = mono_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                    c.Mono += Convert.ToInt32(valor);
                }
                catch { }

                #endregion

                #region 3.2.Color_html

                if (Color_html != "")
                {
                    indexStart = Color_html.IndexOf("A3-Papel normal</p></td><td><p>") + ("A3-Papel normal</p></td><td><p>").Length;
                    indexEnd = Color_html.IndexOf("</p></td>", indexStart);
                    valor = Color_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                    c.Color = Convert.ToInt32(valor);

                    #region Tipo personalizado

                    try
                    {
                        indexStart = Color_html.IndexOf("A3-Tipo personalizado 6</p></td><td><p>") + ("A3-Tipo personalizado 6</p></td><td><p>").Length;
                        indexEnd = Color_html.IndexOf("</p></td>", indexStart);
                        valor = Color_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                        c.Color += Convert.ToInt32(valor);
                    }
                    catch { }

                    try
                    {
                        indexStart = Color_html.IndexOf("A3-Tipo personalizado 2</p></td><td><p>") + ("A3-Tipo personalizado 2</p></td><td><p>").Length;
                        indexEnd = Color_html.IndexOf("</p></td>", indexStart);
                        valor = Color_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                        c.Color += Convert.ToInt32(valor);
                    }
                    catch { }

                    #endregion

                    // Total is the sum of the mono and colour sums only when a colour section
                    // exists; the else branch below sets it to Mono.
                    c.Total = c.Mono + c.Color;
                }

                else c.Total = c.Mono;

                
                counters.Add(c);

                #endregion
            }

            catch { }

            #endregion

            #region 5.2.A4
            try
            {
                string valor = "";

                indexStart = mono_html.IndexOf("A4-Papel normal</p></td><td><p>") + ("A4-Papel normal</p></td><td><p>").Length;
                indexEnd = mono_html.IndexOf("</p></td>", indexStart);
                valor = mono_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                Counter c = new Counter();

                c.DateTimeRead = DateTime.Now;
                c.Type = CounterType.A4;
                c.Mono = Convert.ToInt32(valor);

                #region Tipo personalizado

                try
                {
                    indexStart = mono_html.IndexOf("A4-Tipo personalizado 6</p></td><td><p>") + ("A4-Tipo personalizado 6</p></td><td><p>").Length;
                    indexEnd = mono_html.IndexOf("</p></td>", indexStart);
                    valor = mono_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                    c.Mono += Convert.ToInt32(valor);
                }
                catch { }

                try
                {
                    indexStart = mono_html.IndexOf("A4-Tipo personalizado 2</p></td><td><p>") + ("A4-Tipo personalizado 2</p></td><td><p>").Length;
                    indexEnd = mono_html.IndexOf("</p></td>", indexStart);
                    valor = mono_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                    c.Mono += Convert.ToInt32(valor);
                }
                catch { }

                try
                {
                    // A4 also adds the Cartulina row, the only size that does.
                    indexStart = mono_html.IndexOf("A4-Cartulina</p></td><td><p>") + ("A4-Cartulina</p></td><td><p>").Length;
                    indexEnd = mono_html.IndexOf("</p></td>", indexStart);
                    valor = mono_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                    c.Mono += Convert.ToInt32(valor);
                }
                catch { }

                #endregion

                #region Color

                if (Color_html != "")
                {
                    indexStart = Color_html.IndexOf("A4-Papel normal</p></td><td><p>") + ("A4-Papel normal</p></td><td><p>").Length;
                    indexEnd = Color_html.IndexOf("</p></td>", indexStart);
                    valor = Color_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                    c.Color = Convert.ToInt32(valor);


                    #region Tipo personalizado
                    try
                    {
                        indexStart = Color_html.IndexOf("A4-Tipo personalizado 6</p></td><td><p>") + ("A4-Tipo personalizado 6</p></td><td><p>").Length;
                        indexEnd = Color_html.IndexOf("</p></td>", indexStart);
                        valor = Color_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                        c.Color += Convert.ToInt32(valor);
                    }
                    catch { }


                    try
                    {
                        indexStart = Color_html.IndexOf("A4-Tipo personalizado 2</p></td><td><p>") + ("A4-Tipo personalizado 2</p></td><td><p>").Length;
                        indexEnd = Color_html.IndexOf("</p></td>", indexStart);
                        valor = Color_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                        c.Color += Convert.ToInt32(valor);
                    }
                    catch { }
                    try
                    {
                        indexStart = Color_html.IndexOf("A4-Cartulina</p></td><td><p>") + ("A4-Cartulina</p></td><td><p>").Length;
                        indexEnd = Color_html.IndexOf("</p></td>", indexStart);
                        valor = Color_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                        c.Color += Convert.ToInt32(valor);
                    }
                    catch { }

                    #endregion

                    c.Total = c.Mono + c.Color;
                }

                else c.Total = c.Mono;


                
                counters.Add(c);

                #endregion


            }
            catch { }

            #endregion

            #region 5.4.A5

            try
            {
                string valor = "";

                indexStart = mono_html.IndexOf("A5-Papel normal</p></td><td><p>") + ("A5-Papel normal</p></td><td><p>").Length;
                indexEnd = mono_html.IndexOf("</p></td>", indexStart);
                valor = mono_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                Counter c = new Counter();

                c.DateTimeRead = DateTime.Now;
                c.Type = CounterType.A5;
                c.Mono = Convert.ToInt32(valor);

                #region Tippo personalizado

                try
                {
                    indexStart = mono_html.IndexOf("A5-Tipo personalizado 6</p></td><td><p>") + ("A5-Tipo personalizado 6</p></td><td><p>").Length;
                    indexEnd = mono_html.IndexOf("</p></td>", indexStart);
                    valor = mono_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                    c.Mono += Convert.ToInt32(valor);
                }
                catch { }

                try
                {
                    indexStart = mono_html.IndexOf("A5-Tipo personalizado 2</p></td><td><p>") + ("A5-Tipo personalizado 2</p></td><td><p>").Length;
                    indexEnd = mono_html.IndexOf("</p></td>", indexStart);
                    valor = mono_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                    c.Mono += Convert.ToInt32(valor);
                }
                catch { }

                #endregion

                #region Color

                if (Color_html != "")
                {
                    indexStart = Color_html.IndexOf("A5-Papel normal</p></td><td><p>") + ("A5-Papel normal</p></td><td><p>").Length;
                    indexEnd = Color_html.IndexOf("</p></td>", indexStart);
                    valor = Color_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                    c.Color = Convert.ToInt32(valor);


                    #region Tipo personalizado

                    try
                    {
                        indexStart = Color_html.IndexOf("A5-Tipo personalizado 6</p></td><td><p>") + ("A5-Tipo personalizado 6</p></td><td><p>").Length;
                        indexEnd = Color_html.IndexOf("</p></td>", indexStart);
                        valor = Color_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                        c.Color += Convert.ToInt32(valor);
                    }
                    catch { }


                    try
                    {
                        indexStart = Color_html.IndexOf("A5-Tipo personalizado 2</p></td><td><p>") + ("A5-Tipo personalizado 2</p></td><td><p>").Length;
                        indexEnd = Color_html.IndexOf("</p></td>", indexStart);
                        valor = Color_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                        c.Color += Convert.ToInt32(valor);
                    }
                    catch { }

                    #endregion

                    c.Total = c.Mono + c.Color;
                }

                else c.Total = c.Mono;



                counters.Add(c);

                #endregion
            }
            catch { }

            #endregion

            #region 5.5.Ofício - Power Point

            try
            {
                string valor = "";

                indexStart = mono_html.IndexOf("Legal-Papel normal</p></td><td><p>") + ("Legal-Papel normal</p></td><td><p>").Length;
                indexEnd = mono_html.IndexOf("</p></td>", indexStart);
                valor = mono_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                Counter c = new Counter();

                c.DateTimeRead = DateTime.Now;
                // Legal rows map to the Oficio counter type here as well.
                c.Type = CounterType.Oficio;
                c.Mono = Convert.ToInt32(valor);

                #region Tipo personalizado


                try
                {
                    indexStart = mono_html.IndexOf("Legal-Tipo personalizado 6</p></td><td><p>") + ("Legal-Tipo personalizado 6</p></td><td><p>").Length;
                    indexEnd = mono_html.IndexOf("</p></td>", indexStart);
                    valor = mono_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                    c.Mono += Convert.ToInt32(valor);
                }
                catch { }

                #endregion

                #region Color

                if (Color_html != "")
                {
                    indexStart = Color_html.IndexOf("Legal-Papel normal</p></td><td><p>") + ("Legal-Papel normal</p></td><td><p>").Length;
                    indexEnd = Color_html.IndexOf("</p></td>", indexStart);
                    valor = Color_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                    c.Color = Convert.ToInt32(valor);


                    #region Tipo personalizado
                    try
                    {
                        indexStart = Color_html.IndexOf("Legal-Tipo personalizado 6</p></td><td><p>") + ("Legal-Tipo personalizado 6</p></td><td><p>").Length;
                        indexEnd = Color_html.IndexOf("</p></td>", indexStart);
                        valor = Color_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                        c.Color += Convert.ToInt32(valor);
                    }
                    catch { }

                    #endregion

                    c.Total = c.Mono + c.Color;
                }

                else c.Total = c.Mono;


                
                counters.Add(c);
                #endregion
            }
            catch { }

            #endregion

            #region 5.6.Executivo

            try
            {
                string valor = "";

                // Executive rows are labelled Ejecutivo on this page.
                indexStart = mono_html.IndexOf("Ejecutivo-Papel normal</p></td><td><p>") + ("Ejecutivo-Papel normal</p></td><td><p>").Length;
                indexEnd = mono_html.IndexOf("</p></td>", indexStart);
                valor = mono_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                Counter c = new Counter();

                c.DateTimeRead = DateTime.Now;
                c.Type = CounterType.Executive;
                c.Mono = Convert.ToInt32(valor);

                #region Tipo personaliado
                try
                {
                    indexStart = mono_html.IndexOf("Ejecutivo-Tipo personalizado 6</p></td><td><p>") + ("Ejecutivo-Tipo personalizado 6</p></td><td><p>").Length;
                    indexEnd = mono_html.IndexOf("</p></td>", indexStart);
                    valor = mono_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                    c.Mono += Convert.ToInt32(valor);
                }
                catch { }
                #endregion

                #region Color

                if (Color_html != "")
                {
                    indexStart = Color_html.IndexOf("Ejecutivo-Papel normal</p></td><td><p>") + ("Ejecutivo-Papel normal</p></td><td><p>").Length;
                    indexEnd = Color_html.IndexOf("</p></td>", indexStart);
                    valor = Color_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                    c.Color = Convert.ToInt32(valor);


                    #region Tipo personalizado
                    try
                    {
                        indexStart = Color_html.IndexOf("Ejecutivo-Tipo personalizado 6</p></td><td><p>") + ("Ejecutivo-Tipo personalizado 6</p></td><td><p>").Length;
                        indexEnd = Color_html.IndexOf("</p></td>", indexStart);
                        valor = Color_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                        c.Color += Convert.ToInt32(valor);
                    }
                    catch { }


                    #endregion

                    c.Total = c.Mono + c.Color;
                }

                else c.Total = c.Mono;

               

                counters.Add(c);
                #endregion

            }
            catch { }

            #endregion

            #region 5.7.Letter

            try
            {
                string valor = "";

                // Letter rows are labelled Carta; the counter type is still Letter.
                indexStart = mono_html.IndexOf("Carta-Papel normal</p></td><td><p>") + ("Carta-Papel normal</p></td><td><p>").Length;
                indexEnd = mono_html.IndexOf("</p></td>", indexStart);
                valor = mono_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                Counter c = new Counter();

                c.DateTimeRead = DateTime.Now;
                c.Type = CounterType.Letter;
                c.Mono = Convert.ToInt32(valor);

                #region Tipo personalizado
                try
                {
                    indexStart = mono_html.IndexOf("Carta-Tipo personalizado 6</p></td><td><p>") + ("Carta-Tipo personalizado 6</p></td><td><p>").Length;
                    indexEnd = mono_html.IndexOf("</p></td>", indexStart);
                    valor = mono_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                    c.Mono += Convert.ToInt32(valor);
                }
                catch { }

                #endregion

                #region Color

                if (Color_html != "")
                {
                    indexStart = Color_html.IndexOf("Carta-Papel normal</p></td><td><p>") + ("Carta-Papel normal</p></td><td><p>").Length;
                    indexEnd = Color_html.IndexOf("</p></td>", indexStart);
                    valor = Color_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                    c.Color = Convert.ToInt32(valor);

                    #region Tipo personalizado
                    try
                    {
                        indexStart = Color_html.IndexOf("Carta-Tipo personalizado 6</p></td><td><p>") + ("Carta-Tipo personalizado 6</p></td><td><p>").Length;
                        indexEnd = Color_html.IndexOf("</p></td>", indexStart);
                        valor = Color_html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                        c.Color += Convert.ToInt32(valor);
                    }
                    catch { }

                    #endregion


                    c.Total = c.Mono + c.Color;
                }

                else c.Total = c.Mono;



                counters.Add(c);
                #endregion

            }
            catch { }

            #endregion

            #endregion

            #region 6.Duplex

            try
            {
                // Duplex search chain: the sheet-count heading, then the Hojas cargadas row after
                // it, then its value cell, all located in a lower-cased copy and read from the
                // original html.
                indexStart = html.ToLower().IndexOf("mputo de hojas de papel");
                indexStart = html.ToLower().IndexOf("hojas cargadas", indexStart);
                indexStart = html.ToLower().IndexOf("</p></td><td><p>", indexStart) + ("</p></td><td><p>").Length;
                indexEnd = html.ToLower().IndexOf("</p></td>", indexStart);

                string valor = html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");
                int hojasSelecionadas = Convert.ToInt32(valor);

                // Like the English version, this searches from the top of the page, so the first
                // Caras cargadas row anywhere is used.
                indexStart = html.ToLower().IndexOf("caras cargadas");
                indexStart = html.ToLower().IndexOf("</p></td><td><p>", indexStart) + ("</p></td><td><p>").Length;
                indexEnd = html.ToLower().IndexOf("</p></td>", indexStart);

                valor = html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");
                int faces = Convert.ToInt32(valor);

                // Same rule as the English parser: Duplex is added only when sides exceed sheets,
                // as twice their difference, so 800 sheets and 950 sides give 300.
                if (faces > hojasSelecionadas)
                {
                    Counter c = new Counter(CounterType.Duplex);
                    c.Total = (faces - hojasSelecionadas) * 2;
                    counters.Add(c);
                }
                else throw new Exception("Valores inválidos para calculo de contador duplex.");
            }
            catch { }

            #endregion

            #region 7.Scan

            try
            {
                // Scan takes the value after the first "red" that follows the uso de esc heading;
                // like the other whole-page lookups it does not depend on the table slice.
                indexStart = html.ToLower().IndexOf("uso de esc");
                indexStart = html.ToLower().IndexOf("red", indexStart);
                indexStart = html.ToLower().IndexOf("</p></td><td><p>", indexStart) + ("</p></td><td><p>").Length;
                indexEnd = html.ToLower().IndexOf("</p></td>", indexStart);

                string valor = html.Substring(indexStart, indexEnd - indexStart).Replace(" ", "");

                Counter c = new Counter(CounterType.Scan);
                c.Total = Convert.ToInt32(valor);
                counters.Add(c);
            }
            catch { }

            #endregion

            // Same result shape and ordering as the English parser.
            return counters;
        }

        #endregion

        #region Selecionar linguagem no parâmetro do parser

        /// <summary>
        /// Receives the lower-cased general-settings page and reads the option marked selected in
        /// one specific select element. Nothing here is caught, so a page without that element or
        /// without a selected option throws ArgumentOutOfRangeException back through
        /// GetCountersList.
        /// </summary>
        private Device.Language GetLanguageHtmlParser(string html)
        {
            // The select is found by its exact name attribute, written in lower case because the
            // caller lower-cased the page.
            int indexStartLanguage = html.IndexOf("<select name=\"0.printer.1.14\">");
            int indexEndLanguage = html.IndexOf("</select>", indexStartLanguage);
            string htmlLanguage = html.Substring(indexStartLanguage, indexEndLanguage - indexStartLanguage);

            // Attribute order matters: the option must be written as selected followed by value
            // for this marker to match.
            int indexStart = htmlLanguage.IndexOf("<option selected value=");
            int indexEnd = htmlLanguage.IndexOf("</option>", indexStart);

            // The slice runs from the opening option tag to just before its closing tag, so it
            // contains both the value attribute and the visible language name.
            string selectedLanguage = htmlLanguage.Substring(indexStart, indexEnd - indexStart);

            // The tests use > 0 rather than >= 0; since the slice begins with the option tag text,
            // a language name cannot sit at index 0. English is checked first, then Spanish, then
            // Portuguese, and the first hit decides.
            if (selectedLanguage.ToLower().IndexOf("english") > 0)
                return Device.Language.EN_EN;
            else if (selectedLanguage.ToLower().IndexOf("español") > 0)
                return Device.Language.ES_ES;
            else if (selectedLanguage.ToLower().IndexOf("português") > 0)
                return Device.Language.PT_BR;
            else
                return Device.Language.Unknown;
        }

        #endregion
    }
}
