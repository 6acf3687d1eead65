/*
 * Drives the user CSV export on the device's web admin pages through the shared SessionManager.
 * RefreshCSV first confirms that department and user authentication are enabled. It then reads the
 * export page, picks a supported export command, posts it on port 8080 and waits. ProcessDownload
 * then looks in a page for the user CSV link and downloads it with the user file tag. Failures are
 * reported by returning false and filling Info with a message and the page source.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EVDEFEN.MFPM.Service.Business.Toshiba.DownloadCSVs
{
    public class DownloadUser : Download
    {
        /// <summary>
        /// Copies the current isListing value into IsListing; the ref parameter is only read here.
        /// Info starts as a fresh object that later steps fill with errors and page source.
        /// </summary>
        public DownloadUser(string pathToSave, SessionManager session, ref bool isListing, EVDEFEN.Commons.Core.TraceControl.Trace trace)
        {
            Session = session;
            PathToSave = pathToSave;
            IsListing = isListing;
            this.Trace = trace;
            this.Info = new Info();
        }

        /// <summary>
        /// Builds a raw HTTP POST for the export-clear endpoint on port 8080, carrying the session
        /// ID in the cookie. The command becomes the body, and its character count is sent as
        /// Content-Length: for example, CREATE=user gives 11.
        /// </summary>
        public override List<byte> GetPacketToRefresh(string command)
        {
            List<byte> packet = new List<byte>(); ;

            Session.Communication.AddToPacket(ref packet, "POST /ADMIN/MAINT/ExportClear HTTP/1.1", false);
            Session.Communication.AddToPacket(ref packet, "Referer: http://" + Session.IPAddress + ":8080/TopAccess/UserManagement/Confirm_Create_Edit/UserList/Export.htm", false);
            Session.Communication.AddToPacket(ref packet, "Host: " + Session.IPAddress + ":8080", false);
            Session.Communication.AddToPacket(ref packet, "Connection: Keep-Alive", false);
            Session.Communication.AddToPacket(ref packet, "Cache-Control: no-cache", false);
            Session.Communication.AddToPacket(ref packet, "Cookie: USRNAME=; DMNNAME=; PASSWORD=; SESSID=" + Session.SessionID, false);
            Session.Communication.AddToPacket(ref packet, "Content-Length: " + command.Length.ToString(), true);

            Session.Communication.AddToPacket(ref packet, command, false);
            return packet;
        }

        /// <summary>
        /// Pulls the argument list that follows tag in the page script. It cuts the text after the
        /// tag, keeps what comes before the first ')', keeps what follows the first '(', strips
        /// quotes and braces, and splits on commas. Example: a page holding
        /// "sUserAuthTableData",new Array("3","-",true); yields 3, -, true. Any failed search
        /// returns an empty array, never null.
        /// </summary>
        private string[] GetTableValues(string tag, string pageHtml)
        {
            string[] retorno = new string[] { };

            int position = pageHtml.IndexOf(tag);
            if (position > 0)
            {
                position = position + tag.Length;
                pageHtml = pageHtml.Substring(position);

                tag = ")";
                position = pageHtml.IndexOf(tag);
                if (position > 0)
                {
                    position = position + tag.Length;
                    pageHtml = pageHtml.Substring(0, position - 1);

                    tag = "(";
                    position = pageHtml.IndexOf(tag);
                    if (position > 0)
                    {
                        //estado inicial 
                        //"sDeptAdminTableData",new Array("Activar","Desactivado","N/A",true,true,false,false);
                        //"sUserAuthTableData",new Array("3","-","-","5","-","-",true);
                        //Valor final
                        //Activar,Desactivado,N/A,true,true,false,false
                        //-,-,-,5,-,-,true
                        pageHtml = pageHtml.Substring(position + 1);
                        pageHtml = pageHtml.Replace("\"", "");
                        pageHtml = pageHtml.Replace("{", "");
                        pageHtml = pageHtml.Replace("}", "");
                        retorno = pageHtml.Split(',');
                    }
                }
            }
            return retorno;
        }

        /// <summary>
        /// Fetches the authentication list page and hands it back through page so a failure can
        /// record it. Returns true only when the department setting is activar or enable, its
        /// counter value is activado, print or on, and the user table has more than two values. All
        /// comparisons are case-insensitive.
        /// </summary>
        private bool IsActiveUserCounter(ref string page)
        {
            string response = GetResponse("GET /TopAccess/UserManagement/Authentication/List.htm HTTP/1.1", "TopAccess/UserManagement/Authentication/SubMenu.htm");
            page = response;
            bool response1 = false;
            string[] adminSetting = GetTableValues("sDeptAdminTableData", response);
            if (adminSetting != null && adminSetting.Length > 1)
            {
                string state = adminSetting[0].ToLower();
                string counter = adminSetting[1].ToLower();

                if (state.ToLower() == "activar" || state.ToLower() == "enable")
                {
                    if (counter.ToLower() == "activado" || counter.ToLower() == "print" || counter.ToLower() == "on")
                    {
                        response1 = true;
                    }
                }
            }

            if (response1)
            {
                string[] userValues = GetTableValues("sUserAuthTableData", response);
                if (userValues != null && userValues.Length > 2)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// On a misconfigured device this returns false with an error and the auth page in Info,
        /// without sending anything. Otherwise pageHTML receives the export page, which is fetched
        /// before the refresh is posted.
        /// </summary>
        public override bool RefreshCSV(ref string pageHTML)
        {
            string source = string.Empty;
            if (!IsActiveUserCounter(ref source))
            {
                Info.ErrorMessage = "Equipamento não configurado corretamente";
                Info.SourceHTML = source;
                return false;
            }

            pageHTML = GetResponse("GET /TopAccess/Administrator/Maintenance/Export/List.htm HTTP/1.1", "TopAccess/Administrator/Maintenance/Export/Frame.htm");
            //Confiugrando os valores para selecionar o csv de user
            //<select name="parameter" class="Std">"create","user","pagetotal","paper","UserControl","lddevice","use","UserLedger","use_color","use_monocolor","use_black","use_CMYK","use_BW","use_BW_on_Color","use_BW_on_CMYK","use_monocolor_on_color","use_red","use_red_on_color","use_red_on_CMYK","use_red_on_red","use_green","use_green_on_color","use_green_on_CMYK","use_green_on_green","use_blue","use_blue_on_color","use_blue_on_CMYK","use_blue_on_blue","use_mono2color","use_BW_on_Color_Juegobyn","use_BW_on_CMYK_Juegobyn","use_monocolor_on_color_Juegobyn","use_red_on_color_Juegobyn","use_red_on_CMYK_Juegobyn","use_red_on_red_Juegobyn","use_green_on_color_Juegobyn","use_green_on_CMYK_Juegobyn","use_green_on_green_Juegobyn","use_blue_on_color_Juegobyn","use_blue_on_CMYK_Juegobyn","use_blue_on_blue_Juegobyn","localprint","joblogg","patrol","metadata","profile","hpXML","jobmine","jwf","panel","admin","hid";document.ExportForm.CREATE.value=this.value;}</script>

            //<select name="parameter" class="Std">
            //<option value="metadata">Meta Data</option>
            //<option value="profile">User Profile (CSV)</option>
            //<option value="user">User Access (CSV)</option>
            //<option value="hid">
            //Prism User Tracking
            //</option>
            //</select>
            string select = string.Empty;
            // Takes the first entry of UserCommandRefresh that the lowercased page lists as
            // "create","<command>". For example, "user" matches a page containing "create","user"
            // and yields the body CREATE=user. If nothing matches, the method returns false with
            // nothing sent.
            foreach (string userCommand in EnumSearchTags.UserCommandRefresh)
            {
                string isValidCommand = "\"create\",\"" + userCommand.ToLower() + "\"";
                if (pageHTML.ToLower().Contains(isValidCommand))
                {
                    select = userCommand;
                    break;
                }
            }
            if (!String.IsNullOrEmpty(select))
            { 
            
                string response = string.Empty;
                string errorOut = string.Empty;

                List<byte> refreshCSV = GetPacketToRefresh("CREATE=" + select);
                // A send exception is recorded in Info but not rethrown; the response check below
                // then decides the result.
                try
                {
                    Session.Communication.SendPacket(refreshCSV.ToArray(), Session.IPAddress, 8080, out response, out errorOut);
                }
                catch (Exception ex)
                {
                    Info.ErrorMessage = "errorStr: " + errorOut + "\r\nException: " + ex.ToString();
                    Info.SourceHTML = response;
                }
                // A rejected response sets Info.DownLoaded to false and returns false. An accepted
                // one waits in WaitForRefreshCSV before returning true.
                bool isResponseOk = IsResponseOk(response);
                if (!isResponseOk)
                {
                    Info.DownLoaded = false;
                    return false;
                }
                WaitForRefreshCSV();
                return isResponseOk;
            }
            return false;
        }

        /// <summary>
        /// Always resets inCreatingFile to false, then tries each UserLink tag in order until one
        /// yields a link. If none does, DownloadFile receives an empty link. Returns DownloadFile's
        /// result.
        /// </summary>
        public override bool ProcessDownload(string pageHTML, ref bool inCreatingFile)
        {
            inCreatingFile = false;
            string linkCSV = string.Empty;
            foreach (string userTag in EnumSearchTags.UserLink)
            {
                linkCSV = GetLinkToDownloadCSV(pageHTML, userTag);
                if (!string.IsNullOrEmpty(linkCSV))
                {
                    break;
                }
            }

            bool downloadCSV = DownloadFile(linkCSV, EnumSearchTags.UserFileTag);
            return downloadCSV;
        }

    }
}
