using System;
using System.IO;
using System.ServiceProcess;
using System.Security.Principal;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.RegistryControl;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.SettingsMFPM;
using EVDEFEN.MFPM.Service.Processes;
using EVDEFEN.MFPM.PrintersControl;
using EVDEFEN.MFPM.PrintersControl.Printers;

namespace EVDEFEN.MFPM.Service
{
    /// <summary>
    /// Service entry point; the permission test helpers here are private and not called from Main.
    /// </summary>
    static class Program
    {
        public static bool IsRuning = false;
        public static Process service;

        public static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                Trace trace = TraceManager.GetInstance(Settings_MFPM.Instance.TraceFolder, "ServiceErrors");
                trace.WriteForcedActive("Erro 1: " + e.ExceptionObject.ToString());
            }
            catch (Exception) { }
        }

        static int Main(string[] args)
        {
            // Hooked before anything else so failures during startup are logged to the
            // ServiceErrors trace.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

            WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
            bool hasAdministrativeRight = principal.IsInRole(WindowsBuiltInRole.Administrator);

            // Must run before the first GetInstance, which reads the trace folder from settings.
            TraceManager.Initialize("SOFTWARE\\EVDEFEN\\MFPM");
            Trace trace = TraceManager.GetInstance(Settings_MFPM.Instance.TraceFolder, "Service");


            try
            {
                trace.WriteForcedActive("Início");
                trace.WriteForcedActive("Data da compilação: " + TraceManager.RetrieveLinkerTimestamp.ToString());
                trace.WriteForcedActive("Versão: " + Settings_MFPM.Instance.Version);
                trace.WriteForcedActive("[hasAdministrativeRight] = " + hasAdministrativeRight.ToString());
            }
            catch (Exception) { }

            try
            {
                ServiceBase[] ServicesToRun;
                ServicesToRun = new ServiceBase[] 
			    { 
				    new Service1() 
			    };
                // Blocks until the service stops; the trace after it runs only then.
                ServiceBase.Run(ServicesToRun);
            }
            catch (Exception erro)
            {
                TraceManager.GetInstance(Settings_MFPM.Instance.TraceFolder, "ServiceErrors").WriteForcedActive("Erro desconhecido: " + erro.ToString());
            }

            trace.Write("[EVDEFEN.MFPM.Service]: Fim do Processo...");
            // The process ends here: threads the stopped workers leave behind (Collect_KBF's
            // hourly sleep, a billing collector's own loop) would otherwise keep it alive.
            Environment.Exit(0);
            return 0;
        }

        /// <summary>
        /// Checks printer store write access by adding a printer whose fields are all a tick-count
        /// id, reloading, and removing it if it is found again.
        /// </summary>
        private static bool TestPrintersPermissions()
        {
            try
            {
                PrintersManager printersManager = PrintersManager.Instance;

                printersManager.Load(true);

                string id = DateTime.Now.Ticks.ToString();

                Printer printer = Printer.GetPrinterObject(Enum_Manufacturers.Unknown);
                printer.Identification = id;
                printer.ModelName = id;
                printer.IpAddress = id;
                printer.SerialNumber = id;
                printer.QueueName = id;

                printersManager.AddPrinter(printer, true);

                printersManager.Load(true);

                try
                {
                    Printer p = printersManager.GetPrinterById(id);
                    if (p != null)
                    {
                        printersManager.RemovePrinter(printer, true);
                        return true;
                    }
                }
                catch (Exception) { }

                return false;

            }
            catch { return false; }
        }

        private static bool TestPrintersFolderPermissions()
        {
            try
            {
                Settings_MFPM settings = Settings_MFPM.Instance;

                if (!CreateFile(settings.ConfigFolder))
                    return false;

                return true;
            }
            catch { return false; }
        }

        private static bool TestWorkFolderPermissions()
        {
            try
            {
                Settings_MFPM settings = Settings_MFPM.Instance;

                if (!CreateFile(settings.WorkFolder))
                    return false;

                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// True only when a test file named by the tick count could be written and then deleted;
        /// directory creation errors are ignored and show up as a false result.
        /// </summary>
        private static bool CreateFile(string folderToTest)
        {
            try
            {
                if (!Directory.Exists(folderToTest))
                    Directory.CreateDirectory(folderToTest);
            }
            catch (Exception) { }

            string fileName = string.Empty;
            string fullFileName = string.Empty;
            try
            {
                fileName = DateTime.Now.Ticks.ToString() + ".test";
                fullFileName = Path.Combine(folderToTest, fileName);
                File.WriteAllText(fullFileName, fileName);
            }
            catch (Exception) { }

            try
            {
                if (File.Exists(fullFileName))
                {
                    File.Delete(fullFileName);
                    return true;
                }
            }
            catch (Exception) { }

            return false;
        }

        /// <summary>
        /// Writes a value named and valued by the tick count, reads it back, and always deletes it
        /// before returning whether the read matched.
        /// </summary>
        private static bool TestRegistryPermissions()
        {
            try
            {
                string data = DateTime.Now.Ticks.ToString();
                string name = data;
                string result = String.Empty;

                Registry registry = new Registry(@"SOFTWARE\EVDEFEN\MFPM");

                registry.WriteRegValue(data, name);

                result = registry.ReadRegistryString(data, String.Empty);

                if (name != result)
                {
                    registry.DeleteRegValue(data);
                    return false;
                }

                registry.DeleteRegValue(data);
                return true;
            }
            catch { return false; }
        }
    }
}
