using System;
using System.Collections.Generic;
using System.IO;
using EVDEFEN.Commons.SettingsMFPM;

namespace EVDEFEN.MFPM.Service.Business.Billing.Parser
{
    public class ParserCommons
    {
        /// <summary>
        /// Read the last Counter Saved
        /// </summary>
        /// <param name="counterColor"></param>
        /// <param name="counterMono"></param>
        /// <returns></returns>
        public bool LoadLastCounter(out string fileName, string printerSerial, ref int counterColor, ref int counterMono)
        {
            fileName = Path.Combine(Settings_MFPM.Instance.Printer_Toshiba.CountersCache, printerSerial + ".xml");
            bool ret = false;

            //Travando o arquivo, assim só um thread pode escrever, os outros tentam ganhar a trava para poder escrever
            lock (string.Intern(fileName))
            {
                try
                {
                    if (!File.Exists(fileName))
                    {
                        return false;
                    }
                    StreamReader file = new StreamReader(fileName);
                    string allFile = file.ReadToEnd();
                    CloseFile(ref file);
                    allFile = allFile.Replace("\r\n", "");

                    //Pegando todos os contadores
                    string counters = GetBlock("Counters", allFile);

                    //Pegando o primeiro contador
                    string counter = GetBlock("Counter", counters);
                    // Walks each Counter block in turn, so when several exist the last one's
                    // totals are the ones kept.
                    while (counter.Trim().Length != 0)
                    {
                        // Ten is the length of "</Counter>", so the remainder starts just after
                        // the block just read.
                        int index = counters.IndexOf("</Counter>") + 10;
                        counters = counters.Substring(index);
                        // A missing tag yields "0" from GetBlock, so absent totals read as zero
                        // instead of throwing.
                        counterColor = int.Parse(GetBlock("TotalCounterColor", counter));
                        counterMono = int.Parse(GetBlock("TotalCounterMono", counter));

                        counter = GetBlock("Counter", counters);
                        // GetBlock returns "0" when nothing is left, which is the loop's end
                        // signal.
                        if (String.IsNullOrEmpty(counters) && counter == "0")
                        {
                            break;
                        }
                    }
                    ret = true;
                }
                catch (Exception)
                {
                    return false;
                }
            }

            return ret;
        }

        /// <summary>
        /// Save the counter
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="newTotalPagesColor"></param>
        /// <param name="newTotalPagesMono"></param>
        /// <returns></returns>
        public bool SaveCounter(string fileName, int newTotalPagesColor, int newTotalPagesMono)
        {
            //Travando o arquivo, assim só um thread pode escrever, os outros tentam ganhar a trava para poder escrever
            lock (string.Intern(fileName))
            {
                try
                {
                    //Escrevendo o XML
                    StreamWriter file = new StreamWriter(fileName, false);
                    file.WriteLine("<Counters>");
                    file.WriteLine("   <Counter>");
                    file.WriteLine("      <TotalCounterColor>" + newTotalPagesColor.ToString() + "</TotalCounterColor>");
                    file.WriteLine("      <TotalCounterMono>" + newTotalPagesMono.ToString() + "</TotalCounterMono>");
                    file.WriteLine("   </Counter>");
                    file.WriteLine("</Counters>");
                    file.Flush();
                    file.Close();
                    file = null;

                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Get the Blok in XML
        /// </summary>
        /// <param name="blockName"></param>
        /// <param name="buffer"></param>
        /// <param name="ID"></param>
        /// <returns></returns>
        public string GetBlock(string blockName, string buffer, ref string ID)
        {
            string ret = "0";
            if (buffer.Trim().Length != 0)
            {
                int indexStart = buffer.IndexOf("<" + blockName);

                if (indexStart != -1)
                {
                    int oldIndex = indexStart;
                    // IndexOf returns -1 when no ">" follows, which becomes 0 after the +1 and is
                    // rejected next.
                    indexStart = buffer.IndexOf(">", indexStart) + 1;
                    if (indexStart != 0)
                    {
                        int finalIndex = indexStart;

                        string tagFull = buffer.Substring(oldIndex, finalIndex - oldIndex);
                        ID = tagFull.Replace("<" + blockName + " ID=\"", "");
                        ID = ID.Replace("\">", "");
                        int indexEnd = buffer.IndexOf("</" + blockName + ">");

                        if (indexEnd != -1)
                        {
                            ret = buffer.Substring(indexStart, indexEnd - indexStart);
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Get Block in XML Document
        /// </summary>
        /// <param name="blockName"></param>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public string GetBlock(string blockName, string buffer)
        {
            string ret = "0";

            return GetBlock(blockName, buffer, ref ret);
        }

        /// <summary>
        /// Close the file
        /// </summary>
        /// <param name="file"></param>
        public void CloseFile(ref StreamReader file)
        {
            if (file != null)
            {
                try
                {
                    file.Close();
                    file = null;
                }
                catch { }
            }
        }

        /// <summary>
        /// Get a int value in field
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        public int GetIntInField(string field)
        {
            // Backslashes and quotes from CSV escaping are removed first; anything still
            // unparsable counts as 0.
            field = field.Replace("\\", "");
            field = field.Replace("\"", "");
            int result = 0;
            int.TryParse(field, out result);

            return result;
        }

        /// <summary>
        /// Get a string value in field
        /// </summary>
        /// <param name="ColumnsToSearch"></param>
        /// <param name="ColumnsInFile"></param>
        /// <param name="Values"></param>
        /// <param name="gettingBy"></param>
        /// <param name="defaultReturn"></param>
        /// <returns></returns>
        public string GetStringValueInformation(List<string> ColumnsToSearch, string[] ColumnsInFile, string[] Values, ref string gettingBy, string defaultReturn)
        {
            // Upper-cases the caller's list in place, so the caller sees its list changed; file
            // columns are compared as they are, so they must already be upper-case.
            for (int a = 0; a < ColumnsToSearch.Count; a++)
            {
                ColumnsToSearch[a] = ColumnsToSearch[a].ToUpper().Trim();
            }
    
            // Search order follows the caller's list, and gettingBy reports which column supplied
            // the value.
            foreach (string SearchInThisColumn in ColumnsToSearch)
            {
                //Posição das colunas que eu quero pegar o valor
                for (int x = 0; x < ColumnsInFile.Length; x++)
                {
                    //Verifica se a coluna que eu mandei está na lista
                    if (ColumnsInFile[x] == SearchInThisColumn)
                    {
                        string value = GetStringInField(Values[x]);
                        gettingBy = SearchInThisColumn;
                        return value;
                    }
                }
            }

            return defaultReturn;
        }

        /// <summary>
        /// Get a string value in field
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        public string GetStringInField(string field)
        {
            field = field.Replace("\\", "");
            field = field.Replace("\"", "");
            return field;
        }

        /// <summary>
        /// Calculate A range of int columns in field
        /// </summary>
        /// <param name="columnStart"></param>
        /// <param name="columnEnd"></param>
        /// <param name="fields"></param>
        /// <returns></returns>
        public int CalculateSumColumns(int columnStart, int columnEnd, string[] fields)
        {
            int retorno = 0;

            // Both ends are inclusive: columns 3 to 5 add three fields.
            for (int a = columnStart; a <= columnEnd; a++)
            {
                retorno += GetIntInField(fields[a]);
            }

            return retorno;
        }

        /// <summary>
        /// Verify if its higher
        /// </summary>
        /// <param name="recent"></param>
        /// <param name="old"></param>
        /// <returns></returns>
        public bool IsHigher(int recent, int old)
        {
            if (recent > old)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Get the diference
        /// </summary>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        /// <returns></returns>
        public int GetPagesDiference(int value1, int value2)
        {
            if (value1 > value2)
            {
                return value1 - value2;
            }
            else if (value2 > value1)
            {
                return value2 - value1;
            }
            return 0;
        }

        /// <summary>
        /// Retorna o tipo de papel
        /// </summary>
        /// <param name="value"></param>
        /// <param name="now"></param>
        /// <returns></returns>
        private string GetPaperString(string value, ref string now)
        {
            string[] values = value.Split(' ');
            string valueSelected = values[values.Length - 1].Trim().ToUpper();

            if (string.IsNullOrEmpty(now))
            {
                now = now + valueSelected + ";";
            }
            else
            {
                if (!now.Contains(valueSelected + ";"))
                {
                    now = now + valueSelected + ";";
                }
            }

            return now;
        }

        /// <summary>
        /// Get Columns By Value
        /// </summary>
        /// <param name="ColumnsToSearch"></param>
        /// <param name="ColumnsInFile"></param>
        /// <param name="Values"></param>
        /// <param name="papersFound"></param>
        /// <returns></returns>
        public int GetValuesInColumns(List<string> ColumnsToSearch, string[] ColumnsInFile, string[] Values, ref string papersFound)
        {
            int retorno = 0;
            papersFound = string.Empty;

            for (int a = 0; a < ColumnsToSearch.Count; a++)
            {
                ColumnsToSearch[a] = ColumnsToSearch[a].ToUpper();
            }

            for(int a = 0; a < ColumnsInFile.Length; a++)
            {
                if (ColumnsToSearch.Contains(ColumnsInFile[a].ToUpper()))
                {
                    retorno += GetIntInField(Values[a]);
                    GetPaperString(ColumnsInFile[a], ref papersFound);
                }
            }

            return retorno;
        }
       
    }
}
