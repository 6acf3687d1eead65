using EVDEFEN.Commons.SettingsMFPM;
using EVDEFEN.MFPM.Admin.Models;
using System.Collections.Generic;

namespace EVDEFEN.MFPM.Admin.Class.SessionControl
{
    public abstract class Session
    {
        public static Table_Users_Data UserData = new Table_Users_Data();

        public static string CollectorVersion { get; set; }
        public static List<Table_Login_SubClients> listSubClient = new List<Table_Login_SubClients>();
    }


}
