/*
 * Reads a pipe-delimited SAP print export, turns each data line into a Job_SAP, matches each job's
 * queue name to a known printer and writes one billing file per printer serial number. Process
 * drives the flow: GetSAPJobs reads the lines and locates columns through GetFileColummns and
 * IsPosition, GetToshibaJobsList resolves printers and converts jobs with ConvertToToshibaJob, and
 * Process copies the results into File_KBF jobs handed to the client-side protocol. Column names
 * come from settings and are held in static fields of CollumnNames, so every instance shares them
 * and each parse refreshes them. Jobs whose queue is blank or unmatched go to a separate
 * "SAP_Ignorados" trace and are not billed.
 */
using EVDEFEN.Commons.Core;
using EVDEFEN.Commons.Core.CommonsControl;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.FilesProtocol;
using EVDEFEN.Commons.FilesProtocol.FilesStruct;
using EVDEFEN.Commons.PrintJob;
using EVDEFEN.Commons.SettingsMFPM;
using EVDEFEN.MFPM.PrintersControl;
using EVDEFEN.MFPM.PrintersControl.Printers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace EVDEFEN.MFPM.Billing.SAP
{
    /// <summary>
    /// Billing source for SAP print exports; per-file state lives in locals, but the column-name
    /// table is static and shared.
    /// </summary>
    public class Billing_SAP : BillingBase
    {

        /// <summary>
        /// Static lock guarding the lazy creation of _LogSAP; being static, it serializes that
        /// creation across all instances even though _LogSAP itself is per instance.
        /// </summary>
        private static object syncRoot = new Object();

        /// <summary>
        /// Configured header names for each column, copied from settings at the start of every
        /// GetFileColummns call. A value may hold several alternative names separated by ';', and
        /// any of them matches a header cell.
        /// </summary>
        internal class CollumnNames
        {
            public static string User = string.Empty;
            public static string Sufix = string.Empty;
            public static string CostCenter = string.Empty;
            public static string Date = string.Empty;
            public static string Time = string.Empty;
            public static string Pages = string.Empty;
            public static string Copies = string.Empty;
            public static string Device = string.Empty;
            public static string DeviceDescription = string.Empty;
            public static string OrderNumber = string.Empty;
            public static string OrderPrint = string.Empty;
        }

        /// <summary>
        /// Zero-based column index of each field in a data line split on '|'; -1 means the column
        /// was not found in the header.
        /// </summary>
        internal class HeaderPositions
        {
            public bool IsEmpyPositions
            {
                get
                {
                    // Each field is either -1 or an index of zero or more, so the eleven fields
                    // sum to -11 only when every one is still -1; a single found column at index 0
                    // already gives -10.
                    int sum = User + Sufix + CostCenter + Date + Time + Pages + Copies + Device + DeviceDescription + OrderNumber + OrderPrint;
                    if(sum == -11)
                    {
                        return true;
                    }
                    return false;
                }
            }

            /// <summary>
            /// Fallback layout used when no header name matched: the eleven fields take indices 0
            /// to 10 in the order declared here, so data lines must list User first and OrderPrint
            /// last.
            /// </summary>
            public void GeneratePositions()
            {
                User = 0;
                Sufix = 1;
                CostCenter = 2;
                Date = 3;
                Time = 4;
                Pages = 5;
                Copies = 6;
                Device = 7;
                DeviceDescription = 8;
                OrderNumber = 9;
                OrderPrint = 10;

            }
            public int User = -1;
            public int Sufix = -1;
            public int CostCenter = -1;
            public int Date = -1;
            public int Time = -1;
            public int Pages = -1;
            public int Copies = -1;
            public int Device = -1;
            public int DeviceDescription = -1;
            public int OrderNumber = -1;
            public int OrderPrint = -1;
        }

        private Trace _LogSAP;
        /// <summary>
        /// Lazily creates the "SAP_Ignorados" trace in the configured trace folder with
        /// double-checked locking, so concurrent first calls create it once; LogUnknownJob writes
        /// skipped jobs here.
        /// </summary>
        public Trace LogSAP
        {
            get
            {
                if(_LogSAP == null)
                {
                    lock (syncRoot)
                    {
                        if (_LogSAP == null)
                        {
                            var context = Settings_MFPM.Instance;
                            _LogSAP = TraceManager.GetInstance(context.TraceFolder, "SAP_Ignorados");
                        }
                    }
                }
                return _LogSAP;
            }
        }

        /// <summary>
        /// Método responsável por gerar Jobs de Billing a partir do arquivo SAP especificado
        /// </summary>
        /// <param name="fileToParser"></param>
        /// <param name="trace"></param>
        public void Process(string fileToParser, Trace trace)
        {
            // Any failure while parsing or grouping is caught by the outer handler and only
            // traced, so the caller gets no exception and no billing file is written for the
            // remaining printers.
            try
            {
                List<Job_SAP> jobSAPList = GetSAPJobs(fileToParser, trace);

                List<Job_SAP> correctsJobsList = null;
                List<Job_SAP> unknownJobsList = null;
                // Returns jobs grouped by printer serial number; the out lists receive the jobs
                // that matched a printer and those whose queue was blank or unknown.
                Dictionary<string, List<Job_Base>> jobsToAdd = GetToshibaJobsList(jobSAPList, trace, out correctsJobsList, out unknownJobsList);

                trace.Write("Escrever os jobs");
                trace.Write("Impressoras com Jobs = " + jobsToAdd.Count.ToString());
                // This counts individual jobs that could not be matched to a printer, not distinct
                // printers.
                trace.Write("Impressoras sem Jobs = " + unknownJobsList.Count.ToString());
                trace.Write("Total de Jobs = " + jobSAPList.Count.ToString());
                foreach (KeyValuePair<string, List<Job_Base>> kvp in jobsToAdd)
                {
                    // Pauses at least one millisecond per printer group before building its file.
                    System.Threading.Thread.Sleep(1);
                    // Errors are caught per printer, so a failure for one serial number is traced
                    // and the loop moves on to the next printer's file.
                    try
                    {
                        string printerSerial = kvp.Key;
                        List<Job_Base> jobsList = kvp.Value;

                        // One File_KBF is built per printer serial, and every job in it is tagged
                        // with that serial.
                        File_KBF billingLog = new File_KBF();

                        trace.Write("Impressora série " + printerSerial + " com " + jobsList.Count.ToString() + " job(s)");
                        // The cast to Job_Toshiba holds for lists from GetToshibaJobsList, which
                        // only stores results of ConvertToToshibaJob; any other Job_Base would
                        // throw and be caught by the per-printer handler.
                        foreach (Job_Toshiba job in jobsList)
                        {
                            File_KBF.Job jobBilling = new File_KBF.Job(printerSerial);
                            jobBilling.Type = job.Type;
                            jobBilling.User = job.User;
                            jobBilling.Title = job.Title;
                            // The job's ReadTime, taken from the SAP date and time columns by
                            // GetReadTime, becomes the billing time.
                            jobBilling.Time = job.ReadTime;
                            jobBilling.PagesMono = job.PagesMono;
                            jobBilling.PagesColor = job.PagesColor;
                            jobBilling.Paper = job.Paper;
                            jobBilling.Domain = job.Domain;
                            jobBilling.ToshibaType = job.ToshibaType;
                            jobBilling.ToshibaStatus = job.ToshibaStatus;
                            jobBilling.Sets = job.Sets;
                            jobBilling.IntentionPagesColor = job.IntentionPagesColor;
                            jobBilling.IntentionPagesMono = job.IntentionPagesMono;
                            jobBilling.IntentionSets = job.IntentionSets;
                            jobBilling.Duplex = job.Duplex;
                            jobBilling.IsSAP = job.IsSAP;
                            
                            billingLog.AddJob(jobBilling);
                        }

                        trace.Write("Jobs adicionados (" + jobsList.Count.ToString() + ") ao arquivo, gravar...");
                        if (jobsList.Count > 0)
                        {
                            // Hands the finished file to the client side of the protocol for the
                            // configured server channel type; the returned string is only traced.
                            string logGenerated = Protocol.GetInstace(Settings_MFPM.Instance.ServerChannelType, false).ClientSide.AddTempFile(billingLog, false, trace);
                            trace.Write("Log gerado: " + logGenerated);
                        }
                        else
                        {
                            trace.Write("Log não gerado: sem Jobs...");
                        }
                        

                    }
                    catch (Exception ex)
                    {
                        trace.Write("Erro: " + ex.ToString());
                    }
                }
                trace.Write("OK");
            }
            catch (Exception ex)
            {
                trace.Write("Erro: " + ex.ToString());
            }
        }

        /// <summary>
        /// Converte um jobSAP em um jobToshiba
        /// </summary>
        /// <param name="jobSAP"></param>
        /// <param name="trace"></param>
        /// <returns></returns>
        public Job_Toshiba ConvertToToshibaJob(Job_SAP jobSAP, Trace trace)
        {
            // Builds a billing job from the parsed SAP fields, fixing type, status, colour mode
            // and A4 paper, since the export carries none of these values.
            Job_Toshiba job = new Job_Toshiba();
            job.User = jobSAP.SAP_User;            
            job.PagesMono = jobSAP.PagesMono;
            job.PagesColor = jobSAP.PagesColor;
            job.Sets = jobSAP.Sets;
            job.IntentionPagesMono = jobSAP.IntentionPagesMono;
            job.IntentionPagesColor = jobSAP.IntentionPagesColor;
            job.IntentionSets = jobSAP.IntentionSets;
            // The title is the SAP order number with a "(SAP) " prefix; an empty order number
            // gives just "(SAP) ".
            job.Title = "(SAP) " + jobSAP.SAP_OrderNumber;
            job.Type = Enum_JobTypes.Normal;
            job.ToshibaStatus = Enum_BillingJobToshibaStatus.Normal;
            job.ToshibaType = Enum_BillingJobToshibaType.ColorOrMono;
            job.Manufacturer = jobSAP.Manufacturer;
            job.ReadTime = jobSAP.ReadTime;
            job.Paper = Enum_PaperSizes.Size_A4;
            job.IsSAP = jobSAP.IsSAP;
                       
            // A job whose manufacturer was never set, still None, is billed as Toshiba.
            if (job.Manufacturer == Enum_Manufacturers.None)
            {
                job.Manufacturer = Enum_Manufacturers.Toshiba;
            }
            return job;
        }

        /// <summary>
        /// Retorna uma lista de Jobs agrupados por differentes impressoras
        /// </summary>
        /// <param name="jobsList"></param>
        /// <param name="trace"></param>
        /// <param name="correctsJobsList"></param>
        /// <param name="unknownJobsList"></param>
        /// <returns></returns>
        public Dictionary<string, List<Job_Base>> GetToshibaJobsList(List<Job_SAP> jobsList, Trace trace, out List<Job_SAP> correctsJobsList, out List<Job_SAP> unknownJobsList)
        {

            // Both out lists are created before anything else runs, so they are non-null even when
            // jobsList is empty; the returned dictionary is then empty too.
            unknownJobsList = new List<Job_SAP>();
            correctsJobsList = new List<Job_SAP>();

            var context12 = EVDEFEN.Commons.SettingsMFPM.Settings_MFPM.Instance;
            // Separate diagnostic trace named "Test-SAP-GetToshibaJobsList" that records each
            // job's fields and which branches were taken; it does not change any result.
            Trace debugTrace = TraceManager.GetInstance(context12.TraceFolder, "Test-SAP-GetToshibaJobsList");
            debugTrace.Write("Iniciando o método - GetToshibaJobsList");

            trace.Write("Converter os jobs em Jobs da Toshiba");

            PrintersManager printersManager = PrintersManager.Instance;
            Dictionary<string, List<Job_Base>> jobsToReturn = new Dictionary<string, List<Job_Base>>();

            debugTrace.Write("Percorrendo a lista de jobSAP");
            foreach (Job_SAP jobSAP in jobsList)
            {
                debugTrace.Write("");
                #region log
                // Each diagnostic write is wrapped on its own so that a failure while logging one
                // field still lets the job be processed.
                try
                {
                    debugTrace.Write("SAP_Device: " + jobSAP.SAP_Device);
                }
                catch (Exception)
                {
                    debugTrace.Write("var SAP_Device é nula");
                }

                try
                {
                    debugTrace.Write("Printer_SerialNumber: " + jobSAP.Printer_SerialNumber);
                }
                catch (Exception)
                {
                    debugTrace.Write("var Printer_SerialNumber é nula");
                }
                
                try
                {
                    debugTrace.Write("ReadTime: " + jobSAP.ReadTime.ToString());
                }
                catch (Exception)
                {
                    debugTrace.Write("var ReadTime é nula");
                }

                try
                {
                    debugTrace.Write("SAP_Date: " + jobSAP.SAP_Date);
                }
                catch (Exception)
                {
                    debugTrace.Write("var SAP_Date está nula");
                }
                
                try
                {
                    debugTrace.Write("SAP_Time: " + jobSAP.SAP_Time);
                }
                catch (Exception)
                {
                    debugTrace.Write("var SAP_Time está nula");
                }
                #endregion

                // Pauses at least one millisecond per job, so a file with thousands of jobs spends
                // seconds in this loop alone.
                System.Threading.Thread.Sleep(1);
                // A failure for one job is traced and logged to the ignored-jobs trace, and the
                // loop continues with the next job; such a job lands in no output collection
                // unless it was added before the failure.
                try
                {
                    Job_Toshiba jobToshiba = null;


                    debugTrace.Write("IF : verificar a fila vinda da impressora - string.IsNullOrEmpty(jobSAP.SAP_Device)");
                    // A job with no queue name cannot be matched to a printer: it gets an empty
                    // serial and a computed ReadTime, so the ignored-jobs log shows a real time,
                    // and then it is skipped.
                    if (string.IsNullOrEmpty(jobSAP.SAP_Device))
                    {
                        debugTrace.Write("Entrou no IF");
                        jobSAP.Printer_SerialNumber = string.Empty;
                        jobSAP.ReadTime = GetReadTime(jobSAP.SAP_Date, jobSAP.SAP_Time, trace);
                        unknownJobsList.Add(jobSAP);
                        LogUnknownJob("Nome de fila em branco", jobSAP);
                        debugTrace.Write("jobSAP foi adicionado na lista de unknownJobsList");
                        continue;
                    }
                    debugTrace.Write("Não entrou no IF");

                    Printer printer = null;
                    debugTrace.Write("Printer = null");

                    debugTrace.Write("obter a impressora de acordo com a fila vinda do SAP");
                    debugTrace.Write("printer = printersManager.GetPrinterByQueue(jobSAP.SAP_Device);");
                    // Printers are matched by the SAP queue (device) name; a null result means no
                    // configured printer uses that queue.
                    printer = printersManager.GetPrinterByQueue(jobSAP.SAP_Device);

                    if (printer == null)
                    {
                        debugTrace.Write("Entrou no IF - (printer == null)");
                        jobSAP.Printer_SerialNumber = string.Empty;
                        jobSAP.ReadTime = GetReadTime(jobSAP.SAP_Date, jobSAP.SAP_Time, trace);
                        unknownJobsList.Add(jobSAP);
                        LogUnknownJob("Fila não encontrada no MFP", jobSAP);
                        continue;
                    }
                    debugTrace.Write("Não entrou no IF");

                    #region Log
                    debugTrace.Write("Printer.SerialNumber: " + printer.SerialNumber);
                    debugTrace.Write("JobSAP.SAP_Date: " + jobSAP.SAP_Date); 
                    debugTrace.Write("jobSAP.SAP_Time: " + jobSAP.SAP_Time);
                    
                    debugTrace.Write("Printer.Manufacturer: " + printer.Manufacturer.ToString());
                    #endregion
                    

                    // ReadTime is computed from the SAP date and time columns here, before
                    // conversion, since ConvertToToshibaJob copies it as is.
                    jobSAP.Printer_SerialNumber = printer.SerialNumber;
                    jobSAP.ReadTime = GetReadTime(jobSAP.SAP_Date, jobSAP.SAP_Time, trace);
                    jobSAP.Manufacturer = printer.Manufacturer;
                    correctsJobsList.Add(jobSAP);
                   

                    // Both branches convert in the same way, so every matched job becomes a
                    // Job_Toshiba whatever its printer's manufacturer.
                    switch (jobSAP.Manufacturer)
                    {
                        case Enum_Manufacturers.Toshiba:

                            jobToshiba = ConvertToToshibaJob(jobSAP, trace);

                            break;

                        default:

                            jobToshiba = ConvertToToshibaJob(jobSAP, trace);

                            break;
                    }

                    // Jobs are grouped by serial number; a list is created on the first job for a
                    // serial, so every list in the result holds at least one job.
                    if (!jobsToReturn.ContainsKey(printer.SerialNumber))
                    {
                        jobsToReturn.Add(printer.SerialNumber, new List<Job_Base>());
                    }

                    jobsToReturn[printer.SerialNumber].Add(jobToshiba);
                }
                catch (Exception ex)
                {
                    trace.Write("Erro: " + ex.ToString());
                    LogUnknownJob("Erro [" + ex.ToString() + "]", jobSAP);
                }
            }

            trace.Write("OK");
            return jobsToReturn;
        }

        /// <summary>
        /// Writes one semicolon-separated line per skipped job with the reason, queue, total pages,
        /// SAP user and read time formatted for users.
        /// </summary>
        private void LogUnknownJob(string msg, Job_SAP jobSAP)
        {
            // Total pages is (mono + colour) times sets: 3 mono pages, 0 colour and 2 sets give 6.
            // After a caught exception, ReadTime is whatever had been assigned before the failure.
            LogSAP.Write("Motivo:[" + msg + "];Fila:[" + jobSAP.SAP_Device + "];Total Páginas:[" + Convert.ToString((jobSAP.PagesMono + jobSAP.PagesColor) * jobSAP.Sets) + "];Usuário:[" + jobSAP.SAP_User + "];ReadTime:[" + Core.Instance.Time.GetStringFromTimeToUser(jobSAP.ReadTime)+ "]");
        }

        /// <summary>
        /// Finds the header line and maps each configured column name to its index. startJobsPos
        /// receives the index of the first line that GetSAPJobs may treat as data.
        /// </summary>
        private HeaderPositions GetFileColummns(List<string> lines, ref int startJobsPos, Trace trace)
        {

            trace.Write("GetFileColummns()");

            CollumnNames.User = Settings_MFPM.Instance.SAP.CollumnNames.User;
            CollumnNames.Sufix = Settings_MFPM.Instance.SAP.CollumnNames.Sufix;
            CollumnNames.CostCenter = Settings_MFPM.Instance.SAP.CollumnNames.CostCenter;
            CollumnNames.Date = Settings_MFPM.Instance.SAP.CollumnNames.Date;
            CollumnNames.Time = Settings_MFPM.Instance.SAP.CollumnNames.Time;
            CollumnNames.Pages = Settings_MFPM.Instance.SAP.CollumnNames.Pages;
            CollumnNames.Copies = Settings_MFPM.Instance.SAP.CollumnNames.Copies;
            CollumnNames.Device = Settings_MFPM.Instance.SAP.CollumnNames.Device;
            CollumnNames.DeviceDescription = Settings_MFPM.Instance.SAP.CollumnNames.DeviceDescription;
            CollumnNames.OrderNumber = Settings_MFPM.Instance.SAP.CollumnNames.OrderNumber;
            CollumnNames.OrderPrint = Settings_MFPM.Instance.SAP.CollumnNames.OrderPrint;

            
            // Only one header line is scanned because of the break below, so headerLinePosition
            // advances with i and equals the index of the current cell.
            int headerLinePosition = 0;
            int linePos = 0;
            HeaderPositions headers = new HeaderPositions();
            // A line with more than two '|' fields is taken as the header, and scanning stops
            // there. Shorter lines before it only advance linePos, so with lines "",
            // "|User|Date|..." the header is at index 1 and startJobsPos becomes 2.
            foreach (string line in lines)
            {
                System.Threading.Thread.Sleep(1);
                // A leading '|' yields an empty first field, so the first named column gets index
                // 1; data lines are split the same way, so their indices stay aligned.
                string[] split = line.Split('|');
                if(split.Length > 2)
                {
                    linePos++;
                    for (int i = 0; i < split.Length; i++, headerLinePosition++)
                    {
                        string item = split[i];
                        System.Threading.Thread.Sleep(1);
                        System.Threading.Thread.Sleep(1);
                        // Names are tried in a fixed order and the first match claims the cell; a
                        // cell matching no name is ignored. If two cells match the same name, the
                        // later one's index is kept.
                        if (IsPosition(CollumnNames.User, item, ref headerLinePosition, ref headers.User))
                        {
                            continue;
                        }
                        else if (IsPosition(CollumnNames.Sufix, item, ref headerLinePosition, ref headers.Sufix))
                        {
                            continue;
                        }
                        else if (IsPosition(CollumnNames.CostCenter, item, ref headerLinePosition, ref headers.CostCenter))
                        {
                            continue;
                        }
                        else if (IsPosition(CollumnNames.Date, item, ref headerLinePosition, ref headers.Date))
                        {
                            continue;
                        }
                        else if (IsPosition(CollumnNames.Time, item, ref headerLinePosition, ref headers.Time))
                        {
                            continue;
                        }
                        else if (IsPosition(CollumnNames.Pages, item, ref headerLinePosition, ref headers.Pages))
                        {
                            continue;
                        }
                        else if (IsPosition(CollumnNames.Copies, item, ref headerLinePosition, ref headers.Copies))
                        {
                            continue;
                        }
                        else if (IsPosition(CollumnNames.Device, item, ref headerLinePosition, ref headers.Device))
                        {
                            continue;
                        }
                        else if (IsPosition(CollumnNames.DeviceDescription, item, ref headerLinePosition, ref headers.DeviceDescription))
                        {
                            continue;
                        }
                        else if (IsPosition(CollumnNames.OrderNumber, item, ref headerLinePosition, ref headers.OrderNumber))
                        {
                            continue;
                        }
                        else if (IsPosition(CollumnNames.OrderPrint, item, ref headerLinePosition, ref headers.OrderPrint))
                        {
                            continue;
                        }
                    }
                    break;
                }
                linePos++;
            }

            startJobsPos = linePos;

            // When no header name matched, whether from no line with more than two fields or from
            // unrecognised names, the data starts after the leading blank or short lines and the
            // default positions apply. An unrecognised header line of five or more characters is
            // then parsed as data.
            if (headers.IsEmpyPositions)
            {
                startJobsPos = 0;
                foreach (string line in lines)
                {
                    // Lines that are empty or shorter than five characters are the ones GetSAPJobs
                    // also skips, so the count matches its filter.
                    if (string.IsNullOrEmpty(line) || line.Length < 5)
                    {
                        startJobsPos++;
                        continue;
                    }
                    break;
                }
                trace.Write("Atenção, sem colunas no arquivo, atribuindo as posições padrão de colunas");
                headers.GeneratePositions();
            }
            
            return headers;
        }

        /// <summary>
        /// Returns true and stores currentPos in posFound when the file cell equals any
        /// ';'-separated registered name, compared trimmed and without regard to case; empty
        /// alternatives are skipped, so an empty registered name never matches. A null registered
        /// name throws inside the try and returns false.
        /// </summary>
        private bool IsPosition(string registerCollumn, string colummnInFile, ref int currentPos, ref int posFound)
        {
            try
            {
                bool result = false;
                string[] split = registerCollumn.Split(';');
                foreach(string item in split)
                {
                    string itemCol = colummnInFile.ToLower().Trim();
                    string itemReg = item.ToLower().Trim();
                    if (!string.IsNullOrEmpty(itemReg))
                    {
                        if (itemCol.Equals(itemReg, StringComparison.InvariantCultureIgnoreCase))
                        {
                            posFound = currentPos;
                            result = true;
                            break;
                        }
                    }
                }
                return result;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Retorna as linhas do arquivo especificado, sem aspas
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="trace"></param>
        /// <returns></returns>
        private List<string> GetLines(string fileName, Trace trace)
        {
            // Reads the whole file with the system default encoding, removes every double quote
            // and every carriage return, then splits on '\n'; a trailing newline leaves a final
            // empty line, which the parser later skips.
            trace.Write("GetLines()");
            List<string> lines = new List<string>();

            string s = File.ReadAllText(fileName, Encoding.Default).Replace("\"", "");
            s = s.Replace("\r", "");
            string[] linhas = s.Split('\n');

            //Retirar as aspas do arquivo
            foreach (string linha in linhas)
            {
                string l = linha.Replace("\"", "");
                lines.Add(l);
                System.Threading.Thread.Sleep(1);
            }
            return lines;
        }

        /// <summary>
        /// Converts each data line into a Job_SAP using the column positions from GetFileColummns.
        /// Empty lines, lines under five characters and lines before startJobsPos are skipped, and
        /// the returned list keeps file order.
        /// </summary>
        public List<Job_SAP> GetSAPJobs(string fileToParser, Trace trace)
        {
            List<Job_SAP> jobsList = new List<Job_SAP>();
            var commons = Core.Instance.Commons;

            trace.Write("Verificando as linhas do arquivo");
            List<string> lines = GetLines(fileToParser, trace);

            trace.Write("Arquivo com \"" + lines.Count.ToString() + "\" linhas");
            trace.Write("Verificando HeaderPositions do arquivo");
            int startJobsPos = 0;
            HeaderPositions header = GetFileColummns(lines, ref startJobsPos, trace);

            trace.Write("OK");
            trace.Write("Extrair os Jobs");
            int currentCollumnPos = 0;
            int linePos = 0;
            // linePos counts every line, skipped ones included, so it lines up with the line index
            // that GetFileColummns reported in startJobsPos.
            foreach (string line in lines)
            {
                System.Threading.Thread.Sleep(1);
                try
                {
                    if (string.IsNullOrEmpty(line) || line.Length < 5)
                    {
                        linePos++;
                        continue;
                    }

                    if (linePos >= startJobsPos)
                    {
                        currentCollumnPos = 0;
                        Job_SAP jobSAP = new Job_SAP();

                        string date = string.Empty;
                        string time = string.Empty;

                        string[] split = line.Split('|');
                        // Each field is compared with the column positions in order; positions
                        // left at -1 never equal a field index, so columns that were not found
                        // stay at the Job_SAP defaults.
                        foreach (string collumn in split)
                        {
                            try
                            {
                                if (currentCollumnPos == header.User)
                                {
                                    jobSAP.SAP_User = commons.GetStr(collumn, string.Empty);
                                }
                                else if (currentCollumnPos == header.Sufix)
                                {
                                    jobSAP.SAP_Sufix = commons.GetStr(collumn, string.Empty);
                                }
                                else if (currentCollumnPos == header.CostCenter)
                                {
                                    jobSAP.SAP_CostCenter = commons.GetStr(collumn, string.Empty);
                                }
                                else if (currentCollumnPos == header.Date)
                                {
                                    jobSAP.SAP_Date = commons.GetStr(collumn, string.Empty);
                                }
                                else if (currentCollumnPos == header.Time)
                                {
                                    jobSAP.SAP_Time = commons.GetStr(collumn, string.Empty);
                                }
                                else if (currentCollumnPos == header.Pages)
                                {
                                    // The page column fills only the mono count; colour pages are
                                    // never read from the file.
                                    jobSAP.PagesMono = commons.GetInt(collumn, 0);
                                }
                                else if (currentCollumnPos == header.Copies)
                                {
                                    // A copies cell that cannot be read as a number falls back to
                                    // 1, and the check below raises zero or negative values to 1,
                                    // so Sets is always at least 1.
                                    jobSAP.Sets = commons.GetInt(collumn, 1);
                                }
                                else if (currentCollumnPos == header.Device)
                                {
                                    jobSAP.SAP_Device = commons.GetStr(collumn, string.Empty);
                                }
                                else if (currentCollumnPos == header.DeviceDescription)
                                {
                                    jobSAP.SAP_DeviceDescription = commons.GetStr(collumn, string.Empty);
                                }
                                else if (currentCollumnPos == header.OrderNumber)
                                {
                                    jobSAP.SAP_OrderNumber = commons.GetStr(collumn, string.Empty);
                                }
                                else if (currentCollumnPos == header.OrderPrint)
                                {
                                    jobSAP.SAP_OrderPrint = commons.GetStr(collumn, string.Empty);
                                }
                                currentCollumnPos++;
                            }
                            catch
                            {

                            }
                        }

                        if (jobSAP.Sets < 1)
                        {
                            trace.Write("Atenção, número de cópias em zero, atribuindo valor 1");
                            jobSAP.Sets = 1;
                        }

                        // The intended counts start equal to the parsed counts, so the billing
                        // file records the same values for intention and result.
                        jobSAP.IntentionPagesColor = jobSAP.PagesColor;
                        jobSAP.IntentionPagesMono = jobSAP.PagesMono;
                        jobSAP.IntentionSets = jobSAP.Sets;
                        jobSAP.ToshibaStatus = Enum_BillingJobToshibaStatus.Normal;
                        jobSAP.ToshibaType = Enum_BillingJobToshibaType.ColorOrMono;
                        jobSAP.IsSAP = true;
                        jobsList.Add(jobSAP);
                    }
                }
                catch (Exception ex)
                {
                    trace.Write("Erro: " + ex.ToString());
                }
                linePos++;
            }

            trace.Write("OK");
            return jobsList;
        }

        /// <summary>
        /// Builds a DateTime from a date in year-month-day digit order (characters 0-3 year, 4-5
        /// month, 6-7 day) and a time in HHmmss order. Any failure, including a null or short date,
        /// a non-numeric part or an out-of-range month, returns the current local time and traces
        /// the error.
        /// </summary>
        private DateTime GetReadTime(string date, string time, Trace trace)
        {
            try
            {
                date = date.Trim();
                time = time.Trim();

                string day = string.Empty;
                string month = string.Empty;
                string year = string.Empty;

                string hours = string.Empty;
                string minutes = string.Empty;
                string seconds = string.Empty;

                try
                {
                    // A date shorter than eight characters makes Substring throw; the parts stay
                    // empty, Convert.ToInt32 then fails on them, and the outer handler returns the
                    // current time.
                    day = date.Substring(6, 2);
                    month = date.Substring(4, 2);
                    year = date.Substring(0, 4);
                }
                catch { }

                try
                {
                    // Left-padding restores a dropped leading zero: "93005" becomes "093005" and
                    // gives 09:30:05. A longer value is not truncated, so only its first six
                    // characters are used.
                    time = time.PadLeft(6, '0');
                    hours = time.Substring(0, 2);
                    minutes = time.Substring(2, 2);
                    seconds = time.Substring(4, 2);
                }
                catch
                {
                    hours = DateTime.Now.Hour.ToString();
                    minutes = DateTime.Now.Minute.ToString();
                    seconds = DateTime.Now.Second.ToString();
                }

                DateTime dateTime = new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day),
                                              Convert.ToInt32(hours), Convert.ToInt32(minutes), Convert.ToInt32(seconds));
                return dateTime;

            }
            catch(Exception ex)
            {
                trace.Write("Erro (atribuindo data e hora atual): " + ex.ToString());
                return DateTime.Now;
            }
        }
    }
}
