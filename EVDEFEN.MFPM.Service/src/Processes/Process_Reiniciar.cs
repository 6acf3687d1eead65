/*
 * Performs one delayed check that may restart the service. Execute waits IntervalSeconds once,
 * counts files matching *.bin* in the configured WorkFolder, and asks ServiceManager to restart
 * the service named in the string literal when it finds three or more. Only if reading that folder
 * throws does it repeat the same check on a fixed folder path.
 */
namespace EVDEFEN.MFPM.Service.Processes
{
    using EVDEFEN.Commons.Core.ProcessControl.Processes;
    using EVDEFEN.Commons.Core.ServiceControl;
    using EVDEFEN.Commons.Core.TraceControl;
    using EVDEFEN.Commons.SettingsMFPM;
    using EVDEFEN.MFPM.Service.Business;
    using System;
    using System.IO;

    public class Process_Reiniciar : Process_Base
    {
        private Find _find;

        public override void SetIntervalSeconds()
        {
            // 7200 seconds, used only for the single wait at the start, since Execute has no loop.
            this.IntervalSeconds = (int)TimeSpan.FromHours(2).TotalSeconds;
        }

        public override void Execute()
        {
            Settings_MFPM settings = Settings_MFPM.Instance;
            Trace trace = TraceManager.GetInstance(settings.TraceFolder, "Root-Process_Reiniciar");

            trace.Write("Aguardando 2 horas");
            this.WaitSeconds(this.IntervalSeconds);
            string log = "";
            try
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(settings.WorkFolder);
                FileInfo[] files = directoryInfo.GetFiles("*.bin*");

                // Three or more matches trigger the restart; two or fewer leave the service
                // running.
                if (files.Length >= 3)
                {
                    trace.Write("Reiniciado serviços ");
                    ServiceManager sm = new ServiceManager();
                    sm.RestartService("KTIMFPManagerService");
                }

            }
            catch (Exception ext)
            {
                // A non-empty log is what sends control to the fallback folder check below.
                log = "erro não existe diretórios C:\\Program Files - " + ext.Message;
            }

            if (log != "")
            {
                try
                {
                    DirectoryInfo directoryInfo = new DirectoryInfo("C:\\Arquivos de programas\\EVDEFEN\\MFPManager\\Temp\\");
                    FileInfo[] files = directoryInfo.GetFiles("*.bin*");

                    if (files.Length >= 3)
                    {
                        trace.Write("Reiniciado serviços ");
                        ServiceManager sm = new ServiceManager();
                        sm.RestartService("KTIMFPManagerService");
                    }

                }
                catch (Exception ext1)
                {
                    log = "erro não existe diretórios C:\\Program Files nem C:\\Arquivos de programas- " + ext1.Message;
                }


            }
        }
    }
}
