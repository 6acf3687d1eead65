/*
 * Checks for updates through the configured Protocol channel, first after 15 minutes (at once in
 * debug mode) and then every 2 hours, handing the stop delegate given at construction to
 * CheckUpdates.
 */
namespace EVDEFEN.MFPM.Service.Processes
{
    using EVDEFEN.Commons.Core.ProcessControl.Processes;
    using EVDEFEN.Commons.Core.TraceControl;
    using EVDEFEN.Commons.SettingsMFPM;
    using EVDEFEN.Commons.FilesProtocol;
    using System;

    public class Process_Update : Process_Base
    {
        /// <summary>
        /// Stored from the constructor and passed unchanged to every CheckUpdates call.
        /// </summary>
        private DelegatedMethod _stopMethod;

        public Process_Update(DelegatedMethod stopMethod)
        {
            this._stopMethod = stopMethod;
        }

        public override void SetIntervalSeconds()
        {
            // 7200 seconds between checks.
            this.IntervalSeconds = (int)TimeSpan.FromHours(2).TotalSeconds;
        }

        public override void Execute()
        {
            try
            {
                Settings_MFPM settings = Settings_MFPM.Instance;
                Trace trace = TraceManager.GetInstance(settings.TraceFolder, "Root-Process_Update");

                trace.Write("Aguardando 15 minutos");
                try
                {
                    if (!settings.IsAgentDebug)
                    {
                        this.WaitSeconds((int)TimeSpan.FromMinutes(15).TotalSeconds);
                    }
                }
                catch (Exception)
                {
                }

                while (Running)
                {
                    trace.Write("Iniciando...");
                    try
                    {
                        Protocol channel = Protocol.GetInstace(Settings_MFPM.Instance.ServerChannelType, false);
                        // If this throws, the wait on the next lines is skipped and the loop
                        // checks again at once while Running holds.
                        channel.ClientSide.CheckUpdates(this._stopMethod);
                        trace.Write("Aguardando 2 horas");
                        this.WaitSeconds(this.IntervalSeconds);
                    }
                    catch (Exception)
                    {
                    }
                }

            }
            catch (Exception)
            {
            }
        }
    }
}
