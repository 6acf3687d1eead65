/*
 * Runs remote actions from a list and builds a status file that describes this collector's
 * settings and its registered printers. Execute handles each action by its type: it adds a printer
 * through Find, or removes matching printers from the PrintersManager singleton after loading it.
 * CreateStatusFile copies values from the Settings_MFPM singleton into a File_KRF and adds one
 * entry for each loaded printer. It then passes the file to the protocol's client side and returns
 * the temp file path that comes back.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.FilesProtocol;
using EVDEFEN.Commons.FilesProtocol.FilesStruct;
using EVDEFEN.Commons.FilesProtocol.RemoteActions;
using EVDEFEN.Commons.SettingsMFPM;
using EVDEFEN.MFPM.PrintersControl;
using EVDEFEN.MFPM.PrintersControl.Printers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace EVDEFEN.MFPM.Service.Business
{
    public class RemoteActions
    {
        #region Members

        /// <summary>
        /// Trace sink from the constructor; it gets one line per action and any error, and is
        /// passed on to Find.AddPrinter.
        /// </summary>
        private Trace _trace;

        #endregion //Members

        #region Builders

        public RemoteActions(Trace trace)
        {
            _trace = trace;
        }

        #endregion //Builders

        /// <summary>
        /// AddPrinter registers the printer at the address NewValue names, as discovery does;
        /// RemovePrinter removes the registered printer whose serial number NewValue names.
        /// </summary>
        public void Execute(List<RemoteAction> remoteActionsList)
        {
            // Actions run in list order, and the try sits inside the loop, so a failing action is
            // logged and the rest still run; an empty list does nothing.
            foreach (RemoteAction remoteAction in remoteActionsList)
            {
                try
                {
                    // Casting ActionType to the enum logs its name; an integer with no matching
                    // member prints as the number.
                    _trace.Write("Ação " + remoteAction.DatabaseActionId + ": " + (Enum_RemoteActionTypes)remoteAction.ActionType + " " + remoteAction.NewValue);
                    // Action types other than these two are only logged.
                    if (remoteAction.ActionType == (int)Enum_RemoteActionTypes.AddPrinter)
                    {
                        new Find().AddPrinter(remoteAction.NewValue, _trace);
                    }
                    else if (remoteAction.ActionType == (int)Enum_RemoteActionTypes.RemovePrinter)
                    {
                        PrintersManager printersManager = PrintersManager.Instance;
                        printersManager.Load(true);
                        // FindAll returns a new list, so removing printers while looping over it
                        // leaves the enumerated collection untouched; every printer with that
                        // serial number is removed, and no match removes nothing.
                        foreach (Printer printer in printersManager.PrintersList.FindAll(p => p.SerialNumber == remoteAction.NewValue))
                            printersManager.RemovePrinter(printer, true);
                    }
                }
                catch (Exception ex)
                {
                    _trace.Write("Erro: " + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Returns the path that AddTempFile gives back for the finished file.
        /// </summary>
        public string CreateStatusFile(List<RemoteAction> remoteActionsList)
        {
            Settings_MFPM settings = Settings_MFPM.Instance;

            #region KRF File

            File_KRF krf = new File_KRF(settings.SubClient, settings.CollectorUserIdentification, settings.CollectorSystemIdentification);

            // The channel type picks the protocol and is also written into ServerType below.
            Protocol krfProtocol = Protocol.GetInstace(settings.ServerChannelType, false);

            // If any assignment throws, the later configuration values keep their defaults and the
            // method goes on to the printer list.
            try
            {
                krf.Configurations.CollectingStatus = settings.CollectOnPrinters;
                krf.Configurations.CollectingCounters = settings.CollectCounters;
                krf.Configurations.CollectingBilling = settings.CollectBillingInfo;
                krf.Configurations.TimeStatus = settings.TimeCollectPrinterInfo;
                // Units are fixed here: status time is in minutes, counter time is in hours.
                krf.Configurations.TimeStatusType = Enum_ConfigTimeTypes.Minutos;
                krf.Configurations.TimeCounters = settings.TimeCollectCounters;
                krf.Configurations.TimeCountersType = Enum_ConfigTimeTypes.Horas;
                krf.Configurations.TimeSendToServer = settings.TimeSendToDCInfo;
                // Only the exact string "Minutos" selects minutes; any other value, including null
                // or a different case, gives hours.
                if (settings.TimeSendToDCInfoType == "Minutos")
                {
                    krf.Configurations.TimeSendToServerType = Enum_ConfigTimeTypes.Minutos;
                }
                else
                {
                    krf.Configurations.TimeSendToServerType = Enum_ConfigTimeTypes.Horas;
                }
                krf.Configurations.TimeBilling = settings.TimeHoursToSendBillingInfo;
                krf.Configurations.TimeBillingType = Enum_ConfigTimeTypes.Horas;
                krf.Configurations.ServerType = settings.ServerChannelType;
                // Sin_Proxy unless UseProxySystem is set; then UseIEProxySystem chooses Sistema,
                // otherwise Manual.
                if (settings.UseProxySystem)
                {
                    if (settings.UseIEProxySystem)
                    {
                        krf.Configurations.ProxyType = Enum_ProxyTypes.Sistema;
                    }
                    else
                    {
                        krf.Configurations.ProxyType = Enum_ProxyTypes.Manual;
                    }
                }
                else
                {
                    krf.Configurations.ProxyType = Enum_ProxyTypes.Sin_Proxy;
                }
                // Trace acts as both switch and day count: 7 gives activated with 7 days, and 0
                // gives off with 0 days.
                krf.Configurations.TraceActivated = settings.Trace > 0;
                krf.Configurations.TraceDays = settings.Trace;

                // Broadcast scanning sends an empty range; range scanning copies IpAddressesRange
                // as stored.
                if (settings.ScanByBroadcast)
                {
                    krf.Configurations.ImportPrinterType = Enum_mportPrinterTypes.Broadcast;
                    krf.Configurations.ImportPrintersRange = string.Empty;
                }
                else
                {
                    krf.Configurations.ImportPrinterType = Enum_mportPrinterTypes.Rango_IPs;
                    krf.Configurations.ImportPrintersRange = settings.IpAddressesRange;
                }
            }
            catch (Exception exc)
            {

            }

            #endregion //KRF File

            #region Get Printers List

            PrintersManager printersManager = PrintersManager.Instance;
            printersManager.Load(true);

            // Each printer has its own try, so an entry that fails is skipped and the rest are
            // still added.
            foreach (Printer printer in printersManager.PrintersList)
            {
                try
                {
                    File_KRF.Printer kpr = new File_KRF.Printer()
                    {
                        SerialNumber = printer.SerialNumber,
                        IpAddress = printer.IpAddress,
                        IsColor = printer.IsColor,
                        Manufacturer = printer.Manufacturer,
                        ModelName = printer.ModelName,
                        QueueName = printer.QueueName
                    };

                    krf.PrintersList.Add(kpr);
                    // Each printer adds a 10 ms pause, so 100 printers add about one second.
                    Thread.Sleep(TimeSpan.FromMilliseconds(10));
                }
                catch (Exception exc)
                {

                }
            }

            #endregion //Get Printers List

            string filePath = krfProtocol.ClientSide.AddTempFile(krf, true, null);

            return filePath;
        }
    }
}
