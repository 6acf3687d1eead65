using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.SettingsMFPM;
using EVDEFEN.MFPM.Admin.DataBaseManager.Data;
using EVDEFEN.MFPM.Admin.DataBaseTables;
using EVDEFEN.MFPM.Admin.Models;
using System;
using System.Text;

namespace EVDEFEN.MFPM.Admin.DataBaseAccess
{
    public class UserAccess
    {
        private DataBase dataBase;
        private const string TableName = "Billing";

        private Trace Trace = new Trace(Settings_MFPM.Instance.TraceFolder, "SQLConnectionError");

        public UserAccess(DataBase dataBase)
        {
            this.dataBase = dataBase;
        }

        public UserTable SelectActualUser()
        {
            StringBuilder query = new StringBuilder();

            UserTable user = null;

            query.AppendLine("SELECT * FROM User LIMIT 1");
            DataBase_Result result = new DataBase_Result();

            try
            {
                result = dataBase.RunSelect(query.ToString());
            }
            catch (Exception ex)
            {
                Trace.Write(ex.Message);
                Trace.Write(ex.StackTrace);
            }

            if (result.Reading())
            {
                user = new UserTable()
                {
                    Id = result.ReadInt("Id"),
                    LoginName = result.ReadStr("LoginName"),
                    Credentials = result.ReadStr("Credentials"),
                    Email = result.ReadStr("Email"),
                    Name = result.ReadStr("Name"),
                    Password = result.ReadStr("Password"),
                    SubClientId = result.ReadInt("SubClientId"),
                };
            }

            return user;
        }

        public void Insert(UserTable user)
        {
            StringBuilder query = new StringBuilder();

            query.AppendLine("INSERT INTO \"User\"");
            query.AppendLine("( ");
            query.AppendLine("`Name`, ");
            query.AppendLine("`Password`,");
            query.AppendLine("`SubClientId`, ");
            query.AppendLine("`Email`, ");
            query.AppendLine("`LoginName`, ");
            query.AppendLine("`Credentials`");
            query.AppendLine(")");
            query.AppendLine("VALUES");
            query.AppendLine("(");
            query.AppendLine("'" + Escape(user.Name) + "',");
            query.AppendLine("'" + Escape(user.Password) + "',");
            query.AppendLine(" " + user.SubClientId + ",");
            query.AppendLine("'" + Escape(user.Email) + "',");
            query.AppendLine("'" + Escape(user.LoginName) + "',");
            query.AppendLine("'" + Escape(user.Credentials) + "'");
            query.AppendLine(")");

            try
            {
                dataBase.RunCommand(query.ToString());

            }
            catch (Exception ex)
            {
                Trace.Write(ex.Message);
                Trace.Write(ex.StackTrace);
            }
        }

        private static string Escape(string value)
        {
            return value?.Replace("'", "''");
        }

    }
}
