using EVDEFEN.MFPM.Admin.DataBaseAccess;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using EVDEFEN.Commons.Core;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;

namespace EVDEFEN.MFPM.Admin.DataBaseManager.Data
{
    public abstract class DataBase
    {
        protected UserAccess userAccess;

        public abstract DataTable RunSelectDataTable(string query);
        public abstract DataBase_Result RunSelect(string query);
        public abstract int RunCommand(string query);

        protected DataBase DataBaseSQL { get; set; }

        public UserAccess UserAccess
        {
            get
            {
                if (userAccess == null)
                {
                    if (DataBaseSQL == null)
                    {
                        DataBaseSQL = new SqlLiteDataBase();
                    }

                    userAccess = new UserAccess(DataBaseSQL);
                }

                return userAccess;
            }
        }
    }
}
