using System;
using System.Globalization;

namespace EVDEFEN.Commons.Core.TimeControl
{
    public class TimeManager
    {
        private DateTime _min;
        public DateTime MinValue
        {
            get
            {
                if (_min == DateTime.MinValue)
                    _min = new DateTime(2010, 1, 1, 0, 0, 0);
                return _min;
            }
        }

        public TimeManager()
        {
            _min = DateTime.MinValue;
        }

        /// <summary>
        /// Metodo para converter data e hora para padrão de consulta na base de dados. String utilizada: YYYY-MM-DDTHH:mm:ss
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public string GetStringFromTimeToDB(DateTime time)
        {
            var result = time.ToString("yyyy-MM-dd HH:mm:ss");
            result = result.Replace(" ", "T");
            return result;
        }

        /// <summary>
        /// Metodo para converta a DATATIME do sistema para string no formato para o usuario: "dd/MM/yyyy HH:mm:ss"
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public string GetStringFromTimeToUser(DateTime time)
        {
            return time.ToString("dd/MM/yyyy HH:mm:ss");
        }

        /// <summary>
        /// Metodo para conversao de um objeto contendo data e hora em instancia do tipo DateTime
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public DateTime GetTimeFromOjectInDB(object time)
        {
            try
            {
                return Convert.ToDateTime(time, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return this.MinValue;
            }
        }

        /// <summary>
        /// Rotina para converter string contendo data e hora em uma instancia do tipo DateTime do .NET
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public DateTime GetTimeFromString(string time)
        {
            var error = string.Empty;

            return this.GetTimeFromString(time, out error);
        }

        public DateTime GetTimeFromString(string time, out string error)
        {
            try
            {
                error = string.Empty;
                time = time.Replace("T", " ");
                return DateTime.ParseExact(time, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                error = e.ToString();
                return this.MinValue;
            }
        }
    }
}
