/*
 * Collects job CSV files from one Toshiba printer through a CSVsManager and hands them to a
 * ToshibaCSVParser when the download finishes. The constructor builds both helpers over the same
 * work folder and a per-printer trace, so it must run before Process. Process starts the
 * collection and passes three callbacks, and the completion callback decides whether to parse.
 * Dispose clears the running flag and stops the manager.
 */
using System;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.FilesProtocol;
using EVDEFEN.Commons.FilesProtocol.FilesStruct;
using EVDEFEN.Commons.SettingsMFPM;
using EVDEFEN.MFPM.PrintersControl.Printers;
using EVDEFEN.MFPM.Service.Business;
using System.Threading;
using EVDEFEN.MFPM.Billing;
using EVDEFEN.MFPM.Billing.Toshiba.Billing.Parser.Toshiba;
using System.Diagnostics;
using EVDEFEN.MFPM.Service.Business.Toshiba;
using Trace = EVDEFEN.Commons.Core.TraceControl.Trace;

namespace EVDEFEN.MFPM.Service.Business
{
  public class Process_CollectToshibaJobs : IDisposable
  {
    private Printer _printer;
    
    /// <summary>
    /// Downloads the CSVs; it holds the session values and receives the running flag by reference.
    /// </summary>
    private CSVsManager _collect;
    private ToshibaCSVParser _parser;
    
    /// <summary>
    /// Set to true on construction and false on Dispose, and handed to the manager as a ref
    /// argument.
    /// </summary>
    private bool _isRunning;
    private Trace _trace;
    /// <summary>
    /// Shared trace that records per-printer start, completion and error markers, while _trace
    /// holds the detail.
    /// </summary>
    private Trace _rootTrace;

    public Process_CollectToshibaJobs(Trace rootTrace, Printer printer)
    {
      _isRunning = true;

      this._printer = printer;
      this._rootTrace = rootTrace;

      Settings_MFPM settings = Settings_MFPM.Instance;

      // Obtém o log de rastreio do processo da impressora TOSHIBA
      _trace = TraceManager.GetInstance(settings.TraceFolder, "Billing-Toshiba - " + this._printer.IpAddress);
      _trace.Write("[TOSHIBA_BILLING]");
      _trace.Write("[TOSHIBA_BILLING_LOGIN]: " + settings.Printer_Toshiba.CollectCSVLogin);
      // The password is never written; a non-empty value is logged as asterisks and an empty one
      // as an empty string.
      _trace.Write("[TOSHIBA_BILLING_SENHA]: " + (string.IsNullOrEmpty(settings.Printer_Toshiba.CollectCSVPassword) ? "" : "********"));
      _trace.Write("[/TOSHIBA_BILLING]");

      // Instancia o objeto para obter os dados das impressoras
      _collect = new CSVsManager(ref _isRunning, settings.Printer_Toshiba.WorkFolder, _trace);
      _collect.SetSessionValues(this._printer.IpAddress, this._printer.SerialNumber, settings.Printer_Toshiba.CollectCSVLogin, settings.Printer_Toshiba.CollectCSVPassword);
      // Of the six flags, only the first is set to true.
      _collect.SetDesiredCSVs(true, false, false, false, false, false);

      // Instancia o objeto para parser das informações da impressora TOSHIBA
      _parser = new ToshibaCSVParser(settings.Printer_Toshiba.WorkFolder, printer, _trace);
    }

    public void Process()
    {
      try
      {
        _trace.Write("Iniciando...");
        // Any exception is logged and swallowed, so the completion lines below are written even
        // when the collection fails.
        _collect.StartCollect(_printer, _rootTrace, EventDownloadComplete, EventDownloadError, EventPercentChanged);
      }
      catch (Exception ex)
      {
        _trace.Write("Erro: " + ex.ToString());
      }
      // Waits one second before logging that the printer is done.
      Thread.Sleep(TimeSpan.FromSeconds(1));
      this._rootTrace.Write("Impressora " + _printer.IpAddress + " concluída");
      _trace.Write("Impressora " + _printer.IpAddress + " concluída");
    }

    private void EventDownloadComplete(DownloadStatusInfo downloadStatusInfo)
    {
      _rootTrace.Write("EventDownloadComplete-" + _printer.IpAddress);
      _trace.Write("EventDownloadComplete()");

      // Obtém as configurações do serviço
      Settings_MFPM settings = Settings_MFPM.Instance;
      
      // Faz o parser das informações do CSV contendo as informações da fila de impressão para geração dos bilhetes
      try
      {
        // Parsing runs either after a fresh download or when leftover CSVs remain in the folder,
        // for example a failed download with 2 old files still parses.
        if (downloadStatusInfo.Print.DownLoaded == true || _parser.ExistsFilesCVS() > 0)
        {
          if (!downloadStatusInfo.Print.DownLoaded)
          {
            _trace.Write("Não baixou CSV... Mas tem arquivos CSVs anteriores na pasta para serem processados... (Arquivos: " + _parser.ExistsFilesCVS().ToString() + ")");
          }
          else
          {
            _trace.Write("Baixou CSV... (Arquivos: " + _parser.ExistsFilesCVS().ToString() + ")");
          }
          _trace.Write("Iniciando o parser dos jobs...");
          // The result is only logged and changes nothing else.
          if (_parser.Process() == true)
          {
            _trace.Write("parser.Process True");
          }
          else
          {
            _trace.Write("parser.Process False");
          }
          _trace.Write("Processo de parser concluído...");
        }
        else
        {
          // Reached only when nothing was downloaded and the folder holds no CSVs.
          _trace.Write("Arquivo Print não baixado, desc: " + downloadStatusInfo.Print.ErrorMessage + " tryes = " + downloadStatusInfo.Print.TryesDownload.ToString());
        }
      }
      catch (Exception ex)
      {
        _trace.Write("Erro: " + ex.ToString());
      }
      
      _trace.Write("EventDownloadComplete() Completo");
      this._rootTrace.Write("Impressora " + _printer.IpAddress + " concluída");
      _trace.Write("Impressora " + _printer.IpAddress + " concluída");
    }

    private void EventDownloadError(string errorMessage)
    {
      _rootTrace.Write("EventDownloadError-" + _printer.IpAddress);
      _trace.Write("EventDownloadError()");
      _trace.Write("EventDownloadError() => error: " + errorMessage);
    }

    /// <summary>
    /// Progress reports are received and ignored.
    /// </summary>
    private void EventPercentChanged(int value, Info info)
    {
    }
    
    public void Dispose()
    {
      this._isRunning = false;
      // The manager keeps its own copy of the flag, so it is told to stop as well.
      _collect.StopCollect();
    }
  }
}
