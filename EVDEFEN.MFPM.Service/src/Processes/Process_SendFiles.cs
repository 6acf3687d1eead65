/*
 * Compresses and sends pending files to the server through the configured Protocol channel on a
 * timer. SetIntervalSeconds derives both the wait and the log text msg from TimeSendToDCInfo and
 * its unit, and Execute writes msg after each send attempt. Debug mode shortens the start delay to
 * 10 seconds and each wait to 30 seconds.
 */
namespace EVDEFEN.MFPM.Service.Processes
{
    using EVDEFEN.Commons.Core.ProcessControl.Processes;
    using EVDEFEN.Commons.Core.TraceControl;
    using EVDEFEN.Commons.SettingsMFPM;
    using EVDEFEN.Commons.FilesProtocol;
    using System;

    public class Process_SendFiles : Process_Base
    {
        /// <summary>
        /// Filled only by SetIntervalSeconds and written to the trace after every send attempt.
        /// </summary>
        private string msg;

        public override void SetIntervalSeconds()
        {
            Settings_MFPM settings = Settings_MFPM.Instance;
            // Only the exact text "Minutos" selects minutes; any other unit is read as hours, so
            // 15 with "Minutos" gives 900 seconds and 2 with another unit gives 7200.
            if (settings.TimeSendToDCInfoType == "Minutos")
            {
                try
                {
                    msg = "Aguardando " + settings.TimeSendToDCInfo.ToString() + " minutos";
                    this.IntervalSeconds = (int)TimeSpan.FromMinutes(settings.TimeSendToDCInfo).TotalSeconds;
                }
                catch (Exception)
                {
                }
            }
            else
            {
                try
                {
                    msg = "Aguardando " + settings.TimeSendToDCInfo.ToString() + " horas";
                    this.IntervalSeconds = (int)TimeSpan.FromHours(settings.TimeSendToDCInfo).TotalSeconds;
                }
                catch (Exception)
                {
                }
            }
        }

        public override void Execute()
        {
            Settings_MFPM settings = Settings_MFPM.Instance;
            Trace trace = TraceManager.GetInstance(settings.TraceFolder, "Root-Process_SendFiles");

            trace.Write("Aguardando 1 minuto");
            try
            {
                if (settings.IsAgentDebug)
                {
                    this.WaitSeconds((int)TimeSpan.FromSeconds(10).TotalSeconds);
                }
                else
                {
                    this.WaitSeconds((int)TimeSpan.FromMinutes(1).TotalSeconds);
                }
            }
            catch (Exception)
            {
            }

            while (Running)
            {
                trace.Write("Iniciando...");
                trace.Write("Iniciando, tipo: " + settings.ServerChannelType.ToString());
                try
                {
                    Protocol channel = Protocol.GetInstace(settings.ServerChannelType, false);
                    // A new true flag is passed by reference on every pass; CompressAndSendFiles
                    // may change it, but the value is not read afterwards.
                    bool first = true;
                    channel.ClientSide.CompressAndSendFiles(ref first, trace);
                }
                catch (Exception ex)
                {
                    // Only the message is logged, and the wait below still runs.
                    trace.Write("erro no Execute send files - " + ex.Message);
                }

                trace.Write(msg);
                try
                {
                    if (settings.IsAgentDebug)
                    {
                        this.WaitSeconds(30);
                    }
                    else
                    {
                        this.WaitSeconds(this.IntervalSeconds);
                    }
                }
                catch (Exception ex)
                {
                    trace.Write("erro no try debug release do execute - " + ex.Message);
                }
            }
        }
    }
}
