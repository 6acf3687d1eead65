/*
 * Polls the server for remote actions meant for this collector and runs them. Each pass, when the
 * collector has an identification, gets the Protocol for the configured channel type, fetches the
 * action list, runs it through RemoteActions if it is non-empty, and then writes a status file for
 * that list. Passes repeat every IntervalSeconds while Running holds.
 */
namespace EVDEFEN.MFPM.Service.Processes
{
    using EVDEFEN.Commons.Core.ProcessControl.Processes;
    using EVDEFEN.Commons.Core.TraceControl;
    using EVDEFEN.Commons.FilesProtocol;
    using EVDEFEN.Commons.FilesProtocol.RemoteActions;
    using EVDEFEN.Commons.SettingsMFPM;
    using EVDEFEN.MFPM.PrintersControl.Printers;
    using EVDEFEN.MFPM.Service.Business;
    using System;
    using System.Collections.Generic;
    using System.Threading;

    public class Process_KRF : Process_Base
    {
        public override void SetIntervalSeconds()
        {
            // 20 minutes is 1200 seconds between passes; there is no start delay, so the first
            // pass runs right away.
            this.IntervalSeconds = (int)TimeSpan.FromMinutes(20).TotalSeconds;
        }

        public override void Execute()
        {
            Settings_MFPM settings = Settings_MFPM.Instance;
            Trace trace = TraceManager.GetInstance(settings.TraceFolder, "Root-Process_KRF");

            try
            {
                while (Running)
                {
                    trace.Write("Iniciando...");
                    try
                    {
                        try
                        {
                            // Without an identification there is nothing to ask the server for, so
                            // the pass waits a full interval and starts over.
                            if (string.IsNullOrEmpty(settings.CollectorSystemIdentification))
                            {
                                trace.Write("Saindo, sem identificação");
                                WaitSeconds(IntervalSeconds);
                                continue;
                            }
                            Thread.Sleep(10);
                        }
                        catch (Exception)
                        {
                        }
                        Protocol channel = Protocol.GetInstace(settings.ServerChannelType, false);
                        List<RemoteAction> actions = channel.ClientSide.GetRemoteActions(settings.CollectorSystemIdentification, trace);
                        Thread.Sleep(10);

                        // Loop infinito para ir pegando as ações que devem ser realizadas na coletora
                        // quando tem ações a serem realizadas, a coletora na mesma hora pega sua fila
                        // e inicia a execução e assim que termina, guarda em um arquivo (KRF) de status
                        // a que ela está executando neste exato momento

                        RemoteActions remoteActions = new RemoteActions(trace);
                        // A failure while running the actions is swallowed so the status file
                        // below is still written.
                        try
                        {
                            if (actions.Count > 0)
                            {
                                trace.Write("Executar ações...");
                                remoteActions.Execute(actions);
                            }
                            else
                            {
                                trace.Write("Nenhuma ação para executar");
                            }
                        }
                        catch (Exception)
                        {
                        }
                        Thread.Sleep(10);
                        // Written on every pass that gets this far, including when the list is
                        // empty, and the returned path is logged.
                        string filePath = remoteActions.CreateStatusFile(actions);
                        Thread.Sleep(10);

                        trace.Write("Concluído, gerou: " + filePath);
                    }
                    catch (Exception ex)
                    {
                        // A failure fetching actions or writing the status file ends the pass
                        // here; the wait still follows.
                        trace.Write("Erro: " + ex.ToString());
                    }

                    trace.Write("Aguardando 10 minutos");
                    this.WaitSeconds(this.IntervalSeconds);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
