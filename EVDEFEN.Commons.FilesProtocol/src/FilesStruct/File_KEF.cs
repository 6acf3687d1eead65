/*
 * Holds one printer alert and moves it to and from XML: serial number, alert level, status text,
 * two page totals and a read time. GetXMLBlock writes a PrinterError element. LoadTempFile reads
 * PrinterError blocks, or PrinterStatus blocks when no PrinterError result comes back, and IsEqual
 * compares two alerts.
 */
namespace EVDEFEN.Commons.FilesProtocol.FilesStruct
{
    using Core;
    using Core.EnumsControl;
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;

    [Serializable]
    public class File_KEF : File_Base, ITransportFile
    {
        #region Propiedades

        public Enum_AlertsLevels AlertLevel { get; set; }
        public string Description { get; set; }
        public DateTime ReadTime { get; set; }

        public Int32 TotalPagesMono { get; set; }
        public Int32 TotalPagesColor { get; set; }
        #endregion

        #region Constructor
        public File_KEF()
        {
            SetFileType();
            InitVariables();
        }
        #endregion

        #region Metodos
        public void SetFileType()
        {
            FileType = Enum_FilesTypes.KEF;
            Extension = "kef";
        }

        /// <summary>
        /// The page totals are not reset here and stay at Int32's default of 0 on a new instance;
        /// AlertLevel starts at None.
        /// </summary>
        public void InitVariables()
        {
            SerialNumber = string.Empty;
            Description = string.Empty;
            AlertLevel = Enum_AlertsLevels.None;
            ReadTime = DateTime.Now;
        }

        /// <summary>
        /// Stores Description under Status and AlertLevel under Nivel, the names LoadTempFile
        /// reads. Nivel is the enum's GetHashCode as text, which LoadTempFile turns back into a
        /// level with Convert.ToInt32 and a cast.
        /// </summary>
        public override XElement GetXMLBlock()
        {
            XElement xkefData = new XElement("PrinterError",
                new XElement("SerialNumber",SerialNumber),
                new XElement("Nivel", AlertLevel.GetHashCode().ToString()),
                new XElement("Status", Description),
                new XElement("TotalPagesMono", TotalPagesMono),
                new XElement("TotalPagesColor", TotalPagesColor),
                new XElement("ReadTime", EVDEFEN.Commons.Core.Core.Instance.Time.GetStringFromTimeToDB(ReadTime))
                );
            return xkefData;
        }

        /// <summary>
        /// ReadTime is not compared, so the same alert read at two different times counts as equal.
        /// An argument that is not a File_KEF raises InvalidCastException.
        /// </summary>
        public override bool IsEqual(File_Base fileToCheck)
        {
            File_KEF kefFile = (File_KEF)fileToCheck;
            if (SerialNumber == kefFile.SerialNumber &&
                AlertLevel == kefFile.AlertLevel &&
                TotalPagesMono == kefFile.TotalPagesMono &&
                TotalPagesColor == kefFile.TotalPagesColor &&
                Description == kefFile.Description)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// PrinterStatus blocks are tried only when LoadXElements returns null for PrinterError.
        /// </summary>
        public override IEnumerable<XElement> LoadBlocksOnXML(string filePath)
        {
            if (string.IsNullOrEmpty(FullFilePath))
            {
                FullFilePath = filePath;
            }
            XDocument xFile = LoadXDocument(filePath);
            if (xFile == null)
                return null;
            IEnumerable<XElement> xBlocks = LoadXElements(xFile, "PrintersFiles", "PrinterError");
            if (xBlocks != null)
                return xBlocks;
            xBlocks = LoadXElements(xFile, "PrintersFiles", "PrinterStatus");
            if (xBlocks != null)
                return xBlocks;
            return null;
        }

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
                // The ?? applies the same preference, and it falls back only on null: an empty but
                // non-null PrinterError result stops the PrinterStatus lookup.
                IEnumerable<XElement> xBlocks = LoadXElements(xFile, "PrinterError")??LoadXElements(xFile, "PrinterStatus");
                if (xBlocks == null)
                    return false;
                foreach (XElement block in xBlocks)
                {
                    try
                    {
                        SerialNumber = block.Element("SerialNumber") == null ? string.Empty : block.Element("SerialNumber").Value;
                        // A missing Nivel becomes level 0. A number that Enum_AlertsLevels does
                        // not define is still cast without error.
                        AlertLevel = (Enum_AlertsLevels)(block.Element("Nivel") == null ? 0 : Convert.ToInt32(block.Element("Nivel").Value));
                        Description = block.Element("Status") == null ? string.Empty : block.Element("Status").Value;
                        TotalPagesMono = block.Element("TotalPagesMono") == null ? 0 : Convert.ToInt32(block.Element("TotalPagesMono").Value);
                        TotalPagesColor = block.Element("TotalPagesColor") == null ? 0 : Convert.ToInt32(block.Element("TotalPagesColor").Value);
                        ReadTime = block.Element("ReadTime") == null ? DateTime.Now : EVDEFEN.Commons.Core.Core.Instance.Time.GetTimeFromString(block.Element("ReadTime").Value);
                    }
                    catch
                    {
                        // Fields already set from the failing block stay changed. When no block
                        // fails, the last block wins.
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
