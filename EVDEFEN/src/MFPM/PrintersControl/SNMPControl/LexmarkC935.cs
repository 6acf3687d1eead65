/*
 * Reads usage counters from a Lexmark C935 by downloading two pages from its built-in web server
 * and scraping numbers out of the HTML with fixed label strings. GetCountersList first fetches the
 * general settings page and checks which language option is selected, and stops when none of the
 * known ones is found. It then fetches the device statistics page and passes its HTML to the
 * Portuguese-label parser. That parser cuts out the usage table and reads each counter in its own
 * try block, so a section whose labels are missing or whose value does not convert is dropped
 * while the rest are still returned. Both constructors build the two page URLs from the IP once,
 * and the same credentials go to every HttpInspector.
 */
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    /// <summary>
    /// One instance holds one device's address and credentials. Parsing results live only in
    /// locals, so GetCountersList can be called repeatedly and each call makes fresh requests.
    /// </summary>
    public class LexmarkC935 : ILexmarkCounterBehavior
    {
        /// <summary>
        /// Inserted as given into both page URLs and into the error text raised for an unsupported
        /// page language.
        /// </summary>
        private string _ipAddress;

        /// <summary>
        /// Passed unchanged to each HttpInspector. The single-argument constructor sets both to
        /// null.
        /// </summary>
        private string _httpUser;
        private string _httpPass;

        /// <summary>
        /// Built once in the constructor as plain http URLs. Nothing here reassigns _ipAddress, so
        /// they stay in step with it.
        /// </summary>
        private string _urlGeneralSettings;
        private string _urlDeviceStatistics;

        /// <summary>
        /// The password parameter comes before the user name. Both are strings, so swapped
        /// arguments at a call site still compile and send the wrong credentials.
        /// </summary>
        public LexmarkC935(string ip, string httpPass, string httpUser)
        {
            this._httpPass = httpPass;
            this._httpUser = httpUser;
            this._ipAddress = ip;


            _urlGeneralSettings = "http://" + _ipAddress + "/cgi-bin/dynamic/config/gen/general.html";
            _urlDeviceStatistics = "http://" + _ipAddress + "/cgi-bin/dynamic/config/reports/devicestatistics.html";
        }

        /// <summary>
        /// Same as the other constructor but with no credentials: user and password are null and
        /// the URLs are built the same way.
        /// </summary>
        public LexmarkC935(string ip)
        {
            this._httpPass = null;
            this._httpUser = null;
            this._ipAddress = ip;


            _urlGeneralSettings = "http://" + _ipAddress + "/cgi-bin/dynamic/config/gen/general.html";
            _urlDeviceStatistics = "http://" + _ipAddress + "/cgi-bin/dynamic/config/reports/devicestatistics.html";
        }

        /// <summary>
        /// Makes two HTTP requests in sequence. Exceptions from the requests, from the language
        /// check or from locating the usage table are not caught here and reach the caller.
        /// Failures inside individual counter sections are swallowed by the parser instead.
        /// </summary>
        public List<Counter> GetCountersList()
        {

            // The settings page is fetched only for the language check. Its HTML is used for
            // nothing else.
            HttpInspector httpReader = new HttpInspector(_urlGeneralSettings, _httpUser, _httpPass);

            string htmlGeneralSettings = httpReader.RequestHTML();
            
            // Used only as a gate: any result other than Unknown lets the read continue.
            Device.Language language = GetLanguageHtmlParser(htmlGeneralSettings);

            // Throws a plain Exception naming the device IP before the statistics page is
            // requested, so an unsupported language costs one request.
            if (language == Device.Language.Unknown) throw new Exception("Não será possível realizar o parser para buscar a lista de contadores porque a página HMTL do dispositivo "+_ipAddress+" encontra-se em linguagem nao homologada.");

            // A new inspector is created for the statistics URL with the same credentials.
            httpReader = new HttpInspector(_urlDeviceStatistics, _httpUser, _httpPass);

            string htmlDeviceStatistics = httpReader.RequestHTML();

            // The Portuguese-label parser is called for whichever of English, Spanish or
            // Portuguese was detected.
            return GetCountersListHtmlParserInPortuguese(htmlDeviceStatistics);
        }
        /// <summary>
        /// Builds the list in a fixed order: General, Print, FaxReceived, Copy, then A3, A4, A5,
        /// Oficio, Executive, Letter, then Duplex and Scan. A counter appears only if its section
        /// parsed. Every value is read the same way: find a label, step past its length to the
        /// value cell, cut up to the next '&lt;/p&gt;&lt;/td&gt;', strip spaces and convert with
        /// Convert.ToInt32.
        /// </summary>
        private List<Counter> GetCountersListHtmlParserInPortuguese(string html)
        {
            List<Counter> listOfcounters = new List<Counter>();

            //Capturar todo o html da tabela de uso da impressora
            int index = html.IndexOf("ontagem lados de");
            // If the opening label is absent, index is -1 and this IndexOf throws
            // ArgumentOutOfRangeException. That call is outside any try, so it ends the whole
            // read. The '</TABLE>' search is case-sensitive and takes the first one after the
            // label.
            int indexEnd = html.IndexOf("</TABLE>", index);
            // The slice stops before the closing tag. Every section below searches only this
            // slice, except Duplex and Scan, which search the full page.
            string deviceUsageTableHtml = html.Substring(index, indexEnd - index);


            //GENERAL - Usado para calcular contador Duplex
            try
            {
                // The search string has a trailing space that the added length leaves out, so the
                // cut starts on that space. For example, '<p> 1234</p>' yields ' 1234', which
                // Replace turns into '1234' and Convert into 1234. If the label is missing, index
                // becomes -1 plus the label length. When the text cut there does not convert, the
                // catch drops this counter.
                index = deviceUsageTableHtml.IndexOf("Lados selecionados</p></td><td><p> ") + "Lados selecionados</p></td><td><p>".Length;
                indexEnd = deviceUsageTableHtml.IndexOf("</p></td>", index);
                string ldSel = deviceUsageTableHtml.Substring(index, indexEnd - index).Replace(" ", "");

                Counter c = new Counter(CounterType.General);
                c.Total = Convert.ToInt32(ldSel);
                // A zero total is treated as absent and the counter is not added.
                if (c.Total > 0) listOfcounters.Add(c);
            }
            catch { }

            //PRINT - Raw print
            try
            {
                index = deviceUsageTableHtml.IndexOf("<b>Imprimir</b></p></td><td><p>");
                // The 60 extra characters extend the Print slice past the 'Total' label, so the
                // value cell that follows it falls inside the slice for the Total search below.
                indexEnd = deviceUsageTableHtml.IndexOf("Total</p></td><td><p>", index)+60; //monocromatica
                string tablePrint = deviceUsageTableHtml.Substring(index, indexEnd - index);

                // The label is found by its 'Monocrom' prefix, and a fixed length for the
                // spelled-out label plus cell tags is skipped. The start therefore depends on the
                // label's exact length on the page. A stray '>' captured by a short skip is
                // removed before conversion.
                index = tablePrint.IndexOf("Monocrom")+ "Monocromatica</p></td><td><p>".Length; //monocromatica!
                indexEnd = tablePrint.IndexOf("</p></td>", index);
                string mono = tablePrint.Substring(index, indexEnd - index).Replace(" ", "").Replace(">", "");

                // The Total cell is searched within the Print slice only. For example, Total 1500
                // with Mono 1200 gives Color 300 below.
                index = tablePrint.IndexOf("Total</p></td><td><p>") + "Total</p></td><td><p>".Length;
                indexEnd = tablePrint.IndexOf("</p></td>", index);
                string total = tablePrint.Substring(index, indexEnd - index).Replace(" ", "");

                Counter c = new Counter(CounterType.Print);
                c.Mono = Convert.ToInt32(mono);
                c.Total = Convert.ToInt32(total);
                // Color is derived only when a mono count exists. With Mono 0, Color is left as
                // the Counter was created.
                if (c.Mono > 0)
                    c.Color = c.Total - c.Mono;

                if (c.Total > 0) listOfcounters.Add(c);
            }
            catch { }

            //FAX TABLE
            try
            {
                index = deviceUsageTableHtml.IndexOf("<b>Fax</b></p></td><td><p>");
                // The same 60-character extension keeps the fax Total value cell inside the slice.
                indexEnd = deviceUsageTableHtml.IndexOf("Total</p></td><td><p>", index) + 60;
                string tableFax = deviceUsageTableHtml.Substring(index, indexEnd - index);

                // Unlike Print and Copy, which match only the 'Monocrom' prefix, Fax matches the
                // full label text in this exact spelling.
                index = tableFax.IndexOf("Monocromtica</p></td><td><p>") + "Monocromtica</p></td><td><p>".Length; //acento errado msm
                indexEnd = tableFax.IndexOf("</p></td>", index);
                string mono = tableFax.Substring(index, indexEnd - index).Replace(" ", "").Replace(">","");

                index = tableFax.IndexOf("Total</p></td><td><p>") + "Total</p></td><td><p>".Length;
                indexEnd = tableFax.IndexOf("</p></td>", index);
                string total = tableFax.Substring(index, indexEnd - index).Replace(" ", "");

                // This counter uses the parameterless constructor, so read time and type are set
                // explicitly. The type recorded is FaxReceived.
                Counter c = new Counter();
                c.DateTimeRead = DateTime.Now;
                c.Type = CounterType.FaxReceived;
                c.Total = Convert.ToInt32(total);
                c.Mono = Convert.ToInt32(mono);
                // Unlike Print and Copy, Color is derived even when Mono is zero. For example,
                // Total 40 and Mono 40 gives Color 0.
                c.Color = c.Total - c.Mono;
                if (c.Total > 0) listOfcounters.Add(c);
            }
            catch { }

            //COPY
            try
            {
                // 'pia' is the tail of the Copy section heading. The first match in the usage
                // table is taken.
                index = deviceUsageTableHtml.IndexOf("pia</b></p></td><td><p>");
                indexEnd = deviceUsageTableHtml.IndexOf("Total</p></td><td><p>", index) + 60;
                string tableCopy = deviceUsageTableHtml.Substring(index, indexEnd - index);

                // The skip is the length of this label text plus one more character. Only the
                // count matters, because the value is cut from that offset.
                index = tableCopy.IndexOf("Monocrom") + "Monocrom?tica</p></td><td><p>".Length+1; //tem um acento errado aqui 
                indexEnd = tableCopy.IndexOf("</p></td>", index);
                string mono = tableCopy.Substring(index, indexEnd - index).Replace(" ", "").Replace(">", "");

                // Copy's total is taken from the value cell after the "Total" label in tableCopy.
                index = tableCopy.IndexOf("Total</p></td><td><p>") + "Total</p></td><td><p>".Length;
                indexEnd = tableCopy.IndexOf("</p></td>", index);
                string total = tableCopy.Substring(index, indexEnd - index).Replace(" ", "");

                Counter c = new Counter(CounterType.Copy);
                c.Total = Convert.ToInt32(total);
                c.Mono = Convert.ToInt32(mono);
                // As with Print, Color is set only when Mono is above zero.
                if (c.Mono > 0)
                    c.Color = c.Total - c.Mono;

                if (c.Total > 0) listOfcounters.Add(c);
            }
            catch { }


            //Pegar a seção inteira que tem a letra A3/A4/A5

            string tablePBpages = "";
            // Stays empty when the color section is not found. The size blocks below test for the
            // empty string to decide whether to read color rows.
            string tableCLpages = "";

            try
            {
                //String P&B entao tem que ler a parte referente a IMPRESSAO e baixa-la primeiro

                index = deviceUsageTableHtml.IndexOf("ticos impressos</b></p></td><td><p>");

                // The mono pages slice ends at the first 'Total' after its heading, so every size
                // row searched below must come before that word.
                indexEnd = deviceUsageTableHtml.IndexOf("Total", index);

                tablePBpages = deviceUsageTableHtml.Substring(index, indexEnd - index);

                // A missing color section is tolerated: the inner catch leaves tableCLpages empty,
                // and size totals become mono only.
                try
                {
                    //LEMBRAR QUE EM P&B TODAS AS FOLHAS SAO COLORIDAS COM COLORAÇÃO 0% ENTAO PROVAVELMENTE NESSE ARQUIVO VAL TER TABELAS DE COLOR
                    //se tiver ok vai ler normal se não não leu nada...

                    index = deviceUsageTableHtml.IndexOf("Lados coloridos impressos</b></p></td><td><p>");
                    // The color slice also ends at the first 'Total' after its own heading.
                    indexEnd = deviceUsageTableHtml.IndexOf("Total", index);

                    tableCLpages = deviceUsageTableHtml.Substring(index, indexEnd - index);
                }
                catch { }

            }
            catch
            {
                // Without the mono pages section, none of the size, Duplex or Scan counters are
                // attempted. The counters gathered so far are returned.
                return listOfcounters;
            }

            // Each size counter adds the 'Papel comum' row to its custom type rows, separately in
            // the mono and color slices. For example, A3 mono 100, custom 6 at 5, custom 2 at 0
            // and color 30 give Mono 105, Color 30, Total 135.
            try
            {
                //A3
                index = tablePBpages.IndexOf("A3-Papel comum</p></td><td><p>") + "A3-Papel comum</p></td><td><p>".Length;
                indexEnd = tablePBpages.IndexOf("</p></td>", index);
                string numberPB = tablePBpages.Substring(index, indexEnd - index).Replace(" ", "");//preto e branco

                Counter c = new Counter();
                c.DateTimeRead = DateTime.Now;
                c.Type = CounterType.A3;

                // The plain-paper mono value is required: if it fails, the whole A3 counter is
                // skipped. Each custom row after it has its own catch, so a failure there leaves
                // Mono unchanged.
                c.Mono = Convert.ToInt32(numberPB);

                try 
                {
                    index = tablePBpages.IndexOf("A3-Tipo personalizado 6</p></td><td><p>") + "A3-Tipo personalizado 6</p></td><td><p>".Length;
                    indexEnd = tablePBpages.IndexOf("</p></td>", index);
                    numberPB = tablePBpages.Substring(index, indexEnd - index).Replace(" ", "");
                    c.Mono += Convert.ToInt32(numberPB);
                }
                catch { }


                try
                {
                    index = tablePBpages.IndexOf("A3-Tipo personalizado 2</p></td><td><p>") + "A3-Tipo personalizado 2</p></td><td><p>".Length;
                    indexEnd = tablePBpages.IndexOf("</p></td>", index);
                    numberPB = tablePBpages.Substring(index, indexEnd - index).Replace(" ", "");
                    c.Mono += Convert.ToInt32(numberPB);

                }
                catch { }


                // Color rows are read only when the color slice was captured. A failure on the
                // plain color row escapes to the outer catch and drops the A3 counter together
                // with its mono count.
                if (tableCLpages != "")
                {
                    index = tableCLpages.IndexOf("A3-Papel comum</p></td><td><p>") + "A3-Papel comum</p></td><td><p>".Length;
                    indexEnd = tableCLpages.IndexOf("</p></td>", index);
                    string numberCL = tableCLpages.Substring(index, indexEnd - index).Replace(" ", "");

                    c.Color = Convert.ToInt32(numberCL);

                    try
                    {
                        index = tableCLpages.IndexOf("A3-Tipo personalizado 6</p></td><td><p>") + "A3-Tipo personalizado 6</p></td><td><p>".Length;
                        indexEnd = tableCLpages.IndexOf("</p></td>", index);
                        numberCL = tableCLpages.Substring(index, indexEnd - index).Replace(" ", "");
                        c.Color += Convert.ToInt32(numberCL);
                    }
                    catch { }


                    try
                    {
                        index = tableCLpages.IndexOf("A3-Tipo personalizado 2</p></td><td><p>") + "A3-Tipo personalizado 2</p></td><td><p>".Length;
                        indexEnd = tableCLpages.IndexOf("</p></td>", index);
                        numberCL = tableCLpages.Substring(index, indexEnd - index).Replace(" ", "");
                        c.Color += Convert.ToInt32(numberCL);
                    }
                    catch { }

                    // With a color slice the total is the sum of both sides. Without one, the
                    // total is the mono count alone.
                    c.Total = c.Mono + c.Color;
                }
                else
                    c.Total = c.Mono;

                // A3 is added even with a zero total. A4 and A5 require Total > 0.
                listOfcounters.Add(c);
            }
            catch { }

            //A4
            try
            {
                index = tablePBpages.IndexOf("A4-Papel comum</p></td><td><p>") + "A4-Papel comum</p></td><td><p>".Length;
                indexEnd = tablePBpages.IndexOf("</p></td>", index);
                string numberPB = tablePBpages.Substring(index, indexEnd - index).Replace(" ", "");//preto e branco

                Counter c = new Counter(CounterType.A4);
                c.Mono = Convert.ToInt32(numberPB);

                try
                {
                    index = tablePBpages.IndexOf("A4-Tipo personalizado 6</p></td><td><p>") + "A4-Tipo personalizado 6</p></td><td><p>".Length;
                    indexEnd = tablePBpages.IndexOf("</p></td>", index);
                    numberPB = tablePBpages.Substring(index, indexEnd - index).Replace(" ", "");
                    c.Mono += Convert.ToInt32(numberPB);
                }
                catch { }

                try
                {
                    index = tablePBpages.IndexOf("A4-Tipo personalizado 2</p></td><td><p>") + "A4-Tipo personalizado 2</p></td><td><p>".Length;
                    indexEnd = tablePBpages.IndexOf("</p></td>", index);
                    numberPB = tablePBpages.Substring(index, indexEnd - index).Replace(" ", "");
                    c.Mono += Convert.ToInt32(numberPB);
                }
                catch { }

                try
                {
                    // Searches the whole mono slice for the first label ending in 'es' and adds
                    // the value after it to the A4 mono count.
                    index = tablePBpages.IndexOf("es</p></td><td><p>") + "es</p></td><td><p>".Length; //etiquetas
                    indexEnd = tablePBpages.IndexOf("</p></td>", index);
                    numberPB = tablePBpages.Substring(index, indexEnd - index).Replace(" ", "");
                    c.Mono += Convert.ToInt32(numberPB);
                }
                catch { }



                if (tableCLpages != "")
                {
                    index = tableCLpages.IndexOf("A4-Papel comum</p></td><td><p>") + "A4-Papel comum</p></td><td><p>".Length;
                    indexEnd = tableCLpages.IndexOf("</p></td>", index);
                    string numberCL = tableCLpages.Substring(index, indexEnd - index).Replace(" ", "");

                    c.Color = Convert.ToInt32(numberCL);

                    try
                    {
                        index = tableCLpages.IndexOf("A4-Tipo personalizado 6</p></td><td><p>") + "A4-Tipo personalizado 6</p></td><td><p>".Length;
                        indexEnd = tableCLpages.IndexOf("</p></td>", index);
                        numberCL = tableCLpages.Substring(index, indexEnd - index).Replace(" ", "");
                        c.Color += Convert.ToInt32(numberCL);
                    }
                    catch { }

                    try
                    {
                        index = tableCLpages.IndexOf("A4-Tipo personalizado 2</p></td><td><p>") + "A4-Tipo personalizado 2</p></td><td><p>".Length;
                        indexEnd = tableCLpages.IndexOf("</p></td>", index);
                        numberCL = tableCLpages.Substring(index, indexEnd - index).Replace(" ", "");
                        c.Color += Convert.ToInt32(numberCL);
                    }
                    catch { }

                    try
                    {
                        // The same first label ending in 'es' is read from the color slice and
                        // added to the A4 color count.
                        index = tableCLpages.IndexOf("es</p></td><td><p>") + "es</p></td><td><p>".Length;
                        indexEnd = tableCLpages.IndexOf("</p></td>", index);
                        numberCL = tableCLpages.Substring(index, indexEnd - index).Replace(" ", "");
                        c.Color += Convert.ToInt32(numberCL);
                    }
                    catch { }

                    c.Total = c.Mono + c.Color;
                }
                else
                    c.Total = c.Mono;

                // A4 is added only when its combined total is above zero.
                if (c.Total > 0) listOfcounters.Add(c);
            }
            catch { }

            //A5
            try
            {
                // A5, Oficio, Executive and Letter add only the custom type 6 row to the
                // plain-paper row. No custom type 2 row is read for them.
                index = tablePBpages.IndexOf("A5-Papel comum</p></td><td><p>") + "A5-Papel comum</p></td><td><p>".Length;
                indexEnd = tablePBpages.IndexOf("</p></td>", index);

                string numberPB = tablePBpages.Substring(index, indexEnd - index).Replace(" ", "");//preto e branco

                Counter c = new Counter();
                c.DateTimeRead = DateTime.Now;
                c.Type = CounterType.A5;
                c.Mono = Convert.ToInt32(numberPB);

                try
                {
                    index = tablePBpages.IndexOf("A5-Tipo personalizado 6</p></td><td><p>") + "A5-Tipo personalizado 6</p></td><td><p>".Length;
                    indexEnd = tablePBpages.IndexOf("</p></td>", index);
                    numberPB = tablePBpages.Substring(index, indexEnd - index).Replace(" ", "");
                    c.Mono += Convert.ToInt32(numberPB);
                }
                catch { }

                if (tableCLpages != "")
                {
                    index = tableCLpages.IndexOf("A5-Papel comum</p></td><td><p>") + "A5-Papel comum</p></td><td><p>".Length;
                    indexEnd = tableCLpages.IndexOf("</p></td>", index);
                    string numberCL = tableCLpages.Substring(index, indexEnd - index).Replace(" ", "");

                    c.Color = Convert.ToInt32(numberCL);

                    try
                    {
                        index = tableCLpages.IndexOf("A5-Tipo personalizado 6</p></td><td><p>") + "A5-Tipo personalizado 6</p></td><td><p>".Length;
                        indexEnd = tableCLpages.IndexOf("</p></td>", index);
                        numberCL = tableCLpages.Substring(index, indexEnd - index).Replace(" ", "");
                        c.Color += Convert.ToInt32(numberCL);
                    }
                    catch { }

                    c.Total = c.Mono + c.Color;
                }
                else
                    c.Total = c.Mono;

                // As with A4, a zero A5 total is not added.
                if (c.Total > 0) listOfcounters.Add(c);
            }
            catch { }

            //Oficio
            try
            {
                // 'cio' is the tail of the size name, so the first row whose label ends with
                // 'cio-Papel comum' is used.
                index = tablePBpages.IndexOf("cio-Papel comum</p></td><td><p>") + "cio-Papel comum</p></td><td><p>".Length;
                indexEnd = tablePBpages.IndexOf("</p></td>", index);

                string numberPB = tablePBpages.Substring(index, indexEnd - index).Replace(" ", "");//preto e branco

                Counter c = new Counter();
                c.DateTimeRead = DateTime.Now;
                c.Type = CounterType.Oficio;
                c.Mono = Convert.ToInt32(numberPB);

                try
                {
                    index = tablePBpages.IndexOf("cio-Tipo personalizado 6</p></td><td><p>") + "cio-Tipo personalizado 6</p></td><td><p>".Length;
                    indexEnd = tablePBpages.IndexOf("</p></td>", index);
                    numberPB = tablePBpages.Substring(index, indexEnd - index).Replace(" ", "");
                    c.Mono += Convert.ToInt32(numberPB);
                }
                catch { }

                if (tableCLpages != "")
                {
                    index = tableCLpages.IndexOf("cio-Papel comum</p></td><td><p>") + "cio-Papel comum</p></td><td><p>".Length;
                    indexEnd = tableCLpages.IndexOf("</p></td>", index);
                    string numberCL = tableCLpages.Substring(index, indexEnd - index).Replace(" ", "");

                    c.Color = Convert.ToInt32(numberCL);

                    try
                    {
                        index = tableCLpages.IndexOf("cio-Tipo personalizado 6</p></td><td><p>") + "cio-Tipo personalizado 6</p></td><td><p>".Length;
                        indexEnd = tableCLpages.IndexOf("</p></td>", index);
                        numberCL = tableCLpages.Substring(index, indexEnd - index).Replace(" ", "");
                        c.Color += Convert.ToInt32(numberCL);
                    }
                    catch { }

                    c.Total = c.Mono + c.Color;
                }
                else
                    c.Total = c.Mono;

                // Oficio, Executive and Letter are added regardless of total, like A3.
                listOfcounters.Add(c);
            }
            catch { }

            //Executivo
            try
            {
                index = tablePBpages.IndexOf("Executivo-Papel comum</p></td><td><p>") + "Executivo-Papel comum</p></td><td><p>".Length;
                indexEnd = tablePBpages.IndexOf("</p></td>", index);

                string numberPB = tablePBpages.Substring(index, indexEnd - index).Replace(" ", "");//preto e branco

                Counter c = new Counter();
                c.DateTimeRead = DateTime.Now;
                c.Type = CounterType.Executive;
                c.Mono = Convert.ToInt32(numberPB);

                try
                {
                    index = tablePBpages.IndexOf("Executivo-Tipo personalizado 6</p></td><td><p>") + "Executivo-Tipo personalizado 6</p></td><td><p>".Length;
                    indexEnd = tablePBpages.IndexOf("</p></td>", index);
                    numberPB = tablePBpages.Substring(index, indexEnd - index).Replace(" ", "");
                    c.Mono += Convert.ToInt32(numberPB);
                }
                catch { }

                if (tableCLpages != "")
                {
                    index = tableCLpages.IndexOf("Executivo-Papel comum</p></td><td><p>") + "Executivo-Papel comum</p></td><td><p>".Length;
                    indexEnd = tableCLpages.IndexOf("</p></td>", index);
                    string numberCL = tableCLpages.Substring(index, indexEnd - index).Replace(" ", "");

                    c.Color = Convert.ToInt32(numberCL);

                    try
                    {
                        index = tableCLpages.IndexOf("Executivo-Tipo personalizado 6</p></td><td><p>") + "Executivo-Tipo personalizado 6</p></td><td><p>".Length;
                        indexEnd = tableCLpages.IndexOf("</p></td>", index);
                        numberCL = tableCLpages.Substring(index, indexEnd - index).Replace(" ", "");
                        c.Color += Convert.ToInt32(numberCL);
                    }
                    catch { }

                    c.Total = c.Mono + c.Color;
                }
                else
                    c.Total = c.Mono;

                listOfcounters.Add(c);
            }
            catch { }

            //Letter
            try
            {
                // Letter is read from the 'Carta' rows of the mono and color slices.
                index = tablePBpages.IndexOf("Carta-Papel comum</p></td><td><p>") + "Carta-Papel comum</p></td><td><p>".Length;
                indexEnd = tablePBpages.IndexOf("</p></td>", index);

                string numberPB = tablePBpages.Substring(index, indexEnd - index).Replace(" ", "");//preto e branco

                Counter c = new Counter();
                c.DateTimeRead = DateTime.Now;
                c.Type = CounterType.Letter;
                c.Mono = Convert.ToInt32(numberPB);

                try
                {
                    index = tablePBpages.IndexOf("Carta-Tipo personalizado 6</p></td><td><p>") + "Carta-Tipo personalizado 6</p></td><td><p>".Length;
                    indexEnd = tablePBpages.IndexOf("</p></td>", index);
                    numberPB = tablePBpages.Substring(index, indexEnd - index).Replace(" ", "");
                    c.Mono += Convert.ToInt32(numberPB);
                }
                catch { }

                if (tableCLpages != "")
                {
                    index = tableCLpages.IndexOf("Carta-Papel comum</p></td><td><p>") + "Carta-Papel comum</p></td><td><p>".Length;
                    indexEnd = tableCLpages.IndexOf("</p></td>", index);
                    string numberCL = tableCLpages.Substring(index, indexEnd - index).Replace(" ", "");

                    c.Color = Convert.ToInt32(numberCL);

                    try
                    {
                        index = tableCLpages.IndexOf("Carta-Tipo personalizado 6</p></td><td><p>") + "Carta-Tipo personalizado 6</p></td><td><p>".Length;
                        indexEnd = tableCLpages.IndexOf("</p></td>", index);
                        numberCL = tableCLpages.Substring(index, indexEnd - index).Replace(" ", "");
                        c.Color += Convert.ToInt32(numberCL);
                    }
                    catch { }

                    c.Total = c.Mono + c.Color;
                }
                else
                    c.Total = c.Mono;

                listOfcounters.Add(c);
            }
            catch { }
            //DUPLEX
            try
            {
                // Duplex and Scan search the whole page rather than the usage table. Positions are
                // found in a lowercased copy, made anew on each call, and then applied to the
                // original html. This relies on lowercasing keeping every character at the same
                // index.
                index = html.ToLower().IndexOf("contagem folhas de m");
                index = html.ToLower().IndexOf("ginas usadas", index);
                // 16 is the length of '</p></td><td><p>', which moves the index past the label
                // cell to the start of the value.
                index = html.ToLower().IndexOf("</p></td><td><p>", index) + 16;
                indexEnd = html.ToLower().IndexOf("</p></td>", index);
                //Esse contador aqui representa a totalização de mídias GENERAL
                string folhasUsadas = html.Substring(index, indexEnd - index).Replace(" ", "");
                int sheetsUsed = Convert.ToInt32(folhasUsadas);


                // Takes the first 'lados selecionados' anywhere on the page. This is the same
                // label whose value was read as the General counter from the usage table.
                index = html.ToLower().IndexOf("lados selecionados");
                index = html.ToLower().IndexOf("</p></td><td><p>", index) + 16;
                indexEnd = html.ToLower().IndexOf("</p></td>", index);
                //Esse contador representa a totalização de lados usados ou lados selecionados
                string ladosSelecionados = html.Substring(index, indexEnd - index).Replace(" ", "");

                int sidesSelected = Convert.ToInt32(ladosSelecionados);

                // With d two-sided sheets and s one-sided sheets, sides are 2d + s and sheets are
                // d + s, so the difference is d and doubling gives two-sided sides. For example,
                // 1300 sides over 1000 sheets gives (1300 - 1000) * 2 = 600. An equal or smaller
                // side count throws, and the catch turns that into no Duplex counter.
                if (sidesSelected > sheetsUsed)
                {
                    Counter c = new Counter(CounterType.Duplex);
                    c.Total = ((sidesSelected - sheetsUsed) * 2);
                    listOfcounters.Add(c);
                }
                else
                    throw new Exception("Valores inválidos para calculo de contador duplex.");
                
            }
            catch
            { }

            //SCAN
            try
            {
                // Walks from the scan usage heading to the first 'rede' after it and takes the
                // value in the next cell.
                index = html.ToLower().IndexOf("uso de digitaliza");
                index = html.ToLower().IndexOf("rede", index);
                index = html.ToLower().IndexOf("</p></td><td><p>", index) + 16;
                indexEnd = html.ToLower().IndexOf("</p></td>", index);
                string scan = html.Substring(index, indexEnd - index).Replace(" ", "");
                
                Counter c = new Counter(CounterType.Scan);
                c.Total = Convert.ToInt32(scan);

                // The Scan counter is added even when its total is zero.
                listOfcounters.Add(c);

            }
            catch
            { }

            // The list may be empty but is never null.
            return listOfcounters;
        }

        /// <summary>
        /// Reads the first '&lt;SELECT NAME=' block of the settings page and inspects its selected
        /// option. If the block or the selected option is missing, the IndexOf/Substring calls
        /// throw and the exception reaches GetCountersList's caller.
        /// </summary>
        private Device.Language GetLanguageHtmlParser(string html)
        {
            int index = html.IndexOf("<SELECT NAME=");
            int indexEnd = html.IndexOf("</SELECT>", index);
            // The cut stops before '</SELECT>', so only the options of that first select list are
            // searched.
            string languageSelectList = html.Substring(index, indexEnd - index);

            index = languageSelectList.IndexOf("<OPTION SELECTED VALUE=");
            indexEnd = languageSelectList.IndexOf("</OPTION>", index);
            string languageItem = languageSelectList.Substring(index, indexEnd - index);

            // The > 0 test is enough because the cut begins with the '<OPTION SELECTED VALUE='
            // tag, so a language name can never sit at position 0. The checks run English,
            // Spanish, Portuguese in that order, and the first hit wins.
            if (languageItem.ToLower().IndexOf("english") > 0)
                return Device.Language.EN_EN;
            else if (languageItem.ToLower().IndexOf("español") > 0)
                return Device.Language.ES_ES;
            else if (languageItem.ToLower().IndexOf("português") > 0)
                return Device.Language.PT_BR;
            else
                return Device.Language.Unknown;
            
        }



    }
}
