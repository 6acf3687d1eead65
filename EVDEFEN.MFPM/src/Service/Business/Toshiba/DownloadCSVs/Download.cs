/*
 * Downloads one CSV export from a device's admin web interface over port 8080, with each export
 * kind supplied by a subclass. Collect calls the subclass's RefreshCSV once, then calls
 * ProcessDownload up to 60 times while the device answers ping. The other public methods are
 * helpers for those overrides: GetPacketToRefresh and GetResponse build raw HTTP requests through
 * Session.Communication, GetLinkToDownloadCSV finds the file link in a page, and DownloadFile
 * saves it. Session supplies the IP, serial number and SESSID cookie. Info collects the link,
 * destination, error text, try count and result, and is written without null checks, so Session,
 * Info, Trace and PathToSave must be set first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace EVDEFEN.MFPM.Service.Business.Toshiba.DownloadCSVs
{
    /// <summary>
    /// Base class for one CSV export kind. Collect asks the device to rebuild the file
    /// (RefreshCSV), then tries ProcessDownload up to 60 times, about one second apart.
    /// </summary>
    public abstract class Download
    {
        #region PRIVATE VARs...

        /// <summary>
        /// Read only by WaitForRefreshCSV, once per second, so clearing it through IsListing ends
        /// that wait at the next check.
        /// </summary>
        private bool _isListening;
        private string _pathToSave;

        private SessionManager _session;
        private Info _info;

        private EVDEFEN.Commons.Core.TraceControl.Trace _trace;
        private AutoResetEvent _autoEvent;

        string _device_CSV_Link;
        string _device_CSV_HTML;

        /// <summary>
        /// Returning false makes Collect stop before any download try. The page text returned
        /// through pageHTML is passed unchanged to every ProcessDownload call.
        /// </summary>
        public abstract bool RefreshCSV(ref string pageHTML);
        /// <summary>
        /// Collect passes the same inCreatingFile variable to every try, starting at false, so an
        /// override can carry state from one try to the next. Returning true ends the retry loop as
        /// a success.
        /// </summary>
        public abstract bool ProcessDownload(string pageHTML, ref bool inCreatingFile);

        #endregion

        #region PROPRIETY VARS...
        public Info Info { get { return _info; } set { _info = value; } }
        public EVDEFEN.Commons.Core.TraceControl.Trace Trace { get { return _trace; } set { _trace = value; } }
        public bool IsListing { get { return _isListening; } set { _isListening = value; } }

        public string PathToSave { get { return _pathToSave; } set { _pathToSave = value; } }
        public SessionManager Session { get { return _session; } set { _session = value; } }

        #endregion       


        #region FUNCS...

        /// <summary>
        /// Waits up to 15 s for the device to rebuild the CSV, checking once per second. IsListing
        /// only holds the value copied in the constructor, so a caller cannot stop the wait early
        /// unless it sets the property.
        /// </summary>
        public virtual void WaitForRefreshCSV()
        {
            // If the flag is already false on entry, this returns without sleeping. Otherwise it
            // makes at most 15 checks, so the wait is at most about 15 s.
            for (int i = 0; i < 15; i++)
            {
                if(!_isListening) { return; }
                System.Threading.Thread.Sleep(1000);
            }
        }


        /// <summary>
        /// Both sides are upper case, so any casing of the two error texts matches, such as
        /// "TopAccess Error Page".
        /// </summary>
        public virtual bool IsResponseOk(string response)
        {
            // A null response throws here before the empty check runs. Only the two known device
            // error pages, or an empty body, count as failure.
            string resposesString = response.ToUpper();

            if (string.IsNullOrEmpty(resposesString) ||
                resposesString.Contains("TOPACCESS ERROR PAGE") ||
                resposesString.Contains("CGI PARAMETER NOT FOUND")) { return false; }

            return true;
        }

        /// <summary>
        /// Returns true only when GetCSV1 or GetCSV2 leaves a file at the built destination. An
        /// empty link returns false before any folder is made.
        /// </summary>
        public virtual bool DownloadFile(string link, string prefix)
        {
            bool ret = false;
            Trace.Write("DownloadFile()");

            if (string.IsNullOrEmpty(link))
            {
                Trace.Write("link nulo");
                return ret;
            }

            // Files go under PathToSave\SerialNumber. CreateDirectory failing is only traced, and
            // the later write will then throw.
            string path = Path.Combine(_pathToSave, Session.SerialNumber);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);

                if (Directory.Exists(path)) { Trace.Write("diretório criado " + path); }
                else { Trace.Write("não criou o diretório " + path); }
            }

            // The file name is "<ticks>-<ip>-<serial><prefix><yyyyMMdd_HHmmss>.csv". With prefix
            // "_print_" it becomes "<ticks>-<ip>-<serial>_print_<stamp>.csv". The tick count keeps
            // names apart when two downloads fall in the same second. The clock is read separately
            // for the ticks and for the stamp.
            StringBuilder filePath = new StringBuilder(path);
            filePath.Append(Path.DirectorySeparatorChar);
            filePath.Append(DateTime.Now.Ticks.ToString() + "-");
            filePath.Append(_session.IPAddress + "-" + Session.SerialNumber);
            filePath.Append(prefix);
            filePath.Append(DateTime.Now.ToString("yyyyMMdd_HHmmss"));
            filePath.Append(".csv");

            string fileDestinyPath = filePath.ToString();

            Trace.Write("fileDestinyPath " + fileDestinyPath);
            Trace.Write("link = " + link);

            // Link and destination are recorded before either attempt, so Info holds them even
            // when both attempts fail.
            _info.Link = link;
            _info.Destiny = fileDestinyPath;

            Trace.Write("Tentando baixar o CSV GetCSV1");
            // GetCSV1 accepts only bodies containing a "JobID" column. GetCSV2 is tried next and
            // writes whatever the link returns, with proxy settings applied.
            ret = GetCSV1(link, fileDestinyPath);
            if(!ret)
            {
                Trace.Write("Falhou com GetCSV1");
                Trace.Write("Tentando baixar o CSV GetCSV2");
                ret = GetCSV2(link, fileDestinyPath);
                if (!ret) { Trace.Write("Falhou"); } 
            }
            
            return ret;
        }

        private bool GetCSV1(string link, string fileDestinyPath)
        {
            Trace.Write("Iniciando");

            bool ret = false;
            try
            {
                using (var client = new WebClient())
                {
                    // This client ignores the configured proxy.
                    string webRsponse = client.DownloadString(link);
                    // The column name may appear anywhere in the body and in any case. An HTML
                    // page without it writes no file, so the File.Exists check below returns false
                    // and DownloadFile goes on to GetCSV2.
                    if (webRsponse.IndexOf("JobID", StringComparison.InvariantCultureIgnoreCase) != -1)
                    {
                        File.WriteAllText(fileDestinyPath, webRsponse, Encoding.Default);
                    }
                    else
                    {
                        Trace.Write("Não encontrado a coluna JobID no html: [" + webRsponse + "]");
                    }
                }

                // Success is judged only by the file being present after the attempt.
                if(File.Exists(fileDestinyPath)) { Trace.Write("Arquivo baixado"); ret = true; }
                else { Trace.Write("Arquivo não baixado"); }
            }
            catch (Exception x)
            {
                // On an exception the error text goes to Info. If GetCSV2 then fails too, its
                // error replaces this one.
                _info.DownLoaded = false;
                _info.ErrorMessage = x.ToString();
                Trace.Write("Ocorreu um erro: [" + x.ToString() + "]");
                Trace.Write("");
            }

            return ret;
        }

        private bool GetCSV2(string link, string fileDestinyPath)
        {
            Trace.Write("Iniciando");

            bool ret = false;

            try
            {
                using (var client = new WebClient())
                {
                    EVDEFEN.Commons.SettingsMFPM.Settings_MFPM settings = EVDEFEN.Commons.SettingsMFPM.Settings_MFPM.Instance;
                    // Without UseProxySystem the client keeps its default proxy behaviour.
                    if (settings.UseProxySystem)
                    {
                        if (settings.UseIEProxySystem)
                        {
                            // The IE-proxy option builds a WebProxy with no address and gives it
                            // the process's default credentials.
                            WebProxy px = new WebProxy();
                            px.UseDefaultCredentials = true;
                            px.Credentials = CredentialCache.DefaultCredentials;
                            client.Proxy = px;
                        }
                        else
                        {
                            // The explicit proxy takes its host and port from settings, and login
                            // credentials are attached only when ProxyNeedCredentials is set.
                            IWebProxy proxy = new WebProxy(settings.ProxyAddress, settings.ProxyPort);
                            if (settings.ProxyNeedCredentials)
                            {
                                NetworkCredential networkCredential = new NetworkCredential(settings.ProxyLogin,
                                    settings.ProxyPassword);

                                proxy.Credentials = networkCredential;
                            }

                            client.Proxy = proxy;
                        }
                    }

                    Trace.Write("Download iniciado");
                    Trace.Write("[fileDestinyPath]: " + fileDestinyPath);
                    Trace.Write("[link]: " + link);

                    // Unlike GetCSV1, this writes whatever body the link returns, with no check of
                    // its content.
                    client.DownloadFile(link, fileDestinyPath);

                    Trace.Write("Download terminado");

                    if (File.Exists(fileDestinyPath))
                    {
                        Trace.Write("Arquivo baixado");

                        try
                        {
                            Trace.Write("[////////////////////////////////////////////////////////////////////////////]");
                            Trace.Write("[DADOS DO ARQUIVO]");

                            // The whole CSV is copied into the trace, and read errors are ignored,
                            // so a trace failure never fails the download.
                            string[] lines = System.IO.File.ReadAllLines(@fileDestinyPath);
                            foreach (string line in lines)
                            {
                                Trace.Write(line);
                            }
                            Trace.Write("[/DADOS DO ARQUIVO]");
                            Trace.Write("[////////////////////////////////////////////////////////////////////////////]");
                        }
                        catch (Exception)
                        {

                        }
                        ret = true;
                    }
                    else
                    {
                        Trace.Write("Arquivo não baixado");
                    }
                }
            }
            catch (Exception x)
            {
                _info.DownLoaded = false;
                _info.ErrorMessage = x.ToString();

                Trace.Write("Ocorreu um erro: [" + x.ToString() + "]");
                Trace.Write("");
            }

            return ret;
        }

        /// <summary>
        /// Builds the POST that makes the device regenerate an export. The command is the form
        /// body, e.g. "CREATE=Print", with Content-Length 12.
        /// </summary>
        public virtual List<byte> GetPacketToRefresh(string command)
        {
            Trace.Write("GetPacketToRefresh()");

            // Each header goes through AddToPacket in order. The body comes after the line passed
            // with true, which matches the way the other request builders use that flag.
            List<byte> allPacket = new List<byte>();
            _session.Communication.AddToPacket(ref allPacket,
                "POST /ADMIN/MAINT/ExportClear HTTP/1.1", false);

            _session.Communication.AddToPacket(ref allPacket,
                "Referer: http://" + _session.IPAddress +
                ":8080/TopAccess/Administrator/Maintenance/Export/List.htm", false);

            _session.Communication.AddToPacket(ref allPacket, "Host: " + _session.IPAddress + ":8080", false);
            _session.Communication.AddToPacket(ref allPacket, "Connection: Keep-Alive", false);
            _session.Communication.AddToPacket(ref allPacket, "Cache-Control: no-cache", false);
            _session.Communication.AddToPacket(ref allPacket,
                "Cookie: USRNAME=; DMNNAME=; PASSWORD=; SESSID=" + _session.SessionID, false);
            // The length is a char count. It equals the byte count for ASCII commands such as the
            // ones in EnumSearchTags.
            _session.Communication.AddToPacket(ref allPacket, "Content-Length: " + command.Length.ToString(), true);
            _session.Communication.AddToPacket(ref allPacket, command, false);

            return allPacket;
        }

        /// <summary>
        /// Stops early without retrying if the device stops answering ping. Info.SourceHTML always
        /// ends up holding the list page.
        /// </summary>
        public virtual bool Collect()
        {
            Trace.Write("Collect()");
            string pageHTML = string.Empty;
            if(!RefreshCSV(ref pageHTML))
            {
                Trace.Write("Saindo");
                return false;
            }

            Trace.Write("[HTML - pageHTML]");
            Trace.Write(pageHTML);
            Trace.Write("[/HTML - pageHTML]");
            Trace.Write("[/////////////////////////////////////////////////////////////]");

            bool ret = false;            

            bool inCreatingFile = false;
            
            // Only a failed try decrements the count, and each one sleeps 1 s. The loop therefore
            // spends about 60 s in sleeps at most, plus the time taken by pings and
            // ProcessDownload.
            int triesToCatch = 60;
            int maxTrys = triesToCatch;

            while (triesToCatch > 0)
            {
                Trace.Write("-----------------------------------------------------------------------");

                // The device is pinged before every try. A failed ping leaves the loop at once, so
                // ret stays false and the remaining tries are skipped.
                if (EVDEFEN.Commons.Core.Core.Instance.Network.DoPing(_session.IPAddress))
                {
                    // Shows the attempt number as 1..60, e.g. the third pass prints 3.
                    Trace.Write("Tentativa de coletar número " + (Math.Abs(triesToCatch - maxTrys) + 1).ToString());
                    if (!ProcessDownload(pageHTML, ref inCreatingFile))
                    {
                        // This is the only increment here, and this method does not reset the
                        // count, so it adds up across calls that share the same Info.
                        _info.TryesDownload++;
                        System.Threading.Thread.Sleep(1000);
                        Trace.Write("-----------------------------------------------------------------------");
                        triesToCatch--;
                        continue;
                    }

                    // This is the only place where DownLoaded becomes true.
                    _info.DownLoaded = true;
                    ret = true;
                    System.Threading.Thread.Sleep(2);
                    Trace.Write("-----------------------------------------------------------------------");
                    break;
                }
                else
                {
                    Trace.Write("Não pingou... saindo...");
                    Trace.Write("-----------------------------------------------------------------------");
                    break;
                }
            }

            _info.SourceHTML = pageHTML;

            return ret;

        }

        public virtual string GetLinkToDownloadCSV(string pageHTML, string tagToSearch)
        {
            Trace.Write("GetLinkToDownloadCSV()");

            if(string.IsNullOrEmpty(pageHTML)) { return string.Empty; }

            string link = string.Empty;

            // Positions found in the lowercase copy are used on the original string, because
            // lowering keeps each character at the same index. The leading '/' makes the tag match
            // only at the start of a path segment.
            int pos = pageHTML.ToLower().IndexOf("/" + tagToSearch.ToLower());
            if (pos >= 0) //pos is the first position of the character that we want.
            {
                // The loop stops at index 1, so a quote at index 0 is never found and pos stays at
                // the '/'.
                for (int i = pos; i > 0; i--)
                {
                    char ch = pageHTML[i];
                    if (ch == '\"')
                    {
                        pos = i; //Store the position of that character.
                        pos++;
                        break;
                    }
                }

                // This takes the rest of the page from pos but leaves out its last character. Only
                // the part before ".csv" is kept below.
                string tag = pageHTML.Substring(pos, pageHTML.Length - pos - 1);

                // The match ignores case, and a missing ".csv" makes Substring throw because
                // IndexOf returns -1.
                int endPosCsv = tag.IndexOf(".csv", StringComparison.OrdinalIgnoreCase);

                string s = tag.Substring(0, endPosCsv);

                // The extension is always written as ".CSV", whatever case the page used.
                link = "http://" + _session.IPAddress + ":8080" + s + ".CSV";

                _info.Link = link;

                return link;
            }

            return string.Empty;
        }

        /// <summary>
        /// url must be the full request line, e.g. "GET /path HTTP/1.1". On a send failure the
        /// empty response is returned and the error is recorded in Info.
        /// </summary>
        public virtual string GetResponse(string url, string refer)
        {
            Trace.Write("GetResponse()");

            List<byte> allPacket = new List<byte>();
            // The caller's request line comes first. The cookie line ends the headers, and no body
            // follows.
            _session.Communication.AddToPacket(ref allPacket, url, false);
            _session.Communication.AddToPacket(ref allPacket, "Referer: http://" + _session.IPAddress + ":8080/" + refer, false);
            _session.Communication.AddToPacket(ref allPacket, "Host: " + _session.IPAddress + ":8080", false);
            _session.Communication.AddToPacket(ref allPacket, "Cookie: USRNAME=; DMNNAME=; PASSWORD=; SESSID=" + _session.SessionID, true);

            string responseStr = string.Empty;
            string errorStr = string.Empty;
            try
            {
                // errorStr is not used after the call. The returned text is the raw response as
                // SendPacket produced it.
                _session.Communication.SendPacket(allPacket.ToArray(), _session.IPAddress, 8080, out responseStr, out errorStr);
            }
            catch(Exception x)
            {
                _info.DownLoaded = false;
                _info.ErrorMessage = x.ToString();

                // If SendPacket throws, responseStr holds whatever SendPacket set before the
                // throw, or else its empty start value. The same value is returned to the caller.
                _info.SourceHTML = responseStr;

                Trace.Write("[FALHA NA COMUNICAÇÃO]");
                Trace.Write(x.ToString());
            }

            return responseStr;
        }
        #endregion
    }
}
