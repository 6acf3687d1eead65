/*
 * Reads a printer's page counters by fetching its device statistics web page over HTTP and cutting
 * numbers out of the HTML with plain string searches on Portuguese row labels. The constructors
 * build the page URLs from the address. GetCountersList fetches the statistics page through
 * HttpInspector, passing the optional credentials, and hands the HTML to the private parser. The
 * parser first isolates the usage table, then reads each counter inside its own try/catch, so a
 * missing or non-numeric cell drops only that counter. Paper-size counters add up several
 * media-type rows for mono and, when a colour sub-table exists, for colour, while duplex and scan
 * are read from the whole page.
 */
namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{

	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Counter source for one device address; instances hold no state beyond the address,
	/// credentials and URLs set at construction.
	/// </summary>
	public class LexmarkT654 : ILexmarkCounterBehavior
	{

		private string _ipAddress;
		/// <summary>
		/// Passed to HttpInspector with each request; the IP-only constructor sets it, and the
		/// password, to null.
		/// </summary>
		private string _httpUser;
		private string _httpPass;
		private string _urlGeneralSettings;
		/// <summary>
		/// Page that GetCountersList requests; all counters come from this single response.
		/// </summary>
		private string _urlDeviceStatistics;

		/// <summary>
		/// Parameter order is password before user name, unlike the order of the fields it fills.
		/// </summary>
		public LexmarkT654(string ip, string httpPass, string httpUser)
		{
			this._httpPass = httpPass;
			this._httpUser = httpUser;

			this._ipAddress = ip;

			this._urlGeneralSettings = "http://" + this._ipAddress + "/cgi-bin/dynamic/config/gen/general.html";
			this._urlDeviceStatistics = "http://" + this._ipAddress + "/cgi-bin/dynamic/printer/config/reports/devicestatistics.html";
		}
		/// <summary>
		/// Leaves both credentials null; they are still passed to HttpInspector as they are.
		/// </summary>
		public LexmarkT654(string ip)
		{
			this._httpPass = null;
			this._httpUser = null;

			this._ipAddress = ip;

			this._urlGeneralSettings = "http://" + this._ipAddress + "/cgi-bin/dynamic/config/gen/general.html";
			this._urlDeviceStatistics = "http://" + this._ipAddress + "/cgi-bin/dynamic/printer/config/reports/devicestatistics.html";
		}

		/// <summary>
		/// Makes one HTTP request per call and returns a new list each time; counters that cannot
		/// be read are simply absent from it.
		/// </summary>
		public List<Counter> GetCountersList()
		{
			//Requisita a página de estatísticas do dispositivo;
			HttpInspector Request = new HttpInspector(this._urlDeviceStatistics, this._httpUser, this._httpPass);
			// The whole page is kept as one string, and every later search runs on it or on
			// substrings cut from it.
			string devicestatitics = Request.RequestHTML();

			// Only Portuguese labels are searched, so a page in another language finds no usage
			// marker and returns an empty list.
			return this.GetCountersListHtmlParserInPortuguese(devicestatitics);
		}

		//Adquire a lista de contadores a partir da página de Status da Impressora em pt-BR;
		private List<Counter> GetCountersListHtmlParserInPortuguese(string html)
		{

			// Counters are appended in a fixed order, General, Print, FaxReceived, Copy, A3, A4,
			// A5, Oficio, Executive, Letter, Duplex, Scan, each only when its own block completes
			// without an exception.
			List<Counter> counters = new List<Counter>();

//ABA USOS - Print
			int index = html.IndexOf("Contagem lados de m");
			// Without the usage section nothing else is tried, including the duplex and scan
			// counters that would otherwise search the full page.
			if (index < 0)
			{
				return counters;
			}

			// The usage table runs from the marker to the next closing table tag; with no such tag
			// index2 is -1, Substring throws, and no try here catches it.
			int index2 = html.IndexOf("</TABLE>", index);
			string tabelaUsos = html.Substring(index, index2 - index);

			try
			{

//Monocromaticas - Lados selecionados
				index = tabelaUsos.IndexOf("Lados selecionados</p></td><td><p>") + "Lados selecionados</p></td><td><p>".Length;
				index2 = tabelaUsos.IndexOf("</p></td>", index);
				string countMonoUsos = tabelaUsos.Substring(index, index2 - index).Replace(" ", "");
				Counter counterGeneral = new Counter();
				counterGeneral.DateTimeRead = DateTime.Now;
				counterGeneral.Type = CounterType.General;
				// The General counter stores the same value as Mono and Total and leaves Color
				// unset; non-numeric text makes Convert.ToInt32 throw and the counter is skipped.
				counterGeneral.Mono = Convert.ToInt32(countMonoUsos);
				counterGeneral.Total = Convert.ToInt32(countMonoUsos);
				counters.Add(counterGeneral);
			}
			catch
			{
			}

			try
			{

//Impressão
				index = tabelaUsos.IndexOf("<b>Imprimir</b></p></td><td><p>");
				// The window starts at the print label and ends 60 characters past the start of
				// the next "Total" label. That label is 21 characters long, leaving 39 for the
				// number and its closing tag; example: label at 500 gives window end 560. If that
				// end passes the table's end, Substring throws and Print is skipped.
				index2 = tabelaUsos.IndexOf("Total</p></td><td><p>", index) + 60;
				string useAuxiliar = tabelaUsos.Substring(index, index2 - index);


				// Searching inside the window makes the first mono row found belong to the print
				// section rather than the fax or copy sections that use the same label.
				index = useAuxiliar.IndexOf("Monocromtica</p></td><td><p>") + "Monocromtica</p></td><td><p>".Length;
				index2 = useAuxiliar.IndexOf("</p></td>", index);
				// Both spaces and '>' characters are removed before conversion.
				string countMono = useAuxiliar.Substring(index, index2 - index).Replace(" ", "").Replace(">", "");

				index = useAuxiliar.IndexOf("Total</p></td><td><p>") + "Total</p></td><td><p>".Length;
				index2 = useAuxiliar.IndexOf("</p></td>", index);
				string countTotal = useAuxiliar.Substring(index, index2 - index).Replace(" ", "");

				Counter counter = new Counter();
				counter.DateTimeRead = DateTime.Now;
				counter.Type = CounterType.Print;
				counter.Total = Convert.ToInt32(countTotal);
				counter.Mono = Convert.ToInt32(countMono);
				// Colour is derived, not read: Total 1500 and Mono 1200 give Color 300.
				counter.Color = counter.Total - counter.Mono;
				counters.Add(counter);
			}
			catch
			{
			}

			try
			{

//Fax Recebido
				index = tabelaUsos.IndexOf("<b>Fax</b></p></td><td><p>");
				index2 = tabelaUsos.IndexOf("Total</p></td><td><p>", index) + 60;
				string useAuxiliar = tabelaUsos.Substring(index, index2 - index);


				index = useAuxiliar.IndexOf("Monocromtica</p></td><td><p>") + "Monocromtica</p></td><td><p>".Length;
				index2 = useAuxiliar.IndexOf("</p></td>", index);
				string countMono = useAuxiliar.Substring(index, index2 - index).Replace(" ", "").Replace(">", "");

				index = useAuxiliar.IndexOf("Total</p></td><td><p>") + "Total</p></td><td><p>".Length;
				index2 = useAuxiliar.IndexOf("</p></td>", index);
				string countTotal = useAuxiliar.Substring(index, index2 - index).Replace(" ", "");

				Counter counter = new Counter();
				counter.DateTimeRead = DateTime.Now;
				counter.Type = CounterType.FaxReceived;
				counter.Total = Convert.ToInt32(countTotal);
				counter.Mono = Convert.ToInt32(countMono);
				counter.Color = counter.Total - counter.Mono;
				counters.Add(counter);
			}
			catch
			{
			}

			try
			{

//Cópia
				index = tabelaUsos.IndexOf("<b>Cpia</b></p></td><td><p>");
				index2 = tabelaUsos.IndexOf("Total</p></td><td><p>", index) + 60;
				string useAuxiliar = tabelaUsos.Substring(index, index2 - index);


				// The start is one character further past the marker than in the Print and Fax
				// blocks.
				index = useAuxiliar.IndexOf("Monocromtica</p></td><td><p>") + "Monocromtica</p></td><td><p>".Length + 1;
				index2 = useAuxiliar.IndexOf("</p></td>", index);
				string countMono = useAuxiliar.Substring(index, index2 - index).Replace(" ", "").Replace(">", "");

				index = useAuxiliar.IndexOf("Total</p></td><td><p>") + "Total</p></td><td><p>".Length;
				index2 = useAuxiliar.IndexOf("</p></td>", index);
				string countTotal = useAuxiliar.Substring(index, index2 - index).Replace(" ", "");

				Counter counter = new Counter();
				counter.DateTimeRead = DateTime.Now;
				counter.Type = CounterType.Copy;
				counter.Total = Convert.ToInt32(countTotal);
				counter.Mono = Convert.ToInt32(countMono);
				counter.Color = counter.Total - counter.Mono;
				counters.Add(counter);
			}
			catch
			{
			}


			// An empty string marks a sub-table that was not found; the paper-size blocks test the
			// colour one against "" to choose between mono-only and mono-plus-colour totals.
			string tabelaMonocromoAux = "";
			string tabelaColorAux = "";


//ABA USOS - Tamanhos de papel

			try
			{
				// The mono sub-table runs from its heading to the first "Total" after it. If the
				// heading is absent, IndexOf with start -1 throws, and the catch below ends the
				// method.
				index = tabelaUsos.IndexOf("ticos impressos</b></p></td><td><p>");
				index2 = tabelaUsos.IndexOf("Total", index);
				tabelaMonocromoAux = tabelaUsos.Substring(index, index2 - index);


				try
				{
					// Nested in its own try so that a missing colour heading leaves tabelaColorAux
					// empty and the mono sub-table is still used.
					index = tabelaUsos.IndexOf("Lados coloridos impressos</b></p></td><td><p>");
					index2 = tabelaUsos.IndexOf("Total", index);
					tabelaColorAux = tabelaUsos.Substring(index, index2 - index);
				}
				catch
				{
				}
			}
			catch
			{
				// Returning here skips every paper-size counter and also the duplex and scan
				// counters that follow.
				return counters;
			}


//A3
			try
			{
				// Each lookup searches from the start of the sub-table, so row order on the page
				// does not matter. The plain-paper row is required; if it is missing or
				// non-numeric, no A3 counter is added.
				index = tabelaMonocromoAux.IndexOf("A3-Papel comum</p></td><td><p>") + "A3-Papel comum</p></td><td><p>".Length;
				index2 = tabelaMonocromoAux.IndexOf("</p></td>", index);
				string countMono = tabelaMonocromoAux.Substring(index, index2 - index).Replace(" ", "");
				Counter counter = new Counter();
				counter.DateTimeRead = DateTime.Now;
				counter.Type = CounterType.A3;
				counter.Mono = Convert.ToInt32(countMono);

				// Extra media-type rows are optional: each adds to Mono when present and is
				// ignored when its lookup or conversion throws.
				try
				{
					index = tabelaMonocromoAux.IndexOf("A3-Tipo personalizado 6</p></td><td><p>") + "A3-Tipo personalizado 6</p></td><td><p>".Length;
					index2 = tabelaMonocromoAux.IndexOf("</p></td>", index);
					countMono = tabelaMonocromoAux.Substring(index, index2 - index).Replace(" ", "");
					counter.Mono += Convert.ToInt32(countMono);
				}
				catch
				{
				}

				try
				{
					index = tabelaMonocromoAux.IndexOf("A3-Tipo personalizado 2</p></td><td><p>") + "A3-Tipo personalizado 2</p></td><td><p>".Length;
					index2 = tabelaMonocromoAux.IndexOf("</p></td>", index);
					countMono = tabelaMonocromoAux.Substring(index, index2 - index).Replace(" ", "");
					counter.Mono += Convert.ToInt32(countMono);
				}
				catch
				{
				}

				// The colour plain-paper row is read outside any inner try, so failing there
				// discards the whole A3 counter, mono values included.
				if (tabelaColorAux != "")
				{

					index = tabelaColorAux.IndexOf("A3-Papel comum</p></td><td><p>") + "A3-Papel comum</p></td><td><p>".Length;
					index2 = tabelaColorAux.IndexOf("</p></td>", index);
					countMono = tabelaColorAux.Substring(index, index2 - index).Replace(" ", "");
					counter.Color = Convert.ToInt32(countMono);

					try
					{
						index = tabelaColorAux.IndexOf("A3-Tipo personalizado 6</p></td><td><p>") + "A3-Tipo personalizado 6</p></td><td><p>".Length;
						index2 = tabelaColorAux.IndexOf("</p></td>", index);
						countMono = tabelaColorAux.Substring(index, index2 - index).Replace(" ", "");
						counter.Color += Convert.ToInt32(countMono);
					}
					catch
					{
					}

					try
					{
						index = tabelaColorAux.IndexOf("A3-Tipo personalizado 2</p></td><td><p>") + "A3-Tipo personalizado 2</p></td><td><p>".Length;
						index2 = tabelaColorAux.IndexOf("</p></td>", index);
						countMono = tabelaColorAux.Substring(index, index2 - index).Replace(" ", "");
						counter.Color += Convert.ToInt32(countMono);
					}
					catch
					{
					}

					// Example: Mono 800 and Color 200 give Total 1000.
					counter.Total = counter.Mono + counter.Color;
				}
				else
				{
					// With no colour sub-table, Total equals Mono and Color keeps its default.
					counter.Total = counter.Mono;
				}

				counters.Add(counter);
			}
			catch
			{
			}


//A4
			try
			{
				// A4 follows the A3 steps but adds more optional rows: custom types 1 to 6,
				// labels, letterhead and one row matched by a label ending.
				index = tabelaMonocromoAux.IndexOf("A4-Papel comum</p></td><td><p>") + "A4-Papel comum</p></td><td><p>".Length;
				index2 = tabelaMonocromoAux.IndexOf("</p></td>", index);
				string countMono = tabelaMonocromoAux.Substring(index, index2 - index).Replace(" ", "");
				Counter counter = new Counter();
				counter.DateTimeRead = DateTime.Now;
				counter.Type = CounterType.A4;
				counter.Mono = Convert.ToInt32(countMono);

				try
				{
					index = tabelaMonocromoAux.IndexOf("A4-Tipo personalizado 1</p></td><td><p>") + "A4-Tipo personalizado 1</p></td><td><p>".Length;
					index2 = tabelaMonocromoAux.IndexOf("</p></td>", index);
					countMono = tabelaMonocromoAux.Substring(index, index2 - index).Replace(" ", "");
					counter.Mono += Convert.ToInt32(countMono);
				}
				catch
				{
				}

				try
				{
					index = tabelaMonocromoAux.IndexOf("A4-Tipo personalizado 3</p></td><td><p>") + "A4-Tipo personalizado 3</p></td><td><p>".Length;
					index2 = tabelaMonocromoAux.IndexOf("</p></td>", index);
					countMono = tabelaMonocromoAux.Substring(index, index2 - index).Replace(" ", "");
					counter.Mono += Convert.ToInt32(countMono);
				}
				catch
				{
				}

				try
				{
					index = tabelaMonocromoAux.IndexOf("A4-Tipo personalizado 4</p></td><td><p>") + "A4-Tipo personalizado 4</p></td><td><p>".Length;
					index2 = tabelaMonocromoAux.IndexOf("</p></td>", index);
					countMono = tabelaMonocromoAux.Substring(index, index2 - index).Replace(" ", "");
					counter.Mono += Convert.ToInt32(countMono);
				}
				catch
				{
				}

				try
				{
					index = tabelaMonocromoAux.IndexOf("A4-Tipo personalizado 5</p></td><td><p>") + "A4-Tipo personalizado 5</p></td><td><p>".Length;
					index2 = tabelaMonocromoAux.IndexOf("</p></td>", index);
					countMono = tabelaMonocromoAux.Substring(index, index2 - index).Replace(" ", "");
					counter.Mono += Convert.ToInt32(countMono);
				}
				catch
				{
				}

				try
				{
					index = tabelaMonocromoAux.IndexOf("A4-Tipo personalizado 6</p></td><td><p>") + "A4-Tipo personalizado 6</p></td><td><p>".Length;
					index2 = tabelaMonocromoAux.IndexOf("</p></td>", index);
					countMono = tabelaMonocromoAux.Substring(index, index2 - index).Replace(" ", "");
					counter.Mono += Convert.ToInt32(countMono);
				}
				catch
				{
				}

				try
				{
					index = tabelaMonocromoAux.IndexOf("A4-Tipo personalizado 2</p></td><td><p>") + "A4-Tipo personalizado 2</p></td><td><p>".Length;
					index2 = tabelaMonocromoAux.IndexOf("</p></td>", index);
					countMono = tabelaMonocromoAux.Substring(index, index2 - index).Replace(" ", "");
					counter.Mono += Convert.ToInt32(countMono);
				}
				catch
				{
				}

				try
				{
					index = tabelaMonocromoAux.IndexOf("A4-Etiquetas</p></td><td><p>") + "A4-Etiquetas</p></td><td><p>".Length;
					index2 = tabelaMonocromoAux.IndexOf("</p></td>", index);
					countMono = tabelaMonocromoAux.Substring(index, index2 - index).Replace(" ", "");
					counter.Mono += Convert.ToInt32(countMono);
				}
				catch
				{
				}

				try
				{
					index = tabelaMonocromoAux.IndexOf("A4-Timbrado</p></td><td><p>") + "A4-Timbrado</p></td><td><p>".Length;
					index2 = tabelaMonocromoAux.IndexOf("</p></td>", index);
					countMono = tabelaMonocromoAux.Substring(index, index2 - index).Replace(" ", "");
					counter.Mono += Convert.ToInt32(countMono);
				}
				catch
				{
				}

				try
				{
					// Only the label ending is matched, so the first row in the sub-table whose
					// label ends this way is the one counted.
					index = tabelaMonocromoAux.IndexOf("ncia</p></td><td><p>") + "ncia</p></td><td><p>".Length;
					index2 = tabelaMonocromoAux.IndexOf("</p></td>", index);
					countMono = tabelaMonocromoAux.Substring(index, index2 - index).Replace(" ", "");
					counter.Mono += Convert.ToInt32(countMono);
				}
				catch
				{
				}

				// Colour mirrors the mono rows above; again only the plain-paper row is outside an
				// inner try and can drop the whole A4 counter.
				if (tabelaColorAux != "")
				{

					index = tabelaColorAux.IndexOf("A4-Papel comum</p></td><td><p>") + "A4-Papel comum</p></td><td><p>".Length;
					index2 = tabelaColorAux.IndexOf("</p></td>", index);
					countMono = tabelaColorAux.Substring(index, index2 - index).Replace(" ", "");
					counter.Color = Convert.ToInt32(countMono);

					try
					{
						index = tabelaColorAux.IndexOf("A4-Tipo personalizado 1</p></td><td><p>") + "A4-Tipo personalizado 1</p></td><td><p>".Length;
						index2 = tabelaColorAux.IndexOf("</p></td>", index);
						countMono = tabelaColorAux.Substring(index, index2 - index).Replace(" ", "");
						counter.Color += Convert.ToInt32(countMono);
					}
					catch
					{
					}

					try
					{
						index = tabelaColorAux.IndexOf("A4-Tipo personalizado 2</p></td><td><p>") + "A4-Tipo personalizado 2</p></td><td><p>".Length;
						index2 = tabelaColorAux.IndexOf("</p></td>", index);
						countMono = tabelaColorAux.Substring(index, index2 - index).Replace(" ", "");
						counter.Color += Convert.ToInt32(countMono);
					}
					catch
					{
					}

					try
					{
						index = tabelaColorAux.IndexOf("A4-Tipo personalizado 3</p></td><td><p>") + "A4-Tipo personalizado 3</p></td><td><p>".Length;
						index2 = tabelaColorAux.IndexOf("</p></td>", index);
						countMono = tabelaColorAux.Substring(index, index2 - index).Replace(" ", "");
						counter.Color += Convert.ToInt32(countMono);
					}
					catch
					{
					}

					try
					{
						index = tabelaColorAux.IndexOf("A4-Tipo personalizado 4</p></td><td><p>") + "A4-Tipo personalizado 4</p></td><td><p>".Length;
						index2 = tabelaColorAux.IndexOf("</p></td>", index);
						countMono = tabelaColorAux.Substring(index, index2 - index).Replace(" ", "");
						counter.Color += Convert.ToInt32(countMono);
					}
					catch
					{
					}

					try
					{
						index = tabelaColorAux.IndexOf("A4-Tipo personalizado 5</p></td><td><p>") + "A4-Tipo personalizado 5</p></td><td><p>".Length;
						index2 = tabelaColorAux.IndexOf("</p></td>", index);
						countMono = tabelaColorAux.Substring(index, index2 - index).Replace(" ", "");
						counter.Color += Convert.ToInt32(countMono);
					}
					catch
					{
					}

					try
					{
						index = tabelaColorAux.IndexOf("A4-Tipo personalizado 6</p></td><td><p>") + "A4-Tipo personalizado 6</p></td><td><p>".Length;
						index2 = tabelaColorAux.IndexOf("</p></td>", index);
						countMono = tabelaColorAux.Substring(index, index2 - index).Replace(" ", "");
						counter.Color += Convert.ToInt32(countMono);
					}
					catch
					{
					}

					try
					{
						index = tabelaColorAux.IndexOf("A4-Etiquetas</p></td><td><p>") + "A4-Etiquetas</p></td><td><p>".Length;
						index2 = tabelaColorAux.IndexOf("</p></td>", index);
						countMono = tabelaColorAux.Substring(index, index2 - index).Replace(" ", "");
						counter.Color += Convert.ToInt32(countMono);
					}
					catch
					{
					}

					try
					{
						index = tabelaColorAux.IndexOf("A4-Timbrado</p></td><td><p>") + "A4-Timbrado</p></td><td><p>".Length;
						index2 = tabelaColorAux.IndexOf("</p></td>", index);
						countMono = tabelaColorAux.Substring(index, index2 - index).Replace(" ", "");
						counter.Color += Convert.ToInt32(countMono);
					}
					catch
					{
					}

					try
					{
						index = tabelaColorAux.IndexOf("ncia</p></td><td><p>") + "ncia</p></td><td><p>".Length;
						index2 = tabelaColorAux.IndexOf("</p></td>", index);
						countMono = tabelaColorAux.Substring(index, index2 - index).Replace(" ", "");
						counter.Color += Convert.ToInt32(countMono);
					}
					catch
					{
					}

					// Every colour row found is summed before this; example: plain 500 plus labels
					// 20 gives Color 520.
					counter.Total = counter.Mono + counter.Color;
				}
				else
				{
					counter.Total = counter.Mono;
				}

				counters.Add(counter);
			}
			catch
			{
			}


//A5
			try
			{
				// A5 reads plain paper plus one optional custom-type row for each colour, with the
				// same required and optional rules as A3.
				index = tabelaMonocromoAux.IndexOf("A5-Papel comum</p></td><td><p>") + "A5-Papel comum</p></td><td><p>".Length;
				index2 = tabelaMonocromoAux.IndexOf("</p></td>", index);
				string countMono = tabelaMonocromoAux.Substring(index, index2 - index).Replace(" ", "");
				Counter counter = new Counter();
				counter.DateTimeRead = DateTime.Now;
				counter.Type = CounterType.A5;
				counter.Mono = Convert.ToInt32(countMono);

				try
				{
					index = tabelaMonocromoAux.IndexOf("A5-Tipo personalizado 6</p></td><td><p>") + "A5-Tipo personalizado 6</p></td><td><p>".Length;
					index2 = tabelaMonocromoAux.IndexOf("</p></td>", index);
					countMono = tabelaMonocromoAux.Substring(index, index2 - index).Replace(" ", "");
					counter.Mono += Convert.ToInt32(countMono);
				}
				catch
				{
				}

				if (tabelaColorAux != "")
				{

					index = tabelaColorAux.IndexOf("A5-Papel comum</p></td><td><p>") + "A5-Papel comum</p></td><td><p>".Length;
					index2 = tabelaColorAux.IndexOf("</p></td>", index);
					countMono = tabelaColorAux.Substring(index, index2 - index).Replace(" ", "");
					counter.Color = Convert.ToInt32(countMono);

					try
					{
						index = tabelaColorAux.IndexOf("A5-Tipo personalizado 6</p></td><td><p>") + "A5-Tipo personalizado 6</p></td><td><p>".Length;
						index2 = tabelaColorAux.IndexOf("</p></td>", index);
						countMono = tabelaColorAux.Substring(index, index2 - index).Replace(" ", "");
						counter.Color += Convert.ToInt32(countMono);
					}
					catch
					{
					}

					counter.Total = counter.Mono + counter.Color;
				}
				else
				{
					counter.Total = counter.Mono;
				}

				counters.Add(counter);
			}
			catch
			{
			}


//Ofício
			try
			{
				// Matches by label ending, so the first row ending this way in the sub-table is
				// taken; stored as Oficio.
				index = tabelaMonocromoAux.IndexOf("cio-Papel comum</p></td><td><p>") + "cio-Papel comum</p></td><td><p>".Length;
				index2 = tabelaMonocromoAux.IndexOf("</p></td>", index);
				string countMono = tabelaMonocromoAux.Substring(index, index2 - index).Replace(" ", "");
				Counter counter = new Counter();
				counter.DateTimeRead = DateTime.Now;
				counter.Type = CounterType.Oficio;
				counter.Mono = Convert.ToInt32(countMono);

				try
				{
					index = tabelaMonocromoAux.IndexOf("cio-Tipo personalizado 6</p></td><td><p>") + "cio-Tipo personalizado 6</p></td><td><p>".Length;
					index2 = tabelaMonocromoAux.IndexOf("</p></td>", index);
					countMono = tabelaMonocromoAux.Substring(index, index2 - index).Replace(" ", "");
					counter.Mono += Convert.ToInt32(countMono);
				}
				catch
				{
				}

				if (tabelaColorAux != "")
				{

					index = tabelaColorAux.IndexOf("cio-Papel comum</p></td><td><p>") + "cio-Papel comum</p></td><td><p>".Length;
					index2 = tabelaColorAux.IndexOf("</p></td>", index);
					countMono = tabelaColorAux.Substring(index, index2 - index).Replace(" ", "");
					counter.Color = Convert.ToInt32(countMono);

					try
					{
						index = tabelaColorAux.IndexOf("cio-Tipo personalizado 6</p></td><td><p>") + "cio-Tipo personalizado 6</p></td><td><p>".Length;
						index2 = tabelaColorAux.IndexOf("</p></td>", index);
						countMono = tabelaColorAux.Substring(index, index2 - index).Replace(" ", "");
						counter.Color += Convert.ToInt32(countMono);
					}
					catch
					{
					}

					counter.Total = counter.Mono + counter.Color;
				}
				else
				{
					counter.Total = counter.Mono;
				}

				counters.Add(counter);
			}
			catch
			{
			}


//Executivo
			try
			{
				// Same two-row pattern, stored as Executive.
				index = tabelaMonocromoAux.IndexOf("Executivo-Papel comum</p></td><td><p>") + "Executivo-Papel comum</p></td><td><p>".Length;
				index2 = tabelaMonocromoAux.IndexOf("</p></td>", index);
				string countMono = tabelaMonocromoAux.Substring(index, index2 - index).Replace(" ", "");
				Counter counter = new Counter();
				counter.DateTimeRead = DateTime.Now;
				counter.Type = CounterType.Executive;
				counter.Mono = Convert.ToInt32(countMono);

				try
				{
					index = tabelaMonocromoAux.IndexOf("Executivo-Tipo personalizado 6</p></td><td><p>") + "Executivo-Tipo personalizado 6</p></td><td><p>".Length;
					index2 = tabelaMonocromoAux.IndexOf("</p></td>", index);
					countMono = tabelaMonocromoAux.Substring(index, index2 - index).Replace(" ", "");
					counter.Mono += Convert.ToInt32(countMono);
				}
				catch
				{
				}

				if (tabelaColorAux != "")
				{

					index = tabelaColorAux.IndexOf("Executivo-Papel comum</p></td><td><p>") + "Executivo-Papel comum</p></td><td><p>".Length;
					index2 = tabelaColorAux.IndexOf("</p></td>", index);
					countMono = tabelaColorAux.Substring(index, index2 - index).Replace(" ", "");
					counter.Color = Convert.ToInt32(countMono);

					try
					{
						index = tabelaColorAux.IndexOf("Executivo-Tipo personalizado 6</p></td><td><p>") + "Executivo-Tipo personalizado 6</p></td><td><p>".Length;
						index2 = tabelaColorAux.IndexOf("</p></td>", index);
						countMono = tabelaColorAux.Substring(index, index2 - index).Replace(" ", "");
						counter.Color += Convert.ToInt32(countMono);
					}
					catch
					{
					}

					counter.Total = counter.Mono + counter.Color;
				}
				else
				{
					counter.Total = counter.Mono;
				}

				counters.Add(counter);
			}
			catch
			{
			}


//Carta
			try
			{
				// Same two-row pattern, stored as Letter.
				index = tabelaMonocromoAux.IndexOf("Carta-Papel comum</p></td><td><p>") + "Carta-Papel comum</p></td><td><p>".Length;
				index2 = tabelaMonocromoAux.IndexOf("</p></td>", index);
				string countMono = tabelaMonocromoAux.Substring(index, index2 - index).Replace(" ", "");
				Counter counter = new Counter();
				counter.DateTimeRead = DateTime.Now;
				counter.Type = CounterType.Letter;
				counter.Mono = Convert.ToInt32(countMono);

				try
				{
					index = tabelaMonocromoAux.IndexOf("Carta-Tipo personalizado 6</p></td><td><p>") + "Carta-Tipo personalizado 6</p></td><td><p>".Length;
					index2 = tabelaMonocromoAux.IndexOf("</p></td>", index);
					countMono = tabelaMonocromoAux.Substring(index, index2 - index).Replace(" ", "");
					counter.Mono += Convert.ToInt32(countMono);
				}
				catch
				{
				}

				if (tabelaColorAux != "")
				{

					index = tabelaColorAux.IndexOf("Carta-Papel comum</p></td><td><p>") + "Carta-Papel comum</p></td><td><p>".Length;
					index2 = tabelaColorAux.IndexOf("</p></td>", index);
					countMono = tabelaColorAux.Substring(index, index2 - index).Replace(" ", "");
					counter.Color = Convert.ToInt32(countMono);

					try
					{
						index = tabelaColorAux.IndexOf("Carta-Tipo personalizado 6</p></td><td><p>") + "Carta-Tipo personalizado 6</p></td><td><p>".Length;
						index2 = tabelaColorAux.IndexOf("</p></td>", index);
						countMono = tabelaColorAux.Substring(index, index2 - index).Replace(" ", "");
						counter.Color += Convert.ToInt32(countMono);
					}
					catch
					{
					}

					counter.Total = counter.Mono + counter.Color;
				}
				else
				{
					counter.Total = counter.Mono;
				}

				counters.Add(counter);
			}
			catch
			{
			}

//Duplex
			try
			{
				// Positions come from the lowercased page but are used to cut the original html,
				// which relies on lowercasing keeping every position in place. The sheets value is
				// the cell after the first matching row following the sheet-count heading.
				index = html.ToLower().IndexOf("contagem folhas de m");
				index = html.ToLower().IndexOf("ginas usadas", index);
				// Sixteen is the length of "</p></td><td><p>", so index lands on the first
				// character of the value cell.
				index = html.ToLower().IndexOf("</p></td><td><p>",index) + 16;
				index2 = html.ToLower().IndexOf("</p></td>", index);
				string stringScanner = html.Substring(index, index2 - index).Replace(" ", "");
				int countOfSheet =  Convert.ToInt32(stringScanner);

				// Searched from the top of the page, so this is the first row with that label, the
				// same one the General counter reads.
				index = html.ToLower().IndexOf("lados selecionados");
				index = html.ToLower().IndexOf("</p></td><td><p>",index) + 16;
				index2 = html.ToLower().IndexOf("</p></td>", index);
				string stringSides = html.Substring(index, index2 - index).Replace(" ", "");
				int countOfSides = Convert.ToInt32(stringSides);
				
				// Sides minus sheets is the number of sheets printed on both sides, since such a
				// sheet adds two sides and a single-sided sheet one. Example: 1200 sides and 1000
				// sheets give 200 sheets, stored as 400 impressions in both Mono and Total.
				if (countOfSides > countOfSheet)
				{
					Counter counter = new Counter(CounterType.Duplex);
					counter.Mono = (countOfSides - countOfSheet) * 2;
					counter.Total = (countOfSides - countOfSheet) * 2;
					counters.Add(counter);
				}
				else 
				{
					// Equal or fewer sides than sheets cannot give a positive duplex count; the
					// exception is caught just below, so no Duplex counter is added.
					throw new Exception("Valores inválidos para calculo de contador duplex.");
				}
				
			}
			catch 
			{
			}
			
//Scanner
			try{
				// The scan count is the value cell of the first "rede" row after the scan-usage
				// heading, stored as both Mono and Total; any failure leaves Scan out.
				index = html.ToLower().IndexOf("uso de digitaliza");
				index = html.ToLower().IndexOf("rede", index);
				index = html.ToLower().IndexOf("</p></td><td><p>",index) + 16;
				index2 = html.ToLower().IndexOf("</p></td>", index);
				string	stringScanner = html.Substring(index, index2 - index).Replace(" ", "");
					
				
				
				Counter counter = new Counter(CounterType.Scan);
				counter.Mono = Convert.ToInt32(stringScanner);
				counter.Total = Convert.ToInt32(stringScanner);
				counters.Add(counter);
			}
			catch
			{
			}

			// The list may be empty or partial; callers cannot tell a missing counter from one
			// that failed to parse.
			return counters;
		}
	}
}
