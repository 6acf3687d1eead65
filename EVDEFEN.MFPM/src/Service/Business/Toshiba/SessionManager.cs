/*
 * Keeps one login session to the device's web admin on port 8080 and lists, per export type, the
 * tags the download classes search for. Login pings the address, posts URL-encoded credentials
 * through the Communication instance created with the session, checks the reply for the expected
 * redirect and cookie, and stores the SESSID value. Logout sends that ID back in a cookie. The
 * download classes send their packets through the Communication and IPAddress exposed here.
 */
using EVDEFEN.MFPM.Service.Business.Toshiba.DownloadCSVs;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace EVDEFEN.MFPM.Service.Business.Toshiba
{
    /// <summary>
    /// Each list is tried in order and its first matching entry wins; the file tags go to
    /// DownloadFile.
    /// </summary>
    public static class EnumSearchTags
    {
        public static List<string> PrintLink = new List<string> { "PRINT_LOGCSV" };
        public static List<string> PrintCommandRefresh = new List<string> { "Print" };
        public static string PrintFileTag = "_print_";

        public static List<string> ScanLink = new List<string> { "PRINT_LOGCSV" };
        public static List<string> ScanCommandRefresh = new List<string> { "Scan" };
        public static string ScanFileTag = "_scan_";

        public static List<string> FaxTXLink = new List<string> { "FAXTX_LOGCSV" };
        public static List<string> FaxTXCommandRefresh = new List<string> { "FaxTx" };
        public static string FaxTXFileTag = "_faxTX_";

        public static List<string> FaxRXLink = new List<string> { "FAXRX_LOGCSV" };
        public static List<string> FaxRXCommandRefresh = new List<string> { "FaxRx" };
        public static string FaxRXFileTag = "_faxRX_";

        public static List<string> UserLink = new List<string> { "USERMANAGE_CSV" };
        public static List<string> UserCommandRefresh = new List<string> { "USERMANAGE" };
        public static string UserFileTag = "_user_";

        public static List<string> DeptLink = new List<string> { "DEPARTMENT_CSV", "SESSION_CSV" };
        /// <summary>
        /// Order decides only when a page offers several commands; the quoted match already keeps
        /// "Dept" from matching inside "DeptManage".
        /// </summary>
        public static List<string> DeptCommandRefresh = new List<string> { "DeptManage", "Dept", "Session" };
        public static string DeptFileTag = "_departament_";
    }

    public class SessionManager
    {
        /// <summary>
        /// Created once per session and shared through the Communication property with every
        /// download object built on this session.
        /// </summary>
        private Communication _communication;

        /// <summary>
        /// Empty until Login succeeds; Logout does not reset it.
        /// </summary>
        private string _sessionID;
        private string _ipAddress;
        private string _serialNumber;

        private EVDEFEN.Commons.Core.TraceControl.Trace _traceX;

        public string SessionID { get { return _sessionID; } }
        public string IPAddress { get { return _ipAddress; } }
        public string SerialNumber { get { return _serialNumber; } }

        public Communication Communication { get { return _communication; } }

        public SessionManager(string ipAddress, string serialNumber)
        {
            // Without a trace, WriteTrace does nothing and SaveStringToBackup returns an empty
            // string.
            _traceX = null;
            _sessionID = string.Empty;
            _ipAddress = ipAddress;
            _serialNumber = serialNumber;

            _communication = new Communication();
        }

        public SessionManager(string ipAddress, string serialNumber, EVDEFEN.Commons.Core.TraceControl.Trace trace)
        {
            _traceX = trace;
            _sessionID = string.Empty;
            _ipAddress = ipAddress;
            _serialNumber = serialNumber;

            _communication = new Communication();
        }

        private void WriteTrace(string value)
        {
            if (_traceX != null)
            {
                _traceX.Write(value);
            }
        }

        private string SaveStringToBackup(string folderToSave, string ext, string ip, string content)
        {
            if (_traceX != null)
            {
                return _traceX.SaveStringToBackup(folderToSave, ext, ip, content);
            }

            return string.Empty;

        }

        public bool Login(string login, string password, ref string errorMessage)
        {
            // A failed ping stops the login before any packet is built.
            if (!EVDEFEN.Commons.Core.Core.Instance.Network.DoPing(_ipAddress))
            {
                errorMessage = "Não pingou...";
                return false;
            }

            WriteTrace("Início");

            WriteTrace("[usuário e senha]");
            WriteTrace("USERNAME: " + login);
            // Only a mask is traced, never the password itself.
            WriteTrace("PASS: ********");
            WriteTrace(@"[\usuário e senha]");


            List<byte> packet = new List<byte>();
            // A null login or password is sent as empty. Escaping keeps characters such as & and =
            // from breaking the form, e.g. "a&b" becomes "a%26b".
            string contentToLogin = "USERNAME=" + Uri.EscapeDataString(login ?? string.Empty) +
                "&PASS=" + Uri.EscapeDataString(password ?? string.Empty);

            _communication.AddToPacket(ref packet, "POST /ADMIN/Login HTTP/1.1", false);
            _communication.AddToPacket(ref packet, "Referer: http://" + _ipAddress +
                ":8080/TopAccess/Administrator/Login/Login.htm", false);
            _communication.AddToPacket(ref packet, "Host: " + _ipAddress + ":8080", false);
            // The true flag appears to close the header block, so the body is added after it.
            // Content-Length counts chars, which equals bytes because the form body is percent-encoded ASCII.
            _communication.AddToPacket(ref packet, "Content-Length: " + contentToLogin.Length.ToString(), true);
            _communication.AddToPacket(ref packet, contentToLogin, false);

            string responseStr = string.Empty;
            string errorStr = string.Empty;
            try
            {
                _communication.SendPacket(packet.ToArray(), _ipAddress, 8080, out responseStr, out errorStr);

                // The whole raw reply is saved before any check; the trace gets its path, which is
                // empty when there is no trace.
                string pathToResponse = SaveStringToBackup("LogindResponses", "txt", _ipAddress, responseStr);
                WriteTrace("Response: " + pathToResponse);

                // Success needs all three markers: the 301 status, that Location header and the
                // SESSID cookie, each found after position 0. Missing any one returns false with
                // the full reply in errorMessage.
                if (!((responseStr.IndexOf("301 Moved Permanently") > 0) &&
                    (responseStr.IndexOf("Location: /Default?MAIN=ADMIN&SUB=SETUP") > 0)) ||
                    (responseStr.IndexOf("Set-Cookie: SESSID=") <= 0))
                {
                    errorMessage = "Login Error(incorrect response): (responseStr:" + responseStr + ")";
                    return false;
                }

                int posIni = responseStr.IndexOf("Set-Cookie: SESSID=");
                posIni += "Set-Cookie: SESSID=".Length;

                // Example: in "Set-Cookie: SESSID=abc123; path=/" posIni lands on "a", posFim on
                // ";", and the ID is "abc123". With no ";" after the cookie IndexOf gives -1,
                // which the check below rejects.
                int posFim = responseStr.IndexOf(";", posIni);

                if (posFim <= 0)
                {
                    errorMessage = "Login Error(position): " + responseStr;
                    return false;
                }

                _sessionID = responseStr.Substring(posIni, posFim - posIni);

                // Rejects any ID that contains seven f's in any case; _sessionID already holds
                // that value when false is returned.
                if (_sessionID.ToLower().Contains("fffffff"))
                {
                    errorMessage = "Login Error(0,0,ffffffff): " + responseStr;
                    return false;
                }
            }
            catch (Exception x)
            {
                // Any exception in the exchange becomes false with the exception text.
                errorMessage = "Login Error(exception): " + x.ToString();
                return false;
            }

            return true;
        }

        public void Logout()
        {
            WriteTrace("Início");

            List<byte> packet = new List<byte>();
            _communication.AddToPacket(ref packet, "GET /ADMIN/LogOff HTTP/1.1", false);
            _communication.AddToPacket(ref packet, "Accept-Encoding: gzip, deflate", false);
            _communication.AddToPacket(ref packet, "Host: " + _ipAddress + ":8080", false);
            _communication.AddToPacket(ref packet, "Cookie: USRNAME=; DMNNAME=; PASSWORD=; SESSID=" + _sessionID, true);

            string responseStr = string.Empty;
            string errorStr = string.Empty;
            // Logout has no try/catch, so exceptions from SendPacket reach the caller; the reply
            // is not examined.
            _communication.SendPacket(packet.ToArray(), _ipAddress, 8080, out responseStr, out errorStr);
        }
    }
}
