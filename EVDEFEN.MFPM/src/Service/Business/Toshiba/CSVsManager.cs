/*
 * Logs into a printer's web console, downloads up to six kinds of CSV export into a local folder
 * and, when the print export was downloaded, asks the printer to clear the exported logs. Callers
 * build the manager with the save folder, pick the kinds with SetDesiredCSVs, set address and
 * credentials with SetSessionValues, and then call StartCollect, which runs the whole collection
 * on the calling thread before returning. Each kind is fetched by its own Download subclass that
 * shares the session and save folder. Its Info result is stored in a DownloadStatusInfo and passed
 * to the percent callback, and a successful download allows the matching clear request. The
 * _isListening flag, cleared by StopCollect, is checked between stages and ends the run early
 * without calling the complete callback.
 */
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.MFPM.PrintersControl.Printers;
using EVDEFEN.MFPM.Service.Business.Toshiba.DownloadCSVs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;


namespace EVDEFEN.MFPM.Service.Business.Toshiba
{
    /// <summary>
    /// An instance holds the session, address, counters and per-kind flags for one printer run, so
    /// each printer needs its own instance.
    /// </summary>
    public class CSVsManager
    {
        /// <summary>
        /// Called with the DownloadStatusInfo at the end of a run, after a failed login and after a
        /// caught exception, but not when the run stops through _isListening.
        /// </summary>
        private DownloadCompleteCalback _completeCalback;
        public delegate void DownloadCompleteCalback(DownloadStatusInfo downloadStatusInfo);

        /// <summary>
        /// Receives either the login failure message or the full text of a caught exception.
        /// </summary>
        private DownloadErrorCalback _errorCalback;
        public delegate void DownloadErrorCalback(String errorMessage);

        /// <summary>
        /// Receives the progress value from CalcPercent together with the Info of the kind that
        /// just finished.
        /// </summary>
        private PercentChangedCalback _percentCalback;
        public delegate void PercentChangedCalback(Int32 value, Info info);
        

        /// <summary>
        /// _rootTrace and _printer are set by StartCollect and are read only to log that the
        /// printer ended when a cancel check fires.
        /// </summary>
        private Trace _rootTrace;
        private Printer _printer;

        /// <summary>
        /// Replaced with a new instance at the start of every CollectCSVsThread, so results never
        /// carry over between runs.
        /// </summary>
        private DownloadStatusInfo _downloadStatusInfo;

        /// <summary>
        /// Incremented once per kind processed in CalcPercent, whether or not its download
        /// succeeded, and only while percent reporting is on.
        /// </summary>
        public Int32 TotalFilesCollected
        {
            get { return _totalCollected; }            
        }    

        /// <summary>
        /// Created by SetSessionValues. Login, logout and the SESSID cookie in every clear request
        /// all depend on it, so SetSessionValues must run before StartCollect.
        /// </summary>
        private SessionManager _session;        

        /// <summary>
        /// Stays false until StartCollect, so CalcPercent changes no counters and makes no callback
        /// before a run starts.
        /// </summary>
        private Boolean _returnPercentChange;
        
        /// <summary>
        /// The _enable* flags record which kinds the caller asked for. They decide both which
        /// downloads run and which clear requests are tried.
        /// </summary>
        private Boolean _enablePrint;
        private Boolean _enableScan;
        private Boolean _enableFaxTX;
        private Boolean _enableFaxRX;
        private Boolean _enableUser;
        private Boolean _enableDept;

        /// <summary>
        /// Folder that every Download subclass writes into. The constructor creates it if it does
        /// not exist.
        /// </summary>
        private String _pathToSave;

        /// <summary>
        /// _totalToCollect is the fixed denominator, _leftToCollect counts down, and
        /// _totalCollected counts up. All three change only in SetDesiredCSVs and CalcPercent.
        /// </summary>
        private Int32 _totalToCollect;
        private Int32 _leftToCollect;
        private Int32 _totalCollected;

        private String _ipAddress;
        private String _serialNumber;
        private String _login;
        private String _password;
                
        /// <summary>
        /// Cancel flag. It is passed by reference into each downloader and read between every stage
        /// of CollectCSVsThread.
        /// </summary>
        private Boolean _isListening;

        private Trace _trace;

        /// <summary>
        /// The _download* flags hold each kind's Info.DownLoaded from the last run. A true value is
        /// what lets the matching Delete method send its clear request.
        /// </summary>
        private Boolean _downloadPrint = false ;
        public Boolean DownloadPrint
        {
            get { return _downloadPrint; }
        }

        private Boolean _downloadScan = false ;
        public Boolean DownloadScan
        {
            get { return _downloadScan; }
        }

        private Boolean _downloadFaxTX = false ;
        public Boolean DownloadFaxTX
        {
            get { return _downloadFaxTX; }
        }

        private Boolean _downloadFaxRX = false ;
        public Boolean DownloadFaxRX
        {
            get { return _downloadFaxRX; }
        }

        private Boolean _downloadUser = false ;
        public Boolean DownloadUser
        {
            get { return _downloadUser; }
        }

        private Boolean _downloadDept = false;
        public Boolean DownloadDept
        {
            get { return _downloadDept; }
        }


        /// <summary>
        /// Adiciona as configurações iniciais:
        /// Configura os desejos de CSVs a serem coletados
        /// Define se terá retorno de porcentagem para a UI
        /// </summary>
        /// <param name="isListening">Valor inicial; StopCollect para a execução</param>
        /// <param name="pathToSave">Caminho onde será salvo os arquivos coletados</param>
        public CSVsManager(ref Boolean isListening, String pathToSave, Trace trace)
        {
            // Only the current value of isListening is copied into the field, so later changes to
            // the caller's variable are not seen and stopping goes through StopCollect.
            _isListening = isListening;

            _downloadPrint = false;
            _downloadScan = false;
            _downloadFaxTX = false;
            _downloadFaxRX = false;
            _downloadUser = false;
            _downloadDept = false;
            
            _trace = trace;

            _totalToCollect = 0;
            _leftToCollect = 0;
            _totalCollected = 0;

            _returnPercentChange = false;
            _pathToSave = pathToSave;
            

            // Directory.CreateDirectory also creates any missing parent folders, and its creation
            // is recorded in the trace.
            if (!Directory.Exists(_pathToSave))
            {
                Directory.CreateDirectory(_pathToSave);
                _trace.Write("CreateDirectory " + _pathToSave);
            }
                 
        }


        /// <summary>
        /// Configura os desejos de CSVs a serem coletados
        /// </summary>
        /// <param name="downloadPrintCSV">True para coletar, false para ignorar</param>
        /// <param name="downloadScanCSV">True para coletar, false para ignorar</param>
        /// <param name="downloadFaxTXCSV">True para coletar, false para ignorar</param>
        /// <param name="downloadFaxRXCSV">True para coletar, false para ignorar</param>
        /// <param name="downloadUserTXCSV">True para coletar, false para ignorar</param>
        /// <param name="downloadDeptCSV">True para coletar, false para ignorar</param>
        public void SetDesiredCSVs(Boolean downloadPrintCSV, Boolean downloadScanCSV, Boolean downloadFaxTXCSV, Boolean downloadFaxRXCSV,Boolean downloadUserTXCSV, Boolean downloadDeptCSV)
        {
            // Each enabled kind adds one to _leftToCollect. For example, enabling print, scan and
            // dept adds 3, and _totalToCollect is then set to 3 as the denominator for
            // CalcPercent.
            _enablePrint = downloadPrintCSV;
            if (_enablePrint)
                _leftToCollect++;

            _enableScan = downloadScanCSV;
            if (_enableScan)
                _leftToCollect++;

            _enableFaxTX = downloadFaxTXCSV;
            if (_enableFaxTX)
                _leftToCollect++;

            _enableFaxRX = downloadFaxRXCSV;
            if (_enableFaxRX)
                _leftToCollect++;

            _enableUser = downloadUserTXCSV;
            if (_enableUser)
                _leftToCollect++;


            _enableDept = downloadDeptCSV;
            if (_enableDept)
                _leftToCollect++;

            // The total is taken only after all six checks, so it matches the number of
            // CalcPercent calls that a full uncancelled run makes.
            _totalToCollect = _leftToCollect;
        }

       
        /// <summary>
        /// Incia execução da coleta
        /// </summary>
        /// <param name="complete">Callback chamado quando finaliza a coleta</param>
        /// <param name="error">Callback chamado quando ocorre um erro não tratado</param>
        /// <param name="percent">Callback chamado quando incrementa a porcentagem</param>
        public void StartCollect(Printer printer, Trace rootTrace, DownloadCompleteCalback complete, DownloadErrorCalback error, PercentChangedCalback percent)
        {
            // The callbacks are invoked directly without null checks, so all three delegates must
            // be supplied.
            _completeCalback = complete;
            _errorCalback = error;
            _percentCalback = percent;
            // Percent reporting turns on here, so counters only move during a started run.
            _returnPercentChange = true;

            _rootTrace = rootTrace;
            _printer = printer;
            
            // Called directly rather than on a new thread, so StartCollect blocks until
            // collection, clearing and logout finish or the run stops.
            CollectCSVsThread();
        }

        
        /// <summary>
        /// Faz o programa parar a execução após concluir o arquivo atual
        /// </summary>

        public void StopCollect()
        {
            // Takes effect only at the next cancel check or inside a downloader that reads the
            // shared flag, so the current step finishes first.
            _isListening = false;
        }


        /// <summary>
        /// Inicia a recopilação dos CSVs
        /// </summary>
        private void CollectCSVsThread()
        {
            _trace.Write("Início");

            try
            {
                // A fresh status object starts with a default Info for every kind, so the complete
                // callback always receives six non-null entries.
                _downloadStatusInfo = new DownloadStatusInfo();
                

                _trace.Write("Login");
                String messageError = String.Empty;
                // On a failed login, the error callback gets the session's message and the
                // complete callback gets the empty status. The method then returns without trying
                // any download or logout.
                if (!_session.Login(_login, _password, ref messageError))
                {
                    _trace.Write("falhou no login...");
                    _errorCalback(messageError);
                    _completeCalback(_downloadStatusInfo);
                    return;
                }
                _trace.Write("ok");

                #region Check Thread Cancel

                // Each cancel check returns after logging to the root trace. No complete or error
                // callback is made, so the caller learns of the stop only through its own flag.
                if (!_isListening)
                {
                    _rootTrace.Write("Impressora " + _printer.IpAddress + " concluída");
                    return;
                }

                #endregion


                

                _trace.Write("coletar os CSVs");
                // Runs each requested download in order and fills _downloadStatusInfo and the
                // _download* flags that the clear step reads next.
                CollectCSVsProcess();
                _trace.Write("ok");


                #region Check Thread Cancel

                if (!_isListening)
                {
                    _rootTrace.Write("Impressora " + _printer.IpAddress + " concluída");
                    return;
                }

                #endregion

                // Whether any clear request is sent depends only on the print result. Each Delete
                // method then checks its own kind's flag as well.
                if (_downloadStatusInfo.Print.DownLoaded)
                {
                    _trace.Write("Conseguiu baixar o arquivo CSV, limpar log que ficou na impressora");
                    ClearOnPrinterCSV();
                    _trace.Write("ok");
                }
                else
                {
                    _trace.Write("Não conseguiu baixar o arquivo CSV, então não envia o clear...");
                }



                #region Check Thread Cancel

                if (!_isListening)
                {
                    _rootTrace.Write("Impressora " + _printer.IpAddress + " concluída");
                    return;
                }

                #endregion

                _trace.Write("Logout");
                // Logout runs only on the normal path. A failed login or a thrown exception skips
                // it.
                _session.Logout();
                _trace.Write("ok");

                #region Check Thread Cancel

                if (!_isListening)
                {
                    _rootTrace.Write("Impressora " + _printer.IpAddress + " concluída");
                    return;
                }

                #endregion

                 // Reached only when no cancel check fired, so a complete callback here means
                 // login, downloads, clearing and logout all ran.
                 _completeCalback(_downloadStatusInfo);
            }
            catch (Exception e)
            {
                // Any exception from login, download, clearing or logout lands here. The error
                // callback and then the complete callback get the partial status, unless a cancel
                // check stops it first.
                _trace.Write("Exception" );

                #region Check Thread Cancel

                if (!_isListening)
                {
                    _rootTrace.Write("Impressora " + _printer.IpAddress + " concluída");
                    return;
                }

                #endregion

                _errorCalback(e.ToString());

                #region Check Thread Cancel

                if (!_isListening)
                {
                    _rootTrace.Write("Impressora " + _printer.IpAddress + " concluída");
                    return;
                }

                #endregion

                _completeCalback(_downloadStatusInfo);
            }
        }

        /// <summary>
        /// Inicia uma requisição (POST) para limpar o log coletado
        /// </summary>
        private void ClearOnPrinterCSV()
        {
            // Each requested kind gets its clear call, and each Delete method returns early unless
            // that kind was actually downloaded in this run.
            if (_enablePrint)
                DeletePagePrintJobsList();

            if (_enableScan)
                DeletePageScanJobsList();

            if (_enableFaxTX)
                DeletePageFaxSendedJobsList();

            if (_enableFaxRX)
                DeletePageFaxReceivedJobsList();

            if (_enableUser) { }

            if (_enableDept)
                DeletePageDeptJobsList();
        }

        private void DeletePageDeptJobsList()
        {
            if (!_downloadDept)
                return;
        }

        /// <summary>
        /// Posts CLEAR=FaxRx to the console's ExportClear page using the current session cookie. It
        /// runs only when the received-fax export was downloaded.
        /// </summary>
        private void DeletePageFaxReceivedJobsList()
        {
            if (!_downloadFaxRX)
                return;

            #region HttpRequest

            // The request is written as raw HTTP/1.1 bytes and not through an HTTP client, so
            // every header line and line break is built by hand below.
            Byte[] POST = System.Text.Encoding.UTF8.GetBytes("POST /ADMIN/MAINT/ExportClear HTTP/1.1");
            Byte[] Accept = System.Text.Encoding.UTF8.GetBytes("Accept: image/gif, image/jpeg, image/pjpeg, image/pjpeg, application/x-shockwave-flash, application/vnd.ms-excel, application/vnd.ms-powerpoint, application/msword, application/x-silverlight, application/x-ms-application, application/x-ms-xbap, application/vnd.ms-xpsdocument, application/xaml+xml, application/x-silverlight-2-b1, */*");
            // Host and Referer both use _ipAddress on port 8080, the same port SendPacket connects
            // to.
            Byte[] Referer = System.Text.Encoding.UTF8.GetBytes("Referer: http://" + _ipAddress + ":8080/TopAccess/Administrator/Maintenance/Export/List.htm");
            Byte[] AcceptLanguage = System.Text.Encoding.UTF8.GetBytes("Accept-Language: pt-br");
            Byte[] UserAgent = System.Text.Encoding.UTF8.GetBytes("User-Agent: Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 5.1; Trident/4.0; .NET CLR 1.1.4322; .NET CLR 2.0.50727; FDM; .NET CLR 3.0.04506.648; .NET CLR 3.5.21022; .NET CLR 3.0.4506.2152; .NET CLR 3.5.30729)");
            Byte[] ContentType = System.Text.Encoding.UTF8.GetBytes("Content-Type: application/x-www-form-urlencoded");
            Byte[] UACPU = System.Text.Encoding.UTF8.GetBytes("UA-CPU: x86");
            Byte[] AcceptEncoding = System.Text.Encoding.UTF8.GetBytes("Accept-Encoding: gzip, deflate");
            Byte[] Host = System.Text.Encoding.UTF8.GetBytes("Host: " + _ipAddress + ":8080");
            Byte[] ContentLength = null;
            Byte[] Connection = System.Text.Encoding.UTF8.GetBytes("Connection: Keep-Alive");
            Byte[] CacheControl = System.Text.Encoding.UTF8.GetBytes("Cache-Control: no-cache");
            // The user, domain and password cookies are sent empty. Only SESSID carries the
            // session from the earlier login.
            Byte[] Cookie = System.Text.Encoding.UTF8.GetBytes("Cookie: USRNAME=; DMNNAME=; PASSWORD=; SESSID=" + _session.SessionID);
            Byte[] Body = System.Text.Encoding.UTF8.GetBytes("CLEAR=FaxRx");

            // The length is the UTF-8 byte count of the body. For example, "CLEAR=FaxRx" is 11
            // bytes, giving "Content-Length: 11", which must match exactly for the server to read
            // the whole body.
            ContentLength = System.Text.Encoding.UTF8.GetBytes("Content-Length: " + Body.Length.ToString());

            List<Byte> data = new List<byte>();

            foreach (Byte b in POST) data.Add(b);
            // Bytes 13 and 10 are CR LF, which ends each HTTP header line.
            data.Add(13); data.Add(10);
            foreach (Byte b in Accept) data.Add(b);
            data.Add(13); data.Add(10);
            foreach (Byte b in Referer) data.Add(b);
            data.Add(13); data.Add(10);
            foreach (Byte b in AcceptLanguage) data.Add(b);
            data.Add(13); data.Add(10);
            foreach (Byte b in ContentType) data.Add(b);
            data.Add(13); data.Add(10);
            foreach (Byte b in UACPU) data.Add(b);
            data.Add(13); data.Add(10);
            foreach (Byte b in AcceptEncoding) data.Add(b);
            data.Add(13); data.Add(10);
            foreach (Byte b in UserAgent) data.Add(b);
            data.Add(13); data.Add(10);
            foreach (Byte b in Host) data.Add(b);
            data.Add(13); data.Add(10);
            foreach (Byte b in ContentLength) data.Add(b);
            data.Add(13); data.Add(10);
            foreach (Byte b in Connection) data.Add(b);
            data.Add(13); data.Add(10);
            foreach (Byte b in CacheControl) data.Add(b);
            data.Add(13); data.Add(10);
            foreach (Byte b in Cookie) data.Add(b);
            data.Add(13); data.Add(10);
            // The second CR LF makes the blank line that separates headers from the body, as HTTP
            // requires.
            data.Add(13); data.Add(10);
            foreach (Byte b in Body) data.Add(b);
            #endregion

            String response;
            String contentResponse;
            try
            {
                Communication comm = new Communication();
                // SendPacket returns the response head and content separately. Only the head is
                // examined.
                comm.SendPacket(data.ToArray(), _ipAddress, 8080, out response, out contentResponse);

                // Success means the status text appears after the start of the response, for
                // example at index 9 in "HTTP/1.1 301 Moved Permanently". A missing text (-1) or a
                // match at index 0 throws.
                if (response.IndexOf("301 Moved Permanently") <= 0)
                {
                    throw new Exception("301 Moved Permanently");
                }
            }
            catch (Exception e)
            {

                // Failures are logged and swallowed, so a failed clear never reaches the error
                // callback and the run goes on to the next kind and logout.
                String message = "HttpProvider::DeletePagePrintJobsList, falhando ao limpar arquivo da impressora: " + _ipAddress;
                _trace.Write(message + " Detalhes: " + e.ToString());
            }
        }

        /// <summary>
        /// Builds the same request as DeletePageFaxReceivedJobsList but posts CLEAR=FaxTx. It runs
        /// only when the sent-fax export was downloaded.
        /// </summary>
        private void DeletePageFaxSendedJobsList()
        {
            if (!_downloadFaxTX)
                return;


            #region HttpRequest

            Byte[] POST = System.Text.Encoding.UTF8.GetBytes("POST /ADMIN/MAINT/ExportClear HTTP/1.1");
            Byte[] Accept = System.Text.Encoding.UTF8.GetBytes("Accept: image/gif, image/jpeg, image/pjpeg, image/pjpeg, application/x-shockwave-flash, application/vnd.ms-excel, application/vnd.ms-powerpoint, application/msword, application/x-silverlight, application/x-ms-application, application/x-ms-xbap, application/vnd.ms-xpsdocument, application/xaml+xml, application/x-silverlight-2-b1, */*");
            Byte[] Referer = System.Text.Encoding.UTF8.GetBytes("Referer: http://" + _ipAddress + ":8080/TopAccess/Administrator/Maintenance/Export/List.htm");
            Byte[] AcceptLanguage = System.Text.Encoding.UTF8.GetBytes("Accept-Language: pt-br");
            Byte[] UserAgent = System.Text.Encoding.UTF8.GetBytes("User-Agent: Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 5.1; Trident/4.0; .NET CLR 1.1.4322; .NET CLR 2.0.50727; FDM; .NET CLR 3.0.04506.648; .NET CLR 3.5.21022; .NET CLR 3.0.4506.2152; .NET CLR 3.5.30729)");
            Byte[] ContentType = System.Text.Encoding.UTF8.GetBytes("Content-Type: application/x-www-form-urlencoded");
            Byte[] UACPU = System.Text.Encoding.UTF8.GetBytes("UA-CPU: x86");
            Byte[] AcceptEncoding = System.Text.Encoding.UTF8.GetBytes("Accept-Encoding: gzip, deflate");
            Byte[] Host = System.Text.Encoding.UTF8.GetBytes("Host: " + _ipAddress + ":8080");
            Byte[] ContentLength = null;
            Byte[] Connection = System.Text.Encoding.UTF8.GetBytes("Connection: Keep-Alive");
            Byte[] CacheControl = System.Text.Encoding.UTF8.GetBytes("Cache-Control: no-cache");
            Byte[] Cookie = System.Text.Encoding.UTF8.GetBytes("Cookie: USRNAME=; DMNNAME=; PASSWORD=; SESSID=" + _session.SessionID);
            // "CLEAR=FaxTx" is also 11 bytes, so Content-Length becomes 11.
            Byte[] Body = System.Text.Encoding.UTF8.GetBytes("CLEAR=FaxTx");

            ContentLength = System.Text.Encoding.UTF8.GetBytes("Content-Length: " + Body.Length.ToString());

            List<Byte> data = new List<byte>();

            foreach (Byte b in POST) data.Add(b);
            data.Add(13); data.Add(10);
            foreach (Byte b in Accept) data.Add(b);
            data.Add(13); data.Add(10);
            foreach (Byte b in Referer) data.Add(b);
            data.Add(13); data.Add(10);
            foreach (Byte b in AcceptLanguage) data.Add(b);
            data.Add(13); data.Add(10);
            foreach (Byte b in ContentType) data.Add(b);
            data.Add(13); data.Add(10);
            foreach (Byte b in UACPU) data.Add(b);
            data.Add(13); data.Add(10);
            foreach (Byte b in AcceptEncoding) data.Add(b);
            data.Add(13); data.Add(10);
            foreach (Byte b in UserAgent) data.Add(b);
            data.Add(13); data.Add(10);
            foreach (Byte b in Host) data.Add(b);
            data.Add(13); data.Add(10);
            foreach (Byte b in ContentLength) data.Add(b);
            data.Add(13); data.Add(10);
            foreach (Byte b in Connection) data.Add(b);
            data.Add(13); data.Add(10);
            foreach (Byte b in CacheControl) data.Add(b);
            data.Add(13); data.Add(10);
            foreach (Byte b in Cookie) data.Add(b);
            data.Add(13); data.Add(10);
            data.Add(13); data.Add(10);
            foreach (Byte b in Body) data.Add(b);
            #endregion

            String response;
            String contentResponse;
            try
            {
                Communication comm = new Communication();
                comm.SendPacket(data.ToArray(), _ipAddress, 8080, out response, out contentResponse);

                // Treated as a failure unless the 301 status text is found past index 0, and the
                // failure is then logged below.
                if (response.IndexOf("301 Moved Permanently") <= 0)
                {
                    throw new Exception("301 Moved Permanently");
                }
            }
            catch (Exception e)
            {

                String message = "HttpProvider::DeletePagePrintJobsList, falhando ao limpar arquivo da impressora: " + _ipAddress;
                _trace.Write(message + " Detalhes: " + e.ToString());
            }
        }

        /// <summary>
        /// Same request as DeletePageFaxReceivedJobsList with body CLEAR=Scan. It is skipped unless
        /// the scan export was downloaded.
        /// </summary>
        private void DeletePageScanJobsList()
        {
            if (!_downloadScan)
                return;

            #region HttpRequest

            Byte[] POST = System.Text.Encoding.UTF8.GetBytes("POST /ADMIN/MAINT/ExportClear HTTP/1.1");
            Byte[] Accept = System.Text.Encoding.UTF8.GetBytes("Accept: image/gif, image/jpeg, image/pjpeg, image/pjpeg, application/x-shockwave-flash, application/vnd.ms-excel, application/vnd.ms-powerpoint, application/msword, application/x-silverlight, application/x-ms-application, application/x-ms-xbap, application/vnd.ms-xpsdocument, application/xaml+xml, application/x-silverlight-2-b1, */*");
            Byte[] Referer = System.Text.Encoding.UTF8.GetBytes("Referer: http://" + _ipAddress + ":8080/TopAccess/Administrator/Maintenance/Export/List.htm");
            Byte[] AcceptLanguage = System.Text.Encoding.UTF8.GetBytes("Accept-Language: pt-br");
            Byte[] UserAgent = System.Text.Encoding.UTF8.GetBytes("User-Agent: Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 5.1; Trident/4.0; .NET CLR 1.1.4322; .NET CLR 2.0.50727; FDM; .NET CLR 3.0.04506.648; .NET CLR 3.5.21022; .NET CLR 3.0.4506.2152; .NET CLR 3.5.30729)");
            Byte[] ContentType = System.Text.Encoding.UTF8.GetBytes("Content-Type: application/x-www-form-urlencoded");
            Byte[] UACPU = System.Text.Encoding.UTF8.GetBytes("UA-CPU: x86");
            Byte[] AcceptEncoding = System.Text.Encoding.UTF8.GetBytes("Accept-Encoding: gzip, deflate");
            Byte[] Host = System.Text.Encoding.UTF8.GetBytes("Host: " + _ipAddress + ":8080");
            Byte[] ContentLength = null; 
            Byte[] Connection = System.Text.Encoding.UTF8.GetBytes("Connection: Keep-Alive");
            Byte[] CacheControl = System.Text.Encoding.UTF8.GetBytes("Cache-Control: no-cache");
            Byte[] Cookie = System.Text.Encoding.UTF8.GetBytes("Cookie: USRNAME=; DMNNAME=; PASSWORD=; SESSID=" + _session.SessionID);
            // "CLEAR=Scan" is 10 UTF-8 bytes, so Content-Length becomes 10.
            Byte[] Body = System.Text.Encoding.UTF8.GetBytes("CLEAR=Scan");

            ContentLength = System.Text.Encoding.UTF8.GetBytes("Content-Length: " + Body.Length.ToString());

            List<Byte> data = new List<byte>();

            foreach (Byte b in POST) data.Add(b);
            data.Add(13); data.Add(10);
            foreach (Byte b in Accept) data.Add(b);
            data.Add(13); data.Add(10);
            foreach (Byte b in Referer) data.Add(b);
            data.Add(13); data.Add(10);
            foreach (Byte b in AcceptLanguage) data.Add(b);
            data.Add(13); data.Add(10);
            foreach (Byte b in ContentType) data.Add(b);
            data.Add(13); data.Add(10);
            foreach (Byte b in UACPU) data.Add(b);
            data.Add(13); data.Add(10);
            foreach (Byte b in AcceptEncoding) data.Add(b);
            data.Add(13); data.Add(10);
            foreach (Byte b in UserAgent) data.Add(b);
            data.Add(13); data.Add(10);
            foreach (Byte b in Host) data.Add(b);
            data.Add(13); data.Add(10);
            foreach (Byte b in ContentLength) data.Add(b);
            data.Add(13); data.Add(10);
            foreach (Byte b in Connection) data.Add(b);
            data.Add(13); data.Add(10);
            foreach (Byte b in CacheControl) data.Add(b);
            data.Add(13); data.Add(10);
            foreach (Byte b in Cookie) data.Add(b);
            data.Add(13); data.Add(10);
            data.Add(13); data.Add(10);
            foreach (Byte b in Body) data.Add(b);
            #endregion

            String response;
            String contentResponse;
            try
            {
                Communication comm = new Communication();
                comm.SendPacket(data.ToArray(), _ipAddress, 8080, out response, out contentResponse);

                if (response.IndexOf("301 Moved Permanently") <= 0)
                {
                    throw new Exception("301 Moved Permanently");
                }
            }
            catch (Exception e)
            {

                String message = "HttpProvider::DeletePagePrintJobsList, falhando ao limpar arquivo da impressora: " + _ipAddress;
                _trace.Write(message + " Detalhes: " + e.ToString());
            }
            
        }

        /// <summary>
        /// Same request as DeletePageFaxReceivedJobsList with body CLEAR=Print. It is skipped
        /// unless the print export was downloaded in this run.
        /// </summary>
        private void DeletePagePrintJobsList()
        {
            if (!_downloadPrint)
                return;


            #region HttpRequest

            Byte[] POST = System.Text.Encoding.UTF8.GetBytes("POST /ADMIN/MAINT/ExportClear HTTP/1.1");
            Byte[] Accept = System.Text.Encoding.UTF8.GetBytes("Accept: image/gif, image/jpeg, image/pjpeg, image/pjpeg, application/x-shockwave-flash, application/vnd.ms-excel, application/vnd.ms-powerpoint, application/msword, application/x-silverlight, application/x-ms-application, application/x-ms-xbap, application/vnd.ms-xpsdocument, application/xaml+xml, application/x-silverlight-2-b1, */*");
            Byte[] Referer = System.Text.Encoding.UTF8.GetBytes("Referer: http://" + _ipAddress + ":8080/TopAccess/Administrator/Maintenance/Export/List.htm");
            Byte[] AcceptLanguage = System.Text.Encoding.UTF8.GetBytes("Accept-Language: pt-br");
            Byte[] UserAgent = System.Text.Encoding.UTF8.GetBytes("User-Agent: Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 5.1; Trident/4.0; .NET CLR 1.1.4322; .NET CLR 2.0.50727; FDM; .NET CLR 3.0.04506.648; .NET CLR 3.5.21022; .NET CLR 3.0.4506.2152; .NET CLR 3.5.30729)");
            Byte[] ContentType = System.Text.Encoding.UTF8.GetBytes("Content-Type: application/x-www-form-urlencoded");
            Byte[] UACPU = System.Text.Encoding.UTF8.GetBytes("UA-CPU: x86");
            Byte[] AcceptEncoding = System.Text.Encoding.UTF8.GetBytes("Accept-Encoding: gzip, deflate");
            Byte[] Host = System.Text.Encoding.UTF8.GetBytes("Host: " + _ipAddress + ":8080");
            Byte[] ContentLength = null;
            Byte[] Connection = System.Text.Encoding.UTF8.GetBytes("Connection: Keep-Alive");
            Byte[] CacheControl = System.Text.Encoding.UTF8.GetBytes("Cache-Control: no-cache");
            Byte[] Cookie = System.Text.Encoding.UTF8.GetBytes("Cookie: USRNAME=; DMNNAME=; PASSWORD=; SESSID=" + _session.SessionID);
            // "CLEAR=Print" is 11 UTF-8 bytes, so Content-Length becomes 11.
            Byte[] Body = System.Text.Encoding.UTF8.GetBytes("CLEAR=Print");

            ContentLength = System.Text.Encoding.UTF8.GetBytes("Content-Length: " + Body.Length.ToString());

            List<Byte> data = new List<byte>();

            foreach (Byte b in POST) data.Add(b);
            data.Add(13); data.Add(10);
            foreach (Byte b in Accept) data.Add(b);
            data.Add(13); data.Add(10);
            foreach (Byte b in Referer) data.Add(b);
            data.Add(13); data.Add(10);
            foreach (Byte b in AcceptLanguage) data.Add(b);
            data.Add(13); data.Add(10);
            foreach (Byte b in ContentType) data.Add(b);
            data.Add(13); data.Add(10);
            foreach (Byte b in UACPU) data.Add(b);
            data.Add(13); data.Add(10);
            foreach (Byte b in AcceptEncoding) data.Add(b);
            data.Add(13); data.Add(10);
            foreach (Byte b in UserAgent) data.Add(b);
            data.Add(13); data.Add(10);
            foreach (Byte b in Host) data.Add(b);
            data.Add(13); data.Add(10);
            foreach (Byte b in ContentLength) data.Add(b);
            data.Add(13); data.Add(10);
            foreach (Byte b in Connection) data.Add(b);
            data.Add(13); data.Add(10);
            foreach (Byte b in CacheControl) data.Add(b);
            data.Add(13); data.Add(10);
            foreach (Byte b in Cookie) data.Add(b);
            data.Add(13); data.Add(10);
            data.Add(13); data.Add(10);
            foreach (Byte b in Body) data.Add(b);
            #endregion

            String response;
            String contentResponse;
            try
            {
                Communication comm = new Communication();
                comm.SendPacket(data.ToArray(), _ipAddress, 8080, out response, out contentResponse);

                if (response.IndexOf("301 Moved Permanently") <= 0)
                {
                    throw new Exception("301 Moved Permanently");
                }
            }
            catch (Exception e)
            {

                String message = "HttpProvider::DeletePagePrintJobsList, falhando ao limpar arquivo da impressora: " + _ipAddress;
                _trace.Write(message + " Detalhes: " + e.ToString());
            }
        }

        /// <summary>
        /// Runs the requested kinds in a fixed order: print, scan, fax sent, fax received, user,
        /// dept. Each one is re-checked against _isListening, so a stop skips every later kind and
        /// those never reach CalcPercent.
        /// </summary>
        private void CollectCSVsProcess()
        {
            _trace.Write("CollectCSVsProcess()");
            
            // A stop that happens during an earlier download makes this and every later check
            // false.
            if (_enablePrint && _isListening)
            {
                _trace.Write("Baixar o printcsv");
                // The field _isListening itself is passed by reference, not a copy, so the
                // downloader works on this instance's cancel flag.
                EVDEFEN.MFPM.Service.Business.Toshiba.DownloadCSVs.Download download = new DownloadPrint(_pathToSave, _session, ref _isListening, _trace);
                
                // Only the print branch logs the Collect return value. Every branch records
                // success from Info.DownLoaded instead.
                if(download.Collect() == true)
                {
                    _trace.Write("download.Collect() == True");
                }
                else
                {
                    _trace.Write("download.Collect() == False");
                }
                // Progress advances even when the download failed, so the percentage counts kinds
                // attempted, not files obtained.
                CalcPercent(download.Info);
                _downloadStatusInfo.Print = download.Info;
                // Setting this flag is what later lets DeletePagePrintJobsList send its clear. A
                // failed download leaves that kind's log on the printer.
                _downloadPrint = download.Info.DownLoaded;
            }


            if (_enableScan && _isListening)
            {
                EVDEFEN.MFPM.Service.Business.Toshiba.DownloadCSVs.Download download = new DownloadScan(_pathToSave, _session, ref  _isListening,  _trace);
                download.Collect();
                CalcPercent(download.Info);
                _downloadStatusInfo.Scan = download.Info;
                // The same steps as the print branch: status entry, progress and download flag,
                // without logging the Collect result.
                _downloadScan = download.Info.DownLoaded;
            }

            if (_enableFaxTX && _isListening)
            {
                Info downloaded = new Info();
                EVDEFEN.MFPM.Service.Business.Toshiba.DownloadCSVs.Download download = new DownloadFaxTX(_pathToSave, _session, ref  _isListening, _trace);
                download.Collect();
                CalcPercent(download.Info);
                _downloadStatusInfo.FaxTX = download.Info;

                // Enables the sent-fax clear request if the file was downloaded.
                _downloadFaxTX = download.Info.DownLoaded;
            }

            if (_enableFaxRX && _isListening)
            {
                Info downloaded = new Info();
                EVDEFEN.MFPM.Service.Business.Toshiba.DownloadCSVs.Download download = new DownloadFaxRX(_pathToSave, _session, ref _isListening, _trace);
                download.Collect();
                CalcPercent(download.Info);
                _downloadStatusInfo.FaxRX = download.Info;
                // Enables the received-fax clear request if the file was downloaded.
                _downloadFaxRX = download.Info.DownLoaded;
            }

            if (_enableUser && _isListening)
            {
                Info downloaded = new Info();
                EVDEFEN.MFPM.Service.Business.Toshiba.DownloadCSVs.Download download = new DownloadUser(_pathToSave, _session, ref _isListening, _trace);
                download.Collect();
                CalcPercent(download.Info);
                _downloadStatusInfo.User = download.Info;
                // Recorded for the DownloadUser property only, since ClearOnPrinterCSV sends no
                // clear request for the user kind.
                _downloadUser = download.Info.DownLoaded;
            }

            if (_enableDept && _isListening)
            {
                Info downloaded = new Info();
                EVDEFEN.MFPM.Service.Business.Toshiba.DownloadCSVs.Download download = new DownloadDept(_pathToSave, _session, ref _isListening, _trace);
                download.Collect();
                CalcPercent(download.Info);
                _downloadStatusInfo.Dept = download.Info;
                // Recorded for DownloadDept and checked by DeletePageDeptJobsList.
                _downloadDept = download.Info.DownLoaded;            
            }
            

        }


        /// <summary>
        /// Moves one kind from left to collected and reports completion as 100 minus the share
        /// still left. It is reached only inside an enabled branch, so _totalToCollect is at least
        /// 1.
        /// </summary>
        private void CalcPercent(Info info)
        {
            //Calculo a porcentagem
            if (_returnPercentChange)
            {

                // Every call uses up one of the slots counted by SetDesiredCSVs. A full run with
                // three kinds brings _leftToCollect from 3 to 0.
                _leftToCollect--;
                _totalCollected++;

                // The division is done in Int32 before conversion, so the result is already
                // truncated and Math.Floor below changes nothing. With a total of 3 this gives 66,
                // then 33, then 0.
                Double doubleval = (((_leftToCollect * 100) / (_totalToCollect)));

                // With a total of 3 the callback receives 34, 67 and 100. With one kind it
                // receives 100 directly.
                Int32 val = 100 - Convert.ToInt32(Math.Floor(doubleval));

                _percentCalback(val, info);
            }
        }


        /// <summary>
        /// Configura as inforamações de acesso a impressora
        /// </summary>
        /// <param name="ipAddres">Endereço ip da impressora</param>
        /// <param name="serialNumber">Número serial da impressora</param>
        /// <param name="login">Login para acessar a console web</param>
        /// <param name="password">Senha para acessar a console web</param>
        public void SetSessionValues(String ipAddres, String serialNumber, String login, String password)
        {
            // Stores the credentials that CollectCSVsThread uses at login, and the address used by
            // every clear request.
            _login = login;
            _password = password;
            _ipAddress = ipAddres;
            _serialNumber = serialNumber;
            // A new SessionManager replaces any earlier one, so calling this again between runs
            // starts from a fresh session object.
            _session = new SessionManager(_ipAddress, _serialNumber, _trace);
        }


       

    }


    /// <summary>
    /// Carries one Info per export kind from a run to the complete callback. Each entry is filled
    /// in by CollectCSVsProcess as that kind finishes.
    /// </summary>
    public class DownloadStatusInfo
    {
        private Info _printInfo;
        public Info Print
        {
            get
            {
                return _printInfo;
            }
            set
            {
                _printInfo = value;
            }
        }


        private Info _scanInfo;
        public Info Scan
        {
            get
            {
                return _scanInfo;
            }
            set
            {
                _scanInfo = value;
            }
        }

        private Info _faxTX;
        public Info FaxTX
        {
            get
            {
                return _faxTX;
            }
            set
            {
                _faxTX = value;
            }
        }

        private Info _faxRX;
        public Info FaxRX
        {
            get
            {
                return _faxRX;
            }
            set
            {
                _faxRX = value;
            }
        }
        
        private Info _user;
        public Info User
        {
            get
            {
                return _user;
            }
            set
            {
                _user = value;
            }
        }

        private Info _dept;
        public Info Dept
        {
            get
            {
                return _dept;
            }
            set
            {
                _dept = value;
            }
        }

        /// <summary>
        /// Every entry starts as a new Info, so kinds that were not requested, were skipped by a
        /// stop, or followed a failed login still come through as non-null defaults.
        /// </summary>
        public DownloadStatusInfo()
        {
            _printInfo = new Info();
            _scanInfo = new Info();
            _faxTX = new Info();
            _faxRX = new Info();
            _user = new Info();
            _dept = new Info();
        }

    }
}
