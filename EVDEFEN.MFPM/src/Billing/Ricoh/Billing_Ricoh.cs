/*
 * Collects copy and fax job history from a multifunction printer's built-in web pages, drops jobs
 * that were already billed, and passes the rest to the billing file pipeline. RunCopyAndScan and
 * RunFaxes are the entry points. Each one pings the device and makes sure its flow has a logged-in
 * session through a PrepareSessionTo* method, which calls Login and resolves the language path
 * segment once. It then fetches a history page or CSV with hand-built HTTP requests and gives the
 * text to ProcessJobsPage. ProcessJobsPage parses the jobs, keeps only those above a per-printer
 * ID watermark, sets page counts and submits one File_KBF. The fax page and CSV methods share
 * _faxHeaderBody and _faxHeaderSID, so each log page fetch must run before its CSV download.
 */
namespace EVDEFEN.MFPM.Billing.Ricoh
{
	using EVDEFEN.Commons.Core;
	using EVDEFEN.Commons.Core.EnumsControl;
	using EVDEFEN.Commons.Core.TraceControl;
	using EVDEFEN.Commons.FilesProtocol;
	using EVDEFEN.Commons.FilesProtocol.FilesStruct;
	using EVDEFEN.Commons.PrintJob;
	using EVDEFEN.Commons.SettingsMFPM;
	using EVDEFEN.MFPM.Billing.Ricoh.Parser;
	using EVDEFEN.MFPM.Billing.Ricoh.Session;
	using EVDEFEN.MFPM.PrintersControl.Printers;
	using EVDEFEN.MFPM.Service.Business.Toshiba;
	using System;
	using System.Collections.Generic;
	using System.Text;
	using System.Threading;
	/// <summary>
	/// Holds the state for one device: three independent login sessions, the language path segment
	/// and the fax form tokens. The constructor binds it to a Printer and to a trace named after
	/// that printer's IP address.
	/// </summary>
	public class Billing_Ricoh : BillingBase
	{
		/// <summary>
		/// Set to true at the start of each Run method and tested between steps. Each test returns
		/// early when it reads false, so a pass stops before its next request.
		/// </summary>
		private bool _isRunning;
		private SNMPMonitor _snmpMonitor;
		private Thread _threadCopyAndScan = null;
		private Thread _threadFaxes = null;
		private int _contToCollectCopyAndScan = 0;
		private int _timeCollectCopyAndScan;
		private int _contToCollectFaxes = 0;
		private int _timeCollectFaxes;
		/// <summary>
		/// Every request in this class goes through this one instance. It takes the raw request
		/// bytes and the printer IP and returns the reply text through an out parameter.
		/// </summary>
		private Communication _communication;
		/// <summary>
		/// Holds three separate slots, Copy, FaxRecv and FaxSent. Each slot has its own
		/// IsAuthenticated flag, risessionid and wimsesid. Clearing one slot's flag forces a new
		/// login for that flow only.
		/// </summary>
		private PrinterSession _session;
		private string _lockSession;
		private string _lockAcronym;
		/// <summary>
		/// Language segment (en, pt or es) placed in every web URL. It is empty until
		/// GetLanguageAcronym sets it, and after that it is kept for the life of the instance.
		/// </summary>
		private string _acronym;
		/// <summary>
		/// _faxHeaderBody keeps the raw Base64 value of the log page's hidden body field, and
		/// _faxHeaderSID keeps the sid taken from its decoded text. GetJobsPageFaxReceived and
		/// GetJobsPageFaxSent write them, and the matching CSV method reads them. The received and
		/// sent flows overwrite the same pair.
		/// </summary>
		private string _faxHeaderBody;
		private string _faxHeaderSID;
		/// <summary>
		/// Appends each surviving job to the File_KBF that ProcessJobsPage submits.
		/// </summary>
		private WriteJobsLog _writeJobs;
		private Trace _trace;
		private Trace _rootTrace;
		private Printer _printer;
		public Billing_Ricoh(Trace rootTrace, Printer printer)
		{
			this._printer = printer;
			this._writeJobs = new WriteJobsLog();
			this._communication = new Communication();
			// The two lock strings are built from different tick values, now and now plus one
			// minute, and they are only used in lock statements. This gives the session lock and
			// the nested acronym lock separate monitor objects.
			this._lockSession = DateTime.Now.Ticks.ToString();
			this._session = new PrinterSession();
			this._lockAcronym = DateTime.Now.Add(TimeSpan.FromMinutes(1)).Ticks.ToString();
			this._rootTrace = rootTrace;
			// Each printer gets its own trace in the configured trace folder, with the IP address
			// in its name.
			this._trace = TraceManager.GetInstance(Settings_MFPM.Instance.TraceFolder,"Billing-Ricoh_Web - " + this._printer.IpAddress);
		}
		
		/// <summary>
		/// Picks the parser and the watermark filter in ProcessJobsPage. Embedded has no case
		/// there, so it produces an empty job list.
		/// </summary>
		public enum ParserType
		{
			Copy,
			FaxReceived,
			FaxSent,
			Embedded
		}
		
		/// <summary>
		/// One copy-history pass. Nothing is sent if the ping fails. GetJobsPageCopy runs whether
		/// or not PrepareSessionToCopy managed to log in, and its reply checks decide whether the
		/// page is parsed.
		/// </summary>
		public void RunCopyAndScan()
		{
			this._isRunning = true;
			string Response = string.Empty;
			string defaultResponse = string.Empty;
			if (Core.Instance.Network.DoPing(this._printer.IpAddress))
			{
				if (!this._isRunning)
					return;
				this.PrepareSessionToCopy(this._printer);
				if (!this._isRunning)
					return;
				if (this.GetJobsPageCopy(this._printer, out Response))
				{
					if (!this._isRunning)
						return;
					this.ProcessJobsPage(this._printer, Response, ParserType.Copy, ref defaultResponse);
				}
			}
		}
		
		/// <summary>
		/// Requests the job history page with the Copy slot's cookies and returns true only when
		/// the reply looks like a full page. That reply text is the page handed to the parser.
		/// Every false return except a send failure clears the Copy login, so the next
		/// PrepareSessionToCopy logs in again.
		/// </summary>
		public bool GetJobsPageCopy(Printer printer, out string response)
		{
			response = string.Empty;
			string err = string.Empty;
			Communication comm = new Communication();
			List<byte> packet = new List<byte>();
			this._communication.AddToPacket(ref packet, "GET /web/entry/" + this._acronym + "/websys/jobList/jobListGetHistory.cgi HTTP/1.1", false);
			this._communication.AddToPacket(ref packet, "Accept: image/jpeg, application/x-ms-application, image/gif, application/xaml+xml, image/pjpeg, application/x-ms-xbap, application/x-shockwave-flash, application/vnd.ms-excel, application/vnd.ms-powerpoint, application/msword, */*", false);
			this._communication.AddToPacket(ref packet, "Accept-Language: pt-BR", false);
			this._communication.AddToPacket(ref packet, "User-Agent: Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 6.1; Trident/4.0; SLCC2; .NET CLR 2.0.50727; .NET CLR 3.5.30729; .NET CLR 3.0.30729; Media Center PC 6.0; .NET CLR 1.1.4322; OfficeLiveConnector.1.3; OfficeLivePatch.0.0; InfoPath.2)", false);
			this._communication.AddToPacket(ref packet, "Accept-Encoding: gzip, deflate", false);
			this._communication.AddToPacket(ref packet, "Host: " + printer.IpAddress, false);
			this._communication.AddToPacket(ref packet, "Connection: Keep-Alive", false);
			// Only this final header is added with true; the headers before it pass false. The
			// cookie carries both IDs from the Copy slot, as stored at login or refreshed after an
			// earlier page.
			this._communication.AddToPacket(ref packet, "Cookie: risessionid=" + this._session.Copy.RiseSessionID + "; cookieOnOffChecker=on; wimsesid=" + this._session.Copy.WinSessionID, true);
			// Enviando...
			this._trace.Write("ProviderManager::ListenProviderHttpCopy: enviando pacote de pedido dos jobs de cópia, risessionid: " + this._session.Copy.RiseSessionID + ", wimsesid: " + this._session.Copy.WinSessionID);
			// A send failure returns false without clearing the Copy login, so the next pass
			// reuses the same session cookies.
			if (!this._communication.SendPacket(packet.ToArray(), printer.IpAddress, out response, out err))
			{
				this._trace.Write("ProviderManager::ListenProviderHttpCopy: erro no pedido de jobs tipo 1");
				return false;
			}
			
			// A reply shorter than 2000 characters is never treated as the history page. A short
			// reply with one of the markers is traced as a lost session, and a short reply without
			// them as a request error. Example: a 600-character reply holding authForm.cgi and a
			// 600-character reply with no marker both clear the session and return false; only the
			// trace text differs.
			if (response.Length < 2000)
			{
				// indica que não retornou um html certo, isso pode ser feito devido ao login ter sido realizado a o mais de 30 minutos.
				if (response.ToUpper().Contains("'MSG_TTL_AUTOLOGOUT'".ToUpper()) || response.ToUpper().Contains("'MSG_AUTOLOGOUT'".ToUpper()) || response.ToUpper().Contains("wimsesid=--;".ToUpper()) || response.ToUpper().Contains("authForm.cgi".ToUpper()))
				{
					this._trace.Write("ProviderManager::ListenProviderHttpCopy: sessão perdida, terá que refazer login...");
					this.TerminateCopyScanSession();
					return false;
				}
				
				this._trace.Write("ProviderManager::ListenProviderHttpCopy: erro no pedido de jobs tipo 2, response.Length < 2000");
				this.TerminateCopyScanSession();
				return false;
			}
			
			// A reply containing this phrase, in any case, is rejected even though it is long
			// enough, and the Copy login is cleared.
			if (response.ToLower().Contains("maximum allowable limit"))
			{
				this.TerminateCopyScanSession();
				return false;
			}
			
			// The reply may carry a new risessionid, and the 15 characters after the marker
			// replace the stored one. If fewer than 15 characters follow the marker, Substring
			// throws and the catch restores the saved value. The method still returns true in that
			// case.
			string bkpRiseSessionID = this._session.Copy.RiseSessionID;
			try
			{
				if (response.Contains("risessionid="))
				{
					this._session.Copy.RiseSessionID = response.Substring(response.IndexOf("risessionid=") + "risessionid=".Length, 15);
					this._trace.Write("ProviderManager::ListenProviderHttpCopy: sessão risessionid atualizada de " + bkpRiseSessionID + " para " + this._session.Copy.RiseSessionID);
				}
				else
				{
					this._trace.Write("ProviderManager::ListenProviderHttpCopy: sessão risessionid continua " + this._session.Copy.RiseSessionID);
				}
			}
			catch (Exception)
			{
				// Este risessionid é utilizado em todas as páginas, se algo falhar não devemos atualizar.
				this._session.Copy.RiseSessionID = bkpRiseSessionID;
			}
			
			return true;
		}
		
		/// <summary>
		/// Runs under _lockSession. It resolves the language segment if it is still empty, then
		/// logs in only when the Copy slot is not authenticated. The IDs that Login returns are
		/// stored even when it fails. The return value is the slot's flag after the attempt.
		/// </summary>
		private bool PrepareSessionToCopy(Printer printer)
		{
			lock (this._lockSession)
			{
				if (string.IsNullOrEmpty(this._acronym))
					this.GetLanguageAcronym(printer);
				
				if (!this._session.Copy.IsAuthenticated)
				{
					string riseSessionID = string.Empty;
					string winSessionID = string.Empty;
					this._session.Copy.IsAuthenticated = this.Login(printer, out riseSessionID, out winSessionID);
					this._session.Copy.RiseSessionID = riseSessionID;
					this._session.Copy.WinSessionID = winSessionID;
				}
				
				return this._session.Copy.IsAuthenticated;
			}
		}
		
		/// <summary>
		/// Probes en, pt and es in that order and keeps the first code whose guest top page answers
		/// with more than 300 characters. A failed ping skips a code, exceptions from a probe are
		/// swallowed, and if no code passes the result is en. Example: en answers with 120
		/// characters and pt with 5000, so _acronym becomes pt and es is never tried. The
		/// PrepareSessionTo* callers already hold _lockSession while this takes _lockAcronym.
		/// </summary>
		private string GetLanguageAcronym(Printer printer)
		{
			lock (this._lockAcronym)
			{
				string[] acronymTest = {"en", "pt", "es"};
				foreach (string acr in acronymTest)
				{
					if (Core.Instance.Network.DoPing(printer.IpAddress))
					{
						try
						{
							if (this.TryGetAcronym(printer, acr))
							{
								this._acronym = acr;
								return acr;
							}
						}
						catch
						{
						}
					}
				}
				
				this._acronym = "en";
				return "en";
			}
		}
		
		/// <summary>
		/// A probe succeeds only on reply length. A send failure is traced, and the length test
		/// still runs on whatever response SendPacket set. If that value is null, the Length access
		/// throws and the caller's empty catch moves on to the next code.
		/// </summary>
		private bool TryGetAcronym(Printer printer, string Acronym)
		{
			List<byte> packet = new List<byte>();
			// Preparando pacote
			this._communication.AddToPacket(ref packet, "GET /web/guest/" + Acronym + "/websys/webArch/topPage.cgi HTTP/1.1", false);
			this._communication.AddToPacket(ref packet, "Host: " + printer.IpAddress, false);
			this._communication.AddToPacket(ref packet, "Referer: http://" + printer.IpAddress + "/web/guest/en/websys/webArch/topPage.cgi", true);
			string response;
			string err;
			// Enviando...
			if (!this._communication.SendPacket(packet.ToArray(), printer.IpAddress, out response, out err))
			{
				this._trace.Write("TryGetAcronym: falhou, detalhes: " + err);
			}
			
			return response.Length > 300;
		}
		
		/// <summary>
		/// Runs the received-fax pass first and the sent-fax pass second, each with its own session
		/// slot. Sent history is fetched only when the fax settings page shows one of two radio
		/// inputs with the On value checked. That input must match the exact markup and start after
		/// position 0.
		/// </summary>
		public void RunFaxes()
		{
			this._isRunning = true;
			string Response = string.Empty;
			string defaultResponse = string.Empty;
			if (Core.Instance.Network.DoPing(this._printer.IpAddress))
			{
				if (!this._isRunning)
					return;
				// Coletar faxes recebidos.
				this.PrepareSessionToFaxRecv(this._printer);
				if (!this._isRunning)
					return;
				if (this.GetJobsPageFaxReceived(this._printer, out Response))
				{
					// Page opened successfuly.
					if (!this._isRunning)
						return;
					this.ProcessJobsPage(this._printer, Response, ParserType.FaxReceived, ref defaultResponse);
				}
				
				if (!this._isRunning)
					return;
				this.PrepareSessionToFaxSent(this._printer);
				if (!this._isRunning)
					return;
				// The settings page is requested with the FaxSent slot's cookie, so
				// PrepareSessionToFaxSent has to run before it.
				string faxConfig = this.GetFaxConfig(this._printer);
				if (
					(faxConfig.IndexOf("<input type=\"radio\" name=\"in_txrx_prttxmemrslt\" value=\"fItem_On\" onClick=\"\" checked>") > 0)
					|| (faxConfig.IndexOf("<input type=\"radio\" name=\"in_fax_prttxmemrslt\" value=\"fItem_On\" onClick=\"\" checked>") > 0)
					)
				{
					if (!this._isRunning)
						return;
					// Coletar faxes enviados.
					if (this.GetJobsPageFaxSent(this._printer, out Response))
					{
						this.ProcessJobsPage(this._printer, Response, ParserType.FaxSent, ref defaultResponse);
					}
				}
			}
		}
		
		/// <summary>
		/// Makes two requests in sequence. The first is the sent log page, from which the hidden
		/// body field and its sid go into _faxHeaderBody and _faxHeaderSID. The second is
		/// GetFaxSentCsvList, whose CSV reply replaces response. Returns true only after the CSV
		/// request, and every false return clears the FaxSent login.
		/// </summary>
		private bool GetJobsPageFaxSent(Printer printer, out string response)
		{
			// Preparando pacote
			byte[] GetType1;
			// The model name, lowercased and trimmed, picks the log path. The two models listed
			// together use faxTcr.cgi; the first case and every unknown model use comLog.cgi.
			switch (printer.ModelName.ToLower().Trim())
			{
				case "aficio mp c2500":
					GetType1 = Encoding.UTF8.GetBytes("GET /web/entry/" + this._acronym + "/weblog/comLog.cgi?trx=Transmission HTTP/1.1");
					break;
				case "aficio mp c2030":
				case "aficio mp 161":
					GetType1 = Encoding.UTF8.GetBytes("GET /web/entry/" + this._acronym + "/weblog/faxTcr.cgi?trx=Transmission HTTP/1.1");
					break;
				default:
					GetType1 = Encoding.UTF8.GetBytes("GET /web/entry/" + this._acronym + "/weblog/comLog.cgi?trx=Transmission HTTP/1.1");
					break;
			}
			
			byte[] UserAgent = Encoding.UTF8.GetBytes("UserAgent: Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.0; .NET CLR 1.1.4322)");
			byte[] Accept = Encoding.UTF8.GetBytes("Accept: image/gif, image/x-xbitmap, image/jpeg, image/pjpeg, application/msword, application/vnd.ms-powerpoint, application/vnd.ms-excel, */*");
			byte[] Host = Encoding.UTF8.GetBytes("Host: " + printer.IpAddress);
			byte[] Cookie = Encoding.UTF8.GetBytes("Cookie: cookieOnOffChecker=on; wimsesid=" + this._session.FaxSent.WinSessionID);
			byte[] Connection = Encoding.UTF8.GetBytes("Connection: Keep-Alive");
			List<byte> packet = new List<byte>();
			foreach (byte item in GetType1)
				packet.Add(item);
			
			// Each header line ends with CR LF (13, 10). The extra pair after the last header
			// forms the blank line that closes the header block of this body-less GET.
			packet.Add(13);
			packet.Add(10);
			foreach (byte item in UserAgent)
				packet.Add(item);
			
			packet.Add(13);
			packet.Add(10);
			foreach (byte item in Accept)
				packet.Add(item);
			
			packet.Add(13);
			packet.Add(10);
			foreach (byte item in Host)
				packet.Add(item);
			
			packet.Add(13);
			packet.Add(10);
			foreach (byte item in Cookie)
				packet.Add(item);
			
			packet.Add(13);
			packet.Add(10);
			foreach (byte item in Connection)
				packet.Add(item);
			
			packet.Add(13);
			packet.Add(10);
			packet.Add(13);
			packet.Add(10);
			string err;
			// Enviando...
			if (!this._communication.SendPacket(packet.ToArray(), printer.IpAddress, out response, out err))
			{
				this._trace.Write("HttpProviderType1::GetFaxReceivedCSVList: tentou fechar a sessão, erro: " + err);
				this.TerminateFaxSentSession();
				this._trace.Write("ProviderManager::GetJobsPageFaxSent: erro: " + err);
				return false;
			}
			
			// filtrar: <input type="hidden" name="body" value="
			int begin = response.IndexOf("<input type=\"hidden\" name=\"body\" value=\"");
			// The field must appear after position 0. This test runs before the 404 and limit
			// tests, so a reply without the field is always traced as a missing body field, even
			// when it also contains those phrases.
			if (begin <= 0)
			{
				this.TerminateFaxSentSession();
				this._trace.Write("ProviderManager::GetJobsPageFaxSent: Inicio do identificador do corpo de sessão não encontrado, response: " + response);
				return false;
			}
			else if (response.ToLower().Contains("404 not found"))
			{
				this.TerminateFaxSentSession();
				this._trace.Write("ProviderManager::GetJobsPageFaxSent: página de Fax enviados não encontrada, response: " + response);
				return false;
			}
			else if (response.ToLower().Contains("maximum allowable limit"))
			{
				this.TerminateFaxSentSession();
				return false;
			}
			
			// begin now points at the first character of the value and end at the closing quote,
			// so the slice is the whole value without its quotes.
			begin += "<input type=\"hidden\" name=\"body\" value=\"".Length;
			int end = response.IndexOf("\"", begin);
			if (end <= 0)
			{
				this.TerminateFaxSentSession();
				this._trace.Write("ProviderManager::GetJobsPageFaxSent: Fim do identificador do corpo de sessão não encontrado");
				return false;
			}
			
			this._faxHeaderBody = response.Substring(begin, end - begin);
			// The value is Base64 text, and its decoded bytes are read as ASCII. An invalid Base64
			// value throws FormatException, which nothing in this method catches, so it leaves the
			// method without clearing the session.
			byte[] temp = Convert.FromBase64String(this._faxHeaderBody);
			this._faxHeaderSID = Encoding.ASCII.GetString(temp);
			// The sid runs from index 4, the length of sid=, up to the first '&'. Only the length
			// of the prefix is skipped; its text is not checked. Example: decoded text
			// sid=AB12&x=1 gives end 8 and a sid of AB12. A '&' at index 0, or no '&' at all,
			// fails the check below.
			begin = "sid=".Length;
			end = this._faxHeaderSID.IndexOf('&');
			if (end <= 0)
			{
				this.TerminateFaxSentSession();
				this._trace.Write("ProviderManager::GetJobsPageFaxSent: Fim do identificador do ID de sessão não encontrado");
				return false;
			}
			
			this._faxHeaderSID = this._faxHeaderSID.Substring(begin, end - begin);
			// Same risessionid refresh as the copy flow, except that a failure here also clears
			// the FaxSent login. The method still goes on to the CSV request.
			string bkpRiseSessionID = this._session.FaxSent.RiseSessionID;
			try
			{
				if (response.Contains("risessionid="))
				{
					this._session.FaxSent.RiseSessionID = response.Substring(response.IndexOf("risessionid=") + "risessionid=".Length, 15);
					this._trace.Write("ProviderManager::ListenProviderHttpCopy: sessão risessionid atualizada de " + bkpRiseSessionID + " para " + this._session.FaxSent.RiseSessionID);
				}
				else
				{
					this._trace.Write("ProviderManager::ListenProviderHttpCopy: sessão risessionid continua " + this._session.FaxSent.RiseSessionID);
				}
			}
			catch (Exception ex)
			{
				this._trace.Write("Erro 2: " + ex.ToString());
				this.TerminateFaxSentSession();
			}
			
			try
			{
				// From here on, response holds the CSV reply and no longer the log page.
				response = GetFaxSentCsvList(printer);
			}
			catch (Exception)
			{
				this.TerminateFaxSentSession();
				return false;
			}
			
			return true;
		}
		
		/// <summary>
		/// Posts the log download form for the received-fax CSV and returns the reply text. The
		/// form repeats _faxHeaderBody and _faxHeaderSID, which the preceding
		/// GetJobsPageFaxReceived call must have filled. A send failure clears the FaxRecv login
		/// and is traced, but the method still returns whatever response holds.
		/// </summary>
		private string GetFaxReceivedCsvList(Printer printer)
		{
			// Preparando pacote
			byte[] GetType1 = Encoding.UTF8.GetBytes("POST /LOG/fax/faxtcr_rx.csv HTTP/1.1");
			byte[] Accept = Encoding.UTF8.GetBytes("Accept: image/gif, image/x-xbitmap, image/jpeg, image/pjpeg, application/x-ms-application, application/vnd.ms-xpsdocument, application/xaml+xml, application/x-ms-xbap, application/vnd.ms-excel, application/vnd.ms-powerpoint, application/msword, application/x-shockwave-flash, application/x-silverlight, */*");
			byte[] Referer = Encoding.UTF8.GetBytes("Referer: http://" + printer.IpAddress + "/web/entry/" + this._acronym + "/weblog/comLog.cgi?trx=Reception");
			byte[] AcceptLanguage = Encoding.UTF8.GetBytes("Accept-Language: pt-br");
			byte[] ContentType = Encoding.UTF8.GetBytes("Content-Type: application/x-www-form-urlencoded");
			byte[] AcceptEncoding = Encoding.UTF8.GetBytes("Accept-Encoding: gzip, deflate");
			byte[] UserAgent = Encoding.UTF8.GetBytes("User-Agent: Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 6.0; SLCC1; .NET CLR 2.0.50727; Media Center PC 5.0; .NET CLR 3.0.04506; .NET CLR 1.1.4322; .NET CLR 3.5.21022)");
			byte[] Host = Encoding.UTF8.GetBytes("Host: " + printer.IpAddress);
			byte[] ContentLength = null;
			byte[] Connection = Encoding.UTF8.GetBytes("Connection: Keep-Alive");
			byte[] CacheControl = Encoding.UTF8.GetBytes("Cache-Control: no-cache");
			byte[] Cookie = Encoding.UTF8.GetBytes("Cookie: cookieOnOffChecker=on; wimsesid=" + this._session.FaxRecv.WinSessionID);
			// Fixed paging and filter fields; urlLang carries the resolved language segment. The
			// body value is appended exactly as it was read from the page, with no URL escaping.
			StringBuilder requestBody = new StringBuilder("wkFilterName=UserName&wkFilterValue=&pages=&wkBlockSize=10&offset=0&totalCount=3&rowSize=10&urlLang=" + this._acronym + "&urlProfile=entry&body=");
			requestBody.Append(this._faxHeaderBody);
			requestBody.Append("&url=http%3A%2F%2F172.31.253.21%2FLOG%2Ffax%2Ffaxtcr_rx.csv&sid=");
			requestBody.Append(this._faxHeaderSID);
			requestBody.Append("&el=http%3A%2F%2F172.31.253.21%2Fweb%2Fentry%2Fpt%2Fweblog%2FcomLogDownloadError.cgi%3Ftrx%3DReception%26&trx=Reception&filter_propName=&filter_propValue=&serialNo=&wkserialNo=F0000000010&wkserialNo=F0000000004&wkserialNo=F0000000002&orderBy_propName=StartedAt&orderBy_descendingRequested=true&dummy=");
			byte[] Body1 = Encoding.UTF8.GetBytes(requestBody.ToString());
			// Content-Length is the UTF-8 byte count of the finished body, so it has to be
			// computed after the last Append.
			ContentLength = Encoding.UTF8.GetBytes("Content-Length: " + Body1.Length.ToString());
			List<byte> packet = new List<byte>();
			foreach (byte item in GetType1)
				packet.Add(item);
			
			packet.Add(13);
			packet.Add(10);
			foreach (byte item in Accept)
				packet.Add(item);
			
			packet.Add(13);
			packet.Add(10);
			foreach (byte item in Referer)
				packet.Add(item);
			
			packet.Add(13);
			packet.Add(10);
			foreach (byte item in AcceptLanguage)
				packet.Add(item);
			
			packet.Add(13);
			packet.Add(10);
			foreach (byte item in ContentType)
				packet.Add(item);
			
			packet.Add(13);
			packet.Add(10);
			foreach (byte item in AcceptEncoding)
				packet.Add(item);
			
			packet.Add(13);
			packet.Add(10);
			foreach (byte item in UserAgent)
				packet.Add(item);
			
			packet.Add(13);
			packet.Add(10);
			foreach (byte item in Host)
				packet.Add(item);
			
			packet.Add(13);
			packet.Add(10);
			foreach (byte item in ContentLength)
				packet.Add(item);
			
			packet.Add(13);
			packet.Add(10);
			foreach (byte item in Connection)
				packet.Add(item);
			
			packet.Add(13);
			packet.Add(10);
			foreach (byte item in CacheControl)
				packet.Add(item);
			
			packet.Add(13);
			packet.Add(10);
			foreach (byte item in Cookie)
				packet.Add(item);
			
			// Blank line between the headers and the body. The body follows with no trailing CR
			// LF, and Content-Length marks its end.
			packet.Add(13);
			packet.Add(10);
			packet.Add(13);
			packet.Add(10);
			foreach (byte item in Body1)
				packet.Add(item);
			
			string response;
			string err;
			// Enviando...
			if (!this._communication.SendPacket(packet.ToArray(), printer.IpAddress, out response, out err))
			{
				this._trace.Write("HttpProviderType1::GetFaxReceivedCSVList: tentou fechar a sessão, erro: " + err);
				this.TerminateFaxRecvSession();
				this._trace.Write("ProviderManager::GetFaxReceivedCsvList: erro: " + err);
			}
			
			return response;
		}
		
		/// <summary>
		/// Same form post as GetFaxReceivedCsvList, but aimed at the sent-fax CSV and using the
		/// FaxSent slot's cookie. The Referer and the trx field keep the reception values of the
		/// received form. Only the url and el fields name the transmission side.
		/// </summary>
		private string GetFaxSentCsvList(Printer printer)
		{
			// Preparando pacote
			byte[] GetType1 = Encoding.UTF8.GetBytes("POST /LOG/fax/faxtcr_tx.csv HTTP/1.1");
			byte[] Accept = Encoding.UTF8.GetBytes("Accept: image/gif, image/x-xbitmap, image/jpeg, image/pjpeg, application/x-ms-application, application/vnd.ms-xpsdocument, application/xaml+xml, application/x-ms-xbap, application/vnd.ms-excel, application/vnd.ms-powerpoint, application/msword, application/x-shockwave-flash, application/x-silverlight, */*");
			byte[] Referer = Encoding.UTF8.GetBytes("Referer: http://" + printer.IpAddress + "/web/entry/" + this._acronym + "/weblog/comLog.cgi?trx=Reception");
			byte[] AcceptLanguage = Encoding.UTF8.GetBytes("Accept-Language: pt-br");
			byte[] ContentType = Encoding.UTF8.GetBytes("Content-Type: application/x-www-form-urlencoded");
			byte[] AcceptEncoding = Encoding.UTF8.GetBytes("Accept-Encoding: gzip, deflate");
			byte[] UserAgent = Encoding.UTF8.GetBytes("User-Agent: Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 6.0; SLCC1; .NET CLR 2.0.50727; Media Center PC 5.0; .NET CLR 3.0.04506; .NET CLR 1.1.4322; .NET CLR 3.5.21022)");
			byte[] Host = Encoding.UTF8.GetBytes("Host: " + printer.IpAddress);
			byte[] ContentLength = null;
			byte[] Connection = Encoding.UTF8.GetBytes("Connection: Keep-Alive");
			byte[] CacheControl = Encoding.UTF8.GetBytes("Cache-Control: no-cache");
			byte[] Cookie = Encoding.UTF8.GetBytes("Cookie: cookieOnOffChecker=on; wimsesid=" + this._session.FaxSent.WinSessionID);
			StringBuilder requestBody = new StringBuilder("wkFilterName=UserName&wkFilterValue=&pages=&wkBlockSize=10&offset=0&totalCount=3&rowSize=10&urlLang=" + this._acronym + "&urlProfile=entry&body=");
			requestBody.Append(this._faxHeaderBody);
			requestBody.Append("&url=http%3A%2F%2F172.31.253.21%2FLOG%2Ffax%2Ffaxtcr_tx.csv&sid=");
			requestBody.Append(this._faxHeaderSID);
			requestBody.Append("&el=http%3A%2F%2F172.31.253.21%2Fweb%2Fentry%2Fpt%2Fweblog%2FcomLogDownloadError.cgi%3Ftrx%3DTransmission%26&trx=Reception&filter_propName=&filter_propValue=&serialNo=&wkserialNo=F0000000010&wkserialNo=F0000000004&wkserialNo=F0000000002&orderBy_propName=StartedAt&orderBy_descendingRequested=true&dummy=");
			byte[] Body1 = Encoding.UTF8.GetBytes(requestBody.ToString());
			ContentLength = Encoding.UTF8.GetBytes("Content-Length: " + Body1.Length.ToString());
			List<byte> packet = new List<byte>();
			foreach (byte item in GetType1)
				packet.Add(item);
			
			packet.Add(13);
			packet.Add(10);
			foreach (byte item in Accept)
				packet.Add(item);
			
			packet.Add(13);
			packet.Add(10);
			foreach (byte item in Referer)
				packet.Add(item);
			
			packet.Add(13);
			packet.Add(10);
			foreach (byte item in AcceptLanguage)
				packet.Add(item);
			
			packet.Add(13);
			packet.Add(10);
			foreach (byte item in ContentType)
				packet.Add(item);
			
			packet.Add(13);
			packet.Add(10);
			foreach (byte item in AcceptEncoding)
				packet.Add(item);
			
			packet.Add(13);
			packet.Add(10);
			foreach (byte item in UserAgent)
				packet.Add(item);
			
			packet.Add(13);
			packet.Add(10);
			foreach (byte item in Host)
				packet.Add(item);
			
			packet.Add(13);
			packet.Add(10);
			foreach (byte item in ContentLength)
				packet.Add(item);
			
			packet.Add(13);
			packet.Add(10);
			foreach (byte item in Connection)
				packet.Add(item);
			
			packet.Add(13);
			packet.Add(10);
			foreach (byte item in CacheControl)
				packet.Add(item);
			
			packet.Add(13);
			packet.Add(10);
			foreach (byte item in Cookie)
				packet.Add(item);
			
			packet.Add(13);
			packet.Add(10);
			packet.Add(13);
			packet.Add(10);
			foreach (byte item in Body1)
				packet.Add(item);
			
			string response;
			string err;
			// Enviando...
			if (!this._communication.SendPacket(packet.ToArray(), printer.IpAddress, out response, out err))
			{
				this._trace.Write("HttpProviderType1::GetFaxReceivedCSVList: tentou fechar a sessão, erro: " + err);
				// Only the FaxSent flag is cleared. The caller still receives response and, unless
				// this throws, returns true.
				this.TerminateFaxSentSession();
				this._trace.Write("ProviderManager::GetFaxSentCsvList: erro: " + err);
			}
			
			return response;
		}
		
		
		/// <summary>
		/// Turns one page or CSV text into billed records. It parses by type, filters by watermark,
		/// then writes every remaining job into one File_KBF and submits it as a temp file. A parse
		/// or filter exception is traced and nothing is written. Otherwise a File_KBF is submitted
		/// even when no job survives the filter.
		/// </summary>
		private void ProcessJobsPage(Printer printer, string page, ParserType parserType, ref string fileToDelete)
		{
			List<Job_Ricoh> jobsList = new List<Job_Ricoh>();
			File_KBF fileKbf;
			string tempFilePath;
			try
			{
				// Received and sent faxes share one parser and differ only in the filter. The
				// filters also move the printer's watermarks forward, so calling one twice on the
				// same list bills nothing the second time.
				switch (parserType)
				{
					case ParserType.Copy:
						jobsList = this.GetJobsFromHtmlCopyParser(printer, page);
						this._trace.Write("ProviderManager::ProcessJobsPage: Retorno do GetJobsFromHtmlCopyParser com: " + jobsList.Count + " jobs(s)");
						jobsList = this.GetNewestCopyJobs(printer, jobsList);
						this._trace.Write("ProviderManager::ProcessJobsPage: Retorno do GetNewestCopyJobs com: " + jobsList.Count + " jobs(s)");
						break;
					case ParserType.FaxReceived:
						jobsList = this.GetJobsFromHtmlFaxParser(printer, page);
						this._trace.Write("ProviderManager::ProcessJobsPage: Retorno do GetJobsFromHtmlFaxParser com: " + jobsList.Count + " jobs(s)");
						jobsList = this.GetNewestFaxReceivedJobs(printer, jobsList);
						this._trace.Write("ProviderManager::ProcessJobsPage: Retorno do GetNewestFaxReceivedJobs com: " + jobsList.Count + " jobs(s)");
						break;
					case ParserType.FaxSent:
						jobsList = this.GetJobsFromHtmlFaxParser(printer, page);
						this._trace.Write("ProviderManager::ProcessJobsPage: Retorno do GetJobsFromHtmlFaxParser com: " + jobsList.Count + " jobs(s)");
						jobsList = this.GetNewestFaxSentJobs(printer, jobsList);
						this._trace.Write("ProviderManager::ProcessJobsPage: Retorno do GetNewestFaxSentJobs com: " + jobsList.Count + " jobs(s)");
						break;
				}
			}
			catch (Exception ex)
			{
				this._trace.Write("ProviderManager::ProcessJobsPage: Erro ao efetuar parser. Description: " + ex.ToString());
				return;
			}
			
			fileKbf = new File_KBF();
			foreach (Job_Ricoh item in jobsList)
			{
				// A retransmission job with an empty or null title gets the fixed title Fax Sent
				// before it is written.
				if (string.IsNullOrEmpty(item.Title) && item.Type == Enum_JobTypes.Retransmission)
				{
					item.Title = "Fax Sent";
				}
				
				// Pages are not split by color. A color device books every page as color and a
				// mono device books every page as mono. Example: 5 total pages on a color printer
				// gives PagesColor 5 and PagesMono 0.
				if (printer.IsColor)
				{
					item.PagesColor = item.Ricoh_TotalPages;
					item.PagesMono = 0;
				}
				else
				{
					item.PagesColor = 0;
					item.PagesMono = item.Ricoh_TotalPages;
				}
				
				this._writeJobs.Write(ref fileKbf, printer, item);
			}
			
			// The protocol instance for the configured server channel stores the file; the
			// returned path is only traced.
			tempFilePath = Protocol.GetInstace(Settings_MFPM.Instance.ServerChannelType, false).ClientSide.AddTempFile(fileKbf, false, null);
			this._trace.Write("Escreveu arquivo: " + tempFilePath);
		}
		
		/// <summary>
		/// Keeps the jobs whose ID is above printer.Ricoh_LastFaxRecvIDRead and moves that
		/// watermark up as it goes. A watermark of -1 marks a device seen for the first time. On
		/// that pass its IDs advance the watermark but none of them are billed. An empty list
		/// returns at once and leaves the watermark as it was.
		/// </summary>
		private List<Job_Ricoh> GetNewestFaxReceivedJobs(Printer printer, List<Job_Ricoh> jobsList)
		{
			if (jobsList.Count < 1)
			{
				this._trace.Write("ProviderManager::GetNewestFaxSentJobs: Nehum job para ser verificado");
				return new List<Job_Ricoh>();
			}
			
			List<Job_Ricoh> newJobs = new List<Job_Ricoh>();
			bool isFirstTime = false;
			// Inverter a ordenacao para tratar os menores numeros primeiro.
			jobsList.Reverse();
			this._trace.Write("ID salvo do último fax recebido bilhetado: " + this._printer.Ricoh_LastFaxRecvIDRead);
			if (printer.Ricoh_LastFaxRecvIDRead == -1)
			{
				// É a primeira vez
				if (jobsList.Count == 0)
				{
					// Sem jobs na página.
					this._trace.Write("LastFaxRecvIDRead recebendo zero. E não marcado flag de primeira vez.");
					printer.Ricoh_LastFaxRecvIDRead = 0;
				}
				else
				{
					isFirstTime = true;
				}
			}
			
			foreach (Job_Ricoh job in jobsList)
			{
				this._trace.Write("ID do fax no HTML: " + job.Ricoh_SelectedJobID);
				// Wrap rule: a job ID below 9975 while the watermark is above 9975 resets the
				// watermark to 0 and switches to first-time mode for the rest of the pass.
				// Example: reversed IDs 9998, 9999, 1, 2 with a watermark of 9990. 9998 and 9999
				// are billed; 1 triggers the reset; 1 and 2 only move the watermark to 2 and are
				// not billed.
				if ((job.Ricoh_SelectedJobID < 9975) && (printer.Ricoh_LastFaxRecvIDRead > 9975))
				{
					printer.Ricoh_LastFaxRecvIDRead = 0;
					isFirstTime = true;
				}
				
				// IDs at or below the watermark are skipped, which also drops repeated IDs within
				// the same page.
				if (job.Ricoh_SelectedJobID > printer.Ricoh_LastFaxRecvIDRead)
				{
					printer.Ricoh_LastFaxRecvIDRead = job.Ricoh_SelectedJobID;
					if (!isFirstTime)
					{
						this._trace.Write("Fax recebido será bilhetado");
						newJobs.Add(job);
					}
					else
					{
						this._trace.Write("Este fax recebido será ignorado por que é primeira vez da impressora.");
					}
				}
			}
			
			if (jobsList.Count > 0)
			{
				this._trace.Write("ID salvo do último fax recebido lido: " + jobsList[jobsList.Count - 1].Ricoh_SelectedJobID);
			}
			
			return newJobs;
		}
		
		/// <summary>
		/// Uses two watermarks: Ricoh_LastFaxSentIDRead for every sent job, and Ricoh_LastFaxSentID
		/// for retransmission jobs that are not above the first one. If either is -1, the whole
		/// pass runs in first-time mode and advances the watermarks without billing anything.
		/// </summary>
		private List<Job_Ricoh> GetNewestFaxSentJobs(Printer printer, List<Job_Ricoh> jobsList)
		{
			if (jobsList.Count < 1)
			{
				this._trace.Write("ProviderManager::GetNewestFaxSentJobs: Nehum job para ser verificado");
				return new List<Job_Ricoh>();
			}
			
			List<Job_Ricoh> newJobs = new List<Job_Ricoh>();
			bool isFirstTime = false;
			// Inverter a ordenacao para tratar os menores numeros primeiro.
			jobsList.Reverse();
			this._trace.Write("ID salvo do último fax enviado bilhetado: " + printer.Ricoh_LastFaxSentIDRead);
			if (printer.Ricoh_LastFaxSentIDRead == -1)
			{
				// É a primeira vez
				if (jobsList.Count == 0)
				{
					// Sem jobs na página.
					printer.Ricoh_LastFaxSentIDRead = 0;
				}
				else
				{
					isFirstTime = true;
				}
			}
			
			if (printer.Ricoh_LastFaxSentID == -1)
			{
				// É a primeira vez
				if (jobsList.Count == 0)
				{
					// Sem jobs na página.
					printer.Ricoh_LastFaxSentID = 0;
				}
				else
				{
					isFirstTime = true;
				}
			}
			
			foreach (Job_Ricoh job in jobsList)
			{
				this._trace.Write("ID do fax enviado no HTML: " + job.Ricoh_SelectedJobID);
				// The wrap rule here resets both watermarks to 0 together.
				if ((job.Ricoh_SelectedJobID < 9975) && (printer.Ricoh_LastFaxSentIDRead > 9975))
				{
					this._trace.Write("ID do fax enviado a ser bilhetado: " + job.Ricoh_SelectedJobID + ". ID do histórico: " + this._printer.Ricoh_LastFaxSentIDRead);
					printer.Ricoh_LastFaxSentIDRead = 0;
					printer.Ricoh_LastFaxSentID = 0;
					isFirstTime = true;
				}
				
				if (job.Ricoh_SelectedJobID > printer.Ricoh_LastFaxSentIDRead)
				{
					printer.Ricoh_LastFaxSentIDRead = job.Ricoh_SelectedJobID;
					if (!isFirstTime)
					{
						this._trace.Write("Fax enviado será bilhetado... ");
						newJobs.Add(job);
					}
					else
					{
						this._trace.Write("Este fax enviado será ignorado por que é primeira vez da impressora.");
					}
				}
				else if (job.Type == Enum_JobTypes.Retransmission)
				{
					this._trace.Write("Fax do tipo enviado, verificando se deve bilhetar este job...");
					if (job.Ricoh_SelectedJobID > printer.Ricoh_LastFaxSentID)
					{
						printer.Ricoh_LastFaxSentID = job.Ricoh_SelectedJobID;
						if (!isFirstTime)
						{
							this._trace.Write("Fax enviado será bilhetado(2)");
							newJobs.Add(job);
						}
						else
						{
							this._trace.Write("Este fax enviado será ignorado por que é primeira vez da impressora(2).");
						}
					}
				}
			}
			
			if (jobsList.Count > 0)
			{
				this._trace.Write("ID salvo do último fax enviado lido: " + jobsList[jobsList.Count - 1].Ricoh_SelectedJobID);
			}
			
			return newJobs;
		}
		
		/// <summary>
		/// Both branches build the same parser on the same input, so the model name does not change
		/// the result. In the fax flows the text passed in is the CSV reply.
		/// </summary>
		private List<Job_Ricoh> GetJobsFromHtmlFaxParser(Printer printer, string html)
		{
			List<Job_Ricoh> jobs = new List<Job_Ricoh>();
			ParserWebAficioMPC2500 parser;
			switch (printer.ModelName.ToLower().Trim())
			{
				case "aficio mp c2500":
					parser = new ParserWebAficioMPC2500(html, printer.IpAddress, this._trace);
					jobs = parser.DoParserFaxJobs();
					break;
				default:
					parser = new ParserWebAficioMPC2500(html, printer.IpAddress, this._trace);
					jobs = parser.DoParserFaxJobs();
					break;
			}
			
			return jobs;
		}
		
		/// <summary>
		/// Applies the same empty-list, first-time and wrap rules as GetNewestFaxReceivedJobs to
		/// printer.Ricoh_LastCopyIDRead. The same wrap example applies with that watermark.
		/// </summary>
		private List<Job_Ricoh> GetNewestCopyJobs(Printer printer, List<Job_Ricoh> jobsList)
		{
			if (jobsList.Count < 1)
			{
				this._trace.Write("ProviderManager::GetNewestFaxSentJobs: Nehum job para ser verificado");
				return new List<Job_Ricoh>();
			}
			
			List<Job_Ricoh> newJobs = new List<Job_Ricoh>();
			bool isFirstTime = false;
			// Inverter a ordenacao para tratar os menores numeros primeiro.
			jobsList.Reverse();
			this._trace.Write("ProviderManager::GetNewestCopyJobs: ID salvo do último job bilhetado: " + this._printer.Ricoh_LastCopyIDRead);
			if (printer.Ricoh_LastCopyIDRead == -1)
			{
				// É a primeira vez
				if (jobsList.Count == 0)
				{
					// Sem jobs na página.
					this._trace.Write("ProviderManager::GetNewestCopyJobs: LastCopyIDRead recebendo zero. E não marcado flag de primeira vez.");
					printer.Ricoh_LastCopyIDRead = 0;
				}
				else
				{
					isFirstTime = true;
				}
			}
			
			foreach (Job_Ricoh job in jobsList)
			{
				if ((job.Ricoh_SelectedJobID < 9975) && (printer.Ricoh_LastCopyIDRead > 9975))
				{
					printer.Ricoh_LastCopyIDRead = 0;
					isFirstTime = true;
				}
				
				if (job.Ricoh_SelectedJobID > printer.Ricoh_LastCopyIDRead)
				{
					printer.Ricoh_LastCopyIDRead = job.Ricoh_SelectedJobID;
					if (!isFirstTime)
					{
						this._trace.Write("ProviderManager::GetNewestCopyJobs:                Job " + job.Ricoh_SelectedJobID + " será bilhetado");
						newJobs.Add(job);
					}
					else
					{
						this._trace.Write("ProviderManager::GetNewestCopyJobs: Este job será ignorado por que é primeira vez da impressora.");
					}
				}
			}
			
			if (jobsList.Count > 0)
			{
				this._trace.Write("ProviderManager::GetNewestCopyJobs: ID salvo do último job bilhetado: " + jobsList[jobsList.Count - 1].Ricoh_SelectedJobID);
			}
			
			return newJobs;
		}
		
		/// <summary>
		/// Uses the same parser class as the fax path but calls its copy-job routine; every model
		/// name reaches the same code.
		/// </summary>
		private List<Job_Ricoh> GetJobsFromHtmlCopyParser(Printer printer, string htmlPage)
		{
			List<Job_Ricoh> jobs = new List<Job_Ricoh>();
			ParserWebAficioMPC2500 parser;
			switch (printer.ModelName.ToLower().Trim())
			{
				case "aficio mp c2500":
					parser = new ParserWebAficioMPC2500(htmlPage, printer.IpAddress, this._trace);
					jobs = parser.DoParserCopyJobs();
					break;
				default:
					parser = new ParserWebAficioMPC2500(htmlPage, printer.IpAddress, this._trace);
					jobs = parser.DoParserCopyJobs();
					break;
			}
			
			return jobs;
		}
		
		/// <summary>
		/// Received-side twin of GetJobsPageFaxSent. It requests the log page with the FaxRecv
		/// cookie, extracts body and sid into the shared fields, refreshes the risessionid, then
		/// calls GetFaxReceivedCsvList. Unlike the sent side, a send failure here returns false
		/// without writing a trace. An invalid Base64 body also throws out of this method.
		/// </summary>
		private bool GetJobsPageFaxReceived(Printer printer, out string response)
		{
			// Preparando pacote
			byte[] GetType1;
			switch (printer.ModelName.ToLower().Trim())
			{
				case "aficio mp c2500":
					GetType1 = Encoding.UTF8.GetBytes("GET /web/entry/" + this._acronym + "/weblog/comLog.cgi?trx=Reception HTTP/1.1");
					break;
				case "aficio mp c2030":
				case "aficio mp 161":
					GetType1 = Encoding.UTF8.GetBytes("GET /web/entry/" + this._acronym + "/weblog/faxTcr.cgi?trx=Reception HTTP/1.1");
					break;
				default:
					GetType1 = Encoding.UTF8.GetBytes("GET /web/entry/" + this._acronym + "/weblog/comLog.cgi?trx=Reception HTTP/1.1");
					break;
			}
			
			byte[] UserAgent = Encoding.UTF8.GetBytes("UserAgent: Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.0; .NET CLR 1.1.4322)");
			byte[] Accept = Encoding.UTF8.GetBytes("Accept: image/gif, image/x-xbitmap, image/jpeg, image/pjpeg, application/msword, application/vnd.ms-powerpoint, application/vnd.ms-excel, */*");
			byte[] Host = Encoding.UTF8.GetBytes("Host: " + printer.IpAddress);
			byte[] Cookie = Encoding.UTF8.GetBytes("Cookie: cookieOnOffChecker=on; wimsesid=" + this._session.FaxRecv.WinSessionID);
			byte[] Connection = Encoding.UTF8.GetBytes("Connection: Keep-Alive");
			List<byte> packet = new List<byte>();
			foreach (byte item in GetType1)
				packet.Add(item);
			
			packet.Add(13);
			packet.Add(10);
			foreach (byte item in UserAgent)
				packet.Add(item);
			
			packet.Add(13);
			packet.Add(10);
			foreach (byte item in Accept)
				packet.Add(item);
			
			packet.Add(13);
			packet.Add(10);
			foreach (byte item in Host)
				packet.Add(item);
			
			packet.Add(13);
			packet.Add(10);
			foreach (byte item in Cookie)
				packet.Add(item);
			
			packet.Add(13);
			packet.Add(10);
			foreach (byte item in Connection)
				packet.Add(item);
			
			packet.Add(13);
			packet.Add(10);
			packet.Add(13);
			packet.Add(10);
			string err;
			// Enviando...
			if (!this._communication.SendPacket(packet.ToArray(), printer.IpAddress, out response, out err))
			{
				this.TerminateFaxRecvSession();
				return false;
			}
			
			// filtrar: <input type="hidden" name="body" value="
			int begin = response.IndexOf("<input type=\"hidden\" name=\"body\" value=\"");
			// As on the sent side, the field test comes before the 404 and limit tests, so a reply
			// without the field never reaches them.
			if (begin <= 0)
			{
				this.TerminateFaxRecvSession();
				this._trace.Write("ProviderManager::GetJobsPageFaxReceived: Inicio do identificador do corpo de sessão não encontrado, response: " + response);
				return false;
			}
			else if (response.ToLower().Contains("404 not found"))
			{
				// Page not found
				this.TerminateFaxRecvSession();
				this._trace.Write("ProviderManager::GetJobsPageFaxReceived: página de Fax recebidos não encontrada, response: " + response);
				return false;
			}
			else if (response.ToLower().Contains("maximum allowable limit"))
			{
				this.TerminateFaxRecvSession();
				return false;
			}
			
			begin += "<input type=\"hidden\" name=\"body\" value=\"".Length;
			int end = response.IndexOf("\"", begin);
			if (end <= 0)
			{
				this.TerminateFaxRecvSession();
				this._trace.Write("ProviderManager::GetJobsPageFaxReceived: Fim do identificador do corpo de sessão não encontrado");
				return false;
			}
			
			// end is turned into a length before slicing, which gives the same slice as the sent
			// side's end - begin.
			end -= begin;
			this._faxHeaderBody = response.Substring(begin, end);
			byte[] temp = Convert.FromBase64String(this._faxHeaderBody);
			this._faxHeaderSID = Encoding.ASCII.GetString(temp);
			begin = "sid=".Length;
			end = this._faxHeaderSID.IndexOf('&');
			if (end <= 0)
			{
				this.TerminateFaxRecvSession();
				this._trace.Write("ProviderManager::GetJobsPageFaxReceived: Fim do identificador do ID de sessão não encontrado");
				return false;
			}
			
			// The sid length is the index of the first '&' minus 4; a '&' at index 0 was already
			// rejected above.
			end -= begin;
			this._faxHeaderSID = this._faxHeaderSID.Substring(begin, end);
			string bkpRiseSessionID = this._session.FaxRecv.RiseSessionID;
			try
			{
				if (response.Contains("risessionid="))
				{
					this._session.FaxRecv.RiseSessionID = response.Substring(response.IndexOf("risessionid=") + "risessionid=".Length, 15);
					this._trace.Write("ProviderManager::ListenProviderHttpCopy: sessão risessionid atualizada de " + bkpRiseSessionID + " para " + this._session.FaxRecv.RiseSessionID);
				}
				else
				{
					this._trace.Write("ProviderManager::ListenProviderHttpCopy: sessão risessionid continua " + this._session.FaxRecv.RiseSessionID);
				}
			}
			catch (Exception ex)
			{
				this._trace.Write("Erro 1: " + ex.ToString());
				this.TerminateFaxRecvSession();
			}
			
			try
			{
				response = GetFaxReceivedCsvList(printer);
			}
			catch (Exception ex)
			{
				this.TerminateFaxRecvSession();
				this._trace.Write("ProviderManager::GetJobsPageFaxReceived: erro: " + ex.ToString());
				return false;
			}
			
			return true;
		}
		
		/// <summary>
		/// Same pattern as PrepareSessionToCopy for the FaxSent slot. The fax settings page, the
		/// sent log page and the sent CSV all use this slot's wimsesid.
		/// </summary>
		public bool PrepareSessionToFaxSent(Printer printer)
		{
			lock (this._lockSession)
			{
				if (string.IsNullOrEmpty(this._acronym))
					this.GetLanguageAcronym(printer);
				
				if (!this._session.FaxSent.IsAuthenticated)
				{
					string riseSessionID = string.Empty;
					string winSessionID = string.Empty;
					this._session.FaxSent.IsAuthenticated = this.Login(printer, out riseSessionID, out winSessionID);
					this._session.FaxSent.RiseSessionID = riseSessionID;
					this._session.FaxSent.WinSessionID = winSessionID;
				}
				
				return this._session.FaxSent.IsAuthenticated;
			}
		}
		
		/// <summary>
		/// Same pattern for the FaxRecv slot, whose wimsesid is used by the received log page and
		/// the received CSV.
		/// </summary>
		public bool PrepareSessionToFaxRecv(Printer printer)
		{
			lock (this._lockSession)
			{
				if (string.IsNullOrEmpty(this._acronym))
					this.GetLanguageAcronym(printer);
				
				if (!this._session.FaxRecv.IsAuthenticated)
				{
					string riseSessionID = string.Empty;
					string winSessionID = string.Empty;
					this._session.FaxRecv.IsAuthenticated = this.Login(printer, out riseSessionID, out winSessionID);
					this._session.FaxRecv.RiseSessionID = riseSessionID;
					this._session.FaxRecv.WinSessionID = winSessionID;
				}
				
				return this._session.FaxRecv.IsAuthenticated;
			}
		}
		
		/// <summary>
		/// Fetches the fax settings page that RunFaxes searches to decide whether sent history is
		/// collected. A send failure clears the FaxSent login, yet the method still returns
		/// response for RunFaxes to search.
		/// </summary>
		private string GetFaxConfig(Printer printer)
		{
			// Preparando pacote
			byte[] GetType1;
			switch (printer.ModelName.ToLower().Trim())
			{
				case "aficio mp c2500":
					GetType1 = Encoding.UTF8.GetBytes("GET /web/entry/" + this._acronym + "/txrxSetting/gettxrxParamSetting.cgi HTTP/1.1");
					break;
				case "aficio mp c2030":
				case "aficio mp 161":
					GetType1 = Encoding.UTF8.GetBytes("GET /web/entry/" + this._acronym + "/faxSetting/getfaxParamSetting.cgi HTTP/1.1");
					break;
				default:
					GetType1 = Encoding.UTF8.GetBytes("GET /web/entry/" + this._acronym + "/txrxSetting/gettxrxParamSetting.cgi HTTP/1.1");
					break;
			}
			
			byte[] UserAgent = Encoding.UTF8.GetBytes("UserAgent: Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.0; .NET CLR 1.1.4322)");
			byte[] Accept = Encoding.UTF8.GetBytes("Accept: image/gif, image/x-xbitmap, image/jpeg, image/pjpeg, application/msword, application/vnd.ms-powerpoint, application/vnd.ms-excel, */*");
			byte[] Host = Encoding.UTF8.GetBytes("Host: " + printer.IpAddress);
			byte[] Cookie = Encoding.UTF8.GetBytes("Cookie: cookieOnOffChecker=on; wimsesid=" + this._session.FaxSent.WinSessionID);
			byte[] Connection = Encoding.UTF8.GetBytes("Connection: Keep-Alive");
			List<byte> packet = new List<byte>();
			foreach (byte item in GetType1)
				packet.Add(item);
			
			packet.Add(13);
			packet.Add(10);
			foreach (byte item in UserAgent)
				packet.Add(item);
			
			packet.Add(13);
			packet.Add(10);
			foreach (byte item in Accept)
				packet.Add(item);
			
			packet.Add(13);
			packet.Add(10);
			foreach (byte item in Host)
				packet.Add(item);
			
			packet.Add(13);
			packet.Add(10);
			foreach (byte item in Cookie)
				packet.Add(item);
			
			packet.Add(13);
			packet.Add(10);
			foreach (byte item in Connection)
				packet.Add(item);
			
			packet.Add(13);
			packet.Add(10);
			packet.Add(13);
			packet.Add(10);
			string response;
			string err;
			// Enviando...
			if (!this._communication.SendPacket(packet.ToArray(), printer.IpAddress, out response, out err))
			{
				this.TerminateFaxSentSession();
			}
			
			return response;
		}
		
		/// <summary>
		/// The Terminate methods only clear the flag. The stored IDs stay until the next Login
		/// result overwrites them in the matching PrepareSessionTo* method.
		/// </summary>
		private void TerminateCopyScanSession()
		{
			this._session.Copy.IsAuthenticated = false;
		}
		
		private void TerminateFaxSentSession()
		{
			this._session.FaxSent.IsAuthenticated = false;
		}
		
		private void TerminateFaxRecvSession()
		{
			this._session.FaxRecv.IsAuthenticated = false;
		}
		
		/// <summary>
		/// Counts calls and returns true on every N-th call, where N is _timeCollectCopyAndScan,
		/// then resets the count. Example with N = 3: calls one and two return false, call three
		/// returns true and the count restarts at 0. With N at zero or below, every call returns
		/// true.
		/// </summary>
		private bool IsTimeToCollectCopyAndScan()
		{
			this._contToCollectCopyAndScan++;
			if (this._contToCollectCopyAndScan >= this._timeCollectCopyAndScan)
			{
				this._contToCollectCopyAndScan = 0;
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Same counting as IsTimeToCollectCopyAndScan, driven by _timeCollectFaxes and its own
		/// counter.
		/// </summary>
		private bool IsTimeToCollectFaxes()
		{
			this._contToCollectFaxes++;
			if (this._contToCollectFaxes >= this._timeCollectFaxes)
			{
				this._contToCollectFaxes = 0;
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Logs in through the web form in two requests. A GET of the auth form obtains a
		/// risessionid, then a POST sends the encoded credentials with that ID, and its reply
		/// supplies the final risessionid and wimsesid. Returns true only if both IDs are extracted
		/// and pass the closing character test. On false the out values may still hold partial IDs,
		/// which the PrepareSessionTo* methods store as they are.
		/// </summary>
		public bool Login(Printer printer, out string riseSessionID, out string winSessionID)
		{
			riseSessionID = string.Empty;
			winSessionID = string.Empty;
			if (string.IsNullOrEmpty(this._acronym))
				this.GetLanguageAcronym(printer);
			
			this._trace.Write("ProviderManager::Login()");
			// Preparando pacote
			List<byte> packet = new List<byte>();
			this._communication.AddToPacket(ref packet, "GET /web/guest/" + this._acronym + "/websys/webArch/authForm.cgi HTTP/1.1", false);
			this._communication.AddToPacket(ref packet, "Cookie: cookieOnOffChecker=on", true);
			// Enviando...
			this._trace.Write("Login: enviando pacote e login");
			string err = string.Empty;
			string response = string.Empty;
			if (!this._communication.SendPacket(packet.ToArray(), printer.IpAddress, out response, out err))
			{
				this._trace.Write("ProviderManager::ListenProviderHttpCopy: erro ao tentar efetuar login, error: " + err);
				this._trace.Write("Login: erro ao tentar efetuar login");
				return false;
			}
			
			try
			{
				// The ID is the 15 characters after risessionid=. The marker is not checked first:
				// if it is absent, IndexOf gives -1 and the slice starts at index 11 of the reply.
				// Substring throws only when fewer than 15 characters remain, and the catch turns
				// that into a false return.
				riseSessionID = response.Substring(response.IndexOf("risessionid=") + "risessionid=".Length, 15);
				// -- is the wimsesid sent with the login POST, before a real value exists.
				winSessionID = "--";
				this._trace.Write("Login: risessionid: " + riseSessionID);
			}
			catch
			{
				riseSessionID = "";
				winSessionID = "--";
				this._trace.Write("Login: falhou ao obter risessionid, response: " + response);
				return false;
			}
			
			// Efetuar login
			Settings_MFPM settings = Settings_MFPM.Instance;
			packet = new List<byte>();
			// Login and password from the settings are UTF-8 encoded, then Base64 encoded, then
			// URL escaped, and the work fields stay empty. Every character of the result is ASCII,
			// so body.Length equals its UTF-8 byte count for Content-Length.
			string body = "userid_work=&userid=" + Uri.EscapeDataString(Convert.ToBase64String(Encoding.UTF8.GetBytes(settings.Printer_Ricoh.Login))) + "&password_work=&password=" + Uri.EscapeDataString(Convert.ToBase64String(Encoding.UTF8.GetBytes(settings.Printer_Ricoh.Password))) + "&open=";
			byte[] ContentLength = Encoding.UTF8.GetBytes("Content-Length: " + body.Length.ToString());
			this._communication.AddToPacket(ref packet, "POST /web/guest/" + this._acronym + "/websys/webArch/login.cgi HTTP/1.1", false);
			this._communication.AddToPacket(ref packet, "Referer: http://" + printer.IpAddress + "/web/guest/" + this._acronym + "/websys/webArch/authForm.cgi", false);
			this._communication.AddToPacket(ref packet, "Cookie: risessionid=" + riseSessionID + "; cookieOnOffChecker=on; wimsesid=" + winSessionID, false);
			// Content-Length is the last header and takes the true flag; the body is added after
			// it with false.
			this._communication.AddToPacket(ref packet, ContentLength, true);
			this._communication.AddToPacket(ref packet, body, false);
			// Enviando...
			this._trace.Write("Login: enviando pacote de post do login");
			if (!this._communication.SendPacket(packet.ToArray(), printer.IpAddress, out response, out err))
			{
				this._trace.Write("Login: erro ao tentar efetuar login, error: " + err);
				return false;
			}
			
			this._trace.Write("Login: obter dados da sessão...");
			try
			{
				// The POST reply has to carry its own risessionid. The ID from the auth form is
				// replaced here, and a missing or short value ends the login with false.
				riseSessionID = response.Substring(response.IndexOf("risessionid=") + "risessionid=".Length, 15);
				this._trace.Write("Login: risessionid: " + riseSessionID);
			}
			catch (Exception ex)
			{
				riseSessionID = "";
				this._trace.Write("Login: falhou ao obter risessionid, response: " + response + "\r\nException: " + ex.ToString());
				return false;
			}
			
			try
			{
				// The marker's presence is tested case-insensitively, and the value is read as the
				// 9 characters after it with any ';' removed. Example: wimsesid=12345678; path
				// reads 12345678; and keeps 12345678. A reply without the marker counts as a
				// failed login and clears risessionid.
				if (response.ToUpper().Contains("wimsesid=".ToUpper()))
				{
					winSessionID = response.Substring(response.IndexOf("wimsesid=") + "wimsesid=".Length, 9);
					winSessionID = winSessionID.Replace(";", "");
					this._trace.Write("Login: wimsesid: " + winSessionID);
				}
				else
				{
					this._trace.Write("Login: falhou ao obter wimsesid, login parece incorreto...");
					riseSessionID = "";
					this._trace.Write("Login: risessionid setado para vaziu");
					winSessionID = "--";
					this._trace.Write("Login: wimsesid setado para " + winSessionID + ", retornando false...");
					return false;
				}
			}
			catch (Exception ex)
			{
				winSessionID = "--";
				this._trace.Write("Login: falhou ao obter wimsesid, response: " + response);
				this._trace.Write("Erro: " + ex.ToString());
				return false;
			}
			
			// After both IDs are extracted, this test on their characters alone decides the return
			// value.
			if ((riseSessionID.ToLower().Contains("n") && winSessionID.ToLower().Contains("n")) || winSessionID.ToLower().Contains("k"))
			{
				this._trace.Write("Login: variáveis de sessão inválidas...");
				return false;
			}
			else
			{
				return true;
			}
		}
	}
}
