/*
 * Rescans the network for printers on a timer and then reloads the printer list. Execute waits one
 * hour, then each pass starts a new Find search, either over the semicolon-separated address list
 * from settings or by broadcast, as ScanByBroadcast chooses. It polls the finder's IsRunning flag
 * until the search ends or the process stops, reloads PrintersManager, and waits IntervalSeconds
 * before the next pass. The Settings_MFPM singleton supplies every option and has UpdatingPrinters
 * set before each search.
 */
namespace EVDEFEN.MFPM.Service.Processes
{
    using EVDEFEN.Commons.Core.ProcessControl.Processes;
    using EVDEFEN.Commons.Core.TraceControl;
    using EVDEFEN.Commons.SettingsMFPM;
    using EVDEFEN.MFPM.Service.Business;
    using Find = Business.Find;
    using EVDEFEN.MFPM.PrintersControl;
    using System;
    using System.Collections.Generic;
    using System.Threading;

    public class Process_FindNewPrinters : Process_Base
    {
        /// <summary>
        /// 2 hours is 7200 seconds; this is the pause between passes, while the first pass waits
        /// only 3600 seconds.
        /// </summary>
        public override void SetIntervalSeconds()
        {
            this.IntervalSeconds = (int)TimeSpan.FromHours(2).TotalSeconds;
        }

        public override void Execute()
        {
            Settings_MFPM settings = Settings_MFPM.Instance;
            Trace trace = TraceManager.GetInstance(settings.TraceFolder, "Root-Process_FindNewPrinters");
            trace.Write("Aguardando 1 hora antes");

            this.WaitSeconds((int)TimeSpan.FromHours(1).TotalSeconds);
            while (Running)
            {
                trace.Write("Iniciando...");
                try
                {
                    Thread.Sleep(10);
                    Find finder = new Find();
                    // Set before the search starts so the polling loop below waits for it; each
                    // catch clears it so a failed start does not leave that loop spinning until
                    // stop.
                    finder.IsRunning = true;
                    if (!Settings_MFPM.Instance.ScanByBroadcast)
                    {
                        List<string> ipsToSearch = new List<string>();
                        try
                        {
                            // Empty entries are dropped, so a value such as "A;;B;" yields just
                            // the two entries A and B.
                            var infos = Settings_MFPM.Instance.IpAddressesRange.Split(';');
                            foreach (var info in infos)
                            {
                                if (!string.IsNullOrEmpty(info))
                                {
                                    ipsToSearch.Add(info);
                                }
                            }
                            trace.Write("Iniciando SearchRange()");
                            settings.UpdatingPrinters = true;
                            finder.SearchRange(ipsToSearch);
                        }
                        catch (Exception ex)
                        {
                            trace.Write("Erro: " + ex.ToString());
                            finder.IsRunning = false;
                        }
                    }
                    else
                    {
                        try
                        {
                            trace.Write("Iniciando Search()");
                            settings.UpdatingPrinters = true;
                            finder.Search();
                        }
                        catch (Exception ex)
                        {
                            trace.Write("Erro: " + ex.ToString());
                            finder.IsRunning = false;
                        }
                    }
                    trace.Write("Aguardando busca...");
                    // Busy-waits in 10 ms steps; the loop ends only when IsRunning turns false or
                    // the process stops running.
                    while (finder.IsRunning
                        && Running)
                    {
                        try
                        {
                            Thread.Sleep(10);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    trace.Write("Concluiu busca...");

                    // When stopped mid-search the pass skips the reload; after the wait the while
                    // condition is false and Execute returns.
                    if (!Running)
                    {
                        try
                        {
                            this.WaitSeconds(this.IntervalSeconds);
                            continue;
                        }
                        catch (Exception)
                        {
                        }
                    }

                    try
                    {
                        PrintersManager printers = PrintersManager.Instance;
                        // Failures here are swallowed, so a reload error still leads to the normal
                        // wait below.
                        printers.Load(true);
                        trace.Write("Load com " + printers.PrintersList.Count.ToString() + " impressoras");
                    }
                    catch (Exception)
                    {
                    }
                }
                catch (Exception ex)
                {
                    trace.Write("Erro: " + ex.ToString());
                }

                trace.Write("Aguardando 2 horas");
                this.WaitSeconds(this.IntervalSeconds);
            }
        }
    }
}
