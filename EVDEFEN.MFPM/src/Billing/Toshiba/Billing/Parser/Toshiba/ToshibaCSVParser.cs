/*
 * Turns per-printer CSV job logs into billing job records whose page totals are reconciled against
 * the device's own counters. Process finds the CSV files in the work folder's serial-number
 * subfolder and hands each one to ProcessCSVFile. ProcessCSVFile reads the lines, finds the header
 * row and extracts one job per data row under a shared lock. It then reads the device's All
 * counter using the printer's IP address and community, and computes the difference from the last
 * saved counter. When that reading is judged usable, ProcessPagesValues adds or removes pages on
 * the Canceled and Deleted jobs at random until the totals match, using instance flags so each
 * group is prepared only once per call. The jobs are then written under a second shared lock to a
 * KBF file queued through the configured protocol, and a renamed copy of the CSV goes to the trace
 * backup.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.FilesProtocol;
using EVDEFEN.Commons.FilesProtocol.FilesStruct;
using EVDEFEN.Commons.PrintJob;
using EVDEFEN.Commons.SettingsMFPM;
using EVDEFEN.MFPM.PrintersControl;
using EVDEFEN.MFPM.PrintersControl.Printers;
using EVDEFEN.MFPM.PrintersControl.SNMPControl;
using EVDEFEN.MFPM.Service.Business.Billing.Parser;

#endregion

namespace EVDEFEN.MFPM.Billing.Toshiba.Billing.Parser.Toshiba
{
    public class ToshibaCSVParser
    {
        #region Vars

        /// <summary>
        /// Root folder passed to the constructor; the CSV folder is this path combined with the
        /// printer's serial number.
        /// </summary>
        string _workFolder;        

        /// <summary>
        /// Zero-based cell index of each recognised header in the header row, with -1 meaning the
        /// header was not found. Cell indexes start at 0, so a -1 field never matches in
        /// ExtractJobs and the job keeps its default for that value.
        /// </summary>
        internal class HeaderPositions
        {
            public int JobID = -1;
            public int UserName = -1;
            public int DocumentName = -1;
            public int Time = -1;
            public int Type = -1;
            public int DepartmentNumber = -1;
            public int Pages = -1;
            public int Size = -1;
            public int Status = -1;
            public int Sets = -1;
            public int LoginUserName = -1;
            public int DomainName = -1;
        }

        /// <summary>
        /// Header texts compared with each header cell, ignoring case under the current culture.
        /// The whole cell must match and cells are not trimmed, so a header with surrounding spaces
        /// is not recognised.
        /// </summary>
        internal class CollumnNames
        {
            public static string JobID = "JobID";
            public static string UserName = "User Name";
            public static string DocumentName = "Document Name";
            public static string Time = "Time";
            public static string Type = "Type";
            public static string DepartmentNumber = "Department Number";
            public static string Pages = "Pages";
            public static string Size = "Size";
            public static string Status = "Status";
            public static string Sets = "Sets";
            public static string LoginUserName = "Login UserName";
            public static string DomainName = "Domain Name";
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Log writer for every step; it also supplies the backup copy used by CopyCsvFile.
        /// </summary>
        Trace _trace;
        string _pathFolderJobsTemp;
        /// <summary>
        /// Printer whose serial number names the CSV folder and the file pattern, and whose IsColor
        /// flag decides whether extracted pages count as color or mono.
        /// </summary>
        Printer _printer;
        /// <summary>
        /// Loads and saves the last device counter per serial number between runs.
        /// </summary>
        ParserCommons _commons;


        /// <summary>
        /// Once-per-call guards for ProcessPagesValues. The first pair marks that a group's
        /// intention values were recorded, and the second that its pages were multiplied by its
        /// sets. ProcessPagesValues resets all four at its start, so a later call on the same
        /// instance repeats both steps for its new jobs.
        /// </summary>
        bool _preservedIntentions_Printeds = false;
        bool _preservedIntentions_Cleareds = false;
        bool _copiesMultiplieds_Printeds = false;
        bool _copiesMultiplieds_Cleareds = false;

        /// <summary>
        /// Single generator that picks which job gains or loses each page, so the spread of
        /// adjusted pages differs from run to run.
        /// </summary>
        System.Random _rand;

        /// <summary>
        /// Uses the given printer directly. When no trace is passed, Init creates one named after
        /// the printer's IP address.
        /// </summary>
        public ToshibaCSVParser(string workFolder, Printer printer, Trace trace = null)
        {
            _printer = printer;

            if (trace == null)
            {
                _trace = TraceManager.GetInstance(Settings_MFPM.Instance.TraceFolder, "ToshibaParser - " + _printer.IpAddress);
            }

            Init(workFolder, trace);
        }

        /// <summary>
        /// Looks the printer up by id before Init runs. Init reads the printer's IP address and
        /// serial number, so the lookup must yield a printer.
        /// </summary>
        public ToshibaCSVParser(string workFolder, string printerId, Trace trace = null)
        {
            _printer = PrintersManager.Instance.GetPrinterById(printerId);

            Init(workFolder, trace);
        }

        /// <summary>
        /// Sets the trace, the work folder, a fresh ParserCommons and the per-printer CSV folder.
        /// Process, ExistsFilesCVS and ProcessCSVFile all rely on the folder path set here.
        /// </summary>
        void Init(string workFolder, Trace trace)
        {
            if (trace == null)
            {
                _trace = TraceManager.GetInstance(Settings_MFPM.Instance.TraceFolder, "ToshibaParser - " + _printer.IpAddress);
            }
            else
            {
                _trace = trace;
            }

            _trace.Write("Process()");
            _workFolder = workFolder;
            _commons = new EVDEFEN.MFPM.Service.Business.Billing.Parser.ParserCommons();
            // Example: work folder "work" and serial ABC123 give the path work\ABC123.
            _pathFolderJobsTemp = Path.Combine(workFolder, _printer.SerialNumber);


            _trace.Write("Tipo de bilhetagem BillingType.Mixed");

            _rand = new Random();
        }

        #endregion
        
        #region Methods Public

        /// <summary>
        /// Processes every CSV found for this printer, one file at a time. Each file is deleted
        /// only after it was processed successfully, so a file that fails is retried later.
        /// Returns false if there were no files or if any step failed.
        /// </summary>
        public bool Process()
        {
            bool finalResult = true;
            string[] csvFilesPath = null;

            try
            {
                // Verificar os arquivos CSV a serem processados
                try
                {
                    // Creating the folder lets the GetFiles call below succeed on a first run. If
                    // creation fails, GetFiles throws and the outer catch returns false.
                    if (!Directory.Exists(_pathFolderJobsTemp))
                    {
                        Directory.CreateDirectory(_pathFolderJobsTemp);
                        _trace.Write("Diretório criado: " + _pathFolderJobsTemp);
                    }
                }
                catch (System.Exception ex)
                {
                    _trace.Write("ATENÇÃO - Erro5: " + ex.ToString());
                    finalResult = false;
                }


                // Buscar os arquivos CSV
                csvFilesPath = Directory.GetFiles(_pathFolderJobsTemp, "*-" + _printer.SerialNumber + "_*.csv");

                _trace.Write("Lista de arquivos CSV encontrados para esta impressora: " + csvFilesPath.Length);

                // Finding no files is reported to the caller as false, the same result as a
                // failure.
                if (csvFilesPath.Length == 0)
                {
                    _trace.Write("Saindo, sem arquivos CSV encontrados na pasta");
                    finalResult = false;
                    return finalResult;
                }

                int count = 1;
                foreach (string file in csvFilesPath)
                {
                    _trace.Write(count + " - " + file);
                    count++;
                }
            }
            catch (System.Exception ex)
            {
                _trace.Write("ATENÇÃO - Erro1: " + ex.ToString());
                return false;
            }


            // Processar todos os arquivos
            try
            {
                _trace.Write("[DADOS DO ARQUIVO]");

                foreach (string f in csvFilesPath)
                {
                    _trace.Write(f);
                }
                _trace.Write("@[/DADOS DO ARQUIVO]");

                _trace.Write("@//////////////////////////////////////////////////////////////////////////////////");
                // Files are processed in the order GetFiles returned them, which the file system
                // decides.
                List<string> files = csvFilesPath.ToList();
                foreach (string fileToParser in files)
                {
                    bool fileProcessed = false;
                    try
                    {
                        _trace.Write("Arquivo para trabalhar: " + fileToParser);

                        // A missing file is only logged. ProcessCSVFile is still called, fails to
                        // read the file and returns false, so fileProcessed stays false.
                        if (!File.Exists(fileToParser))
                        {
                            _trace.Write("[ERRO]: Arquivo não existe");
                        }

                        _trace.Write("ProcessCSVFile()");

                        // A false result keeps the file on disk and makes the overall result
                        // false, but the remaining files are still processed.
                        fileProcessed = ProcessCSVFile(fileToParser);
                        if (!fileProcessed)
                        {
                            _trace.Write("ProcessCSVFile() Completo");
                            _trace.Write("ARQUIVO CSV NÃO PROCESSADO...");
                            finalResult = false;
                        }

                        _trace.Write("ProcessCSVFile() Completo");
                    }
                    catch (System.Exception ex)
                    {
                        _trace.Write("ATENÇÃO - Erro3: " + ex.ToString());
                        finalResult = false;
                    }

                    // Failed files skip the delete below, so they are retried on the next Process
                    // call.
                    if (!fileProcessed)
                        continue;

                    try
                    {
                        // The delete runs only after the file was processed successfully. A failed
                        // delete is only logged, and the file is picked up again on the next
                        // Process call.
                        File.Delete(fileToParser);
                        _trace.Write("Apagado arquivo: " + fileToParser);
                    }
                    catch
                    {
                        _trace.Write("Falha em apagar o arquivo: " + fileToParser);
                    }
                }
            }
            catch (System.Exception ex)
            {
                _trace.Write("ATENÇÃO - Erro2: " + ex.ToString());

                finalResult = false;
            }

            return finalResult;
        }

        /// <summary>
        /// Runs one CSV through the whole pipeline: parse, extract jobs, read and compare device
        /// counters, back up the CSV, distribute the counter difference and write the jobs. Returns
        /// true when the jobs were written or when the file held no jobs. Any exception outside the
        /// extraction and distribution blocks is logged and returns false, which keeps the file for
        /// a later run.
        /// </summary>
        public bool ProcessCSVFile(string fileToParser)
        {
            try
            {
                if (!File.Exists(fileToParser))
                {
                    _trace.Write("ATENÇÃO - Erro4: arquivo não existe" + fileToParser);
                }

                // Set by GetFileColummns to the index of the first line after the header row.
                int startJobsPos = 0;

                // Verificar as linhas do arquivo
                _trace.Write("Verificando as linhas do arquivo");
                List<string> lines = GetLines(fileToParser);
                _trace.Write("Arquivo com \"" + lines.Count + "\" linhas");

                // Verificar as colunas do arquivo
                _trace.Write("Verificando HeaderPositions do arquivo");
                HeaderPositions headerPositions = GetFileColummns(lines, ref startJobsPos);
                _trace.Write("OK");

                _trace.Write("Aguardando para poder extrair os jobs (LockToshibaExtractJobsList)");
                List<Job_Toshiba> jobsByPrinter = new List<Job_Toshiba>();

                // Every caller locking on BillingBase.LockToshibaExtractJobsList extracts one at a
                // time. The early return inside the lock still releases it.
                lock (BillingBase.LockToshibaExtractJobsList)
                {
                    _trace.Write("liberado");

                    // Extrair os jobs
                    try
                    {
                        _trace.Write("Extrair os jobs");
                        jobsByPrinter = ExtractJobs(headerPositions, lines, startJobsPos);

                        // A file that yields no jobs ends here and counts as processed, so it is
                        // deleted. Nothing has been counted yet, so the saved counter stays
                        // untouched for the next file.
                        if (!(jobsByPrinter.Count > 0))
                        {
                            _trace.Write("Nenhum job extraído... saindo...");
                            return true;
                        }
                        _trace.Write("Jobs extraídos: " + jobsByPrinter.Count);
                    }
                    catch (System.Exception ex)
                    {
                        // An extraction error is only logged. Processing continues with the empty
                        // list created above.
                        _trace.Write("Erro ao extrair os jobs: " + ex.ToString());
                    }
                }

                _trace.Write("Jobs encontrados no CSV: " + fileToParser);

                int count = 0;
                foreach (Job_Toshiba job in jobsByPrinter)
                {
                    System.Threading.Thread.Sleep(1);

                    count++;
                    _trace.Write("jobsByJob     " + count.ToString().PadLeft(3, '0') + ": JobID=" + job.JobId + ";user=" + job.User + ";mono=" + job.PagesMono + ";color=" + job.PagesColor + ";Sets="+job.Sets+";ToshibaStatus=" + job.ToshibaStatus + ";ToshibaType=" + job.ToshibaType + ";JobDateTime="+job.ReadTime);
                }

                _trace.Write("Obtendo contador...");
                Device.DeviceCollectRules devSettings = new Device.DeviceCollectRules();
                devSettings.CollectDeviceToKBF = true;
                Device device = Device.GetDevice(_printer.IpAddress, _printer.Community, devSettings);

                // Find returns null when the device reports no counter of type All. The next line
                // then throws, the method returns false and the file is kept.
                Counter deviceCounterAll = device.GetCountersList().Find(c=>c.Type == CounterType.All);
                _trace.Write("Contador obtido, cor: " + deviceCounterAll.Color + ", mono: " + deviceCounterAll.Mono);

                _trace.Write("Obtendo as diferenças de contadores");
                // lastCountersLoadded starts true, and any check below can turn it false. False
                // means the counter difference is neither saved nor used to adjust job pages.
                string lastCounterLoadded = string.Empty;
                int lastContMono = 0;
                int lastContColor = 0;
                bool lastCountersLoadded = true;
                // When no previous counter exists, the current reading is stored as the baseline
                // and the last values stay 0. The difference below then equals the full counter;
                // it still goes into the backup file name but not into the page distribution.
                if (!_commons.LoadLastCounter(out lastCounterLoadded, _printer.SerialNumber, ref lastContColor, ref lastContMono))
                {
                    _commons.SaveCounter(lastCounterLoadded, deviceCounterAll.Color, deviceCounterAll.Mono);
                    lastCountersLoadded = false;
                    _trace.Write("lastCountersLoadded setado para False");
                }

                // Verificar erro de coleta de contadores que vem zerado
                if (deviceCounterAll.Color <= 0 && lastContColor > 0)
                {
                    _trace.Write("Atenção, contadores zerados... (device.TotalPagesColor <= 0 && lastContColor > 0)");
                    lastCountersLoadded = false;
                    _trace.Write("lastCountersLoadded setado para False");
                }
                if (deviceCounterAll.Mono <= 0 && lastContMono > 0)
                {
                    _trace.Write("Atenção, contadores zerados... (device.TotalPagesMono <= 0 && lastContMono > 0)");
                    lastCountersLoadded = false;
                    _trace.Write("lastCountersLoadded setado para False");
                }

                // Verificar erro de coleta de contadores, manufacturers desconhecido
                if (device.Manufacturer == Enum_Manufacturers.Unknown)
                {
                    _trace.Write("Atenção, Enum_Manufacturers == Unknown");
                    lastCountersLoadded = false;
                    _trace.Write("countersOkToUse setado para False");
                }

                // Example: saved mono 10000 and device mono 10150 give difContMono 150. A failed
                // read of 0 would give -10000, which the checks above keep out of the
                // distribution.
                int difContMono = deviceCounterAll.Mono - lastContMono;
                int difContColor = deviceCounterAll.Color - lastContColor;
                // The first argument is the counter key returned by LoadLastCounter, despite the
                // name. It is saved here only when the reading was not judged bad above.
                if (lastCountersLoadded)
                    _commons.SaveCounter(lastCounterLoadded, deviceCounterAll.Color, deviceCounterAll.Mono);
                _trace.Write("Diferenças de contadores obtidas, cor: " + difContColor + ", mono: " + difContMono);

                _trace.Write("Copiar CSV para a pasta de envio para o servidor");
                // The backup copy is made whether or not the counters were judged usable, with the
                // raw totals and differences in its name.
                CopyCsvFile(fileToParser, deviceCounterAll.Mono, deviceCounterAll.Color, difContMono, difContColor);
                _trace.Write("Cópia do CSV completa");

                try
                {
                    _trace.Write("Efetuar rateio");
                    // Only a usable difference drives ProcessPagesValues. Otherwise the jobs are
                    // written with the page counts read from the CSV.
                    if (lastCountersLoadded)
                    {
                        ProcessPagesValues(ref jobsByPrinter, difContMono, difContColor);                  
                        
                        _trace.Write("Rateio de páginas efetuado...");                        

                    }
                    else
                    {
                        _trace.Write("Rateio de páginas não efetuado...");
                    }
                    
                    _trace.Write("Rateio completo");
                }
                catch (System.Exception ex)
                {
                    // A distribution failure is logged and the jobs are still written in whatever
                    // state it left them. That state can be an empty list, because
                    // ProcessPagesValues clears the list it is given before rebuilding it.
                    _trace.Write("Erro no rateio: " + ex.ToString());
                }

                // Gerar o arquivo de log para o servidor
                _trace.Write("Escrever jobs resultantes, aguardando lock (LockToshibaSaveJobsList)");

                // Writing uses a second shared lock, separate from the extraction lock, so one
                // caller can write while another extracts.
                lock (BillingBase.LockToshibaSaveJobsList)
                {
                    _trace.Write("Liberado");
                    WriteJobs(jobsByPrinter);
                }

                _trace.Write("Jobs escritos");

                return true;
            }
            catch (System.Exception ex)
            {
                _trace.Write("ATENÇÃO - Erro6: " + ex.ToString());

                return false;
            }
        }
                
        /// <summary>
        /// Spreads the gap between each counter total and the jobs' set-multiplied totals one page
        /// at a time, round-robin from the first job. For example, 3 jobs and a mono gap of +5 add
        /// one page to jobs 0, 1, 2, 0, 1. For a negative gap, each step moves to the next job but
        /// subtracts only when that job still has pages, so fewer pages than the gap may be
        /// removed. Nothing changes when the list has no Printed, Canceled or Deleted job.
        /// </summary>
        void ProcessColorValues(ref List<Job_Toshiba> jobsList, int totalCounterPagesMono, int totalCounterPagesColor)
        {
            var printeds = GeJobList(Enum_BillingJobToshibaStatus.Printed, jobsList);
            var cleareds = GeJobList(Enum_BillingJobToshibaStatus.Canceled, jobsList);
            var deleteds = GeJobList(Enum_BillingJobToshibaStatus.Deleted, jobsList);

            if (printeds.Count == 0 && cleareds.Count == 0 && deleteds.Count == 0)
            {

            }
            else
            {
                int listJobPagesMonoTotal = GetTotalPagesMonoIn(jobsList);
                int listJobPagesColorTotal = GetTotalPagesColorIn(jobsList);

                // Verificar se precisa aumentar ou diminuir
                // Aumentar ou diminuir MONO
                if (totalCounterPagesMono != listJobPagesMonoTotal)
                {
                    int monoDif = totalCounterPagesMono - listJobPagesMonoTotal;
                    if (monoDif > 0)
                    {
                        int index = 0;
                        for (int i = 0; i < monoDif; i++)
                        {
                            System.Threading.Thread.Sleep(2);
                            jobsList[index].PagesMono = jobsList[index].PagesMono + 1;
                            index++;
                            if (jobsList.Count == index)
                            {
                                index = 0;
                            }
                        }
                    }
                    else if (monoDif < 0)
                    {
                        monoDif = System.Math.Abs(monoDif);
                        int index = 0;
                        for (int i = 0; i < monoDif; i++)
                        {
                            System.Threading.Thread.Sleep(2);
                            if (jobsList[index].PagesMono > 0)
                            {
                                jobsList[index].PagesMono = jobsList[index].PagesMono - 1;
                            }
                            else
                            {

                            }
                            index++;
                            if (jobsList.Count == index)
                            {
                                index = 0;
                            }
                        }
                    }
                }

                // Verificar se precisa aumentar ou diminuir
                // Aumentar ou diminuir COLOR
                if (totalCounterPagesColor != listJobPagesColorTotal)
                {
                    int colorDif = totalCounterPagesColor - listJobPagesColorTotal;
                    if (colorDif > 0)
                    {
                        int index = 0;
                        for (int i = 0; i < colorDif; i++)
                        {
                            System.Threading.Thread.Sleep(2);
                            jobsList[index].PagesColor = jobsList[index].PagesColor + 1;
                            index++;
                            if (jobsList.Count == index)
                            {
                                index = 0;
                            }
                        }
                    }
                    else if (colorDif < 0)
                    {
                        colorDif = System.Math.Abs(colorDif);
                        int index = 0;
                        for (int i = 0; i < colorDif; i++)
                        {
                            System.Threading.Thread.Sleep(2);
                            if (jobsList[index].PagesColor > 0)
                            {
                                jobsList[index].PagesColor = jobsList[index].PagesColor - 1;
                            }
                            else
                            {

                            }
                            index++;
                            if (jobsList.Count == index)
                            {
                                index = 0;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sums PagesColor times Sets. For example, a 2-page job with 3 sets plus a 1-page job with
        /// 1 set give 7.
        /// </summary>
        int GetTotalPagesColorIn(List<Job_Toshiba> jobsList)
        {
            var total = 0;

            foreach (var item in jobsList)
            {
                System.Threading.Thread.Sleep(1);
                total += item.PagesColor * item.Sets;
            }

            return total;
        }

        /// <summary>
        /// Sums PagesMono times Sets, the mono counterpart of GetTotalPagesColorIn.
        /// </summary>
        int GetTotalPagesMonoIn(List<Job_Toshiba> jobsList)
        {
            var total = 0;

            foreach (var item in jobsList)
            {
                System.Threading.Thread.Sleep(1);
                total += item.PagesMono * item.Sets;
            }

            return total;
        }

        #endregion

        #region Methods Privates
        
        /// <summary>
        /// Sends a copy of the CSV to the trace's backup under a new name holding the serial
        /// number, the current tick count and the counter values. Errors are only logged, so a
        /// failed copy does not stop the file's processing.
        /// </summary>
        void CopyCsvFile(string fileName, int totalCounterPB, int totalCounterColor, int difCounterPB, int difCounterColor)
        {
            try
            {
                Settings_MFPM settings = Settings_MFPM.Instance;

                FileInfo fileSrc = new FileInfo(fileName);
                 // Example: serial ABC123, mono 5000, color 200 and differences 150 and 10 give
                 // ABC123-<ticks>__PB5000-CL200-DIFPB150-DIFCL10.csv. The tick count separates
                 // copies made at different moments.
                 var fileNameToSave = Path.Combine(new string[] {
                _printer.SerialNumber + "-" + DateTime.Now.Ticks + "__PB" + totalCounterPB + "-CL" + totalCounterColor +
                "-DIFPB" + difCounterPB + "-DIFCL" + difCounterColor + ".csv" });

               var destinationBackupLog = _trace.SaveCopyFileToBackup("CSV", fileName, fileNameToSave);

                _trace.Write("Copiou: " + fileName);
                _trace.Write("Para: " + destinationBackupLog);

                fileSrc = null;             
            }
            catch (Exception ex)
            {
                _trace.Write("Erro " + ex.ToString());
            }
        }

        /// <summary>
        /// Treats the first line that splits into more than two cells as the header row and records
        /// each recognised header's cell index. startJobsPos becomes the index of the line after
        /// the header; for example, a header on line index 2 gives 3. If no line has more than two
        /// cells, startJobsPos equals the line count, every position stays -1 and ExtractJobs
        /// yields no jobs.
        /// </summary>
        HeaderPositions GetFileColummns(List<string> lines, ref int startJobsPos)
        {
            _trace.Write("GetFileColummns()");

            int countLinesLogFile = 0;
            int posReadPos = 0;
            HeaderPositions headerPositions = new HeaderPositions();

            foreach (string line in lines)
            {
                string[] columns = SplitCsvLine(line);
                if (columns.Length > 2)
                {
                    // This increment plus the break skips the trailing increment below, so
                    // posReadPos ends exactly one past the header line.
                    posReadPos++;
                    foreach (string item in columns)
                    {
                        System.Threading.Thread.Sleep(1);
                        if (item.Equals(CollumnNames.JobID, StringComparison.CurrentCultureIgnoreCase))
                            headerPositions.JobID = countLinesLogFile;
                        else if (item.Equals(CollumnNames.UserName, StringComparison.CurrentCultureIgnoreCase))
                            headerPositions.UserName = countLinesLogFile;
                        else if (item.Equals(CollumnNames.DocumentName, StringComparison.CurrentCultureIgnoreCase))
                            headerPositions.DocumentName = countLinesLogFile;
                        else if (item.Equals(CollumnNames.Time, StringComparison.CurrentCultureIgnoreCase))
                            headerPositions.Time = countLinesLogFile;
                        else if (item.Equals(CollumnNames.Type, StringComparison.CurrentCultureIgnoreCase))
                            headerPositions.Type = countLinesLogFile;
                        else if (item.Equals(CollumnNames.DepartmentNumber, StringComparison.CurrentCultureIgnoreCase))
                            headerPositions.DepartmentNumber = countLinesLogFile;
                        else if (item.Equals(CollumnNames.Pages, StringComparison.CurrentCultureIgnoreCase))
                            headerPositions.Pages = countLinesLogFile;
                        else if (item.Equals(CollumnNames.Size, StringComparison.CurrentCultureIgnoreCase))
                            headerPositions.Size = countLinesLogFile;
                        else if (item.Equals(CollumnNames.Status, StringComparison.CurrentCultureIgnoreCase))
                            headerPositions.Status = countLinesLogFile;
                        else if (item.Equals(CollumnNames.Sets, StringComparison.CurrentCultureIgnoreCase))
                            headerPositions.Sets = countLinesLogFile;
                        else if (item.Equals(CollumnNames.LoginUserName, StringComparison.CurrentCultureIgnoreCase))
                            headerPositions.LoginUserName = countLinesLogFile;
                        else if (item.Equals(CollumnNames.DomainName, StringComparison.CurrentCultureIgnoreCase))
                            headerPositions.DomainName = countLinesLogFile;

                        // The index advances for every cell, matched or not, so each position is
                        // the header's column number. For example, JobID,User Name,Pages gives
                        // JobID 0, UserName 1 and Pages 2.
                        countLinesLogFile++;
                    }
                    break;
                }
                posReadPos++;
            }

            startJobsPos = posReadPos;

            return headerPositions;
        }

        /// <summary>
        /// Replaces the list with a single entry: the file with the latest creation time. On ties
        /// the earlier entry wins, because only a strictly later time replaces the current pick.
        /// </summary>
        void GetOnlyRecent(ref List<string> files)
        {
            List<string> etalao = new List<string>();

            FileInfo fiRefence = null; 
            string filesETalon = string.Empty;
            foreach (string item in files)
            {
                FileInfo fi = new FileInfo(item);
                if(fiRefence == null)
                {
                    filesETalon = item;
                    fiRefence = fi;
                }
                else if (fi.CreationTime > fiRefence.CreationTime)
                {
                    filesETalon = item;
                    fiRefence = fi;
                }
                else
                {

                }

            }
            files = new List<string>();
            files.Add(filesETalon);
        }

        /// <summary>
        /// Rebuilds jobsList so its set-multiplied mono and color totals move toward the given
        /// counter differences. Printed jobs keep their pages; any gap is applied to the Canceled
        /// and Deleted jobs, and only when at least one such job exists. The list passed in is
        /// cleared and refilled with the Printed jobs first and the others after, so the original
        /// order is not kept.
        /// </summary>
        public void ProcessPagesValues(ref List<Job_Toshiba> jobsList, int totalCounterPages_Mono, int totalCounterPages_Color)
        {
            _preservedIntentions_Printeds = false;
            _copiesMultiplieds_Printeds = false;
            _preservedIntentions_Cleareds = false;
            _copiesMultiplieds_Cleareds = false;

            // The jobs are copied out before jobsList is cleared, because the refill adds to the
            // same list object the caller holds.
            var newJobsList_Arr = new Job_Toshiba[jobsList.Count];
            jobsList.CopyTo(newJobsList_Arr);
            jobsList.Clear();
            var newJobsList = newJobsList_Arr.ToList();

            var jobsStatus_Print = GeJobList(Enum_BillingJobToshibaStatus.Printed, newJobsList);
            // VerifyStatus yields only Printed, Canceled or Deleted, so these two groups together
            // hold every job.
            var jobsStatus_NotPrinted = GeJobList(Enum_BillingJobToshibaStatus.Deleted, Enum_BillingJobToshibaStatus.Canceled, newJobsList);


            // Both groups empty means there were no jobs, and the list stays empty.
            if (jobsStatus_Print.Count == 0 && jobsStatus_NotPrinted.Count == 0)
            {
                MountJobsList(ref jobsList, jobsStatus_Print, jobsStatus_NotPrinted);
            }
            else
            {
                _preservedIntentions_Printeds = false;
                // Intentions are recorded here, before any adjustment, so each job's intention
                // values keep the pages and sets read from the CSV. The later calls inside
                // Increase and Decrease find the flags already set and do nothing.
                PreserveIntentions(ref jobsStatus_Print, true, false);
                _preservedIntentions_Cleareds = false;
                PreserveIntentions(ref jobsStatus_NotPrinted, false, true);

                // Totals multiply pages by sets, which matches MultCopiesOnJob flattening them
                // before any page is added or removed.
                int totalPagesMono_Jobs_Print = GetTotalPagesIn(jobsStatus_Print, true, false, true);
                int totalPagesColor_Jobs_Print = GetTotalPagesIn(jobsStatus_Print, false, true, true);               

                int totalPagesMono_Jobs_NotPrint = GetTotalPagesIn(jobsStatus_NotPrinted, true, false, true);
                int totalPagesColor_Jobs_NotPrint = GetTotalPagesIn(jobsStatus_NotPrinted, false, true, true);

                if (totalCounterPages_Mono == totalPagesMono_Jobs_Print + totalPagesMono_Jobs_NotPrint &&
                    totalCounterPages_Color == totalPagesColor_Jobs_Print + totalPagesColor_Jobs_NotPrint)
                {
                    MountJobsList(ref jobsList, jobsStatus_Print, jobsStatus_NotPrinted);
                }
                else
                {
                    // Example: counter mono 120, Printed jobs totalling 100 and other jobs
                    // totalling 10 give +10. Ten mono pages are then added to randomly chosen
                    // Canceled or Deleted jobs; if there are none, the gap is left unapplied.
                    var counterDiferencePages_Mono = totalCounterPages_Mono - (totalPagesMono_Jobs_Print + totalPagesMono_Jobs_NotPrint);
                    var counterDiferencePages_Color = totalCounterPages_Color - (totalPagesColor_Jobs_Print + totalPagesColor_Jobs_NotPrint);

                    // Verificar se precisa aumentar ou diminuir
                    // Aumentar ou diminuir MONO
                    if (totalCounterPages_Mono != totalPagesMono_Jobs_Print + totalPagesMono_Jobs_NotPrint)
                    {
                        if (counterDiferencePages_Mono > 0)
                        {
                            if (jobsStatus_NotPrinted.Count > 0)
                                IncreaseMonoPages(counterDiferencePages_Mono, ref jobsStatus_NotPrinted, false, true);
                            else
                            { }
                        }
                        else if (counterDiferencePages_Mono < 0)
                        {
                            if (jobsStatus_NotPrinted.Count > 0)
                                DecreaseMonoPages(counterDiferencePages_Mono, ref jobsStatus_NotPrinted, false, true);
                            else
                            { }
                        }
                        else
                        {

                        }
                    }

                    // Verificar se precisa aumentar ou diminuir
                    // Aumentar ou diminuir COLOR
                    if (totalCounterPages_Color != totalPagesColor_Jobs_Print + totalPagesColor_Jobs_NotPrint)
                    {
                        // The color gap uses totals computed before the mono adjustment, so mono
                        // and color are adjusted independently.
                        if (counterDiferencePages_Color > 0)
                        {
                            if (jobsStatus_NotPrinted.Count > 0)
                                IncreaseColorPages(counterDiferencePages_Color, ref jobsStatus_NotPrinted, false, true);
                            else
                            { }
                        }
                        else if (counterDiferencePages_Color < 0)
                        {
                            if (jobsStatus_NotPrinted.Count > 0)
                                DecreaseColorPages(counterDiferencePages_Color, ref jobsStatus_NotPrinted, false, true);
                            else
                            { }
                        }
                        else
                        {

                        }
                    }

                    if (totalCounterPages_Mono == totalPagesMono_Jobs_Print + totalPagesMono_Jobs_NotPrint &&
                        totalCounterPages_Color == totalPagesColor_Jobs_Print + totalPagesColor_Jobs_NotPrint)
                    {
                        MountJobsList(ref jobsList, jobsStatus_Print, jobsStatus_NotPrinted);
                    }
                    else
                    {
                        MountJobsList(ref jobsList, jobsStatus_Print, jobsStatus_NotPrinted);
                    }
                }
            }
        }
              

        /// <summary>
        /// Removes the absolute gap from the mono pages after flattening sets. Each page comes from
        /// a job chosen at random among those that still have mono pages. It stops early once none
        /// are left: a gap of -5 against jobs holding 2 and 1 mono pages removes 3 and leaves both
        /// at 0.
        /// </summary>
        void DecreaseMonoPages(int counterDiferencePages, ref List<Job_Toshiba> jobsList, bool isPrinteds, bool isCleareds)
        {
            PreserveIntentions(ref jobsList, isPrinteds, isCleareds);
            MultCopiesOnJob(ref jobsList, isPrinteds, isCleareds);
            counterDiferencePages = System.Math.Abs(counterDiferencePages);

            List<Job_Toshiba> jobsWichHasPagesMono = new List<Job_Toshiba>();

            while (counterDiferencePages > 0)
            {
                System.Threading.Thread.Sleep(1);

                // The candidate list is rebuilt every round, so a job that reaches 0 cannot be
                // picked again.
                jobsWichHasPagesMono.Clear();

                foreach (var item in jobsList)
                {
                    if (item.PagesMono > 0)
                    {
                        jobsWichHasPagesMono.Add(item);
                    }
                }

                // Verificar se ainda tem algum jobn pra diminuir...
                if (jobsWichHasPagesMono.Count == 0)
                    return;

                var random = _rand.Next(0, jobsWichHasPagesMono.Count);
                if (random <= jobsWichHasPagesMono.Count - 1)
                {
                    System.Threading.Thread.Sleep(1);
                    if (jobsWichHasPagesMono[random].PagesMono > 0)
                    {
                        jobsWichHasPagesMono[random].PagesMono = jobsWichHasPagesMono[random].PagesMono - 1;
                        counterDiferencePages--;
                    }
                    else
                    {
                        var hasPages = false;
                        int countIndex = 0;
                        foreach (var item in jobsList)
                        {
                            System.Threading.Thread.Sleep(1);
                            if (item.PagesMono > 0)
                            {
                                hasPages = true;
                                break;
                            }
                            countIndex++;
                        }

                        if (hasPages == false)
                        {
                            counterDiferencePages = 0;
                            return;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Removes the absolute gap from PagesColor with the same random, stop-when-empty rule as
        /// DecreaseMonoPages.
        /// </summary>
        void DecreaseColorPages(int counterDiferencePages, ref List<Job_Toshiba> jobsList, bool isPrinteds, bool isCleareds)
        {
            PreserveIntentions(ref jobsList, isPrinteds, isCleareds);
            MultCopiesOnJob(ref jobsList, isPrinteds, isCleareds);
            counterDiferencePages = System.Math.Abs(counterDiferencePages);

            List<Job_Toshiba> jobsWichHasPagesColor = new List<Job_Toshiba>();
            while (counterDiferencePages > 0)
            {
                System.Threading.Thread.Sleep(1);

                jobsWichHasPagesColor.Clear();

                // pegar lista com pagesColor > 0
                foreach (var item in jobsList)
                {
                    if (item.PagesColor > 0)
                    {
                        jobsWichHasPagesColor.Add(item);
                    }
                }

                // Verificar se ainda tem algum jobn pra diminuir...
                if (jobsWichHasPagesColor.Count == 0)
                    return;

                var random = _rand.Next(0, jobsWichHasPagesColor.Count);
                if (random <= jobsWichHasPagesColor.Count - 1)
                {
                    System.Threading.Thread.Sleep(1);
                    if (jobsWichHasPagesColor[random].PagesColor > 0)
                    {
                        jobsWichHasPagesColor[random].PagesColor = jobsWichHasPagesColor[random].PagesColor - 1;
                        counterDiferencePages--;
                    }
                    else
                    {
                        var hasPages = false;
                        int countIndex = 0;
                        foreach (var item in jobsList)
                        {
                            System.Threading.Thread.Sleep(1);
                            if (item.PagesColor > 0)
                            {
                                hasPages = true;
                                break;
                            }
                            countIndex++;
                        }

                        if (hasPages == false)
                        {
                            counterDiferencePages = 0;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the gap as mono pages after flattening sets. Each page goes to a job chosen at
        /// random from the whole group, including jobs with 0 pages, so one job may get several.
        /// The list must not be empty; the callers check Count first.
        /// </summary>
        void IncreaseMonoPages(int counterDiferencePages, ref List<Job_Toshiba> jobsList, bool isPrinteds, bool isCleareds)
        {
            PreserveIntentions(ref jobsList, isPrinteds, isCleareds);
            MultCopiesOnJob(ref jobsList, isPrinteds, isCleareds);

            for (int i = 0; i < counterDiferencePages; i++)
            {
                System.Threading.Thread.Sleep(1);
                var random = _rand.Next(0, jobsList.Count);
                jobsList[random].PagesMono = jobsList[random].PagesMono + 1;
            }
        }

        /// <summary>
        /// Adds the gap as color pages with the same random rule as IncreaseMonoPages.
        /// </summary>
        void IncreaseColorPages(int counterDiferencePages, ref List<Job_Toshiba> jobsList, bool isPrinteds, bool isCleareds)
        {
            PreserveIntentions(ref jobsList, isPrinteds, isCleareds);
            MultCopiesOnJob(ref jobsList, isPrinteds, isCleareds);

            for (int i = 0; i < counterDiferencePages; i++)
            {
                System.Threading.Thread.Sleep(1);
                var random = _rand.Next(0, jobsList.Count);
                jobsList[random].PagesColor = jobsList[random].PagesColor + 1;
            }
        }

        /// <summary>
        /// Records each job's current mono, color and sets as its intention values. The matching
        /// flag limits this to once per group per ProcessPagesValues call, and a call with both
        /// flags false does nothing.
        /// </summary>
        void PreserveIntentions(ref List<Job_Toshiba> jobsList, bool isPrinteds, bool isCleareds)
        {
            if (isPrinteds == true)
            {
                if (_preservedIntentions_Printeds == false)
                {
                    foreach (var item in jobsList)
                    {
                        System.Threading.Thread.Sleep(1);
                        item.SetIntentionPagesMono(item.PagesMono);
                        item.SetIntentionPagesColor(item.PagesColor);
                        item.SetIntentionSets(item.Sets);
                    }
                    _preservedIntentions_Printeds = true;
                }
            }

            if (isCleareds == true)
            {
                if (_preservedIntentions_Cleareds == false)
                {
                    foreach (var item in jobsList)
                    {
                        System.Threading.Thread.Sleep(1);
                        item.SetIntentionPagesMono(item.PagesMono);
                        item.SetIntentionPagesColor(item.PagesColor);
                        item.SetIntentionSets(item.Sets);
                    }
                    _preservedIntentions_Cleareds = true;
                }
            }
        }

        /// <summary>
        /// Calls RetoreIntentionPages on each job before appending it, so every job in the output
        /// has gone through that call.
        /// </summary>
        void MountJobsList(ref List<Job_Toshiba> jobsList, List<Job_Toshiba> jobsToAdd)
        {
            foreach (var item in jobsToAdd)
            {
                item.RetoreIntentionPages();
                jobsList.Add(item);
            }
        }

        /// <summary>
        /// Appends the first group before the second, which fixes the output order.
        /// </summary>
        void MountJobsList(ref List<Job_Toshiba> jobsList, List<Job_Toshiba> jobsPrinteds, List<Job_Toshiba> jobsCleareds)
        {
            MountJobsList(ref jobsList, jobsPrinteds);
            MountJobsList(ref jobsList, jobsCleareds);
        }

        /// <summary>
        /// Folds copies into pages: a job with 3 mono pages and 4 sets becomes 12 mono pages and 1
        /// set. Jobs with Sets of 1 or less are left alone. Each group is flattened at most once
        /// per ProcessPagesValues call, which keeps pages from being multiplied twice.
        /// </summary>
        void MultCopiesOnJob(ref List<Job_Toshiba> jobsList, bool isPrinteds, bool isCleareds)
        {
            if (isPrinteds == true)
            {
                if (_copiesMultiplieds_Printeds == false)
                {
                    foreach (var item in jobsList)
                    {
                        System.Threading.Thread.Sleep(1);
                        if (item.Sets > 1)
                        {
                            item.PagesMono = item.PagesMono * item.Sets;
                            item.PagesColor = item.PagesColor * item.Sets;
                            item.Sets = 1;
                        }
                    }
                    _copiesMultiplieds_Printeds = true;
                }
            }

            if (isCleareds == true)
            {
                if (_copiesMultiplieds_Cleareds == false)
                {
                    foreach (var item in jobsList)
                    {
                        System.Threading.Thread.Sleep(1);
                        if (item.Sets > 1)
                        {
                            item.PagesMono = item.PagesMono * item.Sets;
                            item.PagesColor = item.PagesColor * item.Sets;
                            item.Sets = 1;
                        }
                    }
                    _copiesMultiplieds_Cleareds = true;
                }
            }
        }

        /// <summary>
        /// Sums mono pages, color pages or both, multiplied by Sets when copyMult is true; with
        /// both kind flags false the total is 0. Example: a job with 2 mono, 1 color and 3 sets
        /// gives 6 for mono with copyMult and 2 without.
        /// </summary>
        int GetTotalPagesIn(List<Job_Toshiba> jobsList, bool getMonos, bool getColors, bool copyMult)
        {
            var total = 0;

            foreach (var item in jobsList)
            {
                System.Threading.Thread.Sleep(1);
                if (copyMult == true)
                {
                    if (getColors == true && getMonos == true)
                    {
                        total += (item.PagesColor + item.PagesMono) * item.Sets;
                    }
                    else
                    {
                        if (getColors == true)
                            total += item.PagesColor * item.Sets;
                        else if (getMonos == true)
                            total += item.PagesMono * item.Sets;
                    }
                }
                else
                {
                    if (getColors == true && getMonos == true)
                    {
                        total += item.PagesColor + item.PagesMono;
                    }
                    else
                    {
                        if (getColors == true)
                            total += item.PagesColor;
                        else if (getMonos == true)
                            total += item.PagesMono;
                    }
                }
            }
            return total;
        }   
        
        /// <summary>
        /// Returns the jobs with the given status in list order. The job objects are shared with
        /// the input list, so changing them changes the originals.
        /// </summary>
        List<Job_Toshiba> GeJobList(Enum_BillingJobToshibaStatus status, List<Job_Toshiba> jobsList)
        {
            List<Job_Toshiba> jobsWithSatus = new List<Job_Toshiba>();

            foreach (var item in jobsList)
            {
                System.Threading.Thread.Sleep(1);
                if (item.ToshibaStatus == status)
                {
                    jobsWithSatus.Add(item);
                }
            }
            return jobsWithSatus;
        }

        /// <summary>
        /// Same filter, accepting either of two statuses.
        /// </summary>
        List<Job_Toshiba> GeJobList(Enum_BillingJobToshibaStatus status1, Enum_BillingJobToshibaStatus status2, List<Job_Toshiba> jobsList)
        {
            List<Job_Toshiba> jobsWithSatus = new List<Job_Toshiba>();

            foreach (var item in jobsList)
            {
                System.Threading.Thread.Sleep(2);
                if (item.ToshibaStatus == status1 || item.ToshibaStatus == status2)
                {
                    jobsWithSatus.Add(item);
                }
            }

            return jobsWithSatus;
        }

        /// <summary>
        /// Removes every carriage return, then splits the text on \n. Double quotes are kept here
        /// and handled when each line is split into cells. A trailing newline produces a final
        /// empty line, which ExtractJobs skips.
        /// </summary>
        List<string> GetLines(string fileName)
        {
            _trace.Write("GetLines()");
            List<string> lines = new List<string>();

            string fileRead = System.IO.File.ReadAllText(fileName, System.Text.Encoding.Default);
            fileRead = fileRead.Replace("\r", "");
            string[] arrayLines = fileRead.Split('\n');

            foreach (var item in arrayLines)
            {
                lines.Add(item);
                System.Threading.Thread.Sleep(2);
            }

            return lines;
        }

        /// <summary>
        /// Splits a line on commas that are outside double quotes. The quotes are dropped.
        /// </summary>
        private string[] SplitCsvLine(string line)
        {
            // Each quote character flips inQuotes and is dropped, so commas between quotes stay in
            // the cell: 1,"Smith, J",Print gives three cells, 1, Smith, J and Print. A doubled
            // quote flips twice and leaves no quote behind. Cells are not trimmed.
            List<string> cells = new List<string>();
            System.Text.StringBuilder cell = new System.Text.StringBuilder();
            bool inQuotes = false;
            foreach (char c in line)
            {
                if (c == '"')
                    inQuotes = !inQuotes;
                else if (c == ',' && !inQuotes)
                {
                    cells.Add(cell.ToString());
                    cell.Length = 0;
                }
                else
                    cell.Append(c);
            }
            // The last cell is added after the loop, so n unquoted commas yield n+1 cells and an
            // empty line yields one empty cell. GetFileColummns therefore needs at least two
            // commas to accept a header row.
            cells.Add(cell.ToString());
            return cells.ToArray();
        }

        /// <summary>
        /// Builds one job per line from startJobsPos on, reading each cell by matching its index
        /// against the header positions. Empty lines and lines shorter than 5 characters are
        /// skipped. A line whose parsing throws is dropped silently, and the line index still
        /// advances.
        /// </summary>
        List<Job_Toshiba> ExtractJobs(HeaderPositions headerPositions, List<string> lines, int startJobsPos)
        {
            _trace.Write("ExtractJobs()");

            Settings_MFPM settings = Settings_MFPM.Instance;

            List<Job_Toshiba> jobs = new List<Job_Toshiba>();
            int countLinesLogFile = 0;
            int posReadPos = 0;
            foreach (string line in lines)
            {
                System.Threading.Thread.Sleep(1);
                try
                {
                    // verificar se a linha é válida
                    if (string.IsNullOrEmpty(line) || line.Length < 5)
                    {
                        posReadPos++;
                        continue;
                    }

                    // Lines before startJobsPos, including the header itself, produce no job.
                    if (posReadPos < startJobsPos)
                    {

                    }
                    else
                    {
                        countLinesLogFile = 0;
                        Job_Toshiba job = new Job_Toshiba();

                        var statusText = string.Empty;
                        var typeText = string.Empty;
                        // pages starts at 1, so a row without a readable Pages cell counts as a
                        // one-page job.
                        int pages = 1;

                        string[] columns = SplitCsvLine(line);
                        foreach (var item in columns)
                        {
                            System.Threading.Thread.Sleep(1);
                            // Cells beyond the header's columns, or under unrecognised headers,
                            // match no position and are ignored. Login UserName replaces the user
                            // only when its cell is not blank, while User Name always sets it.
                            // Whichever of the two appears later in the row therefore decides the
                            // user.
                            if (countLinesLogFile == headerPositions.JobID)
                                job.JobId = this.GetInt(item, 0);
                            else if (countLinesLogFile == headerPositions.UserName)
                                job.User = this.GetStr(item, "UnknownUser");
                            else if (countLinesLogFile == headerPositions.DocumentName)
                                job.Title = this.GetStr(item, "NoTitle");
                            else if (countLinesLogFile == headerPositions.Time)
                                job.ReadTime = GetDateTime(item, DateTime.Now);
                            else if (countLinesLogFile == headerPositions.Type)
                            {
                                // typeText keeps the raw cell for VerifyType, which checks for
                                // private separately from the Print or Copy type parsed here.
                                job.Type = GetJobType(item, Enum_JobTypes.Print);
                                typeText = item;
                            }
                            else if (countLinesLogFile == headerPositions.DepartmentNumber)
                                job.DepartmentNumber = this.GetInt(item, 0);
                            else if (countLinesLogFile == headerPositions.Pages)
                                pages = this.GetInt(item, 1);
                            else if (countLinesLogFile == headerPositions.Size)
                                job.Paper = this.GetPaperSieze(item, Enum_PaperSizes.A4);
                            else if (countLinesLogFile == headerPositions.Status)
                                statusText = this.GetStr(item, string.Empty);
                            else if (countLinesLogFile == headerPositions.Sets)
                                job.Sets = this.GetInt(item, 1);
                            else if (countLinesLogFile == headerPositions.LoginUserName)
                                job.User = this.GetStr(item, job.User);
                            else if (countLinesLogFile == headerPositions.DomainName)
                                job.Domain = this.GetStr(item, "UnkownDomain");

                            countLinesLogFile++;
                        }

                        // Haviam jobs, em produção, que estavam um quantidade absurda de páginas.
                        // Verificando por cada 25 páginas tem-se um job de uma página, verificou-se que mesmo com 25.000 páginas seja um erro
                        // Colocando como máximo 1000 páginas, se estor acima seta 1 página para este job
                        if (pages >= 1000)
                        {
                            _trace.Write("pages == " + pages + " atribuindo 1 página");
                            pages = 1;
                        }

                        // Only one page count is read per row, so all of its pages count as color
                        // on a color printer and as mono otherwise.
                        if (_printer.IsColor)
                            job.PagesColor = pages;
                        else
                            job.PagesMono = pages;

                        // Status and type are resolved from the raw cells captured in the loop. A
                        // missing column leaves an empty string, which maps to Printed and Public.
                        job.ToshibaStatus = VerifyStatus(statusText);
                        job.ToshibaType = VerifyType(typeText);
                        job.IsSAP = false;

                        jobs.Add(job);
                    }
                    
                }
                catch
                {

                }
                // Reached after a job is added, after a line before startJobsPos and after a line
                // whose parsing threw. This keeps posReadPos equal to the index of the next line.
                posReadPos++;
            }

            return jobs;
        }

        /// <summary>
        /// Copies each job into a File_KBF record and hands the whole file to the configured
        /// protocol's client side as a temporary file. With SAP billing on, a job is dropped when
        /// its trimmed user equals UnknownUser or system, ignoring case, and the matching ignore
        /// setting is on. UnknownUser is the value GetStr gives a blank User Name cell.
        /// </summary>
        void WriteJobs(List<Job_Toshiba> jobs)
        {
            _trace.Write("WriteJobs()");

            Settings_MFPM settings = Settings_MFPM.Instance;
            File_KBF file = new File_KBF();
            foreach (var item in jobs)
            {
                System.Threading.Thread.Sleep(1);

                if (settings.SAP.EnableBilling)
                {
                    _trace.Write("Bilhetagem SAP ativa");

                    if (item.User.ToLower().Trim() == "UnknownUser".ToLower().Trim() && settings.SAP.IgnoreEmptyUsers)
                    {
                        _trace.Write("Usuário: " + item.User + ", será ignorado este job...");
                        continue;
                    }

                    if (item.User.ToLower().Trim() == "system".ToLower().Trim() && settings.SAP.IgnoreSystemUsers)
                    {
                        _trace.Write("Usuário: " + item.User + ", será ignorado este job...");
                        continue;
                    }

                    _trace.Write("Usuário: " + item.User + ", será adicionado este job...");
                }
                else
                {
                    _trace.Write("Bilhetagem SAP desativada, adicionando o job normalmente");
                }

                System.Threading.Thread.Sleep(10);

                // Each record is created for this printer's serial number and carries the
                // intention values. When distribution did not run, this parser has not set those
                // values.
                File_KBF.Job newJob = new File_KBF.Job(_printer.SerialNumber);
                newJob.Type = item.Type;
                newJob.User = item.User;
                newJob.Title = item.Title;
                newJob.Time = item.ReadTime;

                newJob.PagesMono = item.PagesMono;
                newJob.PagesColor = item.PagesColor;                                
                
                newJob.Paper = item.Paper;
                newJob.Domain = item.Domain;
                newJob.ToshibaType = item.ToshibaType;
                newJob.ToshibaStatus = item.ToshibaStatus;
                newJob.Sets = item.Sets;
                newJob.IntentionPagesColor = item.IntentionPagesColor;
                newJob.IntentionPagesMono = item.IntentionPagesMono;
                newJob.IntentionSets = item.IntentionSets;
                newJob.Duplex = item.Duplex;
                newJob.IsSAP = false;

                file.AddJob(newJob);
            }


            // The file is handed over even when every job was skipped or the list was empty.
            string path = Protocol.GetInstace(Settings_MFPM.Instance.ServerChannelType, false).ClientSide.AddTempFile(file, false, _trace);
            _trace.Write("Log gerado: " + path);
            _trace.Write("WriteJobs() Completo");

        }

        /// <summary>
        /// Any type text containing private, ignoring case and outer spaces, is Private. Everything
        /// else, including an empty cell, is Public.
        /// </summary>
        Enum_BillingJobToshibaType VerifyType(string type)
        {
            type = type.ToLower().Trim();
            if (type.Contains("private"))
            {
                return Enum_BillingJobToshibaType.Private;
            }
            else
            {
                return Enum_BillingJobToshibaType.Public;
            }
        }

        /// <summary>
        /// Matches the lowercased, trimmed text by substring: :a221 gives Canceled, otherwise :a222
        /// gives Deleted, otherwise Printed, which also covers an empty status. The Canceled test
        /// runs first, so text containing both codes counts as Canceled.
        /// </summary>
        Enum_BillingJobToshibaStatus VerifyStatus(string status)
        {
            status = status.ToLower().Trim();
            if (status.Contains(":a221"))
            {
                return Enum_BillingJobToshibaStatus.Canceled;
            }
            else if (status.Contains(":a222"))
            {
                return Enum_BillingJobToshibaStatus.Deleted;
            }
            else
            {
                return Enum_BillingJobToshibaStatus.Printed;
            }
        }

        /// <summary>
        /// Recognises only A4 and A4R, case-insensitive after trimming, and maps both to A4; any
        /// other text returns defaultValue. A blank cell is read as A4 before the switch.
        /// </summary>
        Enum_PaperSizes GetPaperSieze(string value, Enum_PaperSizes defaultValue)
        {
            try
            {
                Enum_PaperSizes retorno = defaultValue;
                string str = this.GetStr(value, Enum_PaperSizes.A4.ToString()).ToUpper();

                switch (str)
                {
                    case "A4":
                        retorno = Enum_PaperSizes.A4;
                        break;
                    case "A4R":
                        retorno = Enum_PaperSizes.A4;
                        break;
                }

                return retorno;
            }
            catch
            {
                return defaultValue;
            }

        }

        /// <summary>
        /// Blank cells read as print. print and copy, ignoring case, map to Print and Copy, and any
        /// other text returns defaultValue.
        /// </summary>
        Enum_JobTypes GetJobType(string value, Enum_JobTypes defaultValue)
        {
            try
            {
                string str = this.GetStr(value, "print");

                str = str.ToLower();
                if (str == "print") { return Enum_JobTypes.Print; }
                else if (str == "copy") { return Enum_JobTypes.Copy;  }
                else { return defaultValue; }
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Returns the trimmed value, or defaultValue when the value is null, empty or only white
        /// space.
        /// </summary>
        string GetStr(string value, string defaultValue)
        {
            if (string.IsNullOrEmpty((value)))
            {
                return defaultValue;
            }
            else
            {
                value = value.Trim();
                
                if (value.Length == 0)
                {
                    return defaultValue;
                }
                else
                    return value;
            }
        }

        /// <summary>
        /// Parses with DateTime.TryParse under the current culture. A blank or unparseable cell
        /// yields the current time.
        /// </summary>
        DateTime GetDateTime(string value, DateTime defaultValue)
        {
            if (string.IsNullOrEmpty(value))
            {
                return DateTime.Now;
            }
            else
            {
                DateTime outDateTime = DateTime.Now;
                if (DateTime.TryParse(value, out outDateTime))
                {
                    return outDateTime;
                }
                else
                {
                    return DateTime.Now;
                }
            }
        }

        /// <summary>
        /// A blank cell falls back to defaultValue as text. Convert.ToInt32 throws on non-numeric
        /// or out-of-range text, which also returns defaultValue. Example: 12 gives 12, while 12.5
        /// and abc give defaultValue.
        /// </summary>
        int GetInt(string value, int defaultValue)
        {
            try
            {
                string str = this.GetStr(value, defaultValue.ToString());
                return Convert.ToInt32(str);
            }
            catch
            {
                return defaultValue;
            }
        }
        #endregion

        /// <summary>
        /// Counts the CSV files Process would pick up, using the same search pattern. A missing
        /// folder is created and reported as 0, and any error also yields 0.
        /// </summary>
        public int ExistsFilesCVS()
        {
            try
            {
                if (!Directory.Exists(_pathFolderJobsTemp))
                {
                    Directory.CreateDirectory(_pathFolderJobsTemp);
                    _trace.Write("Diretório criado: " + _pathFolderJobsTemp);
                    return 0;
                }

                // Buscar os arquivos CSV
                string[] csvFilesPath = Directory.GetFiles(_pathFolderJobsTemp, "*-" + _printer.SerialNumber + "_*.csv");
                return csvFilesPath.Length;
            }
            catch
            {
                return 0;
            }
            
        }
    }
}
