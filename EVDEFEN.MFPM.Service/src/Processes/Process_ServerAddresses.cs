/*
 * Asks the configured Protocol channel to verify the server addresses, once at start with no delay
 * and then every 30 minutes while running.
 */
namespace EVDEFEN.MFPM.Service.Processes
{
    using EVDEFEN.Commons.Core.ProcessControl.Processes;
    using EVDEFEN.Commons.Core.TraceControl;
    using EVDEFEN.Commons.FilesProtocol;
    using EVDEFEN.Commons.SettingsMFPM;
    using EVDEFEN.MFPM.Service.Business;
    using System;

    public class Process_ServerAddresses : Process_Base
    {
        public override void SetIntervalSeconds()
        {
            // 1800 seconds between checks.
            this.IntervalSeconds = (int)TimeSpan.FromMinutes(30).TotalSeconds;
        }

        public override void Execute()
        {
            Settings_MFPM settings = Settings_MFPM.Instance;
            Trace trace = TraceManager.GetInstance(settings.TraceFolder, "Root-Process_ServerAddresses");

            while (Running)
            {
                trace.Write("Iniciando...");
                try
                {
                    Protocol channel = Protocol.GetInstace(settings.ServerChannelType, false);
                    // A failure is logged in full and does not skip the wait, so the next check
                    // still comes one interval later.
                    channel.ClientSide.VerifyServerAddresses(trace);
                }
                catch (Exception ex)
                {
                    trace.Write("Erro: " + ex.ToString());
                }

                trace.Write("Aguardando 30 minutos");
                this.WaitSeconds(this.IntervalSeconds);
            }
        }
    }
}
