/*
 * Collects print-job billing data from one Brother printer and hands it to the server channel as
 * KBF temporary files. Process logs the start, runs StartCollect with any exception caught and
 * logged, waits one second and then logs completion to both the per-printer trace and the root
 * trace. StartCollect first decides how to collect when the printer has no stored method or only
 * the fallback one. It detects the method by requesting the printer's admin web pages over a
 * socket and saves the result through PrintersManager. It then either reads CSVs through the
 * printer's print-log page, or parses CSV files from a shared folder with Parser, and afterwards
 * applies printer configuration. The _isRunning flag is checked between steps so a run can end
 * early.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.NetworkControl;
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
    public class Billing_Brother : BillingBase
    {
        /// <summary>
        /// Shared static lock that Parser takes around every read and write of the last-jobs list,
        /// so Brother collections running on different instances touch that list one at a time.
        /// </summary>
        public static object ManipulatingLastJobs = new object();

        private PrintersManipulator _printerManipulator;

        /// <summary>
        /// Set true at the start of Process; StartCollect checks it between steps and returns early
        /// when it is false.
        /// </summary>
        private bool _isRunning;

        private Printer _printer;
        private Trace _rootTrace;

        /// <summary>
        /// Only stores its arguments and creates the manipulator; no network or file work happens
        /// until Process is called.
        /// </summary>
        public Billing_Brother(Trace rootTrace, Printer printer)
        {
            _rootTrace = rootTrace;
            _printer = printer;

            _printerManipulator = new PrintersManipulator();
        }

        #region Métodos

        /// <summary>
        /// Picks the collection method in a fixed order: the three listed models use the shared
        /// folder with no network probe. Other printers are probed on the performance page, which
        /// means the print-log view is available. If that fails, the administrator settings page is
        /// searched for the store-to-network option. If neither probe succeeds, the result is
        /// AcceptedJobs_Select.
        /// </summary>
        private BillingTypes GetBillingType(Printer printer)
        {
            // Case-insensitive substring match, so a model name such as "Brother HL-5470DW series"
            // also takes this branch.
            if (printer.ModelName.ToLower().Trim().Contains("HL-5470DW".ToLower().Trim()) ||
                printer.ModelName.ToLower().Trim().Contains("MFC-8952DW".ToLower().Trim()) ||
                printer.ModelName.ToLower().Trim().Contains("HL-6180DW".ToLower().Trim()))
            {
                return BillingTypes.PrintLog_ToFileServer;
            }

            Settings_MFPM c = Settings_MFPM.Instance;

            SocketCommunication socketCommunication = new SocketCommunication();
            // HTTP Basic credentials are the base64 of "user:password" taken from the Brother
            // settings, and the same value is sent with both probes.
            string auth = Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(c.Printer_Brother.PrinterUser + ":" + c.Printer_Brother.PrinterPassword));

            //Primeiro tenta viewPrintLog
            socketCommunication.ClearPacket();
            socketCommunication.AddToPacket("GET /admin/perfmt.html HTTP/1.1", 1);
            socketCommunication.AddToPacket("Authorization: Basic " + auth, 2);
            socketCommunication.SendPacket(printer.IpAddress);
            // Success is judged only by "200 OK" appearing somewhere in the response, so an
            // authentication failure or a missing page falls through to the next probe.
            if (socketCommunication.Response.Contains("200 OK"))
            {
                return BillingTypes.PrintLog_ViewPrintLog;
            }

            //Depois tenta o StorePrintLogToNetwork
            socketCommunication.ClearPacket();
            socketCommunication.AddToPacket("GET /admin/administrator_settings.html HTTP/1.1", 1);
            socketCommunication.AddToPacket("Authorization: Basic " + auth, 2);
            socketCommunication.SendPacket(printer.IpAddress);
            if (socketCommunication.Response.Contains("200 OK"))
            {
                // Both the page and the searched phrases are lowercased, so the option label is
                // found in any letter case, in the English, Italian or Spanish wording listed.
                string str = socketCommunication.Response.ToLower();
                if (str.Contains("store print log to network".ToLower()) ||
                    str.Contains("Salva registro di stampa in rete".ToLower()) ||
                    str.Contains("Guardar registro de impr. en red".ToLower()))
                    return BillingTypes.PrintLog_ToFileServer;
            }

            //Se nenhum está, tem que ser executado getAcceptedJobs
            return BillingTypes.AcceptedJobs_Select;
        }

        #endregion

        public void Process()
        {
            _isRunning = true;

            Settings_MFPM c = Settings_MFPM.Instance;
            Trace trace = TraceManager.GetInstance(c.TraceFolder, "Billing_Brother - " + _printer.IpAddress);
            try
            {
                trace.Write("Iniciando...");
                // Exceptions are logged and not rethrown, so the completion messages below are
                // written whether collection succeeded or not.
                this.StartCollect();
            }
            catch (Exception ex)
            {
                trace.Write("Erro: " + ex.ToString());
            }

            Thread.Sleep(TimeSpan.FromSeconds(1));

            _rootTrace.Write("Impressora " + _printer.IpAddress + " concluída");
            trace.Write("Impressora " + _printer.IpAddress + " concluída");
        }

        private void StartCollect()
        {
            Settings_MFPM c = Settings_MFPM.Instance;
            // Uses the same trace folder and name as Process, so this method's messages are
            // written under the same per-printer name.
            Trace trace = TraceManager.GetInstance(c.TraceFolder, "Billing_Brother - " + _printer.IpAddress);

            // A stored value of -1 means no method has been detected yet. AcceptedJobs_Select is
            // re-detected on every run because it is only the fallback result.
            if ((int)_printer.Brother_BillingType == -1 || _printer.Brother_BillingType == BillingTypes.AcceptedJobs_Select)
            {
                trace.Write("Identificando tipo de bilhetagem (1)");
                _printer.Brother_BillingType = GetBillingType(_printer);
                // Persists the detected method so later runs skip the probes unless the result was
                // the fallback.
                PrintersManager.Instance.UpdatePrinterOnRegisteredsPrinters(_printer);
                trace.Write("Resultado " + _printer.Brother_BillingType.ToString());
            }

            if (!_isRunning)
            {
                trace.Write("!this._isRunning, saindo...");
                _rootTrace.Write("Impressora " + _printer.IpAddress + " concluída");
                return;
            }

            string fileCreated = string.Empty;
            switch (_printer.Brother_BillingType)
            {
                case BillingTypes.PrintLog_ViewPrintLog:
                    //
                    // viewPrintLog
                    //
                    trace.Write("Iniciando ViewPrintLog");
                    File_KBF file = new File_KBF();
                    // The manipulator fills the KBF passed by ref with this printer's jobs read
                    // through the print-log page.
                    _printerManipulator.GetCSVsBy_WPL(ref file, _printer);

                    if (!_isRunning)
                    {
                        _rootTrace.Write("Impressora " + _printer.IpAddress + " concluída");
                        return;
                    }

                    // AddTempFile returns the name of the file it created, which is only logged.
                    fileCreated = Protocol.GetInstace(Settings_MFPM.Instance.ServerChannelType).ClientSide.AddTempFile(file);
                    trace.Write("Escreveu: " + fileCreated);//Todos e somente os jobs dessa impressora

                    _printerManipulator.SetPrinterConfigurations_WPL(_printer);
                    break;

                case BillingTypes.PrintLog_ToFileServer:
                    try
                    {
                        trace.Write("Iniciando StorePrintLogToNetwork (1)");
                        // Directory.GetFiles throws if the shared folder is missing or
                        // unreachable; the outer catch logs that and execution still reaches the
                        // configuration step below.
                        string[] filesPathCSVs = System.IO.Directory.GetFiles(c.Printer_Brother.FullPathSharedFolder, "*.csv");
                        trace.Write("Arquivos CSVs: " + filesPathCSVs.Length.ToString());
                        foreach (var filePathCSV in filesPathCSVs)
                        {
                            try
                            {
                                FileInfo fileInfo = new FileInfo(filePathCSV);
                                // Derives the identification from the file name by uppercasing it,
                                // removing every dot and every "CSV", and trimming; for example
                                // "brn001.csv" becomes "BRN001CSV" and then "BRN001".
                                string filenameIdentification = fileInfo.Name.ToUpper().Replace(".", "").Replace("CSV", "").Trim();

                                trace.Write("Identificação do arquivo:    " + filenameIdentification);
                                trace.Write("Identificação da impressora: " + _printer.BrotherBillingFileName);

                                // Only the file whose derived name equals the printer's
                                // BrotherBillingFileName, ignoring case, is parsed. Files
                                // belonging to other printers in the same folder are left alone.
                                if (_printer.BrotherBillingFileName.ToUpper() == filenameIdentification.ToUpper())
                                {
                                    trace.Write("Iniciando parser (1)...");
                                    File_KBF kbf = new File_KBF();
                                    Parser parser = new Parser(_printer, trace);
                                    // ParserFile renames, reads and deletes the CSV itself and
                                    // appends one job per new line to kbf.
                                    parser.ParserFile(ref kbf, filePathCSV);

                                    // Each matching CSV produces its own temporary KBF file.
                                    fileCreated = Protocol.GetInstace(Settings_MFPM.Instance.ServerChannelType).ClientSide.AddTempFile(kbf);
                                    trace.Write("Escreveu: " + fileCreated);
                                }
                                else
                                {
                                    trace.Write("Identificação diferente...");
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failure on one file is logged and the loop moves on to the
                                // next file.
                                trace.Write("Erro2: " + ex.ToString());
                            }

                            if (!_isRunning)
                            {
                                _rootTrace.Write("Impressora " + _printer.IpAddress + " concluída");
                                return;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        trace.Write("Erro: " + ex.ToString());
                    }

                    //
                    // Aceitar trabalho
                    //
                    if (!_isRunning)
                    {
                        _rootTrace.Write("Impressora " + _printer.IpAddress + " concluída");
                        return;
                    }

                    if (!_isRunning)
                    {
                        return;
                    }

                    // The same three models that skip detection in GetBillingType get their
                    // model-specific configuration routine; all other models use the generic one.
                    if (_printer.ModelName.ToLower().Trim().Contains("HL-5470DW".ToLower().Trim()) ||
                        _printer.ModelName.ToLower().Trim().Contains("MFC-8952DW".ToLower().Trim()) ||
                        _printer.ModelName.ToLower().Trim().Contains("HL-6180DW".ToLower().Trim()))
                    {
                        trace.Write("SetPrinterConfigurations_SPLTN_MFC_8952DW()");
                        _printerManipulator.SetPrinterConfigurations_SPLTN_MFC_8952DW(_printer, trace);
                    }
                    else
                    {
                        trace.Write("SetPrinterConfigurations_SPLTN()");
                        _printerManipulator.SetPrinterConfigurations_SPLTN(_printer, trace);
                    }
                    break;
            }
        }
    }
}
