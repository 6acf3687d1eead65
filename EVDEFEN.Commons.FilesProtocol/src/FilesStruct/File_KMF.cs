/*
 * Holds one printer's identity and moves it to and from XML as a PrinterModification element:
 * model, IP and MAC address, serial number, host and queue names, firmware, colour flag and
 * manufacturer, plus an Action value. Four string properties never return null or empty, because
 * their getters replace such a value with Unknown and keep it. LoadTempFile reads
 * PrinterModification blocks, or Printer blocks under Printers when LoadXElements returns null for
 * those. IsEqual compares every field that GetXMLBlock writes.
 */
namespace EVDEFEN.Commons.FilesProtocol.FilesStruct
{
    using Core;
    using Core.EnumsControl;
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;

    [Serializable]
    public class File_KMF : File_Base, ITransportFile
    {
        #region Propiedades
        public Enum_SendActions Action { get; set; }
        public Enum_Manufacturers Manufacturer { get; set; }
        public string HostName { get; set; }
        public string QueueName { get; set; }
        
        public bool IsColor { get; set; }
        public bool ContadorManual { get; set; }

        protected string _MACAddress;
        /// <summary>
        /// When the backing field is null or empty, the getter stores Unknown in it and returns
        /// that, so reading changes state. ModelName, Firmware and IpAddress follow the same
        /// pattern.
        /// </summary>
        public string MACAddress
        {
            get
            {
                if (string.IsNullOrEmpty(_MACAddress))
                    _MACAddress = "Unknown";
                return _MACAddress;
            }
            set { _MACAddress = value; }
        }

        protected string _modelName;
        public string ModelName
        {
            get
            {
                if (string.IsNullOrEmpty(_modelName))
                    _modelName = "Unknown";
                return _modelName;
            }
            set { _modelName = value; }
        }
        protected string _firmware;
        public string Firmware
        {
            get
            {
                if (string.IsNullOrEmpty(_firmware))
                    _firmware = "Unknown";
                return _firmware;
            }
            set { _firmware = value; }
        }

        protected string _ipAddress;
        public string IpAddress
        {
            get
            {
                if (string.IsNullOrEmpty(_ipAddress))
                    _ipAddress = "Unknown";
                return _ipAddress;
            }
            set { _ipAddress = value; }
        }

        #endregion

        #region Constructor
        public File_KMF()
        {
            SetFileType();
            InitVariables();
        }
        #endregion

        #region Metodos
        public void SetFileType()
        {
            FileType = Enum_FilesTypes.KMF;
            Extension = "kmf";
        }

        /// <summary>
        /// Setting the four guarded properties to empty means their first read yields Unknown, so a
        /// fresh instance writes &lt;IpAddress&gt;Unknown&lt;/IpAddress&gt; and the like. Action
        /// and Manufacturer are not set here and keep their enum's zero value.
        /// </summary>
        public void InitVariables()
        {
            ModelName = string.Empty;
            IpAddress = string.Empty;
            SerialNumber = string.Empty;
            MACAddress = string.Empty;
            HostName = string.Empty;
            QueueName = string.Empty;
            Firmware = string.Empty;
            IsColor = false;
        }

        /// <summary>
        /// Action and Manufacturer are written as the GetHashCode text of their enums, and IsColor
        /// as True or False. LoadTempFile reads these back with Convert.ToInt32 and
        /// Convert.ToBoolean.
        /// </summary>
        public override XElement GetXMLBlock()
        {
            XElement xCounterData = new XElement("PrinterModification",
                new XElement("Action", Action.GetHashCode().ToString()),
                new XElement("Manufacturer",Manufacturer.GetHashCode().ToString()),
                new XElement("ModelName",ModelName),
                new XElement("IpAddress",IpAddress),
                new XElement("SerialNumber", SerialNumber),
                new XElement("MACAddress", MACAddress),
                new XElement("HostName", HostName),
                new XElement("QueueName", QueueName),
                new XElement("Firmware", Firmware),
                new XElement("IsColor", IsColor.ToString())
                );
            return xCounterData;
        }

        /// <summary>
        /// Compares through the getters, so an empty ModelName on one side and Unknown on the other
        /// count as equal. An argument that is not a File_KMF raises InvalidCastException.
        /// </summary>
        public override bool IsEqual(File_Base fileToCheck)
        {
            File_KMF kmfFile = (File_KMF)fileToCheck;
            if (Action == kmfFile.Action &&
                Manufacturer == kmfFile.Manufacturer &&
                ModelName == kmfFile.ModelName &&
                IpAddress == kmfFile.IpAddress &&
                SerialNumber == kmfFile.SerialNumber &&
                MACAddress == kmfFile.MACAddress &&
                HostName == kmfFile.HostName &&
                QueueName == kmfFile.QueueName &&
                Firmware == kmfFile.Firmware &&
                IsColor == kmfFile.IsColor)
            {
                return true;
            }
            return false;
        }

        public override IEnumerable<XElement> LoadBlocksOnXML(string filePath)
        {
            if (string.IsNullOrEmpty(FullFilePath))
            {
                FullFilePath = filePath;
            }
            XDocument xFile = LoadXDocument(filePath);
            if (xFile == null)
                return null;
            IEnumerable<XElement> xBlocks = LoadXElements(xFile, "PrintersFiles", "PrinterModification");
            if (xBlocks != null)
                return xBlocks;
            return null;
        }

        /// <summary>
        /// Fills this instance from each block in turn, so the last block wins. Returns false if
        /// the file does not load, no blocks come back, or a value is bad.
        /// </summary>
        public override bool LoadTempFile(string filePath)
        {
            if (string.IsNullOrEmpty(FullFilePath))
            {
                FullFilePath = filePath;
            }
            try
            {
                XDocument xFile = LoadXDocument(filePath);
                if (xFile == null)
                    return false;
                IEnumerable<XElement> xBlocks = LoadXElements(xFile, "PrinterModification");
                // Printer elements under Printers are tried only when the PrinterModification
                // lookup returns null, not when it returns an empty sequence.
                xBlocks = xBlocks ?? LoadXElements(xFile, "Printers", "Printer");
                if (xBlocks == null)
                    return false;
                foreach (XElement block in xBlocks)
                {
                    try
                    {
                        SerialNumber = block.Element("SerialNumber") == null ? string.Empty : block.Element("SerialNumber").Value;
                        ModelName= block.Element("ModelName") == null ? string.Empty : block.Element("ModelName").Value;
                        IpAddress = block.Element("IpAddress") == null ? string.Empty : block.Element("IpAddress").Value;
                        // A missing Action or Manufacturer becomes the enum's zero value, and any
                        // integer is cast without a range check.
                        Action = (Enum_SendActions)(block.Element("Action") == null ? 0 : Convert.ToInt32(block.Element("Action").Value));
                        Manufacturer = (Enum_Manufacturers)(block.Element("Manufacturer") == null ? 0 : Convert.ToInt32(block.Element("Manufacturer").Value));
                        MACAddress = block.Element("MACAddress") == null ? string.Empty : block.Element("MACAddress").Value;
                        HostName = block.Element("HostName") == null ? string.Empty : block.Element("HostName").Value;
                        QueueName = block.Element("QueueName") == null ? string.Empty : block.Element("QueueName").Value;
                        Firmware = block.Element("Firmware") == null ? string.Empty : block.Element("Firmware").Value;
                        // Convert.ToBoolean accepts True or False in any case; text such as 1 or
                        // yes throws FormatException, and the method returns false.
                        IsColor = block.Element("IsColor") == null ? false : Convert.ToBoolean( block.Element("IsColor").Value);
                    }
                    catch
                    {
                        // Assignments already made from the failing block remain.
                        return false;
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion
    }
}
