using System;
using System.IO;
using EVDEFEN.Commons.SettingsMFPM;
using EVDEFEN.MFPM.PrintersControl;
using EVDEFEN.MFPM.PrintersControl.Printers;

namespace EVDEFEN.MFPM.Service.Processes
{
    /// <summary>
    /// Startup migrations, each run once: a fix runs only while its status is noStarted and is
    /// marked finished only on success, so a failed one runs again next start.
    /// </summary>
    public class HotFixes
    {
        public int Apply()
        {
            // Holds the number of the last failed fix, 0 when all succeeded, or 10000 when an
            // exception escaped the whole block.
            int i = 0;

            try
            {
                Settings_MFPM SETTINGS = Settings_MFPM.Instance;

                #region HotFixes
                if (SETTINGS.HotFix_001 == Settings_MFPM.EnumHotFixStatus.noStarted)
                    SETTINGS.HotFix_001 = Settings_MFPM.EnumHotFixStatus.finished;

                if (SETTINGS.HotFix_002 == Settings_MFPM.EnumHotFixStatus.noStarted)
                    try
                    {
                        PrintersManager printersManager = PrintersManager.Instance;
                        printersManager.Load(true);

                        string login = string.Empty;
                        string password = string.Empty;

                        // Takes the first printer with a CSV login and copies it to the Toshiba
                        // settings; with none, login and password are set empty.
                        foreach (Printer printer in printersManager.PrintersList)
                        {
                            if (!string.IsNullOrEmpty(printer.CollectCSVLogin))
                            {
                                login = printer.CollectCSVLogin;
                                password = printer.CollectCSVPassword;
                                break;
                            }
                        }

                        SETTINGS.Printer_Toshiba.CollectCSVLogin = login;
                        // Status is set last, so a throw before here keeps the fix pending.
                        SETTINGS.Printer_Toshiba.CollectCSVPassword = password;
  
                        SETTINGS.HotFix_002 = Settings_MFPM.EnumHotFixStatus.finished;
                    }
                    catch
                    {
                        i = 2;
                    }

                if (SETTINGS.HotFix_003 == Settings_MFPM.EnumHotFixStatus.noStarted)
                    try
                    {
                        SETTINGS.HotFix_003 = Settings_MFPM.EnumHotFixStatus.finished;
                    }
                    catch
                    {
                        i = 3;
                    }

                if (SETTINGS.HotFix_004 == Settings_MFPM.EnumHotFixStatus.noStarted)
                    try
                    {
                        EVDEFEN.Commons.Core.RegistryControl.Registry registry = new EVDEFEN.Commons.Core.RegistryControl.Registry(@"SOFTWARE\EVDEFEN\MFPM");

                        registry.DeleteRegValue("ServerSocketAddress");
                        registry.DeleteRegValue("ServerSocketPort");

                        SETTINGS.HotFix_004 = Settings_MFPM.EnumHotFixStatus.finished;
                    }
                    catch
                    {
                        i = 4;
                    }

                if (SETTINGS.HotFix_005 == Settings_MFPM.EnumHotFixStatus.noStarted)
                    try
                    {
                        // Turns billing off; later fixes may turn it on again for some collectors.
                        SETTINGS.CollectBillingInfo = false;
                        SETTINGS.HotFix_005 = Settings_MFPM.EnumHotFixStatus.finished;
                    }
                    catch
                    {
                        i = 5;
                    }

                if (SETTINGS.HotFix_006 == Settings_MFPM.EnumHotFixStatus.noStarted)
                    try
                    {
                        SETTINGS.CollectOnPrinters = true;
                        SETTINGS.HotFix_006 = Settings_MFPM.EnumHotFixStatus.finished;
                    }
                    catch
                    {
                        i = 6;
                    }

                if (SETTINGS.HotFix_007 == Settings_MFPM.EnumHotFixStatus.noStarted)
                    try
                    {
                        // Sets collection flags for the listed collector ids only; all other
                        // installs leave their flags unchanged.
                        if (SETTINGS.CollectorSystemIdentification == "634816246506946729" ||
                            SETTINGS.CollectorSystemIdentification == "634816253940445058" ||
                            SETTINGS.CollectorSystemIdentification == "634816282048281250" ||
                            SETTINGS.CollectorSystemIdentification == "634816309051744596" ||
                            SETTINGS.CollectorSystemIdentification == "634817456277232011" ||
                            SETTINGS.CollectorSystemIdentification == "634824322223103370") 
                        {
                            SETTINGS.CollectOnPrinters = true;
                            SETTINGS.CollectCounters = true;
                            SETTINGS.CollectBillingInfo = true;
                        }

                        if (SETTINGS.CollectorSystemIdentification == "634823678560077936")
                        {
                            SETTINGS.CollectBillingInfo = false;
                        }

                        if (SETTINGS.CollectorSystemIdentification == "634820092966583750")
                        {
                            SETTINGS.CollectOnPrinters = true;
                        }

                        SETTINGS.HotFix_007 = Settings_MFPM.EnumHotFixStatus.finished;
                    }
                    catch
                    {
                        i = 7;
                    }

                if (SETTINGS.HotFix_008 == Settings_MFPM.EnumHotFixStatus.noStarted)
                    try
                    {
                        string fileToDelete = string.Empty;
                        fileToDelete = Path.Combine(Settings_MFPM.Instance.PathInstall, "GetTest.exe");
                        // File.Delete does not throw when the file is absent, so missing files do
                        // not stop this fix being marked finished.
                        File.Delete(fileToDelete);

                        fileToDelete = Path.Combine(Settings_MFPM.Instance.PathInstall, "PrinterTest.exe");
                        File.Delete(fileToDelete);

                        fileToDelete = Path.Combine(Settings_MFPM.Instance.PathInstall, "BillingTest.exe");
                        File.Delete(fileToDelete);

                        SETTINGS.HotFix_008 = Settings_MFPM.EnumHotFixStatus.finished;
                    }
                    catch
                    {
                        i = 8;
                    }

                if (SETTINGS.HotFix_009 == Settings_MFPM.EnumHotFixStatus.noStarted)
                    try
                    {
                        EVDEFEN.Commons.Core.RegistryControl.Registry registry = new EVDEFEN.Commons.Core.RegistryControl.Registry(@"SOFTWARE\EVDEFEN\MFPM");

                        // Replaces the single pool limit with three separate pool limits of 10
                        // each.
                        registry.DeleteRegValue("MaxPoolProcess");

                        registry = null;

                        SETTINGS.Pool_MaxStatusProcess = 10;
                        SETTINGS.Pool_MaxCounterProcess = 10;
                        SETTINGS.Pool_MaxBillingProcess = 10;
                        SETTINGS.Pool_TraceEnabled = false;

                        SETTINGS.HotFix_009 = Settings_MFPM.EnumHotFixStatus.finished;
                    }
                    catch
                    {
                        i = 9;
                    }

                if (SETTINGS.HotFix_010 == Settings_MFPM.EnumHotFixStatus.noStarted)
                    try
                    {
                        SETTINGS.TimeCollectPrinterInfo = 5;

                        SETTINGS.HotFix_010 = Settings_MFPM.EnumHotFixStatus.finished;
                    }
                    catch
                    {
                        i = 10;
                    }


                if (SETTINGS.HotFix_011 == Settings_MFPM.EnumHotFixStatus.noStarted)
                    try
                    {
                        string fileToDelete = string.Empty;
                        fileToDelete = Path.Combine(Settings_MFPM.Instance.PathInstall, "ServicesHelper.exe");
                        File.Delete(fileToDelete);

                        fileToDelete = Path.Combine(Settings_MFPM.Instance.PathInstall, "MSCOMCTL.OCX");
                        File.Delete(fileToDelete);

                        fileToDelete = Path.Combine(Settings_MFPM.Instance.PathInstall, "MySql.Data.dll");
                        File.Delete(fileToDelete);

                        SETTINGS.HotFix_011 = Settings_MFPM.EnumHotFixStatus.finished;
                    }
                    catch
                    {
                        i = 11;
                    }

                #endregion HotFixes
            }
            catch (Exception ex)
            {
                i = 10000;
                Settings_MFPM SETTINGS = Settings_MFPM.Instance;
                Commons.Core.TraceControl.Trace trace = Commons.Core.TraceControl.TraceManager.GetInstance(SETTINGS.TraceFolder, "ServiceErrors");
                trace.Write("Erro em aplicar HotFixes = " + ex.ToString());
            }

            return i;
        }
    }
}
