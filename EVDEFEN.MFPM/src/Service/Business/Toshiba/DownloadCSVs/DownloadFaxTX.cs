/*
 * Rebuilds and downloads the sent-fax log CSV from the device's web admin. RefreshCSV reads the
 * export list page, selects the fax-send create command found in it, sends "CREATE=" plus that
 * command on port 8080 and, once the reply passes IsResponseOk, waits for the file.
 * ProcessDownload traces its progress, finds the download link in the page HTML from RefreshCSV,
 * and saves the file through DownloadFile with the sent-fax file tag.
 */
using System.Collections.Generic;
using System.Threading;

namespace EVDEFEN.MFPM.Service.Business.Toshiba.DownloadCSVs
{
    public class DownloadFaxTX : Download
    {
        public DownloadFaxTX(string pathToSave, SessionManager session, ref bool isListing, EVDEFEN.Commons.Core.TraceControl.Trace trace)
        {
            Session = session;
            PathToSave = pathToSave;
            // Holds the value the flag had at construction, not a live reference to it.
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
            foreach (string command in EnumSearchTags.FaxTXCommandRefresh)
            {
                // For "FaxTx" the search text is "create","faxtx" with quotes; lowercasing the
                // page as well makes the match case-insensitive.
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
                    // Send errors are kept in Info with the raw reply and are not rethrown.
                    this.Info.ErrorMessage = "errorStr: " + errorStr + "\r\nException: " + x.ToString();
                    this.Info.SourceHTML = responseStr;
                }

                bool ret = IsResponseOk(responseStr);
                if (!ret)
                {
                    // On a rejected reply the method returns false at once and never waits for the
                    // file.
                    this.Info.DownLoaded = false;
                    return ret;
                }

                // Runs only after IsResponseOk accepted the reply to the create command.
                WaitForRefreshCSV();

                return ret;
            }

            // Returned when the page lists no sent-fax create command.
            return false;
        }

        public override bool ProcessDownload(string pageHTML, ref bool inCreatingFile)
        {
            Trace.Write("ProcessDownload()");

            inCreatingFile = false;
            string link = string.Empty;

            foreach (string tag in EnumSearchTags.FaxTXLink)
            {
                // Pauses 2 ms before each tag lookup; FaxTXLink holds one tag, so this is one
                // pause per call.
                Thread.Sleep(2);
                link = GetLinkToDownloadCSV(pageHTML, tag);
                if (!string.IsNullOrEmpty(link)) { break; }
            }

            Trace.Write("Obteve o link, iniciar download");
            // An empty link, left when no tag matched, is still passed to DownloadFile.
            bool ret = DownloadFile(link, EnumSearchTags.FaxTXFileTag);

            return ret;
        }
    }
}
