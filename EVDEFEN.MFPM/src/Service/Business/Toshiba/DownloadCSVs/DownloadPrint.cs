/*
 * Rebuilds and downloads the print log CSV from the device's web admin, tracing each step.
 * RefreshCSV fetches the export list page and looks for the print create command written with
 * either double or single quotes, then sends it on port 8080, checks the reply and waits for the
 * file to be built. ProcessDownload searches the page HTML from RefreshCSV for the print link tag
 * and hands the link to DownloadFile with the print file tag.
 */
using System.Collections.Generic;
using System.Threading;

namespace EVDEFEN.MFPM.Service.Business.Toshiba.DownloadCSVs
{
    public class DownloadPrint : Download
    {
        public DownloadPrint(string pathToSave, SessionManager session, ref bool isListing, EVDEFEN.Commons.Core.TraceControl.Trace trace)
        {
            Session = session;
            PathToSave = pathToSave;
            // The ref flag is read once here; later changes by the caller are not seen.
            this.IsListing = isListing;
            this.Trace = trace;
            this.Info = new Info();

            Trace.Write("DownloadPrint()");
        }

        public override bool RefreshCSV(ref string pageHTML)
        {
            Trace.Write("RefreshCSV()");

            pageHTML = GetResponse("GET /TopAccess/Administrator/Maintenance/Export/List.htm HTTP/1.1",
                                   "TopAccess/Administrator/Maintenance/Export/Frame.htm");

            string fillCommandWithThis = string.Empty;

            //Covering...
            foreach (string command in EnumSearchTags.PrintCommandRefresh)
            {
                // Both forms are built for each command: "create","print" and 'create','print'.
                string cmdToSearch = "\"create\",\"" + command.ToLower() + "\"";
                string cmdToSearch1 = "\'create\',\'" + command.ToLower() + "\'";
                if (pageHTML.ToLower().Contains(cmdToSearch))
                {
                    fillCommandWithThis = command;
                    break;
                }
                else if (pageHTML.ToLower().Contains(cmdToSearch1))
                {
                    fillCommandWithThis = command;
                    break;
                }
            }

            if (!string.IsNullOrEmpty(fillCommandWithThis))
            {
                // The traced value is the create command, not a download link.
                Trace.Write("link = " + fillCommandWithThis);

                string responseStr = string.Empty;
                string errorStr = string.Empty;

                List<byte> packet = GetPacketToRefresh("CREATE=" + fillCommandWithThis);
                Trace.Write("pacote obtido, size " + packet.Count.ToString());

                try
                {
                    Session.Communication.SendPacket(packet.ToArray(), Session.IPAddress, 8080, out responseStr, out errorStr);
                    Trace.Write("pacote enviado");
                }
                catch (System.Exception x)
                {
                    // The exception is logged to Info and the trace instead of rethrown, so
                    // IsResponseOk below still settles the result.
                    this.Info.ErrorMessage = "errorStr: " + errorStr + "\r\nException: " + x.ToString();
                    this.Info.SourceHTML = responseStr;
                    Trace.Write("Erro = " + x.ToString());
                }

                bool ret = IsResponseOk(responseStr);
                Trace.Write("IsResponseOk = " + ret.ToString());

                if (!ret)
                {
                    // A failed check returns false without waiting for the CSV.
                    this.Info.DownLoaded = false;
                    return ret;
                }

                Trace.Write("aguardando criação do CSV");
                // Reached only after the reply passed IsResponseOk.
                WaitForRefreshCSV();
                Trace.Write("OK");

                return ret;
            }
            else
            {
                Trace.Write("Link nulo...");
            }

            // Reached after "Link nulo..." is traced, when no print command was found in either
            // quoting style.
            return false;
        }

        public override bool ProcessDownload(string pageHTML, ref bool inCreatingFile)
        {
            Trace.Write("ProcessDownload()");

            // Reset at the start of every call.
            inCreatingFile = false;
            string link = string.Empty;

            foreach (string tag in EnumSearchTags.PrintLink)
            {
                // A 2 ms pause before each lookup; PrintLink has one tag, so one pause per call.
                Thread.Sleep(2);
                link = GetLinkToDownloadCSV(pageHTML, tag);
                if (!string.IsNullOrEmpty(link)) { break; }
            }

            Trace.Write("Obteve o link, iniciar download");
            // If no tag matched, link is still empty here and goes to DownloadFile as is.
            bool ret = DownloadFile(link, EnumSearchTags.PrintFileTag);

            return ret;
        }
    }
}
