/*
 * Gathers general, print, fax, copy, paper size, duplex and scan counters from a printer's
 * built-in web interface over HTTP, using plain string searches on fixed HTML fragments rather
 * than a parsed document tree. GetCountersList runs a fixed sequence: it fetches the general
 * settings page, passes it to GetLanguageHtmlParser, fetches the statistics page, and hands that
 * page to the parser for the detected language. The only shared state is the set of fields a
 * constructor fills: the address, the two credentials and the two URLs, which every call reads and
 * none changes. Each parser works only on the string it is given. It cuts the counters table out
 * of that string, then cuts separate mono and colour side tables, and builds a new List<Counter>
 * in block order. Each call makes its requests afresh, so nothing from one call is reused by the
 * next.
 */
using HtmlAgilityPack;
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    /// <summary>
    /// Collects usage counters from the printer's built-in web pages. It reads two pages: general
    /// settings, to find the interface language, and device statistics, for the counters. Each
    /// language has its own parser because the labels it searches for are the translated texts
    /// shown on the page.
    /// </summary>
    public class LexmarkT644 : ILexmarkCounterBehavior
    {
        /// <summary>
        /// The address is written into both URLs exactly as given and is also quoted in the
        /// exception messages of GetCountersList. Whatever text is passed, including any port
        /// suffix, ends up unchanged between the scheme and the path.
        /// </summary>
        private String _ipAddress;
        /// <summary>
        /// The user and password go to every HttpInspector that GetCountersList creates, so the
        /// settings page and the statistics page are always requested with the same pair.
        /// </summary>
        private String _httpUser;
        private String _httpPass;
        /// <summary>
        /// The settings page is read only for its language selector. Its URL is fixed apart from
        /// the address.
        /// </summary>
        private String _urlGeneralSettings;
        /// <summary>
        /// Holds the page that the three parsers search. It is requested only after the language
        /// has been read from the other page and found to be supported.
        /// </summary>
        private String _urlDeviceStatistics;
        /// <summary>
        /// The argument order is ip, password, user, while the fields and the HttpInspector call
        /// use user before password. Callers must pass the password second.
        /// </summary>
        public LexmarkT644(String ip, String httpPass, String httpUser)
        {
            // No argument is checked. A null ip is concatenated as an empty string, which gives
            // URLs with no host part, and the constructor itself does not throw.
            _httpPass = httpPass;
            _httpUser = httpUser;
            _ipAddress = ip;
            // Both URLs are built once from the address. Changing the IP later means creating a
            // new instance.
            _urlGeneralSettings = "http://" + _ipAddress + "/cgi-bin/dynamic/config/gen/general.html";
            // The two URLs differ only in their path. The same concatenation is written again in
            // the one-argument constructor, so a path change has to be made in both places.
            _urlDeviceStatistics = "http://" + _ipAddress + "/cgi-bin/dynamic/config/reports/devicestatistics.html";
        }

        /// <summary>
        /// This constructor leaves the credentials null. They are passed to HttpInspector unchanged
        /// for pages that need no login.
        /// </summary>
        public LexmarkT644(String ip)
        {
            _httpPass = null;
            _httpUser = null;
            _ipAddress = ip;
            // These URLs are built exactly as in the three-argument constructor, so instances made
            // by the two constructors differ only in their credentials.
            _urlGeneralSettings = "http://" + _ipAddress + "/cgi-bin/dynamic/config/gen/general.html";
            _urlDeviceStatistics = "http://" + _ipAddress + "/cgi-bin/dynamic/config/reports/devicestatistics.html";
        }

        /// <summary>
        /// Makes two requests in sequence. The language page must be read first, because the
        /// language decides which set of labels the statistics page is searched with. An
        /// unsupported language throws before the second request is made. Errors from HttpInspector
        /// or from the parsers' first table lookup are not caught here and reach the caller.
        /// </summary>
        public List<Counter> GetCountersList()
        {
            // VERIFICANDO O IDIOMA
            var httpInspector = new HttpInspector(_urlGeneralSettings, _httpUser, _httpPass);
            // This page is fetched only to read the selected language option. None of its counters
            // are used.
            string html = httpInspector.RequestHTML();

            // GetLanguageHtmlParser throws if the language SELECT is missing, so a page without it
            // never reaches the Unknown check.
            var language = this.GetLanguageHtmlParser(html);
            // Unknown is rejected here, before the statistics request is made.
            if (language == Device.Language.Unknown)
                throw new Exception("Não será possível realizar o parser para buscar a lista de contadores porque a página HMTL do dispositivo "
                    + _ipAddress + " encontra-se em linguagem nao homologada.");

            // RETORNANDO A LISTA DE CONTADORES DO DEVICE
            httpInspector = new HttpInspector(_urlDeviceStatistics, _httpUser, _httpPass);
            // The same variable is reused for the statistics page. From here on, html holds only
            // that page.
            html = httpInspector.RequestHTML();

            // Each case must match a parser whose labels are in the same language. A new language
            // needs both a new enum check in GetLanguageHtmlParser and a case here.
            switch (language)
            {
                // The parsers return normally even when every block was skipped or read as zero.
                // An empty list from here means the statistics page had its top heading and table
                // end, but nothing else matched. Only a missing heading or table end makes a
                // parser throw out of this call.
                case (Device.Language.EN_EN):
                    // The statistics page is not checked to be in the detected language. If its
                    // labels differ, the parser finds fewer counters, or throws on the missing top
                    // heading.
                    return GetCountersListHtmlParserInEnglish(html);
                case (Device.Language.ES_ES):
                    // Spanish and Portuguese pages share the custom type wording, so the choice of
                    // parser rests on the language option alone. Given a Spanish page, the
                    // Portuguese parser would not find its heading and would throw.
                    return GetCountersListHtmlParserInEspanol(html);
                case (Device.Language.PT_BR):
                    // The Portuguese parser is the only one that adds labels, letterhead and the
                    // row matched by its ending to A4, so A4 totals are built from more rows in
                    // this language than in the other two.
                    return GetCountersListHtmlParserInPortuguese(html);
                // The default case is reached only if the enum gains a value that
                // GetLanguageHtmlParser returns but this switch lacks.
                default:
                    // This message is word for word the one thrown for Unknown above, so a caller
                    // reading it cannot tell the two paths apart. Both name the device address.
                    throw new Exception("Não será possível realizar o parser para buscar a lista de contadores porque a página HMTL do dispositivo "
                        + _ipAddress + " encontra-se em linguagem nao homologada.");
            }
        }

        #region Parsers
        /// <summary>
        /// Parses the Portuguese statistics page. Each counter block sits in its own try. A block
        /// that fails to find its label or to convert its number is skipped, and the others still
        /// run. The result therefore holds only the counters that parsed and had a total above
        /// zero. It may be empty, and it is never null.
        /// </summary>
        private List<Counter> GetCountersListHtmlParserInPortuguese(String html)
        {
            // The list is created before any block runs and is the value returned on every normal
            // exit, including the early return in the side-table catch. Blocks that succeeded
            // before a later failure are therefore kept.
            List<Counter> counters = new List<Counter>();

            // This lookup and the Substring below are outside any try. If the heading is missing,
            // IndexOf gives -1, the next IndexOf throws, and the exception leaves the method. The
            // search needs the heading text only up to its first accented letter.
            int inicio = html.IndexOf("Contagem lados de m");
            // The table end is searched only from the heading onward. Every later lookup in
            // html_contadores is limited to this one table.
            int fim = html.IndexOf("</TABLE>", inicio);
            // When the heading is found but no "</TABLE>" follows it, fim is -1 and the length
            // passed to Substring is negative, so this also throws ArgumentOutOfRangeException out
            // of the method. Example: a heading at 5000 and a table end at 9000 give a
            // 4000-character slice starting at the heading.
            string html_contadores = html.Substring(inicio, fim - inicio);

            // This placeholder is always replaced before it is added to the list. Every block
            // assigns a new Counter before adding.
            Counter contador = new Counter();
            String sentido_hardware = "", sentido_software = "";
            //HARDWARE
            try
            {
                // The value cell comes right after the label cell. Adding the label length moves
                // the start to the first character of the number.
                inicio = html_contadores.IndexOf("Lados selecionados</p></td><td><p>") + "Lados selecionados</p></td><td><p>".Length;
                // The search text holds the closing tags of the label cell and the opening tags of
                // the value cell, 34 characters in all. The match succeeds only where the markup
                // between the two cells is exactly this. fim is searched from inicio, so it closes
                // the value cell itself.
                fim = html_contadores.IndexOf("</p></td>", inicio);
                // Spaces are removed before conversion, so a value shown as "12 345" converts to
                // 12345. Any other separator makes Convert.ToInt32 throw, and the block is
                // skipped.
                String texto = html_contadores.Substring(inicio, fim - inicio).Replace(" ", "");

                // General carries only a Total here. No mono or colour split is read for it,
                // unlike the print, fax and copy blocks.
                contador = new Counter(CounterType.General);
                // Convert.ToInt32 also throws OverflowException for values above 2147483647, so an
                // oversized counter is skipped just like a malformed one. A leading minus sign
                // parses, and the negative result is then dropped by the check below.
                contador.Total = Convert.ToInt32(texto);

                // Zero counters are left out of the list rather than stored as zero. The same rule
                // applies in every block.
                if (contador.Total > 0)
                    counters.Add(contador);
            }
            catch
            {

            }
            //PRINT
            try
            {
                // Print, fax and copy share the same row layout. Each section starts at its bold
                // heading, and its Mono and Total rows are searched only inside the slice taken
                // from that heading.
                inicio = html_contadores.IndexOf("<b>Imprimir</b></p></td><td><p>");
                // The slice ends 60 characters past the start of the first "Total" label after the
                // heading, so it includes that row's value cell. If the value cell runs past 60
                // characters, the Total value is cut off and the conversion fails. If the table
                // ends within 60 characters, Substring throws. Either way the block is skipped.
                fim = html_contadores.IndexOf("Total</p></td><td><p>", inicio) + 60;
                // Example: the print heading at offset 200 and the first Total label after it at
                // 500 give fim 560 and a 360-character aux. That slice covers the print rows and
                // the start of the Total value cell.
                String aux = html_contadores.Substring(inicio, fim - inicio);

                // The label is searched without its accented letter, so the match does not depend
                // on how that character is encoded. Searching inside aux keeps it from matching
                // the Mono row of another section.
                inicio = aux.IndexOf("Monocromtica</p></td><td><p>") + "Monocromtica</p></td><td><p>".Length;
                fim = aux.IndexOf("</p></td>", inicio);
                // A stray ">" left by the markup is removed along with spaces before conversion.
                String mono = aux.Substring(inicio, fim - inicio).Replace(" ", "").Replace(">", "");

                // Total is searched from the start of aux, not from the mono row. It still lands
                // on the print Total, because the first Total label in aux is the one that set
                // where aux ends.
                inicio = aux.IndexOf("Total</p></td><td><p>") + "Total</p></td><td><p>".Length;
                fim = aux.IndexOf("</p></td>", inicio);
                // Only spaces are removed here, while the mono text also drops ">". A stray ">" in
                // the Total cell therefore stops the conversion, and the whole print block is
                // skipped.
                String texto = aux.Substring(inicio, fim - inicio).Replace(" ", "");

                // Total is converted before Mono. If the mono text fails to convert, the exception
                // comes after Total is set but before the add, so the block adds nothing rather
                // than a Total without a split.
                contador = new Counter(CounterType.Print);
                contador.Total = Convert.ToInt32(texto);
                contador.Mono = Convert.ToInt32(mono);
                // Colour is derived, not read from the page. Example: Total 1000 and Mono 700 give
                // Color 300. If the page shows Mono greater than Total, the result is negative.
                contador.Color = contador.Total - contador.Mono;

                // The check looks only at Total. Example: Total 0 with Mono 0 is left out, while
                // Total 10 with Mono 12 is kept with Color -2.
                if (contador.Total > 0)
                    counters.Add(contador);
            }
            catch
            {

            }
            //FAX
            try
            {
                // The fax section is parsed in the same way as print. Its counts are stored as
                // FaxReceived.
                inicio = html_contadores.IndexOf("<b>Fax</b></p></td><td><p>");
                // The Total search starts at the fax heading, so the window ends at the fax
                // section's own Total and not at the print one. A missing fax heading gives a
                // start of -1, and IndexOf with a negative start throws
                // ArgumentOutOfRangeException, which skips only this block.
                fim = html_contadores.IndexOf("Total</p></td><td><p>", inicio) + 60;
                String aux = html_contadores.Substring(inicio, fim - inicio);

                inicio = aux.IndexOf("Monocromtica</p></td><td><p>") + "Monocromtica</p></td><td><p>".Length;
                fim = aux.IndexOf("</p></td>", inicio);
                String mono = aux.Substring(inicio, fim - inicio).Replace(" ", "").Replace(">", "");

                inicio = aux.IndexOf("Total</p></td><td><p>") + "Total</p></td><td><p>".Length;
                fim = aux.IndexOf("</p></td>", inicio);
                String texto = aux.Substring(inicio, fim - inicio).Replace(" ", "");

                // Fax counts are filed under FaxReceived. No separate sent count is read from this
                // section.
                contador = new Counter(CounterType.FaxReceived);
                contador.Total = Convert.ToInt32(texto);
                contador.Mono = Convert.ToInt32(mono);
                // Example: Total 80 and Mono 80 give Color 0, so a mono-only fax section is stored
                // with an explicit zero colour.
                contador.Color = contador.Total - contador.Mono;

                if (contador.Total > 0)
                    counters.Add(contador);
            }
            catch
            {

            }

            //COPY
            try
            {
                // The heading text leaves out the accented letter, the same way as the Mono label.
                inicio = html_contadores.IndexOf("<b>Cpia</b></p></td><td><p>");
                // Print, fax and copy are each searched from the start of html_contadores. Their
                // order on the page does not matter, as long as each Total label follows its own
                // heading.
                fim = html_contadores.IndexOf("Total</p></td><td><p>", inicio) + 60;
                String aux = html_contadores.Substring(inicio, fim - inicio);

                inicio = aux.IndexOf("Monocromtica</p></td><td><p>") + "Monocromtica</p></td><td><p>".Length;
                fim = aux.IndexOf("</p></td>", inicio);
                String mono = aux.Substring(inicio, fim - inicio).Replace(" ", "").Replace(">", "");

                inicio = aux.IndexOf("Total</p></td><td><p>") + "Total</p></td><td><p>".Length;
                fim = aux.IndexOf("</p></td>", inicio);
                String texto = aux.Substring(inicio, fim - inicio).Replace(" ", "");

                contador = new Counter(CounterType.Copy);
                contador.Total = Convert.ToInt32(texto);
                contador.Mono = Convert.ToInt32(mono);
                // Example: Total 2500 and Mono 2000 give a copy Color of 500. Total 2500 with Mono
                // 2500 gives 0.
                contador.Color = contador.Total - contador.Mono;

                if (contador.Total > 0)
                    counters.Add(contador);
            }
            catch
            {

            }

            //Sentidos
            sentido_hardware = "";
            // Both are cleared together. sentido_software stays empty unless its own search below
            // completes, and the size blocks test exactly that.
            sentido_software = "";
            try
            {
                // The per-size breakdown comes in two tables. The first is for mono sides and is
                // kept in sentido_hardware. The second is for colour sides and is kept in
                // sentido_software. Each slice runs from its heading up to the first "Total" after
                // it.
                inicio = html_contadores.IndexOf("ticos impressos</b></p></td><td><p>");
                // fim stops at the first occurrence of the bare text Total after the heading, with
                // no surrounding markup, so any label containing that word ends the slice there.
                // Example: a heading at 3000 and the next Total at 4200 give a 1200-character mono
                // table.
                fim = html_contadores.IndexOf("Total", inicio);
                // If the mono table is missing, the whole size breakdown and the duplex and scan
                // blocks are skipped. The outer catch returns what has been collected so far.
                sentido_hardware = html_contadores.Substring(inicio, fim - inicio);

                // The colour table is optional. If it is missing, sentido_software stays empty,
                // and every size block then counts mono only.
                try
                {
                    // The colour heading is searched from the start of html_contadores, not from
                    // the end of the mono slice, so the two tables may appear in either order. A
                    // missing colour heading makes the next IndexOf throw on its -1 start.
                    inicio = html_contadores.IndexOf("Lados coloridos impressos</b></p></td><td><p>");
                    fim = html_contadores.IndexOf("Total", inicio);
                    sentido_software = html_contadores.Substring(inicio, fim - inicio);
                }
                catch
                {

                }
            }
            catch
            {
                // This return also skips the DUPLEX and SCANS blocks, even though they read the
                // full html and not these slices.
                return counters;
            }
            //A3
            try
            {
                // Each paper size adds its plain paper row and then a fixed list of custom type
                // rows. The plain paper row is required: if it fails, the size is skipped. Each
                // custom row is optional and adds nothing when absent.
                inicio = sentido_hardware.IndexOf("A3-Papel comum</p></td><td><p>") + "A3-Papel comum</p></td><td><p>".Length;
                fim = sentido_hardware.IndexOf("</p></td>", inicio);
                String texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");

                // Mono starts from the plain paper row, and each custom row read below is added on
                // top of it. The A3 counter is added only if this first conversion succeeds.
                contador = new Counter(CounterType.A3);
                contador.Mono = Convert.ToInt32(texto);

                //Custom6
                try
                {
                    inicio = sentido_hardware.IndexOf("A3-Tipo personalizado 6</p></td><td><p>") + "A3-Tipo personalizado 6</p></td><td><p>".Length;
                    fim = sentido_hardware.IndexOf("</p></td>", inicio);
                    texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");
                    // Each custom search starts again from the beginning of sentido_hardware, so
                    // the order of the custom rows on the page does not matter. Example: plain
                    // 100, custom 6 reading 20 and custom 2 reading 5 give Mono 125.
                    contador.Mono += Convert.ToInt32(texto);
                }
                catch
                {

                }

                //Custom2
                try
                {
                    inicio = sentido_hardware.IndexOf("A3-Tipo personalizado 2</p></td><td><p>") + "A3-Tipo personalizado 2</p></td><td><p>".Length;
                    fim = sentido_hardware.IndexOf("</p></td>", inicio);
                    texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");
                    contador.Mono += Convert.ToInt32(texto);
                }
                catch
                {

                }

                // The same label set is read from the colour table only when that table was found.
                if (sentido_software != "")
                {
                    // This plain paper read is not wrapped in its own try. If it fails, the whole
                    // A3 block is dropped, mono part included.
                    inicio = sentido_software.IndexOf("A3-Papel comum</p></td><td><p>") + "A3-Papel comum</p></td><td><p>".Length;
                    // Color is assigned, not added, from the colour table's plain paper row. Its
                    // custom rows are then added with +=, in the same order as on the mono side.
                    fim = sentido_software.IndexOf("</p></td>", inicio);
                    texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");

                    // Example: colour plain 30, custom 6 reading 5 and custom 2 reading 0 give
                    // Color 35, which the total below adds to the mono sum.
                    contador.Color = Convert.ToInt32(texto);

                    //Custom6
                    try
                    {
                        inicio = sentido_software.IndexOf("A3-Tipo personalizado 6</p></td><td><p>") + "A3-Tipo personalizado 6</p></td><td><p>".Length;
                        fim = sentido_software.IndexOf("</p></td>", inicio);
                        texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");
                        contador.Color += Convert.ToInt32(texto);
                    }
                    catch
                    {

                    }

                    //Custom2
                    try
                    {
                        inicio = sentido_software.IndexOf("A3-Tipo personalizado 2</p></td><td><p>") + "A3-Tipo personalizado 2</p></td><td><p>".Length;
                        fim = sentido_software.IndexOf("</p></td>", inicio);
                        texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");
                        contador.Color += Convert.ToInt32(texto);
                    }
                    catch
                    {

                    }

                    // Example: mono 120 and colour 30 give Total 150.
                    contador.Total = contador.Mono + contador.Color;
                }
                else
                    contador.Total = contador.Mono;

                // Example: a mono table with A3 rows and no colour table gives a Total equal to
                // Mono. If that sum is 0, no A3 counter is added even though the row was found.
                if (contador.Total > 0)
                    counters.Add(contador);
            }
            catch
            {

            }

            //A4
            try
            {
                // A4 adds more rows than the other sizes: custom types 1 to 6, labels, letterhead,
                // and one row matched by its ending "es".
                inicio = sentido_hardware.IndexOf("A4-Papel comum</p></td><td><p>") + "A4-Papel comum</p></td><td><p>".Length;
                fim = sentido_hardware.IndexOf("</p></td>", inicio);
                String texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");

                contador = new Counter(CounterType.A4);
                contador.Mono = Convert.ToInt32(texto);

                //Custom1
                try
                {
                    inicio = sentido_hardware.IndexOf("A4-Tipo personalizado 1</p></td><td><p>") + "A4-Tipo personalizado 1</p></td><td><p>".Length;
                    fim = sentido_hardware.IndexOf("</p></td>", inicio);
                    texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");
                    // Example: plain 900, custom 1 reading 15, labels reading 5 and every other
                    // row reading 0 give Mono 920.
                    contador.Mono += Convert.ToInt32(texto);
                }
                catch
                {

                }

                //Custom3
                try
                {
                    inicio = sentido_hardware.IndexOf("A4-Tipo personalizado 3</p></td><td><p>") + "A4-Tipo personalizado 3</p></td><td><p>".Length;
                    fim = sentido_hardware.IndexOf("</p></td>", inicio);
                    texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");
                    contador.Mono += Convert.ToInt32(texto);
                }
                catch
                {

                }

                //Custom4
                try
                {
                    inicio = sentido_hardware.IndexOf("A4-Tipo personalizado 4</p></td><td><p>") + "A4-Tipo personalizado 4</p></td><td><p>".Length;
                    fim = sentido_hardware.IndexOf("</p></td>", inicio);
                    texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");
                    contador.Mono += Convert.ToInt32(texto);
                }
                catch
                {

                }

                //Custom5
                try
                {
                    inicio = sentido_hardware.IndexOf("A4-Tipo personalizado 5</p></td><td><p>") + "A4-Tipo personalizado 5</p></td><td><p>".Length;
                    fim = sentido_hardware.IndexOf("</p></td>", inicio);
                    texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");
                    contador.Mono += Convert.ToInt32(texto);
                }
                catch
                {

                }

                //Custom6
                try
                {
                    inicio = sentido_hardware.IndexOf("A4-Tipo personalizado 6</p></td><td><p>") + "A4-Tipo personalizado 6</p></td><td><p>".Length;
                    fim = sentido_hardware.IndexOf("</p></td>", inicio);
                    texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");
                    contador.Mono += Convert.ToInt32(texto);
                }
                catch
                {

                }

                //Custom2
                try
                {
                    inicio = sentido_hardware.IndexOf("A4-Tipo personalizado 2</p></td><td><p>") + "A4-Tipo personalizado 2</p></td><td><p>".Length;
                    fim = sentido_hardware.IndexOf("</p></td>", inicio);
                    texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");
                    contador.Mono += Convert.ToInt32(texto);
                }
                catch
                {

                }

                //Etiquetas
                try
                {
                    inicio = sentido_hardware.IndexOf("A4-Etiquetas</p></td><td><p>") + "A4-Etiquetas</p></td><td><p>".Length;
                    fim = sentido_hardware.IndexOf("</p></td>", inicio);
                    texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");
                    // Labels, and letterhead just below, go into the same A4 Mono sum as plain
                    // paper. The counter keeps no per-type breakdown.
                    contador.Mono += Convert.ToInt32(texto);
                }
                catch
                {

                }

                //Timbrado
                try
                {
                    inicio = sentido_hardware.IndexOf("A4-Timbrado</p></td><td><p>") + "A4-Timbrado</p></td><td><p>".Length;
                    fim = sentido_hardware.IndexOf("</p></td>", inicio);
                    texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");
                    contador.Mono += Convert.ToInt32(texto);
                }
                catch
                {

                }

                try
                {
                    // This matches the first label in the mono slice that ends in "es" and is
                    // followed by a value cell. The row it picks depends on the order of rows on
                    // the page.
                    inicio = sentido_hardware.IndexOf("es</p></td><td><p>") + "es</p></td><td><p>".Length;
                    // The search is not limited to A4 rows. The first label ending in "es"
                    // anywhere in sentido_hardware is used, even when it belongs to another paper
                    // size.
                    fim = sentido_hardware.IndexOf("</p></td>", inicio);
                    texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");
                    contador.Mono += Convert.ToInt32(texto);
                }
                catch
                {

                }

                if (sentido_software != "")
                {
                    // Example: mono rows summing to 920, with a colour table that has no A4 plain
                    // paper row, give no A4 counter at all, because this read throws out to the A4
                    // catch.
                    inicio = sentido_software.IndexOf("A4-Papel comum</p></td><td><p>") + "A4-Papel comum</p></td><td><p>".Length;
                    fim = sentido_software.IndexOf("</p></td>", inicio);
                    texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");

                    contador.Color = Convert.ToInt32(texto);

                    //Custom1
                    try
                    {
                        inicio = sentido_software.IndexOf("A4-Tipo personalizado 1</p></td><td><p>") + "A4-Tipo personalizado 1</p></td><td><p>".Length;
                        fim = sentido_software.IndexOf("</p></td>", inicio);
                        texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");
                        contador.Color += Convert.ToInt32(texto);
                    }
                    catch
                    {

                    }
                    //Custom2
                    try
                    {
                        inicio = sentido_software.IndexOf("A4-Tipo personalizado 2</p></td><td><p>") + "A4-Tipo personalizado 2</p></td><td><p>".Length;
                        fim = sentido_software.IndexOf("</p></td>", inicio);
                        texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");
                        contador.Color += Convert.ToInt32(texto);
                    }
                    catch
                    {

                    }
                    //Custom3
                    try
                    {
                        inicio = sentido_software.IndexOf("A4-Tipo personalizado 3</p></td><td><p>") + "A4-Tipo personalizado 3</p></td><td><p>".Length;
                        fim = sentido_software.IndexOf("</p></td>", inicio);
                        texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");
                        contador.Color += Convert.ToInt32(texto);
                    }
                    catch
                    {

                    }
                    //Custom4
                    try
                    {
                        inicio = sentido_software.IndexOf("A4-Tipo personalizado 4</p></td><td><p>") + "A4-Tipo personalizado 4</p></td><td><p>".Length;
                        fim = sentido_software.IndexOf("</p></td>", inicio);
                        texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");
                        contador.Color += Convert.ToInt32(texto);
                    }
                    catch
                    {

                    }
                    //Custom5
                    try
                    {
                        inicio = sentido_software.IndexOf("A4-Tipo personalizado 5</p></td><td><p>") + "A4-Tipo personalizado 5</p></td><td><p>".Length;
                        fim = sentido_software.IndexOf("</p></td>", inicio);
                        texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");
                        contador.Color += Convert.ToInt32(texto);
                    }
                    catch
                    {

                    }
                    //Custom6
                    try
                    {
                        inicio = sentido_software.IndexOf("A4-Tipo personalizado 6</p></td><td><p>") + "A4-Tipo personalizado 6</p></td><td><p>".Length;
                        fim = sentido_software.IndexOf("</p></td>", inicio);
                        texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");
                        contador.Color += Convert.ToInt32(texto);
                    }
                    catch
                    {

                    }
                    //Etiquetas
                    try
                    {
                        inicio = sentido_software.IndexOf("A4-Etiquetas</p></td><td><p>") + "A4-Etiquetas</p></td><td><p>".Length;
                        fim = sentido_software.IndexOf("</p></td>", inicio);
                        texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");
                        contador.Color += Convert.ToInt32(texto);
                    }
                    catch
                    {

                    }
                    //Timbrado
                    try
                    {
                        inicio = sentido_software.IndexOf("A4-Timbrado</p></td><td><p>") + "A4-Timbrado</p></td><td><p>".Length;
                        fim = sentido_software.IndexOf("</p></td>", inicio);
                        texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");
                        contador.Color += Convert.ToInt32(texto);
                    }
                    catch
                    {

                    }
                    try
                    {
                        // The colour table uses the same ending match, so it is just as dependent
                        // on row order.
                        inicio = sentido_software.IndexOf("es</p></td><td><p>") + "es</p></td><td><p>".Length;
                        fim = sentido_software.IndexOf("</p></td>", inicio);
                        texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");
                        contador.Color += Convert.ToInt32(texto);
                    }
                    catch
                    {

                    }

                    // Example: Mono 920 and Color 310 give an A4 Total of 1230.
                    contador.Total = contador.Mono + contador.Color;
                }
                else
                    contador.Total = contador.Mono;

                if (contador.Total > 0)
                    counters.Add(contador);

            }
            catch { }

            //A5
            try
            {
                // A5, Oficio, Executive and Carta each read only their plain paper and custom type
                // 6 rows in this language.
                inicio = sentido_hardware.IndexOf("A5-Papel comum</p></td><td><p>") + "A5-Papel comum</p></td><td><p>".Length;
                fim = sentido_hardware.IndexOf("</p></td>", inicio);
                String texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");

                contador = new Counter(CounterType.A5);
                contador.Mono = Convert.ToInt32(texto);

                //Custom6
                try
                {
                    inicio = sentido_hardware.IndexOf("A5-Tipo personalizado 6</p></td><td><p>") + "A5-Tipo personalizado 6</p></td><td><p>".Length;
                    fim = sentido_hardware.IndexOf("</p></td>", inicio);
                    texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");
                    contador.Mono += Convert.ToInt32(texto);
                }
                catch
                {

                }

                if (sentido_software != "")
                {
                    inicio = sentido_software.IndexOf("A5-Papel comum</p></td><td><p>") + "A5-Papel comum</p></td><td><p>".Length;
                    fim = sentido_software.IndexOf("</p></td>", inicio);
                    texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");

                    contador.Color = Convert.ToInt32(texto);

                    //Custom6
                    try
                    {
                        inicio = sentido_software.IndexOf("A5-Tipo personalizado 6</p></td><td><p>") + "A5-Tipo personalizado 6</p></td><td><p>".Length;
                        fim = sentido_software.IndexOf("</p></td>", inicio);
                        texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");
                        contador.Color += Convert.ToInt32(texto);
                    }
                    catch
                    {

                    }

                    // Example: Mono 40 and a colour plain paper row reading 0 give Total 40. The
                    // A5 counter is then added with a zero colour part.
                    contador.Total = contador.Mono + contador.Color;
                }
                else
                    contador.Total = contador.Mono;

                if (contador.Total > 0)
                    counters.Add(contador);
            }
            catch
            {

            }

            //Oficio
            try
            {
                // The label is searched from "cio" onward, so the accented letter earlier in the
                // word is not needed.
                inicio = sentido_hardware.IndexOf("cio-Papel comum</p></td><td><p>") + "cio-Papel comum</p></td><td><p>".Length;
                // The search uses only "cio" and what follows it, so any label ending in "cio"
                // before "-Papel comum" also matches. The first such row in the table wins.
                fim = sentido_hardware.IndexOf("</p></td>", inicio);
                String texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");

                // In this language the Oficio row feeds CounterType.Oficio. The English and
                // Spanish parsers use their "Legal" rows for the same counter.
                contador = new Counter(CounterType.Oficio);
                contador.Mono = Convert.ToInt32(texto);

                //Custom6
                try
                {
                    inicio = sentido_hardware.IndexOf("cio-Tipo personalizado 6</p></td><td><p>") + "cio-Tipo personalizado 6</p></td><td><p>".Length;
                    fim = sentido_hardware.IndexOf("</p></td>", inicio);
                    texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");
                    contador.Mono += Convert.ToInt32(texto);
                }
                catch
                {

                }

                if (sentido_software != "")
                {
                    inicio = sentido_software.IndexOf("cio-Papel comum</p></td><td><p>") + "cio-Papel comum</p></td><td><p>".Length;
                    fim = sentido_software.IndexOf("</p></td>", inicio);
                    texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");

                    contador.Color = Convert.ToInt32(texto);

                    //Custom6
                    try
                    {
                        inicio = sentido_software.IndexOf("cio-Tipo personalizado 6</p></td><td><p>") + "cio-Tipo personalizado 6</p></td><td><p>".Length;
                        fim = sentido_software.IndexOf("</p></td>", inicio);
                        texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");
                        contador.Color += Convert.ToInt32(texto);
                    }
                    catch
                    {

                    }

                    contador.Total = contador.Mono + contador.Color;
                }
                else
                    contador.Total = contador.Mono;

                if (contador.Total > 0)
                    counters.Add(contador);
            }
            catch
            {

            }

            //Executive
            try
            {
                inicio = sentido_hardware.IndexOf("Executivo-Papel comum</p></td><td><p>") + "Executivo-Papel comum</p></td><td><p>".Length;
                fim = sentido_hardware.IndexOf("</p></td>", inicio);
                String texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");

                // The Portuguese Executivo rows feed CounterType.Executive, the same type the
                // other parsers fill from their Executive and Ejecutivo rows.
                contador = new Counter(CounterType.Executive);
                contador.Mono = Convert.ToInt32(texto);

                //Custom6
                try
                {
                    inicio = sentido_hardware.IndexOf("Executivo-Tipo personalizado 6</p></td><td><p>") + "Executivo-Tipo personalizado 6</p></td><td><p>".Length;
                    fim = sentido_hardware.IndexOf("</p></td>", inicio);
                    texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");
                    contador.Mono += Convert.ToInt32(texto);
                }
                catch
                {

                }

                if (sentido_software != "")
                {
                    inicio = sentido_software.IndexOf("Executivo-Papel comum</p></td><td><p>") + "Executivo-Papel comum</p></td><td><p>".Length;
                    fim = sentido_software.IndexOf("</p></td>", inicio);
                    texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");

                    contador.Color = Convert.ToInt32(texto);

                    //Custom6
                    try
                    {
                        inicio = sentido_software.IndexOf("Executivo-Tipo personalizado 6</p></td><td><p>") + "Executivo-Tipo personalizado 6</p></td><td><p>".Length;
                        fim = sentido_software.IndexOf("</p></td>", inicio);
                        texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");
                        contador.Color += Convert.ToInt32(texto);
                    }
                    catch
                    {

                    }

                    contador.Total = contador.Mono + contador.Color;
                }
                else
                    contador.Total = contador.Mono;

                if (contador.Total > 0)
                    counters.Add(contador);
            }
            catch
            {

            }
            //Carta
            try
            {
                // The hyphen and paper type are part of the pattern, so text containing Carta on
                // its own does not match.
                inicio = sentido_hardware.IndexOf("Carta-Papel comum</p></td><td><p>") + "Carta-Papel comum</p></td><td><p>".Length;
                fim = sentido_hardware.IndexOf("</p></td>", inicio);
                String texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");

                // Carta is stored as CounterType.Letter.
                contador = new Counter(CounterType.Letter);
                contador.Mono = Convert.ToInt32(texto);

                //Custom6
                try
                {
                    inicio = sentido_hardware.IndexOf("Carta-Tipo personalizado 6</p></td><td><p>") + "Carta-Tipo personalizado 6</p></td><td><p>".Length;
                    fim = sentido_hardware.IndexOf("</p></td>", inicio);
                    texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");
                    contador.Mono += Convert.ToInt32(texto);
                }
                catch
                {

                }

                if (sentido_software != "")
                {
                    inicio = sentido_software.IndexOf("Carta-Papel comum</p></td><td><p>") + "Carta-Papel comum</p></td><td><p>".Length;
                    fim = sentido_software.IndexOf("</p></td>", inicio);
                    texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");

                    contador.Color = Convert.ToInt32(texto);

                    //Custom6
                    try
                    {
                        inicio = sentido_software.IndexOf("Carta-Tipo personalizado 6</p></td><td><p>") + "Carta-Tipo personalizado 6</p></td><td><p>".Length;
                        fim = sentido_software.IndexOf("</p></td>", inicio);
                        texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");
                        contador.Color += Convert.ToInt32(texto);
                    }
                    catch
                    {

                    }

                    // Example: Mono 0 and Color 0 give Total 0, and the Letter counter is not
                    // added, the same result as when the rows are missing.
                    contador.Total = contador.Mono + contador.Color;
                }
                else
                    contador.Total = contador.Mono;

                if (contador.Total > 0)
                    counters.Add(contador);
            }
            catch
            {

            }

            // DUPLEX
            try
            {
                // Every duplex search is done on a lowercased copy of html, and the resulting
                // positions are used on the original. This works only while lowercasing keeps the
                // length the same. The first lookup finds the sheet count section, and the second
                // finds its used pages row inside it.
                inicio = html.ToLower().IndexOf("contagem folhas de m");
                // If the section heading is absent, inicio is -1 and this call throws
                // ArgumentOutOfRangeException for the negative start. That ends the duplex block
                // at once rather than searching from the top of the page.
                inicio = html.ToLower().IndexOf("ginas usadas", inicio);
                // 16 is the length of "</p></td><td><p>", so this skips to the start of the value
                // cell.
                inicio = html.ToLower().IndexOf("</p></td><td><p>", inicio) + 16;
                // Every IndexOf here lowercases the whole page again. The positions agree with
                // each other because each lowercased copy is built from the same html.
                fim = html.ToLower().IndexOf("</p></td>", inicio);
                // The value is cut from the original html, so the digits are read exactly as
                // shown. Unlike the table reads, this search is not limited to html_contadores.
                String aux = html.Substring(inicio, fim - inicio).Replace(" ", "");
                // A non-numeric or oversized cell throws here. The empty catch below then drops
                // the Duplex counter without touching the counters already collected.
                int totalHardware = Convert.ToInt32(aux);

                // This is the same side count row that was read near the top as the General
                // counter. Here it is searched in the full page.
                inicio = html.ToLower().IndexOf("lados selecionados");
                // The search starts from the beginning of the page, so the first "lados
                // selecionados" anywhere is used, not only one inside the counters table.
                inicio = html.ToLower().IndexOf("</p></td><td><p>", inicio) + 16;
                fim = html.ToLower().IndexOf("</p></td>", inicio);
                aux = html.Substring(inicio, fim - inicio).Replace(" ", "");
                int totalSoftware = Convert.ToInt32(aux);

                // Duplex is estimated from the gap between sides and sheets. Example: 1500 sides
                // and 1000 sheets give (1500 - 1000) * 2 = 1000. If sides do not exceed sheets,
                // the exception is thrown only to reach the empty catch, so no Duplex counter is
                // added.
                if (totalSoftware > totalHardware)
                {
                    contador = new Counter(CounterType.Duplex);
                    contador.Total = (totalSoftware - totalHardware) * 2;

                    if (contador.Total > 0)
                        counters.Add(contador);
                }
                else
                    throw new Exception("Valores inválidos para calculo de contador duplex.");
            }
            catch
            {

            }

            // SCANS
            try
            {
                // The scan value is the cell after the first "rede" that follows the scan usage
                // heading. It is searched in the lowercased page, with the heading cut before its
                // accented letter.
                inicio = html.ToLower().IndexOf("uso de digitaliza");
                // If the heading is missing, the -1 start throws at once. If it is present, "rede"
                // is its first occurrence after the heading, and that occurrence can sit inside a
                // longer word.
                inicio = html.ToLower().IndexOf("rede", inicio);
                inicio = html.ToLower().IndexOf("</p></td><td><p>", inicio) + 16;
                fim = html.ToLower().IndexOf("</p></td>", inicio);

                // Only spaces are removed, so a value cell holding markup, or a separator other
                // than a space, makes the conversion fail, and no Scan counter is added.
                String texto = html.Substring(inicio, fim - inicio).Replace(" ", "");

                // Scan carries only a Total, like General and Duplex.
                contador = new Counter(CounterType.Scan);
                contador.Total = Convert.ToInt32(texto);

                if (contador.Total > 0)
                    counters.Add(contador);
            }
            catch
            {

            }


            // The order of the list follows the order of the blocks: general, print, fax, copy,
            // sizes, duplex, scans.
            return counters;
        }
        /// <summary>
        /// Parses the English statistics page. It follows the same structure and rules as the
        /// Portuguese parser. The labels differ, and so does the set of extra rows added per paper
        /// size.
        /// </summary>
        private List<Counter> GetCountersListHtmlParserInEnglish(String html)
        {
            List<Counter> counters = new List<Counter>();

            // The heading is matched with its bold markup included. If it is missing, the
            // exception leaves the method uncaught.
            int inicio = html.IndexOf("<b>Media Side Count</b></p></td><td><p>");
            // Example: the heading at 6200 and "</TABLE>" at 9800 give a 3600-character
            // html_contadores. A missing table end throws out of the method, as in the Portuguese
            // parser.
            int fim = html.IndexOf("</TABLE>", inicio);
            string html_contadores = html.Substring(inicio, fim - inicio);

            Counter contador = new Counter();
            String sentido_hardware = "", sentido_software = "";
            //HARDWARE
            try
            {
                // The English general counter is read from the Picked Sides row. The duplex block
                // later searches for this same label again, in lowercase.
                inicio = html_contadores.IndexOf("Picked Sides</p></td><td><p>") + "Picked Sides</p></td><td><p>".Length;
                fim = html_contadores.IndexOf("</p></td>", inicio);
                // This read strips ">" as well as spaces, which the Portuguese general read does
                // not, so a stray ">" in this cell still converts here.
                String texto = html_contadores.Substring(inicio, fim - inicio).Replace(" ", "").Replace(">", "");

                contador = new Counter(CounterType.General);
                contador.Total = Convert.ToInt32(texto);

                if (contador.Total > 0)
                    counters.Add(contador);
            }
            catch
            {

            }
            //PRINT
            try
            {
                // Headings are matched together with their bold tags and the markup of the value
                // cell that follows. A heading without a value cell straight after it is not
                // found.
                inicio = html_contadores.IndexOf("<b>Print</b></p></td><td><p>");
                fim = html_contadores.IndexOf("Total</p></td><td><p>", inicio) + 60;
                String aux = html_contadores.Substring(inicio, fim - inicio);

                // Example: a Mono cell of "1 204" becomes 1204. With a Total of 1500, the print
                // Color is 296.
                inicio = aux.IndexOf("Mono</p></td><td><p>") + "Mono</p></td><td><p>".Length;
                fim = aux.IndexOf("</p></td>", inicio);
                String mono = aux.Substring(inicio, fim - inicio).Replace(" ", "").Replace(">", "");

                inicio = aux.IndexOf("Total</p></td><td><p>") + "Total</p></td><td><p>".Length;
                fim = aux.IndexOf("</p></td>", inicio);
                String texto = aux.Substring(inicio, fim - inicio).Replace(" ", "");

                contador = new Counter(CounterType.Print);
                contador.Total = Convert.ToInt32(texto);
                contador.Mono = Convert.ToInt32(mono);
                contador.Color = contador.Total - contador.Mono;

                if (contador.Total > 0)
                    counters.Add(contador);
            }
            catch
            {

            }
            //FAX
            try
            {
                // Example: a fax Total of 40 with Mono 40 stores Color 0 under FaxReceived.
                inicio = html_contadores.IndexOf("<b>Fax</b></p></td><td><p>");
                fim = html_contadores.IndexOf("Total</p></td><td><p>", inicio) + 60;
                String aux = html_contadores.Substring(inicio, fim - inicio);

                inicio = aux.IndexOf("Mono</p></td><td><p>") + "Mono</p></td><td><p>".Length;
                fim = aux.IndexOf("</p></td>", inicio);
                String mono = aux.Substring(inicio, fim - inicio).Replace(" ", "").Replace(">", "");

                inicio = aux.IndexOf("Total</p></td><td><p>") + "Total</p></td><td><p>".Length;
                fim = aux.IndexOf("</p></td>", inicio);
                String texto = aux.Substring(inicio, fim - inicio).Replace(" ", "");

                contador = new Counter(CounterType.FaxReceived);
                contador.Total = Convert.ToInt32(texto);
                contador.Mono = Convert.ToInt32(mono);
                contador.Color = contador.Total - contador.Mono;

                if (contador.Total > 0)
                    counters.Add(contador);
            }
            catch
            {

            }

            //COPY
            try
            {
                // Copy is located from its own heading, so its 60-character window ends at the
                // copy Total even when the print and fax sections come first.
                inicio = html_contadores.IndexOf("<b>Copy</b></p></td><td><p>");
                fim = html_contadores.IndexOf("Total</p></td><td><p>", inicio) + 60;
                String aux = html_contadores.Substring(inicio, fim - inicio);

                inicio = aux.IndexOf("Mono</p></td><td><p>") + "Mono</p></td><td><p>".Length;
                fim = aux.IndexOf("</p></td>", inicio);
                String mono = aux.Substring(inicio, fim - inicio).Replace(" ", "").Replace(">", "");

                inicio = aux.IndexOf("Total</p></td><td><p>") + "Total</p></td><td><p>".Length;
                fim = aux.IndexOf("</p></td>", inicio);
                String texto = aux.Substring(inicio, fim - inicio).Replace(" ", "");

                contador = new Counter(CounterType.Copy);
                contador.Total = Convert.ToInt32(texto);
                contador.Mono = Convert.ToInt32(mono);
                contador.Color = contador.Total - contador.Mono;

                if (contador.Total > 0)
                    counters.Add(contador);
            }
            catch
            {

            }

            //Sentidos
            sentido_hardware = "";
            sentido_software = "";
            try
            {
                // Mono and colour side tables are taken from their headings, each up to the next
                // "Total", as in the Portuguese parser.
                inicio = html_contadores.IndexOf("Mono Sides Printed</b></p></td><td><p>");
                // Example: the mono heading at 3100 and the next Total at 3900 give an
                // 800-character sentido_hardware.
                fim = html_contadores.IndexOf("Total", inicio);
                sentido_hardware = html_contadores.Substring(inicio, fim - inicio);

                try
                {
                    inicio = html_contadores.IndexOf("Color Sides Printed</b></p></td><td><p>");
                    fim = html_contadores.IndexOf("Total", inicio);
                    sentido_software = html_contadores.Substring(inicio, fim - inicio);
                }
                catch
                {

                }
            }
            catch
            {
                return counters;
            }
            //A3
            try
            {
                // English sizes use "Plain Paper" and "Custom Type N". The Portuguese and Spanish
                // parsers share "Tipo personalizado N" and differ only in the plain paper wording.
                inicio = sentido_hardware.IndexOf("A3-Plain Paper</p></td><td><p>") + "A3-Plain Paper</p></td><td><p>".Length;
                fim = sentido_hardware.IndexOf("</p></td>", inicio);
                String texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");

                contador = new Counter(CounterType.A3);
                contador.Mono = Convert.ToInt32(texto);

                //Custom6
                try
                {
                    inicio = sentido_hardware.IndexOf("A3-Custom Type 6</p></td><td><p>") + "A3-Custom Type 6</p></td><td><p>".Length;
                    fim = sentido_hardware.IndexOf("</p></td>", inicio);
                    texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");
                    contador.Mono += Convert.ToInt32(texto);
                }
                catch
                {

                }

                //Custom2
                try
                {
                    inicio = sentido_hardware.IndexOf("A3-Custom Type 2</p></td><td><p>") + "A3-Custom Type 2</p></td><td><p>".Length;
                    fim = sentido_hardware.IndexOf("</p></td>", inicio);
                    texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");
                    contador.Mono += Convert.ToInt32(texto);
                }
                catch
                {

                }

                if (sentido_software != "")
                {
                    inicio = sentido_software.IndexOf("A3-Plain Paper</p></td><td><p>") + "A3-Plain Paper</p></td><td><p>".Length;
                    fim = sentido_software.IndexOf("</p></td>", inicio);
                    texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");

                    contador.Color = Convert.ToInt32(texto);

                    //Custom6
                    try
                    {
                        inicio = sentido_software.IndexOf("A3-Custom Type 6</p></td><td><p>") + "A3-Custom Type 6</p></td><td><p>".Length;
                        fim = sentido_software.IndexOf("</p></td>", inicio);
                        texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");
                        contador.Color += Convert.ToInt32(texto);
                    }
                    catch
                    {

                    }

                    //Custom2
                    try
                    {
                        inicio = sentido_software.IndexOf("A3-Custom Type 2</p></td><td><p>") + "A3-Custom Type 2</p></td><td><p>".Length;
                        fim = sentido_software.IndexOf("</p></td>", inicio);
                        texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");
                        contador.Color += Convert.ToInt32(texto);
                    }
                    catch
                    {

                    }

                    // Example: Mono 300 and Color 45 give an A3 Total of 345.
                    contador.Total = contador.Mono + contador.Color;
                }
                else
                    contador.Total = contador.Mono;

                if (contador.Total > 0)
                    counters.Add(contador);
            }
            catch
            {

            }

            //A4
            try
            {
                inicio = sentido_hardware.IndexOf("A4-Plain Paper</p></td><td><p>") + "A4-Plain Paper</p></td><td><p>".Length;
                fim = sentido_hardware.IndexOf("</p></td>", inicio);
                String texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");

                contador = new Counter(CounterType.A4);
                contador.Mono = Convert.ToInt32(texto);

                //Custom6
                try
                {
                    inicio = sentido_hardware.IndexOf("A4-Custom Type 6</p></td><td><p>") + "A4-Custom Type 6</p></td><td><p>".Length;
                    fim = sentido_hardware.IndexOf("</p></td>", inicio);
                    texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");
                    contador.Mono += Convert.ToInt32(texto);
                }
                catch
                {

                }

                //Custom2
                try
                {
                    inicio = sentido_hardware.IndexOf("A4-Custom Type 2</p></td><td><p>") + "A4-Custom Type 2</p></td><td><p>".Length;
                    fim = sentido_hardware.IndexOf("</p></td>", inicio);
                    texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");
                    contador.Mono += Convert.ToInt32(texto);
                }
                catch
                {

                }

                //Card Stock
                try
                {
                    // For A4, this parser adds card stock instead of the labels, letterhead and
                    // other custom rows used in Portuguese.
                    inicio = sentido_hardware.IndexOf("A4-Card Stock</p></td><td><p>") + "A4-Card Stock</p></td><td><p>".Length;
                    fim = sentido_hardware.IndexOf("</p></td>", inicio);
                    texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");
                    // Example: plain 500, custom 6 reading 10, custom 2 reading 0 and card stock
                    // reading 25 give Mono 535.
                    contador.Mono += Convert.ToInt32(texto);
                }
                catch
                {

                }

                if (sentido_software != "")
                {
                    inicio = sentido_software.IndexOf("A4-Plain Paper</p></td><td><p>") + "A4-Plain Paper</p></td><td><p>".Length;
                    fim = sentido_software.IndexOf("</p></td>", inicio);
                    texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");

                    contador.Color = Convert.ToInt32(texto);

                    //Custom6
                    try
                    {
                        inicio = sentido_software.IndexOf("A4-Custom Type 6</p></td><td><p>") + "A4-Custom Type 6</p></td><td><p>".Length;
                        fim = sentido_software.IndexOf("</p></td>", inicio);
                        texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");
                        contador.Color += Convert.ToInt32(texto);
                    }
                    catch
                    {

                    }
                    //Custom2
                    try
                    {
                        inicio = sentido_software.IndexOf("A4-Custom Type 2</p></td><td><p>") + "A4-Custom Type 2</p></td><td><p>".Length;
                        fim = sentido_software.IndexOf("</p></td>", inicio);
                        texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");
                        contador.Color += Convert.ToInt32(texto);
                    }
                    catch
                    {

                    }
                    //Card Stock
                    try
                    {
                        inicio = sentido_software.IndexOf("A4-Card Stock</p></td><td><p>") + "A4-Card Stock</p></td><td><p>".Length;
                        fim = sentido_software.IndexOf("</p></td>", inicio);
                        texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");
                        contador.Color += Convert.ToInt32(texto);
                    }
                    catch
                    {

                    }
                    contador.Total = contador.Mono + contador.Color;
                }
                else
                    contador.Total = contador.Mono;

                if (contador.Total > 0)
                    counters.Add(contador);

            }
            catch { }

            //A5
            try
            {
                // On the mono side, A5 reads only custom type 6. On the colour side it also reads
                // custom type 2, so the two sides add up different rows.
                inicio = sentido_hardware.IndexOf("A5-Plain Paper</p></td><td><p>") + "A5-Plain Paper</p></td><td><p>".Length;
                fim = sentido_hardware.IndexOf("</p></td>", inicio);
                String texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");

                contador = new Counter(CounterType.A5);
                contador.Mono = Convert.ToInt32(texto);

                //Custom6
                try
                {
                    inicio = sentido_hardware.IndexOf("A5-Custom Type 6</p></td><td><p>") + "A5-Custom Type 6</p></td><td><p>".Length;
                    fim = sentido_hardware.IndexOf("</p></td>", inicio);
                    texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");
                    contador.Mono += Convert.ToInt32(texto);
                }
                catch
                {

                }

                if (sentido_software != "")
                {
                    inicio = sentido_software.IndexOf("A5-Plain Paper</p></td><td><p>") + "A5-Plain Paper</p></td><td><p>".Length;
                    fim = sentido_software.IndexOf("</p></td>", inicio);
                    texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");

                    contador.Color = Convert.ToInt32(texto);

                    //Custom6
                    try
                    {
                        inicio = sentido_software.IndexOf("A5-Custom Type 6</p></td><td><p>") + "A5-Custom Type 6</p></td><td><p>".Length;
                        fim = sentido_software.IndexOf("</p></td>", inicio);
                        texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");
                        contador.Color += Convert.ToInt32(texto);
                    }
                    catch
                    {

                    }

                    //Custom2
                    try
                    {
                        inicio = sentido_software.IndexOf("A5-Custom Type 2</p></td><td><p>") + "A5-Custom Type 2</p></td><td><p>".Length;
                        fim = sentido_software.IndexOf("</p></td>", inicio);
                        texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");
                        contador.Color += Convert.ToInt32(texto);
                    }
                    catch
                    {

                    }

                    // Example: Mono 60, with a colour table giving 20 from plain paper and 5 from
                    // custom type 2, produces Total 85.
                    contador.Total = contador.Mono + contador.Color;
                }
                else
                    contador.Total = contador.Mono;

                if (contador.Total > 0)
                    counters.Add(contador);
            }
            catch
            {

            }

            //Oficio
            try
            {
                // The Legal rows feed CounterType.Oficio.
                inicio = sentido_hardware.IndexOf("Legal-Plain Paper</p></td><td><p>") + "Legal-Plain Paper</p></td><td><p>".Length;
                fim = sentido_hardware.IndexOf("</p></td>", inicio);
                String texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");

                contador = new Counter(CounterType.Oficio);
                contador.Mono = Convert.ToInt32(texto);

                //Custom6
                try
                {
                    inicio = sentido_hardware.IndexOf("Legal-Custom Type 6</p></td><td><p>") + "Legal-Custom Type 6</p></td><td><p>".Length;
                    fim = sentido_hardware.IndexOf("</p></td>", inicio);
                    texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");
                    contador.Mono += Convert.ToInt32(texto);
                }
                catch
                {

                }

                if (sentido_software != "")
                {
                    inicio = sentido_software.IndexOf("Legal-Plain Paper</p></td><td><p>") + "Legal-Plain Paper</p></td><td><p>".Length;
                    fim = sentido_software.IndexOf("</p></td>", inicio);
                    texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");

                    contador.Color = Convert.ToInt32(texto);

                    //Custom6
                    try
                    {
                        inicio = sentido_software.IndexOf("Legal-Custom Type 6</p></td><td><p>") + "Legal-Custom Type 6</p></td><td><p>".Length;
                        fim = sentido_software.IndexOf("</p></td>", inicio);
                        texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");
                        contador.Color += Convert.ToInt32(texto);
                    }
                    catch
                    {

                    }

                    contador.Total = contador.Mono + contador.Color;
                }
                else
                    contador.Total = contador.Mono;

                if (contador.Total > 0)
                    counters.Add(contador);
            }
            catch
            {

            }

            //Executive
            try
            {
                inicio = sentido_hardware.IndexOf("Executive-Plain Paper</p></td><td><p>") + "Executive-Plain Paper</p></td><td><p>".Length;
                fim = sentido_hardware.IndexOf("</p></td>", inicio);
                String texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");

                contador = new Counter(CounterType.Executive);
                contador.Mono = Convert.ToInt32(texto);

                //Custom6
                try
                {
                    inicio = sentido_hardware.IndexOf("Executive-Custom Type 6</p></td><td><p>") + "Executive-Custom Type 6</p></td><td><p>".Length;
                    fim = sentido_hardware.IndexOf("</p></td>", inicio);
                    texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");
                    contador.Mono += Convert.ToInt32(texto);
                }
                catch
                {

                }

                if (sentido_software != "")
                {
                    inicio = sentido_software.IndexOf("Executive-Plain Paper</p></td><td><p>") + "Executive-Plain Paper</p></td><td><p>".Length;
                    fim = sentido_software.IndexOf("</p></td>", inicio);
                    texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");

                    contador.Color = Convert.ToInt32(texto);

                    //Custom6
                    try
                    {
                        inicio = sentido_software.IndexOf("Executive-Custom Type 6</p></td><td><p>") + "Executive-Custom Type 6</p></td><td><p>".Length;
                        fim = sentido_software.IndexOf("</p></td>", inicio);
                        texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");
                        contador.Color += Convert.ToInt32(texto);
                    }
                    catch
                    {

                    }

                    contador.Total = contador.Mono + contador.Color;
                }
                else
                    contador.Total = contador.Mono;

                if (contador.Total > 0)
                    counters.Add(contador);
            }
            catch
            {

            }
            //Letter
            try
            {
                inicio = sentido_hardware.IndexOf("Letter-Plain Paper</p></td><td><p>") + "Letter-Plain Paper</p></td><td><p>".Length;
                fim = sentido_hardware.IndexOf("</p></td>", inicio);
                String texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");

                // English Letter rows feed CounterType.Letter directly. The Portuguese and Spanish
                // parsers fill the same type from rows labelled Carta.
                contador = new Counter(CounterType.Letter);
                contador.Mono = Convert.ToInt32(texto);

                //Custom6
                try
                {
                    inicio = sentido_hardware.IndexOf("Letter-Custom Type 6</p></td><td><p>") + "Letter-Custom Type 6</p></td><td><p>".Length;
                    fim = sentido_hardware.IndexOf("</p></td>", inicio);
                    texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");
                    contador.Mono += Convert.ToInt32(texto);
                }
                catch
                {

                }

                if (sentido_software != "")
                {
                    inicio = sentido_software.IndexOf("Letter-Plain Paper</p></td><td><p>") + "Letter-Plain Paper</p></td><td><p>".Length;
                    fim = sentido_software.IndexOf("</p></td>", inicio);
                    texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");

                    contador.Color = Convert.ToInt32(texto);

                    //Custom6
                    try
                    {
                        inicio = sentido_software.IndexOf("Letter-Custom Type 6</p></td><td><p>") + "Letter-Custom Type 6</p></td><td><p>".Length;
                        fim = sentido_software.IndexOf("</p></td>", inicio);
                        texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");
                        contador.Color += Convert.ToInt32(texto);
                    }
                    catch
                    {

                    }

                    contador.Total = contador.Mono + contador.Color;
                }
                else
                    contador.Total = contador.Mono;

                if (contador.Total > 0)
                    counters.Add(contador);
            }
            catch
            {

            }

            // DUPLEX
            try
            {
                // Sheets come from the picked sheets row inside the media sheet count section.
                // Sides come from the first "picked sides" in the page.
                inicio = html.ToLower().IndexOf("media sheet count");
                // The "picked sheets" row is searched from the section heading, so the first such
                // row after it is used. If the heading is missing, the -1 start throws, and no
                // Duplex counter is added.
                inicio = html.ToLower().IndexOf("picked sheets", inicio);
                inicio = html.ToLower().IndexOf("</p></td><td><p>", inicio) + 16;
                fim = html.ToLower().IndexOf("</p></td>", inicio);
                String aux = html.Substring(inicio, fim - inicio).Replace(" ", "");
                int totalHardware = Convert.ToInt32(aux);

                // This search starts at the top of the page and takes the first "picked sides"
                // anywhere. If the label also appears earlier, that need not be the row read for
                // General inside the counters table.
                inicio = html.ToLower().IndexOf("picked sides");
                inicio = html.ToLower().IndexOf("</p></td><td><p>", inicio) + 16;
                fim = html.ToLower().IndexOf("</p></td>", inicio);
                aux = html.Substring(inicio, fim - inicio).Replace(" ", "");
                int totalSoftware = Convert.ToInt32(aux);

                // Uses the same formula as above: (sides - sheets) * 2, added only when sides
                // exceed sheets.
                if (totalSoftware > totalHardware)
                {
                    contador = new Counter(CounterType.Duplex);
                    // Example: 2600 picked sides and 2000 picked sheets give (2600 - 2000) * 2 =
                    // 1200.
                    contador.Total = (totalSoftware - totalHardware) * 2;

                    if (contador.Total > 0)
                        counters.Add(contador);
                }
                else
                    throw new Exception("Valores inválidos para calculo de contador duplex.");
            }
            catch
            {

            }

            // SCANS
            try
            {
                // The scan value is the cell after the first "network" that follows the scan usage
                // heading.
                inicio = html.ToLower().IndexOf("scan usage");
                // If "network" is missing after the heading, its -1 result becomes the start of
                // the next IndexOf, which throws, so no Scan counter is added.
                inicio = html.ToLower().IndexOf("network", inicio);
                inicio = html.ToLower().IndexOf("</p></td><td><p>", inicio) + 16;
                fim = html.ToLower().IndexOf("</p></td>", inicio);

                String texto = html.Substring(inicio, fim - inicio).Replace(" ", "");

                contador = new Counter(CounterType.Scan);
                contador.Total = Convert.ToInt32(texto);

                if (contador.Total > 0)
                    counters.Add(contador);
            }
            catch
            {

            }

            // The English list follows the same block order as the Portuguese one, so callers get
            // the same order whichever parser ran.
            return counters;
        }
        /// <summary>
        /// Parses the Spanish statistics page, using the same structure and rules as the other
        /// parsers. The heading leaves out its accented letter.
        /// </summary>
        private List<Counter> GetCountersListHtmlParserInEspanol(String html)
        {
            List<Counter> counters = new List<Counter>();

            // Example: the heading at 4800 and "</TABLE>" at 8800 give a 4000-character
            // html_contadores. A missing heading throws out of the method, as in the other
            // parsers.
            int inicio = html.IndexOf("<b>Cmputo de caras del papel</b></p></td><td><p>");
            int fim = html.IndexOf("</TABLE>", inicio);
            string html_contadores = html.Substring(inicio, fim - inicio);

            Counter contador = new Counter();
            String sentido_hardware = "", sentido_software = "";
            //HARDWARE
            try
            {
                // The Spanish general counter comes from the "Caras cargadas" row, which the
                // duplex block later reads again, in lowercase, from the whole page.
                inicio = html_contadores.IndexOf("Caras cargadas</p></td><td><p>") + "Caras cargadas</p></td><td><p>".Length;
                fim = html_contadores.IndexOf("</p></td>", inicio);
                // As in English, ">" is stripped here together with spaces.
                String texto = html_contadores.Substring(inicio, fim - inicio).Replace(" ", "").Replace(">", "");

                contador = new Counter(CounterType.General);
                contador.Total = Convert.ToInt32(texto);

                if (contador.Total > 0)
                    counters.Add(contador);
            }
            catch
            {

            }
            //PRINT
            try
            {
                // The print, fax and copy sections are still searched with the English "Mono"
                // label and the word "Total". Only the section headings are in Spanish.
                inicio = html_contadores.IndexOf("<b>Impresas</b></p></td><td><p>");
                fim = html_contadores.IndexOf("Total</p></td><td><p>", inicio) + 60;
                String aux = html_contadores.Substring(inicio, fim - inicio);

                inicio = aux.IndexOf("Mono</p></td><td><p>") + "Mono</p></td><td><p>".Length;
                fim = aux.IndexOf("</p></td>", inicio);
                String mono = aux.Substring(inicio, fim - inicio).Replace(" ", "").Replace(">", "");

                inicio = aux.IndexOf("Total</p></td><td><p>") + "Total</p></td><td><p>".Length;
                fim = aux.IndexOf("</p></td>", inicio);
                String texto = aux.Substring(inicio, fim - inicio).Replace(" ", "");

                contador = new Counter(CounterType.Print);
                contador.Total = Convert.ToInt32(texto);
                contador.Mono = Convert.ToInt32(mono);
                contador.Color = contador.Total - contador.Mono;

                if (contador.Total > 0)
                    counters.Add(contador);
            }
            catch
            {

            }
            //FAX
            try
            {
                inicio = html_contadores.IndexOf("<b>Fax</b></p></td><td><p>");
                fim = html_contadores.IndexOf("Total</p></td><td><p>", inicio) + 60;
                String aux = html_contadores.Substring(inicio, fim - inicio);

                inicio = aux.IndexOf("Mono</p></td><td><p>") + "Mono</p></td><td><p>".Length;
                fim = aux.IndexOf("</p></td>", inicio);
                String mono = aux.Substring(inicio, fim - inicio).Replace(" ", "").Replace(">", "");

                inicio = aux.IndexOf("Total</p></td><td><p>") + "Total</p></td><td><p>".Length;
                fim = aux.IndexOf("</p></td>", inicio);
                String texto = aux.Substring(inicio, fim - inicio).Replace(" ", "");

                contador = new Counter(CounterType.FaxReceived);
                contador.Total = Convert.ToInt32(texto);
                contador.Mono = Convert.ToInt32(mono);
                contador.Color = contador.Total - contador.Mono;

                if (contador.Total > 0)
                    counters.Add(contador);
            }
            catch
            {

            }

            //COPY
            try
            {
                inicio = html_contadores.IndexOf("<b>Copia</b></p></td><td><p>");
                fim = html_contadores.IndexOf("Total</p></td><td><p>", inicio) + 60;
                String aux = html_contadores.Substring(inicio, fim - inicio);

                inicio = aux.IndexOf("Mono</p></td><td><p>") + "Mono</p></td><td><p>".Length;
                fim = aux.IndexOf("</p></td>", inicio);
                String mono = aux.Substring(inicio, fim - inicio).Replace(" ", "").Replace(">", "");

                inicio = aux.IndexOf("Total</p></td><td><p>") + "Total</p></td><td><p>".Length;
                fim = aux.IndexOf("</p></td>", inicio);
                String texto = aux.Substring(inicio, fim - inicio).Replace(" ", "");

                contador = new Counter(CounterType.Copy);
                contador.Total = Convert.ToInt32(texto);
                contador.Mono = Convert.ToInt32(mono);
                contador.Color = contador.Total - contador.Mono;

                if (contador.Total > 0)
                    counters.Add(contador);
            }
            catch
            {

            }

            //Sentidos
            sentido_hardware = "";
            sentido_software = "";
            try
            {
                // Sides printed in black form the mono table, and sides printed in colour form the
                // colour table.
                inicio = html_contadores.IndexOf("Caras impresas en negro</b></p></td><td><p>");
                // Example: the heading at 2500 and the next Total at 3400 give a 900-character
                // mono table for the size blocks.
                fim = html_contadores.IndexOf("Total", inicio);
                sentido_hardware = html_contadores.Substring(inicio, fim - inicio);

                try
                {
                    inicio = html_contadores.IndexOf("Caras impresas en color</b></p></td><td><p>");
                    fim = html_contadores.IndexOf("Total", inicio);
                    sentido_software = html_contadores.Substring(inicio, fim - inicio);
                }
                catch
                {

                }
            }
            catch
            {
                return counters;
            }
            //A3
            try
            {
                // Spanish size rows use "Papel normal". A page using the Portuguese "Papel comum"
                // wording would not match here, even though the custom type labels are the same.
                inicio = sentido_hardware.IndexOf("A3-Papel normal</p></td><td><p>") + "A3-Papel normal</p></td><td><p>".Length;
                fim = sentido_hardware.IndexOf("</p></td>", inicio);
                String texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");

                contador = new Counter(CounterType.A3);
                contador.Mono = Convert.ToInt32(texto);

                //Custom6
                try
                {
                    inicio = sentido_hardware.IndexOf("A3-Tipo personalizado 6</p></td><td><p>") + "A3-Tipo personalizado 6</p></td><td><p>".Length;
                    fim = sentido_hardware.IndexOf("</p></td>", inicio);
                    texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");
                    contador.Mono += Convert.ToInt32(texto);
                }
                catch
                {

                }

                //Custom2
                try
                {
                    inicio = sentido_hardware.IndexOf("A3-Tipo personalizado 2</p></td><td><p>") + "A3-Tipo personalizado 2</p></td><td><p>".Length;
                    fim = sentido_hardware.IndexOf("</p></td>", inicio);
                    texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");
                    contador.Mono += Convert.ToInt32(texto);
                }
                catch
                {

                }

                if (sentido_software != "")
                {
                    inicio = sentido_software.IndexOf("A3-Papel normal</p></td><td><p>") + "A3-Papel normal</p></td><td><p>".Length;
                    fim = sentido_software.IndexOf("</p></td>", inicio);
                    texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");

                    contador.Color = Convert.ToInt32(texto);

                    //Custom6
                    try
                    {
                        inicio = sentido_software.IndexOf("A3-Tipo personalizado 6</p></td><td><p>") + "A3-Tipo personalizado 6</p></td><td><p>".Length;
                        fim = sentido_software.IndexOf("</p></td>", inicio);
                        texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");
                        contador.Color += Convert.ToInt32(texto);
                    }
                    catch
                    {

                    }

                    //Custom2
                    try
                    {
                        inicio = sentido_software.IndexOf("A3-Tipo personalizado 2</p></td><td><p>") + "A3-Tipo personalizado 2</p></td><td><p>".Length;
                        fim = sentido_software.IndexOf("</p></td>", inicio);
                        texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");
                        contador.Color += Convert.ToInt32(texto);
                    }
                    catch
                    {

                    }

                    contador.Total = contador.Mono + contador.Color;
                }
                else
                    contador.Total = contador.Mono;

                if (contador.Total > 0)
                    counters.Add(contador);
            }
            catch
            {

            }

            //A4
            try
            {
                inicio = sentido_hardware.IndexOf("A4-Papel normal</p></td><td><p>") + "A4-Papel normal</p></td><td><p>".Length;
                fim = sentido_hardware.IndexOf("</p></td>", inicio);
                String texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");

                // Spanish A4 adds custom types 6 and 2 and cardstock, the same set of extra rows
                // the English parser reads for A4.
                contador = new Counter(CounterType.A4);
                contador.Mono = Convert.ToInt32(texto);

                //Custom6
                try
                {
                    inicio = sentido_hardware.IndexOf("A4-Tipo personalizado 6</p></td><td><p>") + "A4-Tipo personalizado 6</p></td><td><p>".Length;
                    fim = sentido_hardware.IndexOf("</p></td>", inicio);
                    texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");
                    contador.Mono += Convert.ToInt32(texto);
                }
                catch
                {

                }

                //Custom2
                try
                {
                    inicio = sentido_hardware.IndexOf("A4-Tipo personalizado 2</p></td><td><p>") + "A4-Tipo personalizado 2</p></td><td><p>".Length;
                    fim = sentido_hardware.IndexOf("</p></td>", inicio);
                    texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");
                    contador.Mono += Convert.ToInt32(texto);
                }
                catch
                {

                }

                //Cartulina
                try
                {
                    // A4 adds cardstock, which matches the English card stock row.
                    inicio = sentido_hardware.IndexOf("A4-Cartulina</p></td><td><p>") + "A4-Cartulina</p></td><td><p>".Length;
                    fim = sentido_hardware.IndexOf("</p></td>", inicio);
                    texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");
                    // Example: plain 700, custom 6 reading 0, custom 2 reading 12 and cardstock
                    // reading 8 give Mono 720.
                    contador.Mono += Convert.ToInt32(texto);
                }
                catch
                {

                }

                if (sentido_software != "")
                {
                    inicio = sentido_software.IndexOf("A4-Papel normal</p></td><td><p>") + "A4-Papel normal</p></td><td><p>".Length;
                    fim = sentido_software.IndexOf("</p></td>", inicio);
                    texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");

                    contador.Color = Convert.ToInt32(texto);

                    //Custom6
                    try
                    {
                        inicio = sentido_software.IndexOf("A4-Tipo personalizado 6</p></td><td><p>") + "A4-Tipo personalizado 6</p></td><td><p>".Length;
                        fim = sentido_software.IndexOf("</p></td>", inicio);
                        texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");
                        contador.Color += Convert.ToInt32(texto);
                    }
                    catch
                    {

                    }
                    //Custom2
                    try
                    {
                        inicio = sentido_software.IndexOf("A4-Tipo personalizado 2</p></td><td><p>") + "A4-Tipo personalizado 2</p></td><td><p>".Length;
                        fim = sentido_software.IndexOf("</p></td>", inicio);
                        texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");
                        contador.Color += Convert.ToInt32(texto);
                    }
                    catch
                    {

                    }
                    //Cartulina
                    try
                    {
                        inicio = sentido_software.IndexOf("A4-Cartulina</p></td><td><p>") + "A4-Cartulina</p></td><td><p>".Length;
                        fim = sentido_software.IndexOf("</p></td>", inicio);
                        texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");
                        contador.Color += Convert.ToInt32(texto);
                    }
                    catch
                    {

                    }

                    contador.Total = contador.Mono + contador.Color;
                }
                else
                    contador.Total = contador.Mono;

                if (contador.Total > 0)
                    counters.Add(contador);

            }
            catch { }

            //A5
            try
            {
                // In this language, A5 reads custom types 6 and 2 on both the mono and colour
                // sides.
                inicio = sentido_hardware.IndexOf("A5-Papel normal</p></td><td><p>") + "A5-Papel normal</p></td><td><p>".Length;
                fim = sentido_hardware.IndexOf("</p></td>", inicio);
                String texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");

                contador = new Counter(CounterType.A5);
                contador.Mono = Convert.ToInt32(texto);

                //Custom6
                try
                {
                    inicio = sentido_hardware.IndexOf("A5-Tipo personalizado 6</p></td><td><p>") + "A5-Tipo personalizado 6</p></td><td><p>".Length;
                    fim = sentido_hardware.IndexOf("</p></td>", inicio);
                    texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");
                    contador.Mono += Convert.ToInt32(texto);
                }
                catch
                {

                }

                //Custom2
                try
                {
                    inicio = sentido_hardware.IndexOf("A5-Tipo personalizado 2</p></td><td><p>") + "A5-Tipo personalizado 2</p></td><td><p>".Length;
                    fim = sentido_hardware.IndexOf("</p></td>", inicio);
                    texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");
                    // Example: plain 30, custom 6 reading 4 and custom 2 reading 6 give an A5 Mono
                    // of 40.
                    contador.Mono += Convert.ToInt32(texto);
                }
                catch
                {

                }

                if (sentido_software != "")
                {
                    inicio = sentido_software.IndexOf("A5-Papel normal</p></td><td><p>") + "A5-Papel normal</p></td><td><p>".Length;
                    fim = sentido_software.IndexOf("</p></td>", inicio);
                    texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");

                    contador.Color = Convert.ToInt32(texto);

                    //Custom6
                    try
                    {
                        inicio = sentido_software.IndexOf("A5-Tipo personalizado 6</p></td><td><p>") + "A5-Tipo personalizado 6</p></td><td><p>".Length;
                        fim = sentido_software.IndexOf("</p></td>", inicio);
                        texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");
                        contador.Color += Convert.ToInt32(texto);
                    }
                    catch
                    {

                    }

                    //Custom2
                    try
                    {
                        inicio = sentido_software.IndexOf("A5-Tipo personalizado 2</p></td><td><p>") + "A5-Tipo personalizado 2</p></td><td><p>".Length;
                        fim = sentido_software.IndexOf("</p></td>", inicio);
                        texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");
                        contador.Color += Convert.ToInt32(texto);
                    }
                    catch
                    {

                    }

                    contador.Total = contador.Mono + contador.Color;
                }
                else
                    contador.Total = contador.Mono;

                if (contador.Total > 0)
                    counters.Add(contador);
            }
            catch
            {

            }

            //Oficio
            try
            {
                // The Legal rows feed CounterType.Oficio, as in English.
                inicio = sentido_hardware.IndexOf("Legal-Papel normal</p></td><td><p>") + "Legal-Papel normal</p></td><td><p>".Length;
                fim = sentido_hardware.IndexOf("</p></td>", inicio);
                String texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");

                contador = new Counter(CounterType.Oficio);
                contador.Mono = Convert.ToInt32(texto);

                //Custom6
                try
                {
                    inicio = sentido_hardware.IndexOf("Legal-Tipo personalizado 6</p></td><td><p>") + "Legal-Tipo personalizado 6</p></td><td><p>".Length;
                    fim = sentido_hardware.IndexOf("</p></td>", inicio);
                    texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");
                    contador.Mono += Convert.ToInt32(texto);
                }
                catch
                {

                }

                if (sentido_software != "")
                {
                    inicio = sentido_software.IndexOf("Legal-Papel normal</p></td><td><p>") + "Legal-Papel normal</p></td><td><p>".Length;
                    fim = sentido_software.IndexOf("</p></td>", inicio);
                    texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");

                    contador.Color = Convert.ToInt32(texto);

                    //Custom6
                    try
                    {
                        inicio = sentido_software.IndexOf("Legal-Tipo personalizado 6</p></td><td><p>") + "Legal-Tipo personalizado 6</p></td><td><p>".Length;
                        fim = sentido_software.IndexOf("</p></td>", inicio);
                        texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");
                        contador.Color += Convert.ToInt32(texto);
                    }
                    catch
                    {

                    }

                    contador.Total = contador.Mono + contador.Color;
                }
                else
                    contador.Total = contador.Mono;

                if (contador.Total > 0)
                    counters.Add(contador);
            }
            catch
            {

            }

            //Executive
            try
            {
                // Rows labelled Ejecutivo are stored under CounterType.Executive.
                inicio = sentido_hardware.IndexOf("Ejecutivo-Papel normal</p></td><td><p>") + "Ejecutivo-Papel normal</p></td><td><p>".Length;
                fim = sentido_hardware.IndexOf("</p></td>", inicio);
                String texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");

                contador = new Counter(CounterType.Executive);
                contador.Mono = Convert.ToInt32(texto);

                //Custom6
                try
                {
                    inicio = sentido_hardware.IndexOf("Ejecutivo-Tipo personalizado 6</p></td><td><p>") + "Ejecutivo-Tipo personalizado 6</p></td><td><p>".Length;
                    fim = sentido_hardware.IndexOf("</p></td>", inicio);
                    texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");
                    contador.Mono += Convert.ToInt32(texto);
                }
                catch
                {

                }

                if (sentido_software != "")
                {
                    inicio = sentido_software.IndexOf("Ejecutivo-Papel normal</p></td><td><p>") + "Ejecutivo-Papel normal</p></td><td><p>".Length;
                    fim = sentido_software.IndexOf("</p></td>", inicio);
                    texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");

                    contador.Color = Convert.ToInt32(texto);

                    //Custom6
                    try
                    {
                        inicio = sentido_software.IndexOf("Ejecutivo-Tipo personalizado 6</p></td><td><p>") + "Ejecutivo-Tipo personalizado 6</p></td><td><p>".Length;
                        fim = sentido_software.IndexOf("</p></td>", inicio);
                        texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");
                        contador.Color += Convert.ToInt32(texto);
                    }
                    catch
                    {

                    }

                    contador.Total = contador.Mono + contador.Color;
                }
                else
                    contador.Total = contador.Mono;

                if (contador.Total > 0)
                    counters.Add(contador);
            }
            catch
            {

            }
            //Carta
            try
            {
                inicio = sentido_hardware.IndexOf("Carta-Papel normal</p></td><td><p>") + "Carta-Papel normal</p></td><td><p>".Length;
                fim = sentido_hardware.IndexOf("</p></td>", inicio);
                String texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");

                // Rows labelled Carta go to CounterType.Letter, as in the Portuguese parser.
                contador = new Counter(CounterType.Letter);
                contador.Mono = Convert.ToInt32(texto);

                //Custom6
                try
                {
                    inicio = sentido_hardware.IndexOf("Carta-Tipo personalizado 6</p></td><td><p>") + "Carta-Tipo personalizado 6</p></td><td><p>".Length;
                    fim = sentido_hardware.IndexOf("</p></td>", inicio);
                    texto = sentido_hardware.Substring(inicio, fim - inicio).Replace(" ", "");
                    contador.Mono += Convert.ToInt32(texto);
                }
                catch
                {

                }

                if (sentido_software != "")
                {
                    inicio = sentido_software.IndexOf("Carta-Papel normal</p></td><td><p>") + "Carta-Papel normal</p></td><td><p>".Length;
                    fim = sentido_software.IndexOf("</p></td>", inicio);
                    texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");

                    contador.Color = Convert.ToInt32(texto);

                    //Custom6
                    try
                    {
                        inicio = sentido_software.IndexOf("Carta-Tipo personalizado 6</p></td><td><p>") + "Carta-Tipo personalizado 6</p></td><td><p>".Length;
                        fim = sentido_software.IndexOf("</p></td>", inicio);
                        texto = sentido_software.Substring(inicio, fim - inicio).Replace(" ", "");
                        contador.Color += Convert.ToInt32(texto);
                    }
                    catch
                    {

                    }

                    contador.Total = contador.Mono + contador.Color;
                }
                else
                    contador.Total = contador.Mono;

                if (contador.Total > 0)
                    counters.Add(contador);
            }
            catch
            {

            }

            // DUPLEX
            try
            {
                // The section is searched from "mputo", so the accented letter is not needed.
                // Loaded sheets give the sheet total, and loaded sides give the side total.
                inicio = html.ToLower().IndexOf("mputo de hojas de papel");
                // If "hojas cargadas" is missing after the section heading, its -1 result becomes
                // the next start and that IndexOf throws, so no Duplex counter is added.
                inicio = html.ToLower().IndexOf("hojas cargadas", inicio);
                inicio = html.ToLower().IndexOf("</p></td><td><p>", inicio) + 16;
                fim = html.ToLower().IndexOf("</p></td>", inicio);
                String aux = html.Substring(inicio, fim - inicio).Replace(" ", "");
                int totalHardware = Convert.ToInt32(aux);

                // Caras cargadas is searched from the top of the page, so its first occurrence
                // anywhere is taken as the side total.
                inicio = html.ToLower().IndexOf("caras cargadas");
                inicio = html.ToLower().IndexOf("</p></td><td><p>", inicio) + 16;
                fim = html.ToLower().IndexOf("</p></td>", inicio);
                aux = html.Substring(inicio, fim - inicio).Replace(" ", "");
                int totalSoftware = Convert.ToInt32(aux);

                if (totalSoftware > totalHardware)
                {
                    contador = new Counter(CounterType.Duplex);
                    // Example: 3100 loaded sides and 3000 loaded sheets give (3100 - 3000) * 2 =
                    // 200.
                    contador.Total = (totalSoftware - totalHardware) * 2;

                    if (contador.Total > 0)
                        counters.Add(contador);
                }
                else
                    throw new Exception("Valores inválidos para calculo de contador duplex.");
            }
            catch
            {

            }

            // SCANS
            try
            {
                // The scan value is the cell after the first "red" that follows the scan usage
                // heading. This short text can match other words that contain it, so the result
                // depends on what comes first after the heading.
                inicio = html.ToLower().IndexOf("uso de esc");
                inicio = html.ToLower().IndexOf("red", inicio);
                inicio = html.ToLower().IndexOf("</p></td><td><p>", inicio) + 16;
                fim = html.ToLower().IndexOf("</p></td>", inicio);

                String texto = html.Substring(inicio, fim - inicio).Replace(" ", "");

                contador = new Counter(CounterType.Scan);
                contador.Total = Convert.ToInt32(texto);

                if (contador.Total > 0)
                    counters.Add(contador);
            }
            catch
            {

            }

            return counters;
        }
        /// <summary>
        /// Reads the selected option of the language SELECT, using its field name. If the SELECT or
        /// the selected OPTION is missing, Substring throws and the exception reaches
        /// GetCountersList.
        /// </summary>
        private Device.Language GetLanguageHtmlParser(String html)
        {
            // The tag is matched exactly: in uppercase, with this attribute spelling and this
            // spacing. Markup written any other way gives -1, and the next IndexOf throws
            // ArgumentOutOfRangeException on that negative start.
            int inicio = html.IndexOf("<SELECT NAME=\"0.printer.1.14\">");
            // The closing tag is searched from the opening one, so the slice holds only this
            // SELECT. The OPTION search below cannot match another field's selected option.
            int fim = html.IndexOf("</SELECT>", inicio);
            string html_idioma = html.Substring(inicio, fim - inicio);

            // Only the option marked SELECTED is used. The slice runs from that tag up to its
            // closing tag.
            inicio = html_idioma.IndexOf("<OPTION SELECTED VALUE=");
            // If no option carries SELECTED written this way, inicio is -1 and this search throws.
            // A settings page without a marked choice therefore ends GetCountersList with an
            // exception.
            fim = html_idioma.IndexOf("</OPTION>", inicio);
            // idioma keeps the OPTION tag, its attribute and the visible text, so a language word
            // in the VALUE attribute matches as well as one in the label. The checks run English,
            // then Spanish, then Portuguese, so if the text holds more than one name, the first in
            // that order wins.
            string idioma = html_idioma.Substring(inicio, fim - inicio);

            // The test is "> 0", not ">= 0". That is enough here because the slice always starts
            // with the OPTION tag, so the language name can never be at position 0. The names are
            // compared with their accented letters, so the page's encoding must keep them intact.
            if (idioma.ToLower().IndexOf("english") > 0)
                return Device.Language.EN_EN;
            else if (idioma.ToLower().IndexOf("español") > 0)
                return Device.Language.ES_ES;
            else if (idioma.ToLower().IndexOf("português") > 0)
                return Device.Language.PT_BR;

            // Any other language, or accents damaged by the page's encoding, gives Unknown.
            return Device.Language.Unknown;
        }
        #endregion
    }
}
