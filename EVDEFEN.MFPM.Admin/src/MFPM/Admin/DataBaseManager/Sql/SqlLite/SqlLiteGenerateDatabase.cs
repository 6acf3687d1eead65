using EVDEFEN.Commons.SettingsMFPM;
using System.Text;
using System.Data.SQLite;
using System.IO;
using EVDEFEN.MFPM.Admin.DataBaseManager.Data;

namespace EVDEFEN.MFPM.Admin.DataBaseManager.Sql.SqlLite
{
    public class SqlLiteGenerateDatabase
    {
        private SqlLiteDataBase database = null;

        public SqlLiteGenerateDatabase(SqlLiteDataBase dataBase)
        {
            database = dataBase;
        }

        public void Start()
        {
            var folderPath = Path.Combine(Settings_MFPM.Instance.PathInstall, @"Configs");
            var dataPath = Path.Combine(folderPath, SqlLiteDataBase.DataBaseName);

            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
            if (!File.Exists(dataPath))
            {
                SQLiteConnection.CreateFile(dataPath);
                database.Init();
                CreateUserTable();
            }
        }

        private void CreateUserTable()
        {
            StringBuilder query = new StringBuilder();
            query.AppendLine("CREATE TABLE \"User\"");
            query.AppendLine("( ");
            query.AppendLine("`Id` INTEGER, ");
            query.AppendLine("`Name` TEXT, ");
            query.AppendLine("`Password` TEXT NOT NULL,");
            query.AppendLine("`SubClientId` INTEGER NOT NULL, ");
            query.AppendLine("`Email` TEXT, ");
            query.AppendLine("`LoginName` TEXT NOT NULL, ");
            query.AppendLine("`Credentials` TEXT NOT NULL DEFAULT NULL");
            query.AppendLine(")");
            database.RunCommand(query.ToString());
        }

    }
}
