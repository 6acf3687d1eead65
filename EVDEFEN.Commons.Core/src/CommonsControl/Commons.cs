/*
 * Holds small string and number helpers: case conversion with Brazilian Portuguese rules, grouping
 * digits with dots, stripping accents, and lenient parsers that return a caller-given default
 * instead of throwing. A culture object created in the constructor is the only state, and only the
 * title-casing method reads it; the other methods work on their arguments alone.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using System;
using System.Globalization;
using System.Text;

namespace EVDEFEN.Commons.Core.CommonsControl
{
    public class Commons
    {
        #region Private Fields

        /// <summary>
        /// Culture whose TextInfo supplies the title-casing rules; it is set once per instance.
        /// </summary>
        private CultureInfo _culture;

        #endregion

        #region Constructors

        public Commons()
        {
            this._culture = new CultureInfo("pt-BR");
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns the same enum member on every call; nothing about the running machine is read.
        /// </summary>
        public Enum_OperatingSystem GetOperatingSystem()
        {
            return Enum_OperatingSystem.Windows7;
        }

        /// <summary>
        /// Lowercases everything first, so only title casing can bring capitals back: "JOÃO DA
        /// SILVA" gives "João da silva" with onlyFirstWord set, and "João Da Silva" without it.
        /// </summary>
        public string GetFirstCharUpper(string value, bool onlyFirstWord = false)
        {
            value = value.ToLower();
            if (onlyFirstWord == true)
            {
                // Splitting on single spaces keeps runs of spaces as empty items, which the loop
                // puts back; if the text starts with a space, item 0 is empty and no word is
                // capitalised.
                string[] array = value.Split(' ');
                array[0] = _culture.TextInfo.ToTitleCase(array[0]);

                string temp = string.Empty;

                foreach (string str in array)
                    temp += str + " ";

                // Trim drops the trailing space the loop adds, and also any leading or trailing
                // spaces of the input.
                return temp.Trim();
            }
            else
            {
                value = _culture.TextInfo.ToTitleCase(value);
                return value;
            }
        }

        /// <summary>
        /// Regroups characters with a dot every three places from the right: "1234567" walked
        /// backward gives "567", then "4.567", "234.567" and "1.234.567". Empty input returns an
        /// empty string.
        /// </summary>
        public string GetDecimalSeparator(string value)
        {
            string returnValue = string.Empty;
            // Counts the characters still allowed in the current group; when it reaches zero, a
            // dot is prepended before the next character.
            int i = 3;

            value = value.Trim();
            // Removing existing dots first lets already grouped input come back unchanged: "1.234"
            // becomes "1234" and then "1.234" again. Every other character, digit or not, counts
            // toward a group.
            value = value.Replace(".", "");

            for (int index = value.Length; index > 0; index--)
            {
                if (i == 0)
                {
                    i = 3;
                    returnValue = "." + returnValue;
                }
                i--;
                returnValue = value[index - 1] + returnValue;
            }

            return returnValue;
        }

        /// <summary>
        /// Decomposes the text into base letters plus combining marks (FormD), drops the marks,
        /// then recomposes it, so "ação" becomes "acao"; null or empty input gives an empty string.
        /// </summary>
        public string RemoveAcentos(string inputString)
        {
            if (inputString == "" || inputString == null)
                return string.Empty;

            String normalized = inputString.Normalize(NormalizationForm.FormD);
            StringBuilder builder = new StringBuilder();
            for (int index = 0; index < normalized.Length; index++)
            {
                UnicodeCategory categ = CharUnicodeInfo.GetUnicodeCategory(normalized[index]);
                if (categ != UnicodeCategory.NonSpacingMark)
                    builder.Append(normalized[index]);
            }
            return builder.ToString().Normalize(NormalizationForm.FormC);
        }

        /// <summary>
        /// Clamps from below by returning the larger of the two values: (2, 5) gives 5 and (8, 5)
        /// gives 8.
        /// </summary>
        public int GetMinValue(int value, int defaultValueMin)
        {
            try
            {
                if (value < defaultValueMin)
                    return defaultValueMin;
                else
                    return value;
            }
            catch
            {
                return defaultValueMin;
            }
        }

        /// <summary>
        /// Null, empty, whitespace-only, non-numeric or out-of-range text such as "3000000000" all
        /// yield defaultValue; " 42 " yields 42.
        /// </summary>
        public int GetInt(string value, int defaultValue = 0)
        {
            try
            {
                if (string.IsNullOrEmpty(value))
                    return defaultValue;
                value = value.Trim();
                return Convert.ToInt32(value);
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Shorthand for GetStr with an empty string as the fallback.
        /// </summary>
        public string GetStr(string value)
        {
            return GetStr(value, string.Empty);
        }

        /// <summary>
        /// Returns the trimmed text, or defaultValue when the input is null, empty or only
        /// whitespace.
        /// </summary>
        public string GetStr(string value, string defaultValue)
        {
            try
            {
                if (string.IsNullOrEmpty(value))
                    return defaultValue;
                value = value.Trim();
                if (value.Length == 0)
                    return defaultValue;
                return value;
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Accepts only text that Convert.ToBoolean understands, such as "true" or "False" in any
        /// case; "1" or any other text falls back to defaultValue, which is null unless the caller
        /// gives one.
        /// </summary>
        public bool? GetBoolNull(string value, bool? defaultValue = null)
        {
            try
            {
                if (string.IsNullOrEmpty(value))
                    return defaultValue;
                value = value.Trim();
                return Convert.ToBoolean(value);
            }
            catch
            {
                return defaultValue;
            }
        }
        #endregion

        #region Private Methods
        #endregion
    }
}
