/*
 * Reads a printer's page counters by scraping the HTML of its built-in web pages rather than by
 * querying the device directly. GetCountersList first fetches the general settings page to find
 * the selected interface language, then fetches the device statistics page and passes its HTML to
 * the parser whose literal text markers match that language. Each parser cuts out a section of the
 * page by searching for marker strings, then extracts each counter inside its own try block. A
 * missing or non-numeric value therefore drops only that counter, and the counters found so far
 * are still returned. The two page URLs are built once in a constructor, and the stored
 * credentials go to every HttpInspector request.
 */
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    /// <summary>
    /// Implements ILexmarkCounterBehavior with GetCountersList as its only public method. An
    /// instance holds an address, optional credentials and two URLs, and nothing else. Every call
    /// creates new HttpInspector objects, requests both pages again and builds a new list, so no
    /// counter data is carried between calls.
    /// </summary>
    public class LexmarkX422 : ILexmarkCounterBehavior
    {
        /// <summary>
        /// Read only by the constructors when they build the two URLs. Nothing later in the class
        /// uses it, so requests always go to the address given at construction.
        /// </summary>
        private string _ipAddress;
        /// <summary>
        /// Passed unchanged to each HttpInspector together with the password. The one-argument
        /// constructor sets it to null.
        /// </summary>
        private string _httpUser;
        /// <summary>
        /// Passed unchanged to each HttpInspector alongside the user name. It is null when the
        /// one-argument constructor is used.
        /// </summary>
        private string _httpPass;
        /// <summary>
        /// Page fetched only to detect the interface language. Its HTML is read by
        /// GetLanguageHtmlParser and never searched for counters.
        /// </summary>
        private string _urlGeneralSettings;
        /// <summary>
        /// Page whose HTML feeds all three counter parsers.
        /// </summary>
        private string _urlDeviceStatistics;

        /// <summary>
        /// The parameters come in the order address, password, user, while the fields are assigned
        /// by name. A call site that passes user before password would store the two strings in
        /// swapped roles.
        /// </summary>
        public LexmarkX422(string ip, string httpPass, string httpUser)
        {
            _httpPass = httpPass;
            _httpUser = httpUser;
            _ipAddress = ip;
            // The address is concatenated verbatim between the scheme and the path. Whatever
            // string is passed, such as a bare address or a host with a port, becomes the
            // authority part of both URLs.
            _urlGeneralSettings = "http://" + _ipAddress + "/cgi-bin/dynamic/config/gen/general.html";
            _urlDeviceStatistics = "http://" + _ipAddress + "/cgi-bin/dynamic/config/reports/devicestatistics.html";
        }

        /// <summary>
        /// Builds the same two URLs as the other constructor but leaves both credentials null. A
        /// path change must be made in both constructors to keep them in step.
        /// </summary>
        public LexmarkX422(string ip)
        {
            _httpPass = null;
            _httpUser = null;
            _ipAddress = ip;
            _urlGeneralSettings = "http://" + _ipAddress + "/cgi-bin/dynamic/config/gen/general.html";
            _urlDeviceStatistics = "http://" + _ipAddress + "/cgi-bin/dynamic/config/reports/devicestatistics.html";
        }
        

        /// <summary>
        /// Reads the interface language from the general settings page, then fetches the statistics
        /// page and parses it with the matching parser. Portuguese is used when the language is
        /// unknown or cannot be read.
        /// </summary>
        public List<SNMPControl.Counter> GetCountersList()
        {
            // Starts at Unknown so that any failure in the language probe leaves a value that
            // falls through to the default parser at the end of the method.
            Device.Language language = Device.Language.Unknown;
            // Covers both the settings-page request and the language parse, and swallows every
            // exception from either. A device whose settings page is unreachable or laid out
            // differently is still read, just with the default parser.
            try
            {
                HttpInspector objLang = new HttpInspector(this._urlGeneralSettings, _httpUser, _httpPass);
                language = GetLanguageHtmlParser(objLang.RequestHTML());
            }
            catch { }
            // This request sits outside any try block. A failure to fetch the statistics page
            // therefore propagates to the caller instead of producing an empty or partial list.
            HttpInspector objHttp = new HttpInspector(this._urlDeviceStatistics, _httpUser, _httpPass);
            string html = objHttp.RequestHTML();
            // Only EN_EN and ES_ES get their own parsers. PT_BR, Unknown and any other value all
            // reach the final return.
            if (language == Device.Language.EN_EN)
                return GetCountersListHtmlParserInEnglish(html);
            else if (language == Device.Language.ES_ES)
                return GetCountersListHtmlParserInEspanol(html);
            return GetCountersListHtmlParserInPortuguese(html);
        }
        /// <summary>
        /// Parses the statistics page using markers with upper-case tags such as
        /// "&lt;/P&gt;&lt;/TD&gt;&lt;TD&gt;&lt;P&gt;=", matched case-sensitively except in the scan
        /// block. It reads general, print, fax received, fax sent, copy and scan counters, each in
        /// its own try block, and has no per-paper-size or duplex counters.
        /// </summary>
        private List<SNMPControl.Counter> GetCountersListHtmlParserInPortuguese(string html)
        {
            List<SNMPControl.Counter> counterList = new List<SNMPControl.Counter>();

            //Isola area de interesse
            int index = html.IndexOf("Estatsticas dispositivo");
            // The section start and end searches are not inside a try. If the first marker is
            // absent, IndexOf returns -1 and the later IndexOf or Substring throws out of the
            // method, and so out of GetCountersList. The counter searches that follow run against
            // this cut-out section.
            int indexEnd = html.IndexOf("Trabalhos impressos", index);
            string htmlIsolado = html.Substring(index, indexEnd - index);
            //contador geral
            try
            {
                // The value sits between the "=" of the marker and the next "</P></TR>". Spaces
                // are stripped before conversion, so a cell reading "12 345" becomes 12345. A
                // value that Convert.ToInt32 rejects drops only this counter.
                index = htmlIsolado.IndexOf("Total</P></TD><TD><P>=") + "Total</P></TD><TD><P>=".Length;
                indexEnd = htmlIsolado.IndexOf("</P></TR>", index);
                string count = htmlIsolado.Substring(index, indexEnd - index).Replace(" ", "");
                Counter cnt = new Counter();
                cnt.DateTimeRead = DateTime.Now;
                cnt.Type = CounterType.General;
                cnt.Total = Convert.ToInt32(count);
                counterList.Add(cnt);
            }
            catch { }

            //Contador de impressão
            try
            {
                // Searches only the short prefix "Impress" and then skips a fixed label length to
                // reach the value. The read count becomes both Total and Mono, and no colour value
                // is set.
                index = htmlIsolado.IndexOf("Impress") + "Impressao</P></TD><TD><P>=".Length;
                indexEnd = htmlIsolado.IndexOf("</P></TR>", index);
                string count = htmlIsolado.Substring(index, indexEnd - index);
                Counter cnt = new Counter();
                cnt.DateTimeRead = DateTime.Now;
                cnt.Type = CounterType.Print;
                cnt.Total = Convert.ToInt32(count);
                cnt.Mono = cnt.Total;
                counterList.Add(cnt);
            }
            catch { }


            //Contador de fax - Recepção
            try
            {
                // The label length added includes a trailing space after "=", so the value starts
                // one character later than in the general block. The received count comes from the
                // isolated section.
                index = htmlIsolado.IndexOf("Fax</P></TD><TD><P>=") + "Fax</P></TD><TD><P>= ".Length;
                indexEnd = htmlIsolado.IndexOf("</P></TR>", index);
                string countFax = htmlIsolado.Substring(index, indexEnd - index);
                //Enviadas página
                index = html.IndexOf("Enviadas</P></TD><TD><P>=") + "Enviadas</P></TD><TD><P>= ".Length;
                // The sent count is searched in the whole page rather than in the isolated
                // section, so it is found even if it lies after the section's end marker.
                indexEnd = html.IndexOf("</P></TR>", index);
                string countFaxEnv = html.Substring(index, indexEnd - index);

                // Both fax counters are built inside the same try block. If either value fails to
                // parse, neither counter is added. If the sent value alone fails, the received
                // counter, already added, stays.
                Counter cnt = new Counter();
                //Fax Recebidas
                cnt.DateTimeRead = DateTime.Now;
                cnt.Type = CounterType.FaxReceived;
                cnt.Total = Convert.ToInt32(countFax);
                cnt.Mono = cnt.Total;
                counterList.Add(cnt);

                //Fax Enviadas
                Counter cnt1 = new Counter();
                cnt1.DateTimeRead = DateTime.Now;
                cnt1.Type = CounterType.FaxSent;
                cnt1.Total = Convert.ToInt32(countFaxEnv);
                cnt1.Mono = cnt1.Total;
                counterList.Add(cnt1);
            }
            catch { }

            //Contador de copia
            try
            {
                // Reads the copy count from the isolated section and records it as both Total and
                // Mono, the same way as the print block.
                index = htmlIsolado.IndexOf("Cpia</P></TD><TD><P>=") + "Copia</P></TD><TD><P>=".Length;
                indexEnd = htmlIsolado.IndexOf("</P></TR>", index);
                string count = htmlIsolado.Substring(index, indexEnd - index);
                Counter cnt = new Counter();
                cnt.DateTimeRead = DateTime.Now;
                cnt.Type = CounterType.Copy;
                cnt.Total = Convert.ToInt32(count);
                cnt.Mono = cnt.Total;
                counterList.Add(cnt);
            }

            catch { }

            //Contador de Digitalização:
            try
            {
                // Searches a lower-cased copy of the whole page so the marker matches regardless
                // of tag case, then takes the Substring from the original HTML using those same
                // positions. Spaces are removed before conversion.
                index = html.ToLower().IndexOf("total mesa digital.</p></td><td><p>= ") + "total mesa digital.</P></TD><TD><P>= ".Length;
                indexEnd = html.ToLower().IndexOf("</p></tr>", index);
                string countScan = html.Substring(index, indexEnd - index).Replace(" ", "");
                // Created through the constructor that takes the counter type, unlike the other
                // counters in this method, which set Type and DateTimeRead explicitly.
                Counter scancnt = new Counter(CounterType.Scan);
                scancnt.Total = Convert.ToInt32(countScan);
                counterList.Add(scancnt);
            }
            catch { }

            // The list holds only the counters that parsed, in the order their blocks ran. It can
            // be empty if every block failed after the section was found.
            return counterList;
        }

        /// <summary>
        /// Parses the English statistics page in stages. It reads general, print, fax, copy,
        /// per-paper-size, duplex and scan counters. The size counters depend on a mono section and
        /// an optional colour section, and the method returns early if the mono section cannot be
        /// cut out.
        /// </summary>
        private List<SNMPControl.Counter> GetCountersListHtmlParserInEnglish(string html)
        {
            List<SNMPControl.Counter> counterList = new List<SNMPControl.Counter>();

            //Isola area de interesse
            int index = html.IndexOf("<b>Media Side Count</b></p></td><td><p>");
            // The section runs from the "Media Side Count" heading to the next "</TABLE>". Like
            // the Portuguese cut, this is outside any try block, so a missing heading makes the
            // method throw instead of returning an empty list.
            int indexEnd = html.IndexOf("</TABLE>", index);
            string htmlIsolado = html.Substring(index, indexEnd - index);
            //contador geral
            try
            {
                // The general counter is the first "Picked Sides" value in the section. Both
                // spaces and ">" characters are removed before conversion, so stray tag remnants
                // around the number do not break parsing.
                index = htmlIsolado.IndexOf("Picked Sides</p></td><td><p>") + "Picked Sides</p></td><td><p>".Length;
                indexEnd = htmlIsolado.IndexOf("</p></td>", index);
                string count = htmlIsolado.Substring(index, indexEnd - index).Replace(" ","").Replace(">","");
                Counter cnt = new Counter();
                cnt.DateTimeRead = DateTime.Now;
                cnt.Type = CounterType.General;
                cnt.Total = Convert.ToInt32(count);
                counterList.Add(cnt);
            }
            catch { }

            //Contador de impressão
            try
            {
                // The slice runs from the "Print" heading to 60 characters past the start of the
                // next "Total</p></td><td><p>". That label is 21 characters long, which leaves 39
                // characters for the total value and its closing tags. If fewer than 60 characters
                // remain in the section, Substring throws and the print counter is dropped.
                index = htmlIsolado.IndexOf("<b>Print</b></p></td><td><p>");
                indexEnd = htmlIsolado.IndexOf("Total</p></td><td><p>", index) + 60;
                string result = htmlIsolado.Substring(index, indexEnd - index);

                // Searches the Mono label inside the short slice. This ensures the first Mono
                // found belongs to the Print group and not to a later group in the section.
                index = result.IndexOf("Mono</p></td><td><p>") + "Mono</p></td><td><p>".Length;
                indexEnd = result.IndexOf("</p></td>", index);
                string monocount = result.Substring(index, indexEnd - index).Replace(" ", "").Replace(">", "");

                // The first "Total" in the slice is the one that set the slice's end, so this
                // reads the print total and no other group's total.
                index = result.IndexOf("Total</p></td><td><p>") + "Total</p></td><td><p>".Length;
                indexEnd = result.IndexOf("</p></td>", index);
                string count = result.Substring(index, indexEnd - index).Replace(" ", "");
                Counter cnt = new Counter();
                cnt.DateTimeRead = DateTime.Now;
                cnt.Type = CounterType.Print;
                cnt.Total = Convert.ToInt32(count);
                cnt.Mono = Convert.ToInt32(monocount);
                // Colour is derived rather than read from the page. For example, a Total of 1500
                // and a Mono of 1200 give a Color of 300.
                cnt.Color = cnt.Total - cnt.Mono;
                counterList.Add(cnt);
            }
            catch { }


            //Contador de fax
            try
            {
                // Follows the same slice, Mono and Total steps as the print block, starting at the
                // "Fax" heading. The result is stored as FaxReceived with Color derived by
                // subtraction.
                index = htmlIsolado.IndexOf("<b>Fax</b></p></td><td><p>");
                indexEnd = htmlIsolado.IndexOf("Total</p></td><td><p>", index) + 60;
                string result = htmlIsolado.Substring(index, indexEnd - index);

                index = result.IndexOf("Mono</p></td><td><p>") + "Mono</p></td><td><p>".Length;
                indexEnd = result.IndexOf("</p></td>", index);
                string monocount = result.Substring(index, indexEnd - index).Replace(" ", "").Replace(">", "");


                index = result.IndexOf("Total</p></td><td><p>") + "Total</p></td><td><p>".Length;
                indexEnd = result.IndexOf("</p></td>", index);
                string count = result.Substring(index, indexEnd - index).Replace(" ", "");

                Counter cnt = new Counter();
                cnt.DateTimeRead = DateTime.Now;
                cnt.Type = CounterType.FaxReceived;
                cnt.Total = Convert.ToInt32(count);
                cnt.Mono = Convert.ToInt32(monocount);
                cnt.Color = cnt.Total - cnt.Mono;
                counterList.Add(cnt);
            }

            catch { }

            //Contador de copia
            try
            {
                // Follows the same slice, Mono and Total steps, starting at the "Copy" heading. A
                // failure at any step drops only the copy counter.
                index = htmlIsolado.IndexOf("<b>Copy</b></p></td><td><p>");
                indexEnd = htmlIsolado.IndexOf("Total</p></td><td><p>", index) + 60;
                string result = htmlIsolado.Substring(index, indexEnd - index);

                index = result.IndexOf("Mono</p></td><td><p>") + "Mono</p></td><td><p>".Length;
                indexEnd = result.IndexOf("</p></td>", index);
                string monocount = result.Substring(index, indexEnd - index).Replace(" ", "").Replace(">", "");

                index = result.IndexOf("Total</p></td><td><p>") + "Total</p></td><td><p>".Length;
                indexEnd = result.IndexOf("</p></td>", index);
                string count = result.Substring(index, indexEnd - index).Replace(" ", "");

                Counter cnt = new Counter();
                cnt.DateTimeRead = DateTime.Now;
                cnt.Type = CounterType.Copy;
                cnt.Total = Convert.ToInt32(count);
                cnt.Mono = Convert.ToInt32(monocount);
                cnt.Color = cnt.Total - cnt.Mono;
                counterList.Add(cnt);
            }

            catch { }

            //Contadores de papeis:
            //Isola area de interesse
            string strColor ="";
            // Both strings start empty. An empty strColor after the next block signals every size
            // block to skip its colour branch and use Mono alone as Total.
            string strMono = "";
            try
            {
                // The mono section runs from the "Mono Sides Printed" heading up to the next
                // occurrence of "Total" after it. All size searches for mono counts are confined
                // to this text.
                index = htmlIsolado.IndexOf("Mono Sides Printed</b></p></td><td><p>");
                indexEnd = htmlIsolado.IndexOf("Total", index);
                strMono = htmlIsolado.Substring(index, indexEnd - index);
                // The colour section has its own try block. If it cannot be cut out, strColor
                // stays empty and the size counters are built from mono values only, instead of
                // the whole stage being abandoned.
                try
                {
                    index = htmlIsolado.IndexOf("Color Sides Printed</b></p></td><td><p>");
                    indexEnd = htmlIsolado.IndexOf("Total", index);
                    strColor = htmlIsolado.Substring(index, indexEnd - index);
                }
                catch { }
            }
            catch
            {
                // Without a mono section, the method returns at once with the counters gathered so
                // far. The size, duplex and scan blocks are all skipped.
                return counterList;
            }


            //A3
            try
            {
                // The Plain Paper value is required for the A3 counter. If it is absent or
                // non-numeric, the outer catch drops A3 entirely and the optional additions below
                // never run.
                index = strMono.IndexOf("A3-Plain Paper</p></td><td><p>") + "A3-Plain Paper</p></td><td><p>".Length;
                indexEnd = strMono.IndexOf("</p></td>", index);
                string count = strMono.Substring(index, indexEnd - index).Replace(" ", "");
                Counter cnt = new Counter();
                cnt.DateTimeRead = DateTime.Now;
                cnt.Type = CounterType.A3;
                cnt.Mono = Convert.ToInt32(count);
                try
                {
                    // Each custom type is optional and has its own try block. A missing row leaves
                    // Mono as it was, and a present row adds to it.
                    index = strMono.IndexOf("A3-Custom Type 6</p></td><td><p>") + "A3-Custom Type 6</p></td><td><p>".Length;
                    indexEnd = strMono.IndexOf("</p></td>", index);
                    count = strMono.Substring(index, indexEnd - index).Replace(" ", "");
                    cnt.Mono += Convert.ToInt32(count);
                }
                catch { }
                try
                {
                    index = strMono.IndexOf("A3-Custom Type 2</p></td><td><p>") + "A3-Custom Type 2</p></td><td><p>".Length;
                    indexEnd = strMono.IndexOf("</p></td>", index);
                    count = strMono.Substring(index, indexEnd - index).Replace(" ", "");
                    cnt.Mono += Convert.ToInt32(count);
                }
                catch { }

                // Inside the colour branch, the colour Plain Paper read has no try block of its
                // own. If it fails, the outer catch discards the whole A3 counter even though its
                // mono value was already read.
                if (strColor != "")
                {
                    index = strColor.IndexOf("A3-Plain Paper</p></td><td><p>") + "A3-Plain Paper</p></td><td><p>".Length;
                    indexEnd = strColor.IndexOf("</p></td>", index);
                    count = strColor.Substring(index, indexEnd - index).Replace(" ", "");
                    cnt.Color = Convert.ToInt32(count);

                    try
                    {
                        index = strColor.IndexOf("A3-Custom Type 6</p></td><td><p>") + "A3-Custom Type 6</p></td><td><p>".Length;
                        indexEnd = strColor.IndexOf("</p></td>", index);
                        count = strColor.Substring(index, indexEnd - index).Replace(" ", "");                        
                        cnt.Color += Convert.ToInt32(count);
                    }
                    catch { }
                    try
                    {
                        index = strColor.IndexOf("A3-Custom Type 2</p></td><td><p>") + "A3-Custom Type 2</p></td><td><p>".Length;
                        indexEnd = strColor.IndexOf("</p></td>", index);
                        count = strColor.Substring(index, indexEnd - index).Replace(" ", "");                        
                        cnt.Color += Convert.ToInt32(count);
                    }
                    catch { }

                    // For example, Mono 400 + 12 + 3 = 415 and Color 90 + 0 + 5 = 95 give Total
                    // 510. When there is no colour section, the else branch sets Total to Mono.
                    cnt.Total = cnt.Mono + cnt.Color;
                }
                else cnt.Total = cnt.Mono;
                counterList.Add(cnt);

            }
            catch { }
            //A4

            try
            {
                // A4 follows the A3 pattern and adds a Card Stock row on both the mono and colour
                // sides. It sums four possible rows per side instead of three.
                index = strMono.IndexOf("A4-Plain Paper</p></td><td><p>") + "A4-Plain Paper</p></td><td><p>".Length;
                indexEnd = strMono.IndexOf("</p></td>", index);
                string count = strMono.Substring(index, indexEnd - index).Replace(" ", "");
                Counter cnt = new Counter();
                cnt.DateTimeRead = DateTime.Now;
                cnt.Type = CounterType.A4;
                cnt.Mono = Convert.ToInt32(count);

                try
                {
                    index = strMono.IndexOf("A4-Custom Type 6</p></td><td><p>") + "A4-Custom Type 6</p></td><td><p>".Length;
                    indexEnd = strMono.IndexOf("</p></td>", index);
                    count = strMono.Substring(index, indexEnd - index).Replace(" ", "");
                    cnt.Mono += Convert.ToInt32(count);
                }
                catch { }
                try
                {
                    index = strMono.IndexOf("A4-Custom Type 2</p></td><td><p>") + "A4-Custom Type 2</p></td><td><p>".Length;
                    indexEnd = strMono.IndexOf("</p></td>", index);
                    count = strMono.Substring(index, indexEnd - index).Replace(" ", "");
                    cnt.Mono += Convert.ToInt32(count);
                }
                catch { }

                try
                {

                    // Card Stock is optional like the custom types. For example, Plain 800, Custom
                    // Type 6 at 20, Custom Type 2 at 5 and Card Stock at 10 give a Mono of 835.
                    index = strMono.IndexOf("A4-Card Stock</p></td><td><p>") + "A4-Card Stock</p></td><td><p>".Length;
                    indexEnd = strMono.IndexOf("</p></td>", index);
                    count = strMono.Substring(index, indexEnd - index).Replace(" ", "");
                    cnt.Mono += Convert.ToInt32(count);

                }
                catch { }




                if (strColor != "")
                {
                    index = strColor.IndexOf("A4-Plain Paper</p></td><td><p>") + "A4-Plain Paper</p></td><td><p>".Length;
                    indexEnd = strColor.IndexOf("</p></td>", index);
                    count = strColor.Substring(index, indexEnd - index).Replace(" ", "");
                    cnt.Color = Convert.ToInt32(count);

                    try
                    {
                        index = strColor.IndexOf("A4-Custom Type 6</p></td><td><p>") + "A4-Custom Type 6</p></td><td><p>".Length;
                        indexEnd = strColor.IndexOf("</p></td>", index);
                        count = strColor.Substring(index, indexEnd - index).Replace(" ", "");                        
                        cnt.Color += Convert.ToInt32(count);
                    }
                    catch { }
                    try
                    {
                        index = strColor.IndexOf("A4-Custom Type 2</p></td><td><p>") + "A4-Custom Type 2</p></td><td><p>".Length;
                        indexEnd = strColor.IndexOf("</p></td>", index);
                        count = strColor.Substring(index, indexEnd - index).Replace(" ", "");                        
                        cnt.Color += Convert.ToInt32(count);
                    }
                    catch { }
                    try
                    {

                        index = strColor.IndexOf("A4-Card Stock</p></td><td><p>") + "A4-Card Stock</p></td><td><p>".Length;
                        indexEnd = strColor.IndexOf("</p></td>", index);
                        count = strColor.Substring(index, indexEnd - index).Replace(" ", "");
                        cnt.Color += Convert.ToInt32(count);

                    }
                    catch { }
                    // Total is recomputed from the summed sides. Any row that failed to parse
                    // simply contributes nothing to either side.
                    cnt.Total = cnt.Mono + cnt.Color;
                }
                else cnt.Total = cnt.Mono;
                counterList.Add(cnt);


            }
            catch { }
            //A5
            try
            {
                // On the mono side, A5 adds only Custom Type 6. On the colour side it adds both
                // Custom Type 6 and Custom Type 2, so the two sides can draw on different sets of
                // rows.
                index = strMono.IndexOf("A5-Plain Paper</p></td><td><p>") + "A5-Plain Paper</p></td><td><p>".Length;
                indexEnd = strMono.IndexOf("</p></td>", index);
                string count = strMono.Substring(index, indexEnd - index).Replace(" ", "");
                Counter cnt = new Counter();
                cnt.DateTimeRead = DateTime.Now;
                cnt.Type = CounterType.A5;
                cnt.Mono = Convert.ToInt32(count);
                try
                {
                    index = strMono.IndexOf("A5-Custom Type 6</p></td><td><p>") + "A5-Custom Type 6</p></td><td><p>".Length;
                    indexEnd = strMono.IndexOf("</p></td>", index);
                    count = strMono.Substring(index, indexEnd - index).Replace(" ", "");
                    cnt.Mono += Convert.ToInt32(count);
                }
                catch { }

                if (strColor != "")
                {
                    index = strColor.IndexOf("A5-Plain Paper</p></td><td><p>") + "A5-Plain Paper</p></td><td><p>".Length;
                    indexEnd = strColor.IndexOf("</p></td>", index);
                    count = strColor.Substring(index, indexEnd - index).Replace(" ", "");
                    cnt.Color = Convert.ToInt32(count);

                    try
                    {
                        index = strColor.IndexOf("A5-Custom Type 6</p></td><td><p>") + "A5-Custom Type 6</p></td><td><p>".Length;
                        indexEnd = strColor.IndexOf("</p></td>", index);
                        count = strColor.Substring(index, indexEnd - index).Replace(" ", "");
                        cnt.Color += Convert.ToInt32(count);
                    }
                    catch { }

                    try
                    {
                        index = strColor.IndexOf("A5-Custom Type 2</p></td><td><p>") + "A5-Custom Type 2</p></td><td><p>".Length;
                        indexEnd = strColor.IndexOf("</p></td>", index);
                        count = strColor.Substring(index, indexEnd - index).Replace(" ", "");
                        cnt.Color += Convert.ToInt32(count);
                    }
                    catch { }

                    cnt.Total = cnt.Mono + cnt.Color;
                }
                else cnt.Total = cnt.Mono;
                counterList.Add(cnt);


            }
            catch { }

            //OFICIO
            try
            {
                // The "Legal" rows are recorded under CounterType.Oficio. Only Plain Paper and
                // Custom Type 6 are summed on each side.
                index = strMono.IndexOf("Legal-Plain Paper</p></td><td><p>") + "Legal-Plain Paper</p></td><td><p>".Length;
                indexEnd = strMono.IndexOf("</p></td>", index);
                string count = strMono.Substring(index, indexEnd - index).Replace(" ", "");
                Counter cnt = new Counter();
                cnt.DateTimeRead = DateTime.Now;
                cnt.Type = CounterType.Oficio;
                cnt.Mono = Convert.ToInt32(count);

                try
                {
                    index = strMono.IndexOf("Legal-Custom Type 6</p></td><td><p>") + "Legal-Custom Type 6</p></td><td><p>".Length;
                    indexEnd = strMono.IndexOf("</p></td>", index);
                    count = strMono.Substring(index, indexEnd - index).Replace(" ", "");
                    cnt.Mono += Convert.ToInt32(count);
                }
                catch { }

                if (strColor != "")
                {
                    index = strColor.IndexOf("Legal-Plain Paper</p></td><td><p>") + "Legal-Plain Paper</p></td><td><p>".Length;
                    indexEnd = strColor.IndexOf("</p></td>", index);
                    count = strColor.Substring(index, indexEnd - index).Replace(" ", "");
                    cnt.Color = Convert.ToInt32(count);

                    try
                    {
                        index = strColor.IndexOf("Legal-Custom Type 6</p></td><td><p>") + "Legal-Custom Type 6</p></td><td><p>".Length;
                        indexEnd = strColor.IndexOf("</p></td>", index);
                        count = strColor.Substring(index, indexEnd - index).Replace(" ", "");
                        cnt.Color += Convert.ToInt32(count);
                    }
                    catch { }

                    cnt.Total = cnt.Mono + cnt.Color;
                }
                else cnt.Total = cnt.Mono;

                counterList.Add(cnt);
            }
            catch { }

            //Executivo
            try
            {
                // The Executive rows are summed the same way as Legal, from Plain Paper and Custom
                // Type 6 on each side.
                index = strMono.IndexOf("Executive-Plain Paper</p></td><td><p>") + "Executive-Plain Paper</p></td><td><p>".Length;
                indexEnd = strMono.IndexOf("</p></td>", index);
                string count = strMono.Substring(index, indexEnd - index).Replace(" ", "");
                Counter cnt = new Counter();
                cnt.DateTimeRead = DateTime.Now;
                cnt.Type = CounterType.Executive;
                cnt.Mono = Convert.ToInt32(count);

                try
                {
                    index = strMono.IndexOf("Executive-Custom Type 6</p></td><td><p>") + "Executive-Custom Type 6</p></td><td><p>".Length;
                    indexEnd = strMono.IndexOf("</p></td>", index);
                    count = strMono.Substring(index, indexEnd - index).Replace(" ", "");
                    cnt.Mono += Convert.ToInt32(count);
                }
                catch { }


                if (strColor != "")
                {
                    index = strColor.IndexOf("Executive-Plain Paper</p></td><td><p>") + "Executive-Plain Paper</p></td><td><p>".Length;
                    indexEnd = strColor.IndexOf("</p></td>", index);
                    count = strColor.Substring(index, indexEnd - index).Replace(" ", "");
                    cnt.Color = Convert.ToInt32(count);

                    try
                    {
                        index = strColor.IndexOf("Executive-Custom Type 6</p></td><td><p>") + "Executive-Custom Type 6</p></td><td><p>".Length;
                        indexEnd = strColor.IndexOf("</p></td>", index);
                        count = strColor.Substring(index, indexEnd - index).Replace(" ", "");
                        cnt.Color += Convert.ToInt32(count);
                    }
                    catch { }

                    cnt.Total = cnt.Mono + cnt.Color;
                }
                else cnt.Total = cnt.Mono;

                counterList.Add(cnt);
            }
            catch { }

            //LETTER
            try
            {
                // The Letter rows are summed from Plain Paper and Custom Type 6 on each side. This
                // is the last size counter, so it is appended after A3, A4, A5, Oficio and
                // Executive when all of them parse.
                index = strMono.IndexOf("Letter-Plain Paper</p></td><td><p>") + "Letter-Plain Paper</p></td><td><p>".Length;
                indexEnd = strMono.IndexOf("</p></td>", index);
                string count = strMono.Substring(index, indexEnd - index).Replace(" ", "");
                Counter cnt = new Counter();
                cnt.DateTimeRead = DateTime.Now;
                cnt.Type = CounterType.Letter;
                cnt.Mono = Convert.ToInt32(count);

                try
                {
                    index = strMono.IndexOf("Letter-Custom Type 6</p></td><td><p>") + "Letter-Custom Type 6</p></td><td><p>".Length;
                    indexEnd = strMono.IndexOf("</p></td>", index);
                    count = strMono.Substring(index, indexEnd - index).Replace(" ", "");
                    cnt.Mono += Convert.ToInt32(count);
                }
                catch { }

                if (strColor != "")
                {
                    index = strColor.IndexOf("Letter-Plain Paper</p></td><td><p>") + "Letter-Plain Paper</p></td><td><p>".Length;
                    indexEnd = strColor.IndexOf("</p></td>", index);
                    count = strColor.Substring(index, indexEnd - index).Replace(" ", "");
                    cnt.Color = Convert.ToInt32(count);

                    try
                    {
                        index = strColor.IndexOf("Letter-Custom Type 6</p></td><td><p>") + "Letter-Custom Type 6</p></td><td><p>".Length;
                        indexEnd = strColor.IndexOf("</p></td>", index);
                        count = strColor.Substring(index, indexEnd - index).Replace(" ", "");
                        cnt.Color += Convert.ToInt32(count);
                    }
                    catch { }

                    cnt.Total = cnt.Mono + cnt.Color;

                }
                else cnt.Total = cnt.Mono;

                counterList.Add(cnt);
            }
            catch { }

            //CONTADOR DUPLEX
            try
            {
                // The chained searches find the "media sheet count" heading, then the "picked
                // sheets" row after it, then that row's next cell. The added 16 is the length of
                // "</p></td><td><p>", which moves the index to the first character of the value.
                index = html.ToLower().IndexOf("media sheet count");
                index = html.ToLower().IndexOf("picked sheets", index);
                index = html.ToLower().IndexOf("</p></td><td><p>", index) + 16;
                indexEnd = html.ToLower().IndexOf("</p></td>", index);
                string result = html.Substring(index, indexEnd - index).Replace(" ", "");
                int pikedSheets = Convert.ToInt32(result);

                // Picked sides is searched from the start of the page, so it takes the first
                // "picked sides" row anywhere in the lower-cased HTML.
                index = html.ToLower().IndexOf("picked sides");
                index = html.ToLower().IndexOf("</p></td><td><p>", index) + 16;
                indexEnd = html.ToLower().IndexOf("</p></td>", index);
                string result1 = html.Substring(index, indexEnd - index).Replace(" ", "");
                int pikedSides = Convert.ToInt32(result1);


                // Each sheet printed on both sides adds one extra side, so sides minus sheets
                // counts duplex sheets, and the counter stores twice that as pages. For example,
                // 1000 sheets and 1300 sides give 300 × 2 = 600. When the two counts are equal, no
                // duplex counter is added. When sides are fewer, the thrown exception is caught
                // just below and nothing is added.
                if (pikedSides > pikedSheets)
                {
                    Counter cnt = new Counter(CounterType.Duplex);
                    cnt.Total = (pikedSides - pikedSheets) * 2;
                    counterList.Add(cnt);
                }
                else if (pikedSides < pikedSheets)
                    throw new Exception("Valores inválidos para calculo de contador duplex.");
               
            }
            catch { }

            //ContadorScan

            try
            {
                // Finds the "scan usage" heading, then the first "network" after it, then the next
                // cell's value. The whole page is searched, so the value may lie outside the
                // isolated section.
                index = html.ToLower().IndexOf("scan usage");
                index = html.ToLower().IndexOf("network", index);
                index = html.ToLower().IndexOf("</p></td><td><p>", index) + 16;
                indexEnd = html.ToLower().IndexOf("</p></td>", index);
                string result = html.Substring(index, indexEnd - index).Replace(" ", "");
                Counter cnt = new Counter(CounterType.Scan);
                cnt.Total = Convert.ToInt32(result);
                counterList.Add(cnt);       
            }
            catch { }

            // Any combination of the earlier blocks may be missing from the list. Callers cannot
            // assume a fixed count or order of counters.
            return counterList;
        }

        /// <summary>
        /// Mirrors the English parser step for step, using Spanish labels. The main section begins
        /// at "Cómputo de caras del papel", and the heading and row texts in each block are the
        /// Spanish ones.
        /// </summary>
        private List<SNMPControl.Counter> GetCountersListHtmlParserInEspanol(string html)
        {
            List<SNMPControl.Counter> counterList = new List<SNMPControl.Counter>();

            //Isola area de interesse
            int index = html.IndexOf("<b>Cómputo de caras del papel</b></p></td><td><p>");
            // The section runs up to the next "</TABLE>". This cut is outside any try block, so a
            // page without the Spanish heading makes the method throw instead of returning an
            // empty list.
            int indexEnd = html.IndexOf("</TABLE>", index);
            string htmlIsolado = html.Substring(index, indexEnd - index);
            //contador general
            try
            {
                // "Caras cargadas" fills the role of the English general counter. Spaces and ">"
                // are stripped before conversion.
                index = htmlIsolado.IndexOf("Caras cargadas</p></td><td><p>") + "Caras cargadas</p></td><td><p>".Length;
                indexEnd = htmlIsolado.IndexOf("</p></td>", index);
                string count = htmlIsolado.Substring(index, indexEnd - index).Replace(" ", "").Replace(">", "");
                Counter cnt = new Counter();
                cnt.DateTimeRead = DateTime.Now;
                cnt.Type = CounterType.General;
                cnt.Total = Convert.ToInt32(count);
                counterList.Add(cnt);
            }
            catch { }

            //Contador de impressão
            try
            {
                // Uses the same 60-character slice past the "Total" label as the English print
                // block. Colour is again Total minus Mono.
                index = htmlIsolado.IndexOf("<b>Impresas</b></p></td><td><p>");
                indexEnd = htmlIsolado.IndexOf("Total</p></td><td><p>", index) + 60;
                string result = htmlIsolado.Substring(index, indexEnd - index);

                index = result.IndexOf("Mono</p></td><td><p>") + "Mono</p></td><td><p>".Length;
                indexEnd = result.IndexOf("</p></td>", index);
                string monocount = result.Substring(index, indexEnd - index).Replace(" ", "").Replace(">", "");

                index = result.IndexOf("Total</p></td><td><p>") + "Total</p></td><td><p>".Length;
                indexEnd = result.IndexOf("</p></td>", index);
                string count = result.Substring(index, indexEnd - index).Replace(" ", "");
                Counter cnt = new Counter();
                cnt.DateTimeRead = DateTime.Now;
                cnt.Type = CounterType.Print;
                cnt.Total = Convert.ToInt32(count);
                cnt.Mono = Convert.ToInt32(monocount);
                cnt.Color = cnt.Total - cnt.Mono;
                counterList.Add(cnt);
            }
            catch { }


            //Contador de fax
            try
            {
                // The fax heading text is the same as in the English parser. Only the surrounding
                // section differs.
                index = htmlIsolado.IndexOf("<b>Fax</b></p></td><td><p>");
                indexEnd = htmlIsolado.IndexOf("Total</p></td><td><p>", index) + 60;
                string result = htmlIsolado.Substring(index, indexEnd - index);

                index = result.IndexOf("Mono</p></td><td><p>") + "Mono</p></td><td><p>".Length;
                indexEnd = result.IndexOf("</p></td>", index);
                string monocount = result.Substring(index, indexEnd - index).Replace(" ", "").Replace(">", "");


                index = result.IndexOf("Total</p></td><td><p>") + "Total</p></td><td><p>".Length;
                indexEnd = result.IndexOf("</p></td>", index);
                string count = result.Substring(index, indexEnd - index).Replace(" ", "");

                Counter cnt = new Counter();
                cnt.DateTimeRead = DateTime.Now;
                cnt.Type = CounterType.FaxReceived;
                cnt.Total = Convert.ToInt32(count);
                cnt.Mono = Convert.ToInt32(monocount);
                cnt.Color = cnt.Total - cnt.Mono;
                counterList.Add(cnt);
            }

            catch { }

            //Contador de copia
            try
            {
                // The copy block starts at the "Copia" heading and otherwise matches the English
                // copy block.
                index = htmlIsolado.IndexOf("<b>Copia</b></p></td><td><p>");
                indexEnd = htmlIsolado.IndexOf("Total</p></td><td><p>", index) + 60;
                string result = htmlIsolado.Substring(index, indexEnd - index);

                index = result.IndexOf("Mono</p></td><td><p>") + "Mono</p></td><td><p>".Length;
                indexEnd = result.IndexOf("</p></td>", index);
                string monocount = result.Substring(index, indexEnd - index).Replace(" ", "").Replace(">", "");

                index = result.IndexOf("Total</p></td><td><p>") + "Total</p></td><td><p>".Length;
                indexEnd = result.IndexOf("</p></td>", index);
                string count = result.Substring(index, indexEnd - index).Replace(" ", "");

                Counter cnt = new Counter();
                cnt.DateTimeRead = DateTime.Now;
                cnt.Type = CounterType.Copy;
                cnt.Total = Convert.ToInt32(count);
                cnt.Mono = Convert.ToInt32(monocount);
                cnt.Color = cnt.Total - cnt.Mono;
                counterList.Add(cnt);
            }

            catch { }

            //Contadores de papeis:
            //Isola area de interesse
            string strColor = "";
            string strMono = "";
            // The mono and colour sections are cut out at "Caras impresas en negro" and "Caras
            // impresas en color". Each ends at the next "Total" after its heading, with the same
            // early-return and empty-colour rules as in English.
            try
            {
                index = htmlIsolado.IndexOf("Caras impresas en negro</b></p></td><td><p>");
                indexEnd = htmlIsolado.IndexOf("Total", index);
                strMono = htmlIsolado.Substring(index, indexEnd - index);
                try
                {
                    index = htmlIsolado.IndexOf("Caras impresas en color</b></p></td><td><p>");
                    indexEnd = htmlIsolado.IndexOf("Total", index);
                    strColor = htmlIsolado.Substring(index, indexEnd - index);
                }
                catch { }
            }
            catch
            {
                return counterList;
            }

            
            //A3
            try
            {
                // A3 sums "Papel normal" with custom types 6 and 2 on each side. As in English, a
                // failed colour Plain Paper read discards the whole A3 counter.
                index = strMono.IndexOf("A3-Papel normal</p></td><td><p>") + "A3-Papel normal</p></td><td><p>".Length;
                indexEnd = strMono.IndexOf("</p></td>", index);
                string count = strMono.Substring(index, indexEnd - index).Replace(" ", "");
                Counter cnt = new Counter();
                cnt.DateTimeRead = DateTime.Now;
                cnt.Type = CounterType.A3;
                cnt.Mono = Convert.ToInt32(count);

                try
                {
                    index = strMono.IndexOf("A3-Tipo personalizado 6</p></td><td><p>") + "A3-Tipo personalizado 6</p></td><td><p>".Length;
                    indexEnd = strMono.IndexOf("</p></td>", index);
                    count = strMono.Substring(index, indexEnd - index).Replace(" ", "");
                    cnt.Mono += Convert.ToInt32(count);
                }
                catch { }

                try
                {
                    index = strMono.IndexOf("A3-Tipo personalizado 2</p></td><td><p>") + "A3-Tipo personalizado 2</p></td><td><p>".Length;
                    indexEnd = strMono.IndexOf("</p></td>", index);
                    count = strMono.Substring(index, indexEnd - index).Replace(" ", "");
                    cnt.Mono += Convert.ToInt32(count);
                }
                catch { }

                if (strColor != "")
                {
                    index = strColor.IndexOf("A3-Papel normal</p></td><td><p>") + "A3-Papel normal</p></td><td><p>".Length;
                    indexEnd = strColor.IndexOf("</p></td>", index);
                    count = strColor.Substring(index, indexEnd - index).Replace(" ", "");
                    cnt.Color = Convert.ToInt32(count);

                    try
                    {
                        index = strColor.IndexOf("A3-Tipo personalizado 6</p></td><td><p>") + "A3-Tipo personalizado 6</p></td><td><p>".Length;
                        indexEnd = strColor.IndexOf("</p></td>", index);
                        count = strColor.Substring(index, indexEnd - index).Replace(" ", "");
                        cnt.Color += Convert.ToInt32(count);
                    }
                    catch { }

                    try
                    {
                        index = strColor.IndexOf("A3-Tipo personalizado 2</p></td><td><p>") + "A3-Tipo personalizado 2</p></td><td><p>".Length;
                        indexEnd = strColor.IndexOf("</p></td>", index);
                        count = strColor.Substring(index, indexEnd - index).Replace(" ", "");
                        cnt.Color += Convert.ToInt32(count);
                    }
                    catch { }

                    cnt.Total = cnt.Mono + cnt.Color;
                }
                else cnt.Total = cnt.Mono;
                counterList.Add(cnt);


            }
            catch { }
            //A4

            try
            {
                // A4 uses "Cartulina" where the English page has Card Stock. Four
                // optional-or-required rows are summed per side as before.
                index = strMono.IndexOf("A4-Papel normal</p></td><td><p>") + "A4-Papel normal</p></td><td><p>".Length;
                indexEnd = strMono.IndexOf("</p></td>", index);
                string count = strMono.Substring(index, indexEnd - index).Replace(" ", "");
                Counter cnt = new Counter();
                cnt.DateTimeRead = DateTime.Now;
                cnt.Type = CounterType.A4;
                cnt.Mono = Convert.ToInt32(count);

                try
                {
                    index = strMono.IndexOf("A4-Tipo personalizado 6</p></td><td><p>") + "A4-Tipo personalizado 6</p></td><td><p>".Length;
                    indexEnd = strMono.IndexOf("</p></td>", index);
                    count = strMono.Substring(index, indexEnd - index).Replace(" ", "");
                    cnt.Mono += Convert.ToInt32(count);
                }
                catch { }
                try
                {
                    index = strMono.IndexOf("A4-Tipo personalizado 2</p></td><td><p>") + "A4-Tipo personalizado 2</p></td><td><p>".Length;
                    indexEnd = strMono.IndexOf("</p></td>", index);
                    count = strMono.Substring(index, indexEnd - index).Replace(" ", "");
                    cnt.Mono += Convert.ToInt32(count);
                }
                catch { }

                try
                {

                    // Optional row with its own try block, so its absence leaves the mono sum
                    // unchanged.
                    index = strMono.IndexOf("A4-Cartulina</p></td><td><p>") + "A4-Cartulina</p></td><td><p>".Length;
                    indexEnd = strMono.IndexOf("</p></td>", index);
                    count = strMono.Substring(index, indexEnd - index).Replace(" ", "");
                    cnt.Mono += Convert.ToInt32(count);

                }
                catch { }




                if (strColor != "")
                {
                    index = strColor.IndexOf("A4-Papel normal</p></td><td><p>") + "A4-Papel normal</p></td><td><p>".Length;
                    indexEnd = strColor.IndexOf("</p></td>", index);
                    count = strColor.Substring(index, indexEnd - index).Replace(" ", "");
                    cnt.Color = Convert.ToInt32(count);

                    try
                    {
                        index = strColor.IndexOf("A4-Tipo personalizado 6</p></td><td><p>") + "A4-Tipo personalizado 6</p></td><td><p>".Length;
                        indexEnd = strColor.IndexOf("</p></td>", index);
                        count = strColor.Substring(index, indexEnd - index).Replace(" ", "");
                        cnt.Color += Convert.ToInt32(count);
                    }
                    catch { }
                    try
                    {
                        index = strColor.IndexOf("A4-Tipo personalizado 2</p></td><td><p>") + "A4-Tipo personalizado 2</p></td><td><p>".Length;
                        indexEnd = strColor.IndexOf("</p></td>", index);
                        count = strColor.Substring(index, indexEnd - index).Replace(" ", "");
                        cnt.Color += Convert.ToInt32(count);
                    }
                    catch { }
                    try
                    {

                        index = strColor.IndexOf("A4-Cartulina</p></td><td><p>") + "A4-Cartulina</p></td><td><p>".Length;
                        indexEnd = strColor.IndexOf("</p></td>", index);
                        count = strColor.Substring(index, indexEnd - index).Replace(" ", "");
                        cnt.Color += Convert.ToInt32(count);

                    }
                    catch { }
                    cnt.Total = cnt.Mono + cnt.Color;
                }
                else cnt.Total = cnt.Mono;
                counterList.Add(cnt);


            }
            catch { }
            //A5
            try
            {
                index = strMono.IndexOf("A5-Papel normal</p></td><td><p>") + "A5-Papel normal</p></td><td><p>".Length;
                indexEnd = strMono.IndexOf("</p></td>", index);
                string count = strMono.Substring(index, indexEnd - index).Replace(" ", "");
                Counter cnt = new Counter();
                cnt.DateTimeRead = DateTime.Now;
                cnt.Type = CounterType.A5;
                cnt.Mono = Convert.ToInt32(count);
                try
                {
                    index = strMono.IndexOf("A5-Tipo personalizado 6</p></td><td><p>") + "A5-Tipo personalizado 6</p></td><td><p>".Length;
                    indexEnd = strMono.IndexOf("</p></td>", index);
                    count = strMono.Substring(index, indexEnd - index).Replace(" ", "");
                    cnt.Mono += Convert.ToInt32(count);
                }
                catch { }
                try
                {
                    // Unlike the English A5 block, the mono side here also adds "Tipo
                    // personalizado 2". Both sides therefore sum the same three rows.
                    index = strMono.IndexOf("A5-Tipo personalizado 2</p></td><td><p>") + "A5-Tipo personalizado 2</p></td><td><p>".Length;
                    indexEnd = strMono.IndexOf("</p></td>", index);
                    count = strMono.Substring(index, indexEnd - index).Replace(" ", "");
                    cnt.Mono += Convert.ToInt32(count);
                }
                catch { }


                if (strColor != "")
                {
                    index = strColor.IndexOf("A5-Papel normal</p></td><td><p>") + "A5-Papel normal</p></td><td><p>".Length;
                    indexEnd = strColor.IndexOf("</p></td>", index);
                    count = strColor.Substring(index, indexEnd - index).Replace(" ", "");
                    cnt.Color = Convert.ToInt32(count);

                    try
                    {
                        index = strColor.IndexOf("A5-Tipo personalizado 6</p></td><td><p>") + "A5-Tipo personalizado 6</p></td><td><p>".Length;
                        indexEnd = strColor.IndexOf("</p></td>", index);
                        count = strColor.Substring(index, indexEnd - index).Replace(" ", "");
                        cnt.Color += Convert.ToInt32(count);
                    }
                    catch { }

                    try
                    {
                        index = strColor.IndexOf("A5-Tipo personalizado 2</p></td><td><p>") + "A5-Tipo personalizado 2</p></td><td><p>".Length;
                        indexEnd = strColor.IndexOf("</p></td>", index);
                        count = strColor.Substring(index, indexEnd - index).Replace(" ", "");
                        cnt.Color += Convert.ToInt32(count);
                    }
                    catch { }

                    cnt.Total = cnt.Mono + cnt.Color;
                }
                else cnt.Total = cnt.Mono;
                counterList.Add(cnt);


            }
            catch { }

            //OFICIO
            try
            {
                // The "Legal" rows are again recorded under CounterType.Oficio, summing "Papel
                // normal" and custom type 6.
                index = strMono.IndexOf("Legal-Papel normal</p></td><td><p>") + "Legal-Papel normal</p></td><td><p>".Length;
                indexEnd = strMono.IndexOf("</p></td>", index);
                string count = strMono.Substring(index, indexEnd - index).Replace(" ", "");
                Counter cnt = new Counter();
                cnt.DateTimeRead = DateTime.Now;
                cnt.Type = CounterType.Oficio;
                cnt.Mono = Convert.ToInt32(count);

                try
                {
                    index = strMono.IndexOf("Legal-Tipo personalizado 6</p></td><td><p>") + "Legal-Tipo personalizado 6</p></td><td><p>".Length;
                    indexEnd = strMono.IndexOf("</p></td>", index);
                    count = strMono.Substring(index, indexEnd - index).Replace(" ", "");
                    cnt.Mono += Convert.ToInt32(count);
                }
                catch { }

                if (strColor != "")
                {
                    index = strColor.IndexOf("Legal-Papel normal</p></td><td><p>") + "Legal-Papel normal</p></td><td><p>".Length;
                    indexEnd = strColor.IndexOf("</p></td>", index);
                    count = strColor.Substring(index, indexEnd - index).Replace(" ", "");
                    cnt.Color = Convert.ToInt32(count);

                    try
                    {
                        index = strColor.IndexOf("Legal-Tipo personalizado 6</p></td><td><p>") + "Legal-Tipo personalizado 6</p></td><td><p>".Length;
                        indexEnd = strColor.IndexOf("</p></td>", index);
                        count = strColor.Substring(index, indexEnd - index).Replace(" ", "");
                        cnt.Color += Convert.ToInt32(count);
                    }
                    catch { }

                    cnt.Total = cnt.Mono + cnt.Color;
                }
                else cnt.Total = cnt.Mono;

                counterList.Add(cnt);
            }
            catch { }

            //Executivo
            try
            {
                // The "Ejecutivo" rows fill CounterType.Executive, summing "Papel normal" and
                // custom type 6 on each side.
                index = strMono.IndexOf("Ejecutivo-Papel normal</p></td><td><p>") + "Ejecutivo-Papel normal</p></td><td><p>".Length;
                indexEnd = strMono.IndexOf("</p></td>", index);
                string count = strMono.Substring(index, indexEnd - index).Replace(" ", "");
                Counter cnt = new Counter();
                cnt.DateTimeRead = DateTime.Now;
                cnt.Type = CounterType.Executive;
                cnt.Mono = Convert.ToInt32(count);

                try
                {
                    index = strMono.IndexOf("Ejecutivo-Tipo personalizado 6</p></td><td><p>") + "Ejecutivo-Tipo personalizado 6</p></td><td><p>".Length;
                    indexEnd = strMono.IndexOf("</p></td>", index);
                    count = strMono.Substring(index, indexEnd - index).Replace(" ", "");
                    cnt.Mono += Convert.ToInt32(count);
                }
                catch { }


                if (strColor != "")
                {
                    index = strColor.IndexOf("Ejecutivo-Papel normal</p></td><td><p>") + "Ejecutivo-Papel normal</p></td><td><p>".Length;
                    indexEnd = strColor.IndexOf("</p></td>", index);
                    count = strColor.Substring(index, indexEnd - index).Replace(" ", "");
                    cnt.Color = Convert.ToInt32(count);

                    try
                    {
                        index = strColor.IndexOf("Ejecutivo-Tipo personalizado 6</p></td><td><p>") + "Ejecutivo-Tipo personalizado 6</p></td><td><p>".Length;
                        indexEnd = strColor.IndexOf("</p></td>", index);
                        count = strColor.Substring(index, indexEnd - index).Replace(" ", "");
                        cnt.Color += Convert.ToInt32(count);
                    }
                    catch { }

                    cnt.Total = cnt.Mono + cnt.Color;
                }
                else cnt.Total = cnt.Mono;

                counterList.Add(cnt);
            }
            catch { }

            //LETTER
            try
            {
                // The "Carta" rows fill CounterType.Letter, summing "Papel normal" and custom type
                // 6 on each side.
                index = strMono.IndexOf("Carta-Papel normal</p></td><td><p>") + "Carta-Papel normal</p></td><td><p>".Length;
                indexEnd = strMono.IndexOf("</p></td>", index);
                string count = strMono.Substring(index, indexEnd - index).Replace(" ", "");
                Counter cnt = new Counter();
                cnt.DateTimeRead = DateTime.Now;
                cnt.Type = CounterType.Letter;
                cnt.Mono = Convert.ToInt32(count);

                try
                {
                    index = strMono.IndexOf("Carta-Tipo personalizado 6</p></td><td><p>") + "Carta-Tipo personalizado 6</p></td><td><p>".Length;
                    indexEnd = strMono.IndexOf("</p></td>", index);
                    count = strMono.Substring(index, indexEnd - index).Replace(" ", "");
                    cnt.Mono += Convert.ToInt32(count);
                }
                catch { }

                if (strColor != "")
                {
                    index = strColor.IndexOf("Carta-Papel normal</p></td><td><p>") + "Carta-Papel normal</p></td><td><p>".Length;
                    indexEnd = strColor.IndexOf("</p></td>", index);
                    count = strColor.Substring(index, indexEnd - index).Replace(" ", "");
                    cnt.Color = Convert.ToInt32(count);

                    try
                    {
                        index = strColor.IndexOf("Carta-Tipo personalizado 6</p></td><td><p>") + "Carta-Tipo personalizado 6</p></td><td><p>".Length;
                        indexEnd = strColor.IndexOf("</p></td>", index);
                        count = strColor.Substring(index, indexEnd - index).Replace(" ", "");
                        cnt.Color += Convert.ToInt32(count);
                    }
                    catch { }

                    cnt.Total = cnt.Mono + cnt.Color;

                }
                else cnt.Total = cnt.Mono;

                counterList.Add(cnt);
            }
            catch { }

            //CONTADOR DUPLEX
            try
            {
                // The sheet count comes from "hojas cargadas" under the "cómputo de hojas de
                // papel" heading. Because the page is lower-cased before searching, the markers
                // here are lower-case even where the page capitalises them.
                index = html.ToLower().IndexOf("cómputo de hojas de papel");
                index = html.ToLower().IndexOf("hojas cargadas", index);
                index = html.ToLower().IndexOf("</p></td><td><p>", index) + 16;
                indexEnd = html.ToLower().IndexOf("</p></td>", index);
                string result = html.Substring(index, indexEnd - index).Replace(" ", "");
                int pikedSheets = Convert.ToInt32(result);

                index = html.ToLower().IndexOf("caras cargadas");
                index = html.ToLower().IndexOf("</p></td><td><p>", index) + 16;
                indexEnd = html.ToLower().IndexOf("</p></td>", index);
                string result1 = html.Substring(index, indexEnd - index).Replace(" ", "");
                int pikedSides = Convert.ToInt32(result1);


                // Same rule as the English duplex block. For example, 2000 sheets and 2100 sides
                // give a Total of 200. Equal counts add nothing, and fewer sides than sheets raise
                // the caught exception.
                if (pikedSides > pikedSheets)
                {
                    Counter cnt = new Counter(CounterType.Duplex);
                    cnt.Total = (pikedSides - pikedSheets) * 2;
                    counterList.Add(cnt);
                }
                else if (pikedSides < pikedSheets)
                    throw new Exception("Valores inválidos para calculo de contador duplex.");

            }
            catch { }

            //ContadorScan

            try
            {
                // Finds the first "red" after the "uso de escáner" heading and reads the following
                // cell as the scan total.
                index = html.ToLower().IndexOf("uso de escáner");
                index = html.ToLower().IndexOf("red", index);
                index = html.ToLower().IndexOf("</p></td><td><p>", index) + 16;
                indexEnd = html.ToLower().IndexOf("</p></td>", index);
                string result = html.Substring(index, indexEnd - index).Replace(" ", "");
                Counter cnt = new Counter(CounterType.Scan);
                cnt.Total = Convert.ToInt32(result);
                counterList.Add(cnt);
            }
            catch { }

            // As with the other parsers, the list holds only the counters whose blocks completed
            // without an exception.
            return counterList;
        }

        



        /// <summary>
        /// Maps the selected option of one settings drop-down to a Device.Language value. It throws
        /// if the drop-down or its selected option is missing, and GetCountersList catches that and
        /// keeps Unknown.
        /// </summary>
        private Device.Language GetLanguageHtmlParser(string html)
        {
            //Isola area de interesse
            int index = html.IndexOf("<SELECT NAME=\"0.printer.1.14\">");
            // The drop-down is located by its exact NAME attribute and cut off at its closing
            // "</SELECT>" tag, so only its options are examined.
            int indexEnd = html.IndexOf("</SELECT>", index);
            string htmlIsolado = html.Substring(index, indexEnd - index);
            // Takes the text from the selected option's start tag up to "</OPTION>". It is
            // lower-cased so the language name matches regardless of how the page capitalises it.
            index = htmlIsolado.IndexOf("<OPTION SELECTED VALUE=");
            indexEnd = htmlIsolado.IndexOf("</OPTION>", index);
            string htmlIsoladoIsolado = htmlIsolado.Substring(index, indexEnd - index).ToLower();
            // The slice always begins with "<OPTION SELECTED VALUE=", so a language name can never
            // sit at position 0, and the "> 0" test works as a contains check. English is tested
            // first, then Spanish, then Portuguese.
            if (htmlIsoladoIsolado.IndexOf("english") > 0)
                return Device.Language.EN_EN;
            else if (htmlIsoladoIsolado.IndexOf("español") > 0)
                return Device.Language.ES_ES;
            else if (htmlIsoladoIsolado.IndexOf("português") > 0)
                return Device.Language.PT_BR;
            else
                return Device.Language.Unknown;
        }
    }
}
