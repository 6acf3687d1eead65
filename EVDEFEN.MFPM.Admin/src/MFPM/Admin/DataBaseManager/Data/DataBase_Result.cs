using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using EVDEFEN.Commons.Core;
using EVDEFEN.Commons.Core.EnumsControl;

namespace EVDEFEN.MFPM.Admin.DataBaseManager.Data
{
    public class DataBase_Result : IDisposable
    {
        private DataTable _dataTable;
        private DataRow _row;
        private DbDataReader _reader;
        private DbCommand _command;
        private const bool _enableTrace = true;
        private readonly string _dataBaseName;
        private int _index;

        /// <summary>
        /// Construtor de resultado de select em tabelas
        /// </summary>
        public DataBase_Result(string dataBaseName)
        {
            _dataTable = null;
            _reader = null;
            _command = null;
            _dataBaseName = dataBaseName;
        }

        public DataBase_Result()
        {
            _reader = null;
            _command = null;
            _dataTable = null;
        }

        public DataBase_Result(DbDataReader reader, DbCommand command)
        {
            _reader = reader;
            _command = command;
        }

        public DataBase_Result(ref DbDataReader reader, ref DbCommand command)
        {
            _reader = reader;
            _command = command;
        }

        public DataBase_Result(DataTable dataTable, DbCommand command)
        {
            _dataTable = dataTable;
            _command = command;
            _index = 0;
        }

        public DataRowCollection Rows()
        {
            return _dataTable.Rows;
        }

        public bool Reading()
        {
            if (_index < _dataTable.Rows.Count)
            {
                _row = _dataTable.Rows[_index];
                _index++;

                return true;
            }

            return false;
        }

        public bool ReadBool(int pos)
        {
            try
            {
                return Convert.ToBoolean(_row[pos]);
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public bool ReadBool(string columnName)
        {
            try
            {
                return Convert.ToBoolean(_row[columnName]);
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public bool? ReadBoolNull(string columnName)
        {
            bool? result;

            try
            {
                result = Core.Instance.Commons.GetBoolNull(_row[columnName].ToString());
            }
            catch (Exception ex)
            {
                result = false;
            }

            return result;
        }

        public Enum_AlertsLevels ReadAlert(string columnName)
        {
            int enumValue = ReadInt(columnName);

            try
            {
                return (Enum_AlertsLevels)enumValue;
            }
            catch (Exception ex)
            {
                return Enum_AlertsLevels.TonerOk;
            }
        }

        public string ReadStr(string columnName)
        {
            return ReadStr(columnName, string.Empty);
        }

        public string ReadStr(int pos)
        {
            try
            {
                return Convert.ToString(_row[pos]);
            }
            catch (Exception ex)
            {
                return string.Empty;
            }
        }

        public string ReadStr(string columnName, string defaultValue)
        {
            try
            {
                return Convert.ToString(_row[columnName]);
            }
            catch (Exception ex)
            {
                return defaultValue;
            }
        }

        public DateTime ReadDateTime(string columnName)
        {
            return ReadDateTime(columnName, Core.Instance.Time.MinValue);
        }

        public DateTime ReadDateTime(string columnName, DateTime defaultValue)
        {
            try
            {
                return _row[columnName] == DBNull.Value ? defaultValue : Convert.ToDateTime(_row[columnName], System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                return defaultValue;
            }
        }

        public double ReadDouble(string columnName)
        {
            try
            {
                if (_row[columnName] == DBNull.Value)
                {
                    return 0;
                }

                double result = Convert.ToDouble(_row[columnName]);

                return Double.IsNaN(result) ? 0 : Convert.ToDouble(result);
            }
            catch (Exception ex)
            {
                return 0;
            }
        }

        public decimal ReadDecimal(string columnName)
        {
            try
            {
                return _row[columnName] == DBNull.Value ? decimal.Zero : Convert.ToDecimal(Convert.ToDecimal(_row[columnName]));
            }
            catch (Exception)
            {
                return decimal.Zero;
            }
        }

        public decimal? ReadDecimalNull(string columnName, decimal? valor = null)
        {
            try
            {
                return (_row[columnName] == DBNull.Value) ? valor : Convert.ToDecimal(Convert.ToDecimal(_row[columnName]));
            }
            catch (Exception)
            {
                return valor;
            }
        }

        public int ReadInt(int pos)
        {
            try
            {
                return _row[pos] != DBNull.Value ? Convert.ToInt32(_row[pos]) : -1;
            }
            catch (Exception ex)
            {
                return -1;
            }
        }

        public int ReadInt(string columnName)
        {
            return ReadInt(columnName, -1);
        }

        public int ReadInt(string columnName, int defaultValue)
        {
            try
            {
                return _row[columnName] != DBNull.Value ? Convert.ToInt32(_row[columnName]) : defaultValue;
            }
            catch (Exception ex)
            {
                return defaultValue;
            }
        }

        public int? ReadIntNull(string columnName, int? defaultValue = null)
        {
            try
            {
                return _row[columnName] != DBNull.Value ? Convert.ToInt32(_row[columnName]) : defaultValue;
            }
            catch (Exception ex)
            {
                return defaultValue;
            }
        }

        public void Dispose()
        {
            _command = null;
            _reader = null;
            _dataTable = null;
        }
    }
}
