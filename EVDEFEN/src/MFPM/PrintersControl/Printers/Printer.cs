using System;
using System.Xml.Serialization;
using EVDEFEN.Commons.Core.EnumsControl;

namespace EVDEFEN.MFPM.PrintersControl.Printers
{
    /// <summary>
    /// How a Brother printer's jobs are read; -1 means not chosen yet.
    /// </summary>
    public enum BillingTypes
    {
        NotDefined = -1,
        AcceptedJobs_Select = 0,
        PrintLog_ViewPrintLog = 1,
        PrintLog_ToFileServer = 2
    }

    /// <summary>
    /// A printer registered in the collector's printer store (PrintersManager).
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(Printer_Unknown))]
    public abstract class Printer
    {
        public string Identification { get; set; }
        public Enum_Manufacturers Manufacturer { get; set; }
        public string ModelName { get; set; }
        public string IpAddress { get; set; }
        public string SerialNumber { get; set; }
        public string QueueName { get; set; }
        public string Firmware { get; set; }
        public string MACAddress { get; set; }
        public string HostName { get; set; }
        public string Community { get; set; }
        public bool IsColor { get; set; }
        public bool IsAddManual { get; set; }
        public bool IsUSB { get; set; }
        /// <summary>The printer gave no serial number, so its MAC address stands for it.</summary>
        public bool SerialEqualsMac { get; set; }
        public string CollectCSVLogin { get; set; }
        public string CollectCSVPassword { get; set; }
        public BillingTypes Brother_BillingType { get; set; }
        public string BrotherBillingFileName { get; set; }
        public int Ricoh_LastCopyIDRead { get; set; }
        public int Ricoh_LastFaxRecvIDRead { get; set; }
        public int Ricoh_LastFaxSentIDRead { get; set; }
        public int Ricoh_LastFaxSentID { get; set; }

        protected Printer()
        {
            Identification = string.Empty;
            ModelName = string.Empty;
            IpAddress = string.Empty;
            SerialNumber = string.Empty;
            QueueName = string.Empty;
            Firmware = string.Empty;
            MACAddress = string.Empty;
            HostName = string.Empty;
            Community = "public";
            CollectCSVLogin = string.Empty;
            CollectCSVPassword = string.Empty;
            BrotherBillingFileName = string.Empty;
            Brother_BillingType = BillingTypes.NotDefined;
            Ricoh_LastCopyIDRead = -1;
            Ricoh_LastFaxRecvIDRead = -1;
            Ricoh_LastFaxSentIDRead = -1;
            Ricoh_LastFaxSentID = -1;
        }

        /// <summary>
        /// A new printer of the given make.
        /// </summary>
        public static Printer GetPrinterObject(Enum_Manufacturers manufacturer)
        {
            return new Printer_Unknown { Manufacturer = manufacturer };
        }
    }

    /// <summary>
    /// A printer whose make needs nothing of its own in the store.
    /// </summary>
    [Serializable]
    public class Printer_Unknown : Printer
    {
    }
}
