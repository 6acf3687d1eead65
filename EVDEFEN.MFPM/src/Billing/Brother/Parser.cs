/*
 * Converts Brother CSV print logs into KBF job entries while skipping lines already recorded
 * earlier. Recently seen lines are kept per printer identification in a dictionary held by the
 * Serialization object. The dictionary is loaded from the .bin files in the last-jobs folder on
 * first use, and each new line is appended and the printer's list written back. All of this
 * happens under Billing_Brother.ManipulatingLastJobs. ParserFile renames the CSV, reads it, feeds
 * each line to ParserLine and deletes the processed file. ParserLine filters lines and maps their
 * columns into a Job_Brother, checks for duplicates, and hands the job to SaveLog, which copies it
 * into a File_KBF.Job.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.FilesProtocol;
using EVDEFEN.Commons.FilesProtocol.FilesStruct;
using EVDEFEN.Commons.PrintJob;
using EVDEFEN.Commons.SettingsMFPM;
using EVDEFEN.MFPM.Billing.Brother.Serialization;
using EVDEFEN.MFPM.PrintersControl;
using EVDEFEN.MFPM.PrintersControl.Printers;

namespace EVDEFEN.MFPM.Billing.Brother
{
    public class Parser
    {
        private Trace _trace;
        private Serialization.Serialization _serialization;
        private Printer _printer;

        /// <summary>
        /// Upper bound of remembered lines per printer; once it is exceeded the oldest line is
        /// dropped, so a duplicate older than the last 1100 new lines is accepted again.
        /// </summary>
        private int MaxJobsToStorage = 1100;
        /// <summary>
        /// When a CSV yields more job lines than this, the original file path is deleted after
        /// parsing.
        /// </summary>
        private int MaxLinesToRemoveCSVFile = 10;

        /// <summary>
        /// Loads the remembered-lines dictionary while holding the shared lock, so two parsers
        /// built at the same time cannot both start filling it.
        /// </summary>
        public Parser(Printer printer, Trace trace)
        {
            lock (Billing_Brother.ManipulatingLastJobs)
            {
                Settings_MFPM s = Settings_MFPM.Instance;

                _printer = printer;
                _trace = trace;
                _serialization = Brother.Serialization.Serialization.GetInstance();

                this.LoadLastJobsList();
            }
        }

        #region UltimosJobs

        /// <summary>
        /// Matching is by exact string equality with the whole raw CSV line. An empty
        /// identification or a printer with no stored list always counts as not seen.
        /// </summary>
        private bool ExistJobInList(string printerIdentification, string line)
        {
            lock (Billing_Brother.ManipulatingLastJobs)
            {
                if (string.IsNullOrEmpty(printerIdentification)) return false;
                if (!_serialization.LastsJobsList.ContainsKey(printerIdentification)) return false;

                List<string> lastsJobsLines = _serialization.LastsJobsList[printerIdentification];

                foreach (string lastJobLine in lastsJobsLines)
                {
                    if (lastJobLine == line)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        private void UpdateLastJobsList(string printerIdentification, string line)
        {
            lock (Billing_Brother.ManipulatingLastJobs)
            {
                Settings_MFPM s = Settings_MFPM.Instance;

                if (string.IsNullOrEmpty(printerIdentification)) return;
                if (!_serialization.LastsJobsList.ContainsKey(printerIdentification))
                {
                    List<string> lines = new List<string>();
                    _serialization.LastsJobsList.Add(printerIdentification, lines);
                }

                List<string> lastsJobsLines = _serialization.LastsJobsList[printerIdentification];

                lastsJobsLines.Add(line);
                if (lastsJobsLines.Count > MaxJobsToStorage)
                {
                    lastsJobsLines.RemoveAt(0);
                }

                _serialization.LastsJobsList[printerIdentification] = lastsJobsLines;

                // The file name is the printer identification, so each printer has one .bin file,
                // which LoadLastJobsList reads back.
                string fileName = s.Printer_Brother.LastJobsListFolder + @"\" + printerIdentification + ".bin";
                _serialization.Serialize(fileName, lastsJobsLines);
            }
        }

        /// <summary> 
        /// Carrega a lista de ultimos Jobs, pega os arquivos serializado de todas as impressoras
        /// </summary>
        private void LoadLastJobsList()
        {
            // Callers already hold this lock in the constructor; C# monitors are re-entrant, so
            // taking it again on the same thread does not block.
            lock (Billing_Brother.ManipulatingLastJobs)
            {
                Settings_MFPM s = Settings_MFPM.Instance;

                // A non-null dictionary means an earlier load has run on this Serialization
                // object, so the folder is scanned only once and later Parsers reuse the in-memory
                // lists.
                if (_serialization.LastsJobsList != null) return;

                _serialization.LastsJobsList = new Dictionary<string, List<string>>();
                string[] files = System.IO.Directory.GetFiles(s.Printer_Brother.LastJobsListFolder, "*.bin");
                foreach (var file in files)
                {
                    List<string> lines = null;
                    string s_printerIdentification = string.Empty;
                    _serialization.DeSerialize(file, out lines, out s_printerIdentification);
                    // Dictionary.Add throws when two .bin files deserialize to the same
                    // identification, and that exception leaves the constructor.
                    _serialization.LastsJobsList.Add(s_printerIdentification, lines);
                }
            }
        }

        #endregion UltimosJobs

        /// <summary>
        /// Checking also records: the first call with a new line stores it and returns false, and
        /// any later call with the same line for that printer returns true.
        /// </summary>
        private bool IsDuplicated(Printer printer, string line)
        {
            //identificar se o dado sendo registrado já existe no KBF, ignorar caso exista

            if (this.ExistJobInList(printer.Identification, line))
            {
                return true;
            }
            else
            {
                this.UpdateLastJobsList(printer.Identification, line);
                return false;
            }
        }

        /// <summary>
        /// Works on a renamed copy so the printer can write a new CSV under the original name while
        /// this one is processed. The counted job lines decide whether the original path is also
        /// deleted at the end.
        /// </summary>
        public void ParserFile(ref File_KBF fileKBF, string file)
        {
            Settings_MFPM s = Settings_MFPM.Instance;
            PrintersManager pm = PrintersManager.Instance;

            string originalFile = file;
            _trace.Write("Trabalhar com o arquivo: " + file);
            int linesCont = 0;
            string fileContent = string.Empty;

            //fazer uma cópia do arquivo para ser processado e remover os outros com data atrasada...
            string file_inprocess = file + ".inprocess";

            // File.Move fails when the destination already exists, so a leftover .inprocess file
            // from an earlier run is removed first.
            if (System.IO.File.Exists(file_inprocess))
            {
                try
                {
                    _trace.Write("Já existia o arquivo " + file_inprocess);
                    System.IO.File.Delete(file_inprocess);
                    _trace.Write("Apagou por garantia...");
                }
                catch (Exception ex)
                {
                    _trace.Write("Erro, já existia " + file_inprocess + ", falhou em apagar o antigo: " + ex.ToString());
                }
            }

            try
            {
                _trace.Write("Copiando " + file);
                _trace.Write("Para " + file_inprocess);
                // If the move fails, file still points at the original CSV, which is then read in
                // place and deleted by the cleanup step at the end.
                System.IO.File.Move(file, file_inprocess);

                file = file_inprocess;
                _trace.Write("Cópia OK");
            }
            catch (Exception ex)
            {
                _trace.Write("Falha em renomear o arquivo " + ex.ToString());
            }

            try
            {
                // Encoding.Default is the system code page on .NET Framework. Quotes and carriage
                // returns are stripped so that splitting on '\n' and ',' yields bare fields.
                fileContent = System.IO.File.ReadAllText(file, Encoding.Default);
                fileContent = fileContent.Replace("\"", "");//remover aspas caso exista...
                fileContent = fileContent.Replace("\r", "");//remover separador de linhas no formato Windows, apenas sobra o \n
                string[] lines = fileContent.Split('\n');
                foreach (var line in lines)
                {
                    // linesCont is increased only for lines whose first field parses as an
                    // integer, so headers and blank lines do not count toward
                    // MaxLinesToRemoveCSVFile.
                    this.ParserLine(ref fileKBF, _printer, line, ref linesCont);
                }
            }
            catch
            {
                // ParserLine catches its own errors, so this mostly covers a file that cannot be
                // read; the logged content may then be empty.
                _trace.Write("o arquivo não pôde ser processado... " + file + @" content:\r\n" + fileContent);
            }

            // For example, 11 job lines exceed 10 and trigger deletion. When the earlier move
            // succeeded, the original path no longer exists, so only the second delete runs, and
            // File.Delete does nothing for a missing file.
            if (linesCont > MaxLinesToRemoveCSVFile)
            {
                _trace.Write("remover arquivo com máximo de linhas atingido (" + MaxLinesToRemoveCSVFile + "): " + originalFile);

                bool isReadOnly = false;

                try
                {
                    FileInfo fileInfo = new FileInfo(originalFile);
                    if (fileInfo.Exists)
                    {
                        if (fileInfo.IsReadOnly)
                        {
                            _trace.Write("IsReadOnly = True");
                            isReadOnly = true;
                            // A read-only file cannot be deleted, so its attributes are reset to
                            // Normal first.
                            fileInfo.Attributes = FileAttributes.Normal;
                        }
                        else
                        {
                            _trace.Write("IsReadOnly = False");
                        }

                        fileInfo.Delete();
                    }
                }
                catch (Exception ex)
                {
                    string s_ex = ex.ToString();
                    _trace.Write("falha em remover o arquivo csv (" + originalFile + "), estava como ReadOnly==" + isReadOnly.ToString() + ". Erro: " + s_ex);
                }

                try
                {
                    _trace.Write("enviando comando delete novamente por garantia em: " + originalFile);
                    System.IO.File.Delete(originalFile);
                    _trace.Write("ok");
                }
                catch (Exception ex)
                {
                    _trace.Write("Falhou: " + ex.ToString());
                }
            }

            //limpar arquivo processado
            try
            {
                _trace.Write("apagando arquivo processado: " + file);
                // Removes the file that was actually read, the .inprocess copy or the original if
                // the rename failed.
                System.IO.File.Delete(file);
                _trace.Write("ok");
            }
            catch (Exception ex)
            {
                _trace.Write("Falhou: " + ex.ToString());
            }
        }

        /// <summary>
        /// For callers that do not need the job-line count; the counter is discarded.
        /// </summary>
        public void ParserLine(ref File_KBF fileKBF, Printer printer, string line)
        {
            int linesCont = 0;
            this.ParserLine(ref fileKBF, printer, line, ref linesCont);
        }

        /// <summary>
        /// Expected columns are id, type, title, user, date, time, total pages and colored pages. A
        /// line is dropped when its id is not an integer, its type is unknown, its page count is
        /// missing or not positive, or it was already recorded. A missing column or a non-numeric
        /// page count lands in the catch and is also written to the ParserError trace.
        /// </summary>
        public void ParserLine(ref File_KBF fileKBF, Printer printer, string line, ref int linesCont)
        {
            Settings_MFPM s = Settings_MFPM.Instance;

            try
            {
                string[] values = line.Split(',');

                int _id = 0;
                if (int.TryParse(values[0], out _id))
                {
                    linesCont++;

                    Job_Base _Item = new Job_Brother();

                    // Tests run in order print, copy, fax on the lowercased type, so a value
                    // containing both "print" and "fax" is classed as Print.
                    if (values[1].ToLower().Contains("print"))//Impressão
                    {
                        _Item.Type = Enum_JobTypes.Print;
                    }
                    else if (values[1].ToLower().Contains("copy"))//Cópia
                    {
                        _Item.Type = Enum_JobTypes.Copy;
                    }
                    else if (values[1].ToLower().Contains("fax"))//Fax, na verdade é pcfax, não normal...
                    {
                        _Item.Type = Enum_JobTypes.PCFax;
                    }
                    else
                    {
                        _Item.Type = Enum_JobTypes.Unknow;
                    }

                    if (_Item.Type == Enum_JobTypes.Unknow)
                    {
                        _trace.Write("Atenção, ignorando job de tipo desconhecido: " + line);
                        return;
                    }

                    //fica em branco caso não tenha concluído a cópia... mas existe um caso que retorna 0 págs
                    if (string.IsNullOrEmpty(values[6]) || values[6] == "?" || values[6] == "0")
                    {
                        _trace.Write("ignorando, ainda sendo concluído: " + line);
                        return;
                    }
                    //se ainda está sendo gerado por algum motivo pode estar vazio... então limpa.

                    _Item.JobId = _id;
                    _Item.Paper = Enum_PaperSizes.A4;
                    _Item.Title = string.IsNullOrEmpty(values[2]) || values[2] == "-" ? string.Empty : values[2];
                    _Item.User = string.IsNullOrEmpty(values[3]) || values[3] == "-" ? string.Empty : values[3];

                    int pages = Convert.ToInt32(values[6]);
                    int coloredPages;
                    try
                    {
                        // A missing or non-numeric colored count becomes 0. For example, 5 pages
                        // with 2 colored give 3 mono and 2 color.
                        coloredPages = Convert.ToInt32(values[7]);
                    }
                    catch
                    {
                        coloredPages = 0;
                    }

                    _Item.PagesMono = pages - coloredPages;
                    _Item.PagesColor = coloredPages;

                    _trace.Write("values[3] " + values[3]);
                    _trace.Write("values[4] " + values[4]);
                    _trace.Write("values[5] " + values[5]);
                    //Ano inválido: Job,Impressao,firefox,ALCATEL,aaaa,2049/7/9,09,24,30,View
                    try
                    {
                        _trace.Write("1");
                        // Normal dates are joined with the time and parsed with DateTime.Parse,
                        // which follows the current culture. A date containing "aaaa" has that
                        // text replaced by the current year, so "aaaa/7/9" becomes the current
                        // year followed by "/7/9". A missing date or any parse error falls back to
                        // the local time.
                        if (!string.IsNullOrEmpty(values[4]) && !values[4].ToLower().Contains("aaaa"))//já existia em values[5] e nunca entrou no catch...
                        {
                            _trace.Write("2");
                            string datetimestr = values[4] + " " + values[5];
                            _trace.Write("Converter horário: " + datetimestr);
                            _Item.ReadTime = DateTime.Parse(datetimestr);
                        }
                        else
                        {
                            //identificado que o driver 64bits retorna o horário NULL, pois no log existe a data: 2049/7/9,09:24:30, sendo que o aceitável é:
                            _trace.Write("3");
                            if (!string.IsNullOrEmpty(values[4]))
                            {
                                _trace.Write("4");
                                string currDate = DateTime.Now.Year.ToString();
                                string withoutDate = values[4].Replace("aaaa", currDate);

                                _Item.ReadTime = DateTime.Parse(withoutDate + " " + values[5]);
                                _trace.Write("Job com data modificada para ano atual, pois venho ano especificado como 'aaaa': " + line);
                            }
                            else
                            {
                                _trace.Write("5");
                                _trace.Write("(1) Atribuindo data e hora local... " + line);
                                _Item.ReadTime = DateTime.Now;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _trace.Write("(2) Atribuindo data e hora local... " + line + " Error: " + ex.ToString());
                        _Item.ReadTime = DateTime.Now;
                    }
                    _Item.Domain = s.Printer_Brother.DefaultDomain;

                    //adicionada condição, para evitar o horário meia noite, caso que a impressora esteja zerada, mas na verdade está assim, Zerada...
                    if (_Item.PagesColor + _Item.PagesMono < 1)
                    {
                        _trace.Write("ignorando, número de páginas zerado: " + line);
                        return;
                    }

                    // Lines are recorded only after passing every filter above, and a line is
                    // recorded before SaveLog runs, so a line whose save fails is still treated as
                    // seen afterwards.
                    if (!this.IsDuplicated(printer, line))
                    {
                        string ReturnStr = string.Empty;

                        if (this.SaveLog(ref fileKBF, _Item, s, printer.IpAddress, printer.SerialNumber, ref ReturnStr))
                        {
                            _trace.Write("Job escrito em " + printer.IpAddress + "-" + printer.SerialNumber + " linha " + ReturnStr);
                        }
                        else
                        {
                            _trace.Write("erro ao escrever log, detalhes: " + ReturnStr + " da linha " + line);
                        }
                    }
                    else
                    {
                        _trace.Write("ignorando, duplicado: " + line);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace errorTrace = TraceManager.GetInstance(s.TraceFolder, "ParserError");

                _trace.Write("a linha não pôde ser processada... " + line);
                errorTrace.Write("a linha não pôde ser processada... " + line + " Erro: " + ex.ToString());
            }
        }

        /// <summary>
        /// Replaces commas with dots and removes apostrophes in title, user and domain, then copies
        /// the job into a File_KBF.Job with fixed Toshiba type and status and IsSAP false. Returns
        /// false with the exception text in retStr on any error, for example a null domain.
        /// </summary>
        public bool SaveLog(ref File_KBF fileKBF, Job_Base job, Settings_MFPM settings, string ipAddress, string serialNumber, ref string retStr)
        {
            try
            {
                job.Title = job.Title.Replace(",", ".").Replace("'", "");
                job.User = job.User.Replace(",", ".").Replace("'", "");
                job.Domain = job.Domain.Replace(",", ".").Replace("'", "");

                File_KBF.Job newJob = new File_KBF.Job(serialNumber);

                newJob.Type = job.Type;
                newJob.User = job.User;
                newJob.Title = job.Title;
                newJob.Time = job.ReadTime;
                newJob.PagesMono = job.PagesMono;
                newJob.PagesColor = job.PagesColor;
                newJob.Paper = job.Paper;
                newJob.Domain = job.Domain;

                newJob.ToshibaType = Enum_BillingJobToshibaType.ImpressaoCopiaInternaMatricial;
                newJob.ToshibaStatus = Enum_BillingJobToshibaStatus.Off;

                newJob.Sets = job.Sets;
                newJob.IntentionPagesColor = job.IntentionPagesColor;
                newJob.IntentionPagesMono = job.IntentionPagesMono;
                newJob.IntentionSets = job.IntentionSets;
                newJob.Duplex = job.Duplex;
                newJob.IsSAP = false;

                fileKBF.AddJob(newJob);

                return true;
            }
            catch (Exception ex)
            {
                retStr = ex.ToString();
                return false;
            }
        }
    }
}
