/*
 * Uses a printer's web admin pages over hand-built HTTP text to check admin credentials, switch on
 * job logging to a network share, and pull a job-log CSV into a billing file structure. Every
 * request follows the same order on the one SocketCommunication held in a field: ClearPacket,
 * AddToPacket for each header and body line, SendPacket to the printer address, then reading
 * Sucess, Response and Error from that same object. Each new request therefore replaces the
 * previous packet and response. Printer credentials and share settings are read from the
 * Settings_MFPM singleton at the start of each method, so a settings change is picked up by the
 * next call.
 */
using EVDEFEN.Commons.Core;
using EVDEFEN.Commons.Core.NetworkControl;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.SettingsMFPM;
using EVDEFEN.MFPM.PrintersControl.Printers;
using System;
using System.Text;

namespace EVDEFEN.MFPM.Billing.Brother
{
    public class PrintersManipulator
    {
        /// <summary>
        /// One connection helper for every request; each method clears its packet before building a
        /// new one and reads only the response left by its own SendPacket.
        /// </summary>
        private SocketCommunication _communication;
        /// <summary>
        /// Trace named for this class, written by ValidLogin, the page parsers and the WPL methods;
        /// the two SPLTN setters write to the trace passed to them instead.
        /// </summary>
        private Trace _trace;

        public PrintersManipulator()
        {
            Settings_MFPM settings = Settings_MFPM.Instance;

            _communication = new SocketCommunication();
            _trace = TraceManager.GetInstance(settings.TraceFolder, "PrintersManipulator");
        }

        /// <summary>
        /// Replaces every occurrence of secret in text with four asterisks before logging; when
        /// either argument is null or empty, text comes back unchanged. Callers pass the
        /// URL-escaped password because that is the form in which it appears inside a form body.
        /// </summary>
        private static string HideSecret(string text, string secret)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(secret))
                return text;
            return text.Replace(secret, "****");
        }

        /// <summary>
        /// Fetches the admin settings page with HTTP Basic credentials and counts any successful
        /// send as logged in, unless the response contains "Authorization Required" in any letter
        /// case. Returns false on that text or on a failed send, and writes a trace entry in both
        /// cases.
        /// </summary>
        public bool ValidLogin(Printer printer)
        {
            Settings_MFPM settings = Settings_MFPM.Instance;
            // Basic credentials are user:password as ASCII bytes then Base64; e.g. user admin and
            // password 1234 give admin:1234, which encodes to YWRtaW46MTIzNA==.
            string authorization = Convert.ToBase64String(Encoding.ASCII.GetBytes(settings.Printer_Brother.PrinterUser + ":" + settings.Printer_Brother.PrinterPassword));
            _communication.ClearPacket();
            // Every header line passes 1 and the final header passes 2; an HTTP header block must
            // end with an empty line.
            _communication.AddToPacket("GET /admin/administrator_settings.html HTTP/1.1", 1);
            _communication.AddToPacket("Accept: image/jpeg, application/x-ms-application, image/gif, application/xaml+xml, image/pjpeg, application/x-ms-xbap, application/x-shockwave-flash, application/vnd.ms-excel, application/vnd.ms-powerpoint, application/msword, */*", 1);
            _communication.AddToPacket("Accept-Language: pt-BR", 1);
            _communication.AddToPacket("User-Agent: Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 6.1; Trident/4.0; SLCC2; .NET CLR 2.0.50727; .NET CLR 3.5.30729; .NET CLR 3.0.30729; Media Center PC 6.0; .NET CLR 1.1.4322; OfficeLiveConnector.1.3; OfficeLivePatch.0.0; InfoPath.3; .NET4.0C; .NET4.0E)", 1);
            _communication.AddToPacket("Accept-Encoding: gzip, deflate", 1);
            _communication.AddToPacket("Host: " + printer.IpAddress, 1);
            _communication.AddToPacket("Connection: Keep-Alive", 1);
            _communication.AddToPacket("Authorization: Basic " + authorization, 2);
            _communication.SendPacket(printer.IpAddress);
            if (_communication.Sucess)
            {
                // Lowering both sides makes this a case-insensitive search of the whole response,
                // headers included.
                if (_communication.Response.ToLower().Contains("Authorization Required".ToLower()))
                {
                    _trace.Write("Não logado.. responsta:\r\n" + _communication.Response);
                    return false;
                }
                return true;
            }
            else
            {
                _trace.Write("Falha na comunicação...");
                return false;
            }
        }

        /// <summary>
        /// Finds the first line holding the "Ignore Log &amp; Print" label in English, Italian or
        /// Spanish and sets errDetecAct from the line just before it. If that earlier line has the
        /// "Cancel Print" label, the value is "0" when BlockWhenNoAccessToLog is set and "1"
        /// otherwise; any other earlier line inverts this. Returns false with errDetecAct "0" when
        /// no line has the label.
        /// </summary>
        private bool GetSettingToErrorDetect(string content, out string errDetecAct)
        {
            Settings_MFPM settings = Settings_MFPM.Instance;
            errDetecAct = "0";
            bool result = false;

            string lastLine = string.Empty;
            // The content is lowered once, so each label is lowered too before Contains.
            content = content.ToLower();
            string[] lines = content.Split(new char[] { '\n' });
            string line6 = string.Empty;
            foreach (string line in lines)
            {
                if (line.Contains("Ignore Log & Print".ToLower()) || line.Contains("Ignora regis. e stampa".ToLower()) || line.Contains("Ignore regist e imprim".ToLower()))
                {
                    if(line6.Contains("Cancel Print".ToLower()) || line6.Contains("Annulla stampa".ToLower()) || line6.Contains("Cancel impresión".ToLower()))
                    {
                        // E.g. with BlockWhenNoAccessToLog true and the cancel label right before
                        // the ignore label, "0" is sent.
                        errDetecAct = settings.Printer_Brother.BlockWhenNoAccessToLog ? "0" : "1";
                        result = true;
                        break;
                    }
                    else
                    {
                        errDetecAct = settings.Printer_Brother.BlockWhenNoAccessToLog ? "1" : "0";
                        result = true;
                        break;
                    }
                }
                // Holds the previous line; on the first line it is empty, so a label found there
                // takes the else branch.
                line6 = line;
            }
            return result;
        }

        /// <summary>
        /// Finds the first line holding the store-print-log-to-network label in English, Italian or
        /// Spanish and cuts a link from the line before it: from the "/" of the first "../" up to
        /// the next double quote. E.g. a previous line &lt;a href="../admin/log.html"&gt; yields
        /// /admin/log.html. The link is lowercase because the whole content was lowered.
        /// </summary>
        private bool GetLinkStoreToNetwork(string content, out string link)
        {
            bool result = false;
            link = string.Empty;
            content = content.ToLower();
            string[] lines = content.Split(new char[] { '\n' });
            string lastLine = string.Empty;
            foreach (string line in lines)
            {
                if (line.Contains("store print log to network".ToLower()) || line.Contains("Salva registro di stampa in rete".ToLower()) || line.Contains("Guardar registro de impr. en red".ToLower()))
                {
                    try
                    {
                        // IndexOf finds the leading dot of "../" and +2 lands on its slash; with
                        // no "../" this gives -1 + 2 = 1, so the cut starts at the second
                        // character.
                        int pos = lastLine.IndexOf("../") + 2;
                        link = lastLine.Substring(pos, lastLine.Length - pos);
                        // With no quote after the start, Substring(0, -1) throws, the catch logs
                        // the line and the method returns false; either way the search stops at
                        // the first matching line.
                        pos = link.IndexOf("\"");
                        link = link.Substring(0, pos);
                        result = true;
                    }
                    catch (Exception er)
                    {
                        _trace.Write("Falha ao obter o link para a página de configurações (lastLine: " + lastLine + ") (error: " + er.ToString() + ")");
                    }
                    break;
                }
                lastLine = line;
            }
            return result;
        }

        /// <summary>
        /// Signs in by posting the admin password as a form, takes the AuthCookie value from the
        /// response, and posts the log-to-network form with that cookie. Returns early with a trace
        /// entry when the ping fails or either send fails; any exception, such as a response
        /// without the cookie text, is written to the trace passed in.
        /// </summary>
        public void SetPrinterConfigurations_SPLTN_MFC_8952DW(Printer printer, Trace trace)
        {
            try
            {
                trace.Write("Iniciando...");

                Settings_MFPM settings = Settings_MFPM.Instance;

                if (!Core.Instance.Network.DoPing(printer.IpAddress))
                {
                    trace.Write("impressora " + printer.IpAddress + " off-line");
                    return;
                }

                _communication.ClearPacket();
                _communication.AddToPacket("POST /general/status.html HTTP/1.1", 1);
                _communication.AddToPacket("Accept: text/html, application/xhtml+xml, */*", 1);
                _communication.AddToPacket("Referer: http://" + printer.IpAddress + "/general/status.html", 1);
                _communication.AddToPacket("Accept-Language: pt-BR", 1);
                _communication.AddToPacket("User-Agent: Mozilla/5.0 (compatible; MSIE 9.0; Windows NT 6.1; WOW64; Trident/5.0)", 1);
                _communication.AddToPacket("Content-Type: application/x-www-form-urlencoded", 1);
                _communication.AddToPacket("Accept-Encoding: gzip, deflate", 1);
                _communication.AddToPacket("Host: " + printer.IpAddress, 1);
                // Content-Length is the character count of the same string sent as the body after
                // the blank line; the two strings must stay identical.
                _communication.AddToPacket("Content-Length: " + ("Nf9=" + settings.Printer_Brother.PrinterPassword + "&loginurl=%2Fgeneral%2Fstatus.html").Length.ToString(), 1);
                _communication.AddToPacket("Connection: Keep-Alive", 1);
                _communication.AddToPacket("Cache-Control: no-cache", 2);
                _communication.AddToPacket("Nf9=" + settings.Printer_Brother.PrinterPassword + "&loginurl=%2Fgeneral%2Fstatus.html", 1);
                _communication.SendPacket(printer.IpAddress);
                if (!_communication.Sucess)
                {
                    trace.Write("Falha na comunicação...");
                    trace.Write("Resposta:" + _communication.Response);
                    trace.Write("Erro:" + _communication.Error);
                    return;
                }

                // Takes the text after the first "AuthCookie=" up to the next semicolon, e.g.
                // AuthCookie=ab12; path=/ yields ab12.
                int pos = _communication.Response.IndexOf("AuthCookie=") + "AuthCookie=".Length;
                string auth = _communication.Response.Substring(pos, _communication.Response.Length - pos);
                pos = auth.IndexOf(";");
                auth = auth.Substring(0, pos);

                // Trimmed, case-insensitive match on the model name picks which set of form field
                // names is posted; both branches send the same values in the same order and differ
                // only in field names.
                if (printer.ModelName.ToLower().Trim().Contains("HL-6180DW".ToLower().Trim()))
                {
                    // Share folder and password are URL-escaped; the share address, billing file
                    // name and user name go in as they are, and the password fills two fields.
                    string body =
                        "pageid=143" +
                        "&postif_registration_reject=1" +
                        "&Bd3=1" +/*LogtoNWPrint*/
                        "&Bd4=" + settings.Printer_Brother.SharedIpAddress +
                        "&Bd5=" + Uri.EscapeDataString(settings.Printer_Brother.SharedFolder ?? string.Empty) +
                        "&Bd6=" + printer.BrotherBillingFileName +
                        "&Bd7=1" +/*FileTypeLog (1 = CSV)*/
                        "&Bd8=0" +/*AuthMethodLog (0 = auto)*/
                        "&Bd9=" + settings.Printer_Brother.SharedUserName +
                        "&Bda=" + Uri.EscapeDataString(settings.Printer_Brother.SharedPassword ?? string.Empty) +
                        "&Bdb=" + Uri.EscapeDataString(settings.Printer_Brother.SharedPassword ?? string.Empty) +
                        "&Bdc=" + "" +/*KerberosServerAddressLog - AuthServerAddressLog*/
                        "&Bdd=1";/*ErrDetecAct - ( 1 = Ignore Log & Print)*/

                    // Logs the body with the escaped password masked, since that is how it appears
                    // in the body.
                    trace.Write("Comando:" + HideSecret(body, Uri.EscapeDataString(settings.Printer_Brother.SharedPassword ?? string.Empty)));

                    _communication.ClearPacket();
                    _communication.AddToPacket("POST /admin/logtonet.html HTTP/1.1", 1);
                    _communication.AddToPacket("Accept: text/html, application/xhtml+xml, */*", 1);
                    _communication.AddToPacket("Referer: http://" + printer.IpAddress + "/admin/logtonet.html", 1);
                    _communication.AddToPacket("Accept-Language: pt-BR", 1);
                    _communication.AddToPacket("User-Agent: Mozilla/5.0 (compatible; MSIE 9.0; Windows NT 6.1; WOW64; Trident/5.0)", 1);
                    _communication.AddToPacket("Content-Type: application/x-www-form-urlencoded", 1);
                    _communication.AddToPacket("Accept-Encoding: gzip, deflate", 1);
                    _communication.AddToPacket("Host: " + printer.IpAddress, 1);
                    _communication.AddToPacket("Content-Length: " + body.Length.ToString(), 1);
                    _communication.AddToPacket("Connection: Keep-Alive", 1);
                    _communication.AddToPacket("Cache-Control: no-cache", 1);
                    // The cookie closes the header block with the empty line, then the body
                    // follows.
                    _communication.AddToPacket("Cookie: AuthCookie=" + auth, 2);
                    _communication.AddToPacket(body, 2);

                    _communication.SendPacket(printer.IpAddress);
                    if (!_communication.Sucess)
                    {
                        trace.Write("Falha na comunicação...");
                        trace.Write("Resposta:" + _communication.Response);
                        trace.Write("Erro:" + _communication.Error);
                        return;
                    }
                    trace.Write("Aparentemente postou normalmente o comando");
                }
                else
                {
                    // Same form as the other branch under the second set of field names.
                    string body =
                        "pageid=143" +
                        "&postif_registration_reject=1" +
                        "&B110=1" +/*LogtoNWPrint*/
                        "&B111=" + settings.Printer_Brother.SharedIpAddress +
                        "&B112=" + Uri.EscapeDataString(settings.Printer_Brother.SharedFolder ?? string.Empty) +
                        "&B113=" + printer.BrotherBillingFileName +/*KBFLog*/
                        "&B114=1" +/*FileTypeLog (1 = CSV)*/
                        "&B115=0" +/*AuthMethodLog (0 = auto)*/
                        "&B116=" + settings.Printer_Brother.SharedUserName +
                        "&B117=" + Uri.EscapeDataString(settings.Printer_Brother.SharedPassword ?? string.Empty) +
                        "&B118=" + Uri.EscapeDataString(settings.Printer_Brother.SharedPassword ?? string.Empty) +
                        "&B119=" + "" +/*KerberosServerAddressLog - AuthServerAddressLog*/
                        "&B11a=1";/*ErrDetecAct - ( 1 = Ignore Log & Print)*/

                    trace.Write("Comando:" + HideSecret(body, Uri.EscapeDataString(settings.Printer_Brother.SharedPassword ?? string.Empty)));

                    _communication.ClearPacket();
                    _communication.AddToPacket("POST /admin/logtonet.html HTTP/1.1", 1);
                    _communication.AddToPacket("Accept: text/html, application/xhtml+xml, */*", 1);
                    _communication.AddToPacket("Referer: http://" + printer.IpAddress + "/admin/logtonet.html", 1);
                    _communication.AddToPacket("Accept-Language: pt-BR", 1);
                    _communication.AddToPacket("User-Agent: Mozilla/5.0 (compatible; MSIE 9.0; Windows NT 6.1; WOW64; Trident/5.0)", 1);
                    _communication.AddToPacket("Content-Type: application/x-www-form-urlencoded", 1);
                    _communication.AddToPacket("Accept-Encoding: gzip, deflate", 1);
                    _communication.AddToPacket("Host: " + printer.IpAddress, 1);
                    _communication.AddToPacket("Content-Length: " + body.Length.ToString(), 1);
                    _communication.AddToPacket("Connection: Keep-Alive", 1);
                    _communication.AddToPacket("Cache-Control: no-cache", 1);
                    _communication.AddToPacket("Cookie: AuthCookie=" + auth, 2);
                    _communication.AddToPacket(body, 2);

                    _communication.SendPacket(printer.IpAddress);
                    if (!_communication.Sucess)
                    {
                        trace.Write("Falha na comunicação...");
                        trace.Write("Resposta:" + _communication.Response);
                        trace.Write("Erro:" + _communication.Error);
                        return;
                    }
                    trace.Write("Aparentemente postou normalmente o comando");
                }
            }
            catch (Exception er)
            {
                trace.Write("Erro " + er.ToString());
            }
        }

        /// <summary>
        /// Configures logging to a network share through Basic-authenticated pages: reads the admin
        /// settings page, finds the link to the log-to-network page in it, reads that page to
        /// choose the error-action value, then posts the form to the same link. The form body is
        /// built before any request, and ErrDetecAct is added only when the second page yields it.
        /// Failures are only traced; exceptions go to the trace passed in.
        /// </summary>
        public void SetPrinterConfigurations_SPLTN(Printer printer, Trace trace)
        {
            try
            {
                trace.Write("Iniciando...");

                Settings_MFPM settings = Settings_MFPM.Instance;

                if (!Core.Instance.Network.DoPing(printer.IpAddress))
                {
                    trace.Write("impressora " + printer.IpAddress + " off-line");
                    return;
                }

                string linkStoreNetwork = string.Empty;
                string errDetecAct = string.Empty;
                string authorization = Convert.ToBase64String(Encoding.ASCII.GetBytes(settings.Printer_Brother.PrinterUser + ":" + settings.Printer_Brother.PrinterPassword));
                string body =
                            "LogtoNWPrint=1" +
                            "&HostAddressLog=" + settings.Printer_Brother.SharedIpAddress +
                            "&StoreDirectoryLog=" + Uri.EscapeDataString(settings.Printer_Brother.SharedFolder ?? string.Empty) +
                            "&FileNameLog=" + printer.BrotherBillingFileName +
                            /*FileTypeLog (1 = CSV)*/"&FileTypeLog=1" +
                            "&AuthMethodLog=0" + /*AuthMethodLog (0 = auto)*/
                            "&UsernameLog=" + settings.Printer_Brother.SharedUserName +
                            "&PasswordLog=" + Uri.EscapeDataString(settings.Printer_Brother.SharedPassword ?? string.Empty) +
                            "&RetypePasswordLog=" + Uri.EscapeDataString(settings.Printer_Brother.SharedPassword ?? string.Empty) +
                            "&KerberosServerAddressLog=";

                _communication.ClearPacket();
                _communication.AddToPacket("GET /admin/administrator_settings.html HTTP/1.1", 1);
                _communication.AddToPacket("Authorization: Basic " + authorization, 2);
                _communication.SendPacket(printer.IpAddress);
                if (!_communication.Sucess)
                {
                    trace.Write("Falha na comunicação...");
                    trace.Write("Resposta:" + _communication.Response);
                    trace.Write("Erro:" + _communication.Error);
                }

                // Parses whatever Response holds after the send; when the label is absent, the
                // full response and error are logged and nothing is posted.
                if (!GetLinkStoreToNetwork(_communication.Response, out linkStoreNetwork))
                {
                    trace.Write("(" + printer.IpAddress + ") resposta das configuração que não contém Store Print Log to Network" +
                    "\r\n(response: " + _communication.Response + ")(error: " + _communication.Error + ")\r\n");
                    return;
                }

                _communication.ClearPacket();
                // The link is a lowercased path starting with "/", used as the request target here
                // and after the host in the Referer of the post.
                _communication.AddToPacket("GET " + linkStoreNetwork + " HTTP/1.1", 1);
                _communication.AddToPacket("Authorization: Basic " + authorization, 2);
                _communication.SendPacket(printer.IpAddress);
                // When the page has no ignore label, the form is posted without ErrDetecAct.
                if (GetSettingToErrorDetect(_communication.Response, out errDetecAct))
                {
                    body += "&ErrDetecAct=" + errDetecAct;
                }

                _communication.ClearPacket();
                _communication.AddToPacket("POST " + linkStoreNetwork + " HTTP/1.1", 1);
                _communication.AddToPacket("Accept: image/jpeg, application/x-ms-application, image/gif, application/xaml+xml, image/pjpeg, application/x-ms-xbap, application/x-shockwave-flash, application/vnd.ms-excel, application/vnd.ms-powerpoint, application/msword, */*", 1);
                _communication.AddToPacket("Referer: http://" + printer.IpAddress + linkStoreNetwork, 1);
                _communication.AddToPacket("User-Agent: Mozilla/4.0 (compatible; MSIE 8.0; Windows NT 6.1; Trident/4.0; SLCC2; .NET CLR 2.0.50727; .NET CLR 3.5.30729; .NET CLR 3.0.30729; Media Center PC 6.0; .NET CLR 1.1.4322; OfficeLiveConnector.1.3; OfficeLivePatch.0.0; InfoPath.3; .NET4.0C; .NET4.0E)", 1);
                _communication.AddToPacket("Content-Type: application/x-www-form-urlencoded", 1);
                _communication.AddToPacket("Accept-Encoding: gzip, deflate", 1);
                _communication.AddToPacket("Host: " + printer.IpAddress, 1);
                // Computed after the optional ErrDetecAct append, so the length covers it.
                _communication.AddToPacket("Content-Length: " + body.Length.ToString(), 1);
                _communication.AddToPacket("Connection: Keep-Alive", 1);
                _communication.AddToPacket("Cache-Control: no-cache", 1);
                _communication.AddToPacket("Authorization: Basic " + authorization, 2);
                _communication.AddToPacket(body, 0);

                _communication.SendPacket(printer.IpAddress);
                // A non-empty Error counts as a failure even when Sucess is set; the outcome is
                // only written to the trace.
                if ((!_communication.Sucess) || (!string.IsNullOrEmpty(_communication.Error)))
                {
                    trace.Write("resposta com erro:\r\n" + _communication.Error);
                }
            }
            catch (Exception er) { trace.Write("Erro " + er.ToString()); }
        }

        /// <summary>
        /// Pings the printer, then posts a fixed two-field form turning a job log setting on; when
        /// offline it writes a trace entry and returns. The response is not examined, and
        /// exceptions go to the class trace.
        /// </summary>
        public void SetPrinterConfigurations_WPL(Printer printer)
        {
            try
            {
                if (!Core.Instance.Network.DoPing(printer.IpAddress))
                {
                    _trace.Write("impressora " + printer.IpAddress + " off-line");
                    return;
                }
                string body = "JOBLOG=ON&JOBLOGFILE=1";
                _communication.ClearPacket();
                _communication.AddToPacket("POST /printer/post/perlset.html HTTP/1.1", 1);
                _communication.AddToPacket("Referer: http://" + printer.IpAddress + "/admin/perlset.html", 1);
                _communication.AddToPacket("Host: " + printer.IpAddress, 1);
                _communication.AddToPacket("Content-Length: " + body.Length.ToString(), 1);
                _communication.AddToPacket("Cache-Control: no-cache", 2);
                _communication.AddToPacket(body, 1);
                _communication.SendPacket(printer.IpAddress);
            }
            catch (Exception er)
            {
                _trace.Write("Erro " + er.ToString());
            }
        }

        /// <summary>
        /// Downloads a job-log CSV from the printer, reshapes each data row into the eight-field
        /// comma layout passed to Parser.ParserLine, and feeds the rows one at a time into fileKBF.
        /// Rows whose first field is not an integer, such as a header, are skipped, as are rows
        /// with -1 in the fifth or sixth field; an exception on a row drops only that row.
        /// </summary>
        public void GetCSVsBy_WPL(ref EVDEFEN.Commons.FilesProtocol.FilesStruct.File_KBF fileKBF, Printer printer)
        {
            _trace.Write("Início...");

            Settings_MFPM settings = Settings_MFPM.Instance;

            if (!Core.Instance.Network.DoPing(printer.IpAddress))
            {
                _trace.Write("impressora " + printer.IpAddress + " off-line");
                return;
            }

            // The same query string is put in the request target and sent again as a body, with
            // Content-Length set to its length.
            string body = "P1=1&P2=1&P3=1&P4=1&P9=1&P12=1&FORM=CSV";
            _communication.ClearPacket();
            _communication.AddToPacket("GET /printer/viewper.csv?" + body + " HTTP/1.1", 1);
            _communication.AddToPacket("Content-Length: " + body.Length.ToString(), 1);
            _communication.AddToPacket("Host: " + printer.IpAddress, 2);
            _communication.AddToPacket(body, 1);
            // Up to five sends, stopping at the first non-empty response; each empty one is
            // followed by a five-second wait, so five empty responses add about 25 seconds.
            for (int i = 0; i < 5; i++)
            {
                _communication.SendPacket(printer.IpAddress);
                if (!string.IsNullOrEmpty(_communication.Response))
                    break;
                System.Threading.Thread.Sleep(TimeSpan.FromSeconds(5));
            }

            // Quotes and carriage returns are removed so rows split on \n and fields on plain
            // commas; a quoted field holding a comma would become two fields.
            body = _communication.Response.Replace("\"", "").Replace("\r", "");
            string[] lines = body.Split(new char[] { '\n' });
            Parser parser = new Parser(printer, _trace);
            foreach (string line in lines)
            {
                try
                {
                    string[] temp = line.Split(new char[] { ',' });
                    int id = 0;
                    // Rows with fewer than six fields throw on the index access and are dropped by
                    // the outer catch.
                    if (int.TryParse(temp[0], out id))
                    {
                        if (temp[4] == "-1" || temp[5] == "-1")
                        {
                            _trace.Write("Linha inválida, seguindo para próxima linha: " + line);
                            continue;
                        }

                        // Output order: id, the literal print, trimmed second and third fields,
                        // date, time, the sixth field and 0; e.g. 12,u1,doc,D1/D2/Y hh:mm,1,3
                        // becomes 12,print,u1,doc,D2/D1/Y,hh:mm,3,0.
                        StringBuilder l = new StringBuilder();
                        l.Append(temp[0] + ",");
                        l.Append("print,");
                        l.Append(temp[1].Trim() + ",");
                        l.Append(temp[2].Trim() + ",");

                        try
                        {
                            string datePart = string.Empty;
                            string timePart = string.Empty;
                            // A slash in the fourth field marks a "day/month/year time" value;
                            // otherwise the fifth field is parsed as a date and printed in the
                            // current culture.
                            if (!string.IsNullOrEmpty(temp[3]) && temp[3].Contains("/"))
                            {
                                string[] data = temp[3].Split(new char[] { ' ' });
                                // A date field without exactly one space skips the whole row, not
                                // just its date.
                                if (data.Length != 2)
                                {
                                    _trace.Write("Linha inválida, seguindo para próxima linha (1): " + line);
                                    continue;
                                }

                                datePart = data[0];
                                timePart = data[1];

                                data = datePart.Split(new char[] { '/' });
                                // Swaps the first two date parts; fewer than three parts throws
                                // and lands in the catch below.
                                datePart = data[1] + "/" + data[0] + "/" + data[2];
                            }
                            else
                            {
                                // DateTime.ToString uses the current culture; the first
                                // space-separated token is taken as the date and the second as the
                                // time, so any third token such as an AM/PM marker is dropped.
                                string data = DateTime.Parse(temp[4]).ToString();
                                datePart = data.Split(new char[] { ' ' })[0];
                                timePart = data.Split(new char[] { ' ' })[1];
                            }

                            l.Append(datePart + ",");
                            l.Append(timePart + ",");
                        }
                        catch (Exception)
                        {
                            // Two empty fields keep the row at eight fields when the date cannot
                            // be read, and the row is still passed on.
                            l.Append(",");
                            l.Append(",");
                        }

                        l.Append(temp[5] + ",");

                        l.Append("0");

                        // fileKBF is passed by ref, so the parser adds to the caller's structure
                        // directly.
                        parser.ParserLine(ref fileKBF, printer, l.ToString());
                    }
                }
                catch { }
            }
            parser = null;
        }
    }
}
