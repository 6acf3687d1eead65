using System;
using System.Globalization;

namespace EVDEFEN.Commons.Core.CommonsControl
{
    /// <summary>
    /// Class Que manipula o parametro do tipo Money
    /// </summary>
    public class Money
    {
        /// <summary>
        /// Valor em Money
        /// </summary>
        private string _receivedStrMoney;

        /// <summary>
        /// Mascarar para Exibicao
        /// </summary>
        public string StyleMoney
        {
            get
            {
                string value = "R$ " + _receivedStrMoney;
                if (!value.Contains(",")) value += ",00";

                string[] values = value.Split(',');

                // Pads the fraction to at least two digits without cutting longer ones, so "R$
                // 10,5" becomes "R$ 10,50" and "R$ 10,555" stays as it is.
                value = values[0] + "," + values[1].PadRight(2, '0');

                return value;
            }
        }

        /// <summary>
        /// Mascarar para Exibicao de dois digitos Depois da Virgula, não exibindo o simbolo R$
        /// </summary>
        public string StyleMoneyLessUnit
        {
            get
            {
                string value = _receivedStrMoney;
                if (!value.Contains(",")) value += ",00";

                var values = value.Split(',');

                value = values[0] + "," + values[1].PadRight(2, '0');

                return value;
            }
        }

        /// <summary>
        /// Mascarar para BD
        /// </summary>
        public string StyleDataBase
        {
            get
            {
                string value = _receivedStrMoney;
                // Unlike the display styles, a fraction that is present is not padded: "10,5"
                // stays "10,5", and only "10" becomes "10,00".
                if (!value.Contains(",")) value += ",00";

                return value;
            }
        }

        /// <summary>
        /// Mascarar para Edits
        /// </summary>
        public decimal StyleDecimal
        {
            get
            {
                string value = _receivedStrMoney.Replace('.', ',');
                // Convert.ToDecimal parses with comma as the decimal separator, whatever the thread culture.
                return Convert.ToDecimal(value, new NumberFormatInfo { NumberDecimalSeparator = ",", NumberGroupSeparator = "." });
            }
        }



        /// <summary>
        /// Incializar a classe Money
        /// </summary>
        public Money()
        {
        }

        /// <summary>
        /// Incializar a classe Money
        /// </summary>
        public Money(string value)
        {
            SetValue(value);
        }

        /// <summary>
        /// Define o valor da classe Money
        /// </summary>
        /// <param name="value">Valor da string</param>
		public void SetValue(string value)
        {
            _receivedStrMoney = value;
            ResetValue();
        }


        /// <summary>
        /// Resetar o valor e tratar o Money
        /// </summary>
        private void ResetValue()
        {
            // Null or empty input is stored as "0,00", so the getters never work on null.
            if (string.IsNullOrEmpty(_receivedStrMoney))
            {
                _receivedStrMoney = "0,00";
            }
            else
            {
                _receivedStrMoney = _receivedStrMoney.Trim().Replace("R$", "");
                // Removes every dot as a thousands separator, so "R$ 1.234,5" is stored as
                // "1234,5".
                _receivedStrMoney = _receivedStrMoney.Replace(".", "").Trim();
                _receivedStrMoney = _receivedStrMoney.Replace("R$", "").Trim();
            }
        }

        /// <summary>
        /// Pega a quantidade desejada de decimal
        /// </summary>
        public string GetWithDecimals(int decimals, string value)
        {
            // Works on the value argument and leaves the stored amount unchanged.
            string[] values = value.Split(',');

            if (values.Length > 0)
            {
                values[0] = Core.Instance.Commons.GetDecimalSeparator(values[0]);

                // Cuts rather than rounds: "12,3456" with decimals 2 gives "12,34".
                if (values.Length > 1 && values[1].Length > decimals)
                {
                    values[1] = values[1].Substring(0, decimals);
                }

                value = values.Length > 1 ? values[0] + "," + values[1] : values[0];
            }

            // Turns "R.$" into "R$", and "R$ ." or "R$. " into "R$ ".
            value = value.Replace("R.$", "R$");
            value = value.Replace("R$ .", "R$ ");
            value = value.Replace("R$. ", "R$ ");

            return value;
        }
    }
}
