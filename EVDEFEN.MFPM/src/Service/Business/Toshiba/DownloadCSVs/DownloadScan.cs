/*
 * Rebuilds and downloads the scan log CSV from the device's web admin. RefreshCSV loads the export
 * list page, finds the scan create command, sends it on port 8080 and waits for the file when
 * IsResponseOk accepts the reply. ProcessDownload looks up the link tags in ScanLink within the
 * page HTML from RefreshCSV and saves the result through DownloadFile with the scan file tag.
 */
using System;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.Service.Business.Toshiba.DownloadCSVs
{
    public class DownloadScan : Download
    {
        public DownloadScan(string pathToSave, SessionManager session, ref bool isListing, EVDEFEN.Commons.Core.TraceControl.Trace trace)
        {
            Session = session;
            PathToSave = pathToSave;
            // Takes the flag's current value; the ref link to the caller's variable is not kept.
            this.IsListing = isListing;
            this.Trace = trace;
            this.Info = new Info();
        }

        public override bool RefreshCSV(ref string pageHTML)
        {
            pageHTML = GetResponse("GET /TopAccess/Administrator/Maintenance/Export/List.htm HTTP/1.1",
                                   "TopAccess/Administrator/Maintenance/Export/Frame.htm");

            string fillCommandWithThis = string.Empty;

            //Covering...
            foreach (string command in EnumSearchTags.ScanCommandRefresh)
            {
                // With "Scan" the search text is "create","scan" with its quotes, matched
                // case-insensitively because both strings are lowercased.
                string cmdToSearch = "\"create\",\"" + command.ToLower() + "\"";
                if (pageHTML.ToLower().Contains(cmdToSearch))
                {
                    fillCommandWithThis = command;
                    break;
                }
            }

            //4 - ENVIAR O COMANDO PARA ATUALIZAR O CSV
            if (!string.IsNullOrEmpty(fillCommandWithThis))
            {
                string responseStr = string.Empty;
                string errorStr = string.Empty;
                List<byte> packet = GetPacketToRefresh("CREATE=" + fillCommandWithThis);

                try
                {
                    Session.Communication.SendPacket(packet.ToArray(), Session.IPAddress, 8080, out responseStr, out errorStr);
                }
                catch (System.Exception x)
                {
                    // Failure details go to Info and the exception is swallowed; the response
                    // check below still runs.
                    this.Info.ErrorMessage = "errorStr: " + errorStr + "\r\nException: " + x.ToString();
                    this.Info.SourceHTML = responseStr;
                }

                bool ret = IsResponseOk(responseStr);
                if (!ret)
                {
                    // A rejected reply ends the method with false before any wait.
                    this.Info.DownLoaded = false;
                    return ret;
                }

                WaitForRefreshCSV();

                return ret;
            }

            // Returned when no scan command appears on the page.
            return false;
        }

        public override bool ProcessDownload(string pageHTML, ref bool inCreatingFile)
        {
            inCreatingFile = false;
            string link = string.Empty;

            // ScanLink holds the same PRINT_LOGCSV tag as PrintLink, so both lookups search for
            // that tag.
            foreach (string tag in EnumSearchTags.ScanLink)
            {
                link = GetLinkToDownloadCSV(pageHTML, tag);
                if (!string.IsNullOrEmpty(link)) { break; }
            }

            // An empty link reaches DownloadFile when no tag matched.
            bool ret = DownloadFile(link, EnumSearchTags.ScanFileTag);

            return ret;
        }
    }
}
