using EVDEFEN.MFPM.Admin.DataBaseAccess;
using System;
using System.Data;
using System.Data.SQLite;
using System.Data.Common;
using System.Windows.Forms;
using System.IO;
using EVDEFEN.Commons.SettingsMFPM;
using EVDEFEN.MFPM.Admin.DataBaseManager.Sql.SqlLite;

namespace EVDEFEN.MFPM.Admin.DataBaseManager.Data
{
    public class SqlLiteDataBase : DataBase, IDisposable
    {
        public static string DataBaseName = "ClientDbSystem.sqlite";
        private SQLiteConnection sqLiteConnection;

        public SqlLiteDataBase()
        {
            SqlLiteGenerateDatabase database = new SqlLiteGenerateDatabase(this);
            database.Start();
        }

        public void Init()
        {
            string filePath = Path.Combine(Settings_MFPM.Instance.PathInstall, @"Configs", DataBaseName);

            sqLiteConnection = new SQLiteConnection("Data Source=" + filePath);
            try
            {sqLiteConnection.Open();            }
            catch (Exception)
            {  MessageBox.Show("Não foi posível registrar a sessão do usuário", "Erro ao tentar registrar usuário", MessageBoxButtons.OK, MessageBoxIcon.Error);}

        }

        public void Dispose()
        {
            if (sqLiteConnection != null)
            {
                sqLiteConnection.Close();
                sqLiteConnection = null;
            }

        }

        public override DataBase_Result RunSelect(string query)
        {   
            SQLiteCommand command = null;
            DataTable table = new DataTable();

            if (sqLiteConnection == null)
                Init();

            command = new SQLiteCommand(query, sqLiteConnection);
            SQLiteDataAdapter adapter = new SQLiteDataAdapter(command);
            adapter.Fill(table);

            return new DataBase_Result(table, command);
        }

        public override int RunCommand(string query)
        {
            if (sqLiteConnection == null)
                Init();

            if (sqLiteConnection.State == ConnectionState.Closed)
                sqLiteConnection.Open();

            SQLiteCommand command = new SQLiteCommand(query, sqLiteConnection);
            return command.ExecuteNonQuery();
        }

        public override DataTable RunSelectDataTable(string query)
        {
            throw new NotSupportedException();
        }
    }
}
