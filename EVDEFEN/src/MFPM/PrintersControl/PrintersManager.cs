using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using EVDEFEN.Commons.SettingsMFPM;
using EVDEFEN.MFPM.PrintersControl.Printers;

namespace EVDEFEN.MFPM.PrintersControl
{
    /// <summary>
    /// Result of registering a printer found on the network.
    /// </summary>
    public enum EnumCheckStatus
    {
        [Description("Erro")]
        Error,
        [Description("Já atualizada")]
        AlreadyUpdated,
        [Description("Atualizada")]
        Updated,
        [Description("Inserida")]
        Insert
    }

    /// <summary>
    /// The registered printers, kept in Printers.xml under the settings' ConfigFolder. Every
    /// program on the machine reads the same file; Load(true) reads it again.
    /// </summary>
    public class PrintersManager
    {
        private static readonly object syncRoot = new object();
        private static PrintersManager _instance;
        private List<Printer> _printersList = new List<Printer>();
        private bool _loaded;

        public static PrintersManager Instance { get { lock (syncRoot) { return _instance ?? (_instance = new PrintersManager()); } } }

        public List<Printer> PrintersList
        {
            get
            {
                if (!_loaded)
                    Load(false);
                return _printersList;
            }
        }

        private static string FilePath
        {
            get { return Path.Combine(Settings_MFPM.Instance.ConfigFolder, "Printers.xml"); }
        }

        private static XmlSerializer Serializer
        {
            get { return new XmlSerializer(typeof(List<Printer>)); }
        }

        /// <summary>
        /// Reads the store; with force false only the first call reads it.
        /// </summary>
        public void Load(bool force)
        {
            lock (syncRoot)
            {
                if (_loaded && !force)
                    return;
                List<Printer> list = new List<Printer>();
                if (File.Exists(FilePath))
                {
                    using (FileStream stream = File.OpenRead(FilePath))
                        list = (List<Printer>)Serializer.Deserialize(stream);
                }
                _printersList = list;
                _loaded = true;
            }
        }

        public void Save()
        {
            lock (syncRoot)
            {
                string temp = FilePath + ".tmp";
                using (FileStream stream = File.Create(temp))
                    Serializer.Serialize(stream, _printersList);
                if (File.Exists(FilePath))
                    File.Delete(FilePath);
                File.Move(temp, FilePath);
            }
        }

        /// <summary>
        /// Registers the printer, giving it an identification when it has none.
        /// </summary>
        public void AddPrinter(Printer printer, bool save)
        {
            lock (syncRoot)
            {
                if (string.IsNullOrEmpty(printer.Identification))
                    printer.Identification = DateTime.Now.Ticks.ToString();
                PrintersList.Add(printer);
                if (save)
                    Save();
            }
        }

        public void RemovePrinter(Printer printer, bool save)
        {
            lock (syncRoot)
            {
                PrintersList.RemoveAll(p => p == printer || p.Identification == printer.Identification);
                if (save)
                    Save();
            }
        }

        public Printer GetPrinterById(string identification)
        {
            return PrintersList.FirstOrDefault(p => p.Identification == identification);
        }

        public Printer GetPrinterByQueue(string queueName)
        {
            return PrintersList.FirstOrDefault(p => !string.IsNullOrEmpty(p.QueueName) && string.Equals(p.QueueName, queueName, StringComparison.OrdinalIgnoreCase));
        }

        public bool ExistPrinterBySerial(string serialNumber)
        {
            return PrintersList.Any(p => p.SerialNumber == serialNumber);
        }

        /// <summary>
        /// Registers a printer read from the network: a new serial number is inserted; a known
        /// one has its address, model, firmware, MAC, host name, colour and billing mode brought
        /// up to date, and the store is saved when anything changed.
        /// </summary>
        public EnumCheckStatus UpdatePrinterOnRegisteredsPrinters(Printer printer)
        {
            try
            {
                if (printer == null || string.IsNullOrEmpty(printer.SerialNumber))
                    return EnumCheckStatus.Error;
                lock (syncRoot)
                {
                    Printer registered = PrintersList.FirstOrDefault(p => p.SerialNumber == printer.SerialNumber);
                    if (registered == null)
                    {
                        AddPrinter(printer, true);
                        return EnumCheckStatus.Insert;
                    }
                    if (registered == printer)
                    {
                        Save();
                        return EnumCheckStatus.Updated;
                    }
                    bool changed = registered.IpAddress != printer.IpAddress || registered.ModelName != printer.ModelName ||
                        registered.Firmware != printer.Firmware || registered.MACAddress != printer.MACAddress ||
                        registered.HostName != printer.HostName || registered.IsColor != printer.IsColor ||
                        registered.Manufacturer != printer.Manufacturer || registered.Brother_BillingType != printer.Brother_BillingType;
                    if (!changed)
                        return EnumCheckStatus.AlreadyUpdated;
                    registered.IpAddress = printer.IpAddress;
                    registered.ModelName = printer.ModelName;
                    registered.Firmware = printer.Firmware;
                    registered.MACAddress = printer.MACAddress;
                    registered.HostName = printer.HostName;
                    registered.IsColor = printer.IsColor;
                    registered.Manufacturer = printer.Manufacturer;
                    registered.Brother_BillingType = printer.Brother_BillingType;
                    Save();
                    return EnumCheckStatus.Updated;
                }
            }
            catch
            {
                return EnumCheckStatus.Error;
            }
        }
    }
}
