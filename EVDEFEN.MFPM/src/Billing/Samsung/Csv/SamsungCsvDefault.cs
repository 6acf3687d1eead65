using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.FilesProtocol;
using EVDEFEN.Commons.FilesProtocol.FilesStruct;
using EVDEFEN.Commons.PrintJob;
using EVDEFEN.Commons.SettingsMFPM;
using EVDEFEN.MFPM.PrintersControl.Printers;
using System;
using System.Globalization;
using System.IO;

namespace EVDEFEN.MFPM.Billing.Samsung.Csv
{
    /// <summary>
    /// Billing of the Samsung models that store their job log as CSV files in a shared folder
    /// (\\CsvIP\CsvUrlFolder, or CsvUrlFolder itself when it is a full path). The files whose name
    /// holds the printer's serial number are read; their first line names the columns Type, User,
    /// Document, Date (yyyy-MM-dd HH:mm:ss) and Pages. Lines already billed are skipped through
    /// the Samsung Parser's list.
    /// </summary>
    public class SamsungCsvDefault
    {
        private Printer _printer;
        private Trace _trace;

        public SamsungCsvDefault(Printer printer)
        {
            _printer = printer;
            _trace = TraceManager.GetInstance(Settings_MFPM.Instance.TraceFolder, "Billing_SamsungCsv - " + printer.IpAddress);
        }

        public void DoReadDocument()
        {
            Settings_MFPM settings = Settings_MFPM.Instance;
            string folder = Path.Combine(@"\\" + settings.Printer_Samsung.CsvIP, settings.Printer_Samsung.CsvUrlFolder);
            try
            {
                Parser parser = new Parser(_printer, _trace);
                File_KBF fileKbf = new File_KBF();
                foreach (string file in Directory.GetFiles(folder, "*.csv"))
                {
                    if (Path.GetFileName(file).IndexOf(_printer.SerialNumber, StringComparison.OrdinalIgnoreCase) < 0)
                        continue;
                    _trace.Write("Lendo " + file);
                    string[] lines = File.ReadAllLines(file);
                    if (lines.Length == 0)
                        continue;
                    string[] header = lines[0].ToLower().Split(',');
                    for (int i = 1; i < lines.Length; i++)
                    {
                        if (string.IsNullOrWhiteSpace(lines[i]) || parser.IsDuplicated(lines[i]))
                            continue;
                        try
                        {
                            string[] fields = lines[i].Split(',');
                            Func<string, string> field = name => fields[Array.IndexOf(header, name.ToLower())].Trim();
                            Job_Samsung job = new Job_Samsung();
                            job.User = field("User");
                            job.Title = field("Document");
                            job.ReadTime = DateTime.ParseExact(field("Date"), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                            string type = field("Type").ToLower();
                            job.Type = type.Contains("copy") ? Enum_JobTypes.Copy : type.Contains("scan") ? Enum_JobTypes.Scan : type.Contains("fax") ? Enum_JobTypes.Fax : Enum_JobTypes.Print;
                            if (_printer.IsColor)
                                job.PagesColor = job.IntentionPagesColor = Convert.ToInt32(field("Pages"));
                            else
                                job.PagesMono = job.IntentionPagesMono = Convert.ToInt32(field("Pages"));
                            parser.WriteJob(ref fileKbf, _printer, job);
                        }
                        catch (Exception ex)
                        {
                            _trace.Write("Erro na linha: " + lines[i] + " (" + ex.Message + ")");
                        }
                    }
                }
                _trace.Write("Jobs escritos em: " + Protocol.GetInstace(settings.ServerChannelType, false).ClientSide.AddTempFile(fileKbf));
            }
            catch (Exception ex)
            {
                _trace.Write("Falha ao ler os CSVs de " + folder + ": " + ex.ToString());
            }
        }
    }
}
