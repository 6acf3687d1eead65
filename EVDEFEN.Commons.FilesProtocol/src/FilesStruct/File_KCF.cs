/*
 * Holds one printer counter reading and moves it to and from XML: page totals split by mono and
 * colour, by print, copy and scan, and by A4 and A3, plus a read time and four string fields. A
 * new instance gets its file type and extension, then zeroed counters. GetXMLBlock writes one
 * PrinterCounter element, LoadTempFile fills the properties back from elements with the same child
 * names, and IsEqual compares two readings. LoadBlocksOnXML and LoadTempFile both record the first
 * path they receive in FullFilePath, and treat a null from File_Base's LoadXDocument or
 * LoadXElements as failure.
 */
namespace EVDEFEN.Commons.FilesProtocol.FilesStruct
{
    using Core;
    using Core.EnumsControl;
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;

    [Serializable]
    public class File_KCF : File_Base, ITransportFile
    {
        #region Propiedades

        public DateTime ReadTime { get; set; }

        public Int32 TotalPagesMono { get; set; }
        public Int32 TotalPagesColor { get; set; }

        public Int32 TotalPagesPrintMono { get; set; }
        public Int32 TotalPagesPrintColor { get; set; }

        public Int32 TotalPagesCopyMono { get; set; }
        public Int32 TotalPagesCopyColor { get; set; }

        public Int32 TotalPagesScanMono { get; set; }
        public Int32 TotalPagesScanColor { get; set; }

        public string identificacao {get ; set;}

        public string dataBase {get ; set;}
        public string clientIp { get; set; }
        public string colectorVersion { get; set; }
        public Int32 TotalPagesMono_A4 { get; set; }
        public Int32 TotalPagesMono_A3 { get; set; }
        public Int32 TotalPagesColor_A4 { get; set; }
        public Int32 TotalPagesColor_A3 { get; set; }

        #endregion

        #region Constructor
        /// <summary>
        /// Sets the type and extension, then the defaults, so every new reading starts with zero
        /// counters, empty strings and the current local time.
        /// </summary>
        public File_KCF()
        {
            SetFileType();
            InitVariables();
        }
        #endregion

        #region Meteodos
        /// <summary>
        /// Ties this class to the KCF file type and the kcf extension, both inherited members.
        /// </summary>
        public void SetFileType()
        {
            FileType = Enum_FilesTypes.KCF;
            Extension = "kcf";
        }

        /// <summary>
        /// Resets all twelve counters to 0, and SerialNumber and the four string fields to empty.
        /// GetXMLBlock calls ToString on those four fields, so they must not be null on a fresh
        /// instance.
        /// </summary>
        public void InitVariables()
        {
            SerialNumber = string.Empty;
            TotalPagesMono = 0;
            TotalPagesColor = 0;

            TotalPagesPrintMono = 0;
            TotalPagesPrintColor = 0;

            TotalPagesCopyMono = 0;
            TotalPagesCopyColor = 0;

            TotalPagesScanMono = 0;
            TotalPagesScanColor = 0;

            TotalPagesMono_A4 = 0;
            TotalPagesMono_A3 = 0;
            TotalPagesColor_A4 = 0;
            TotalPagesColor_A3 = 0;

            ReadTime = DateTime.Now;
            identificacao = string.Empty;

            dataBase = string.Empty;

            clientIp = string.Empty;

            colectorVersion = string.Empty;
        }

        /// <summary>
        /// Builds one PrinterCounter element with a child for each property, under the names
        /// LoadTempFile reads, so a block written here loads back into the same values. Counters
        /// become decimal text: for example, TotalPagesMono 1500 becomes
        /// &lt;TotalPagesMono&gt;1500&lt;/TotalPagesMono&gt;. ReadTime goes through
        /// GetStringFromTimeToDB, and LoadTempFile parses it back with GetTimeFromString. If one of
        /// the four string fields is set to null after construction, its ToString call throws
        /// NullReferenceException.
        /// </summary>
        public override XElement GetXMLBlock()
        {
            XElement xCounterData = new XElement("PrinterCounter",
                new XElement("SerialNumber", SerialNumber),
                new XElement("TotalPagesMono", TotalPagesMono.ToString()),
                new XElement("TotalPagesColor", TotalPagesColor.ToString()),
                new XElement("TotalPagesPrintMono", TotalPagesPrintMono.ToString()),
                new XElement("TotalPagesPrintColor", TotalPagesPrintColor.ToString()),
                new XElement("TotalPagesCopyMono", TotalPagesCopyMono.ToString()),
                new XElement("TotalPagesCopyColor", TotalPagesCopyColor.ToString()),
                new XElement("TotalPagesScanMono", TotalPagesScanMono.ToString()),
                new XElement("TotalPagesScanColor", TotalPagesScanColor.ToString()),
                new XElement("TotalPagesMono_A4", TotalPagesMono_A4.ToString()),
                new XElement("TotalPagesColor_A4", TotalPagesColor_A4.ToString()),
                new XElement("TotalPagesMono_A3", TotalPagesMono_A3.ToString()),
                new XElement("TotalPagesColor_A3", TotalPagesColor_A3.ToString()),
                new XElement("ReadTime", EVDEFEN.Commons.Core.Core.Instance.Time.GetStringFromTimeToDB(ReadTime)),
                new XElement("identificacao", identificacao.ToString()),
                new XElement("dataBase", dataBase.ToString()),
                new XElement("clientIp", clientIp.ToString()),
                new XElement("colectorVersion", colectorVersion.ToString()));
            return xCounterData;
        }

        /// <summary>
        /// Compares SerialNumber and the twelve counters only. ReadTime and the four string fields
        /// are not compared, so two readings with the same totals taken at different times count as
        /// equal. The argument is cast to File_KCF: any other File_Base type raises
        /// InvalidCastException, and null raises NullReferenceException when SerialNumber is read.
        /// </summary>
        public override bool IsEqual(File_Base fileToCheck)
        {
            File_KCF kcfFile = (File_KCF)fileToCheck;
            if (SerialNumber == kcfFile.SerialNumber &&
                TotalPagesMono == kcfFile.TotalPagesMono &&
                TotalPagesColor == kcfFile.TotalPagesColor &&
                TotalPagesPrintMono == kcfFile.TotalPagesPrintMono &&
                TotalPagesPrintColor == kcfFile.TotalPagesPrintColor &&
                TotalPagesCopyMono == kcfFile.TotalPagesCopyMono &&
                TotalPagesCopyColor == kcfFile.TotalPagesCopyColor &&
                TotalPagesMono_A4 == kcfFile.TotalPagesMono_A4 &&
                TotalPagesColor_A4 == kcfFile.TotalPagesColor_A4 &&
                TotalPagesMono_A3 == kcfFile.TotalPagesMono_A3 &&
                TotalPagesColor_A3 == kcfFile.TotalPagesColor_A3 && 
                TotalPagesScanMono == kcfFile.TotalPagesScanMono &&
                TotalPagesScanColor == kcfFile.TotalPagesScanColor)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the elements that LoadXElements gives for PrintersFiles and PrinterCounter, or
        /// null if the document does not load or nothing comes back. It does not fill any
        /// properties.
        /// </summary>
        public override IEnumerable<XElement> LoadBlocksOnXML(string filePath)
        {
            // FullFilePath is set only on the first call; a later call with another path leaves it
            // pointing at the first file.
            if (string.IsNullOrEmpty(FullFilePath))
            {
                FullFilePath = filePath;
            }
            XDocument xFile = LoadXDocument(filePath);
            if (xFile == null)
                return null;
            IEnumerable<XElement> xBlocks = LoadXElements(xFile, "PrintersFiles", "PrinterCounter");
            if (xBlocks != null)
                return xBlocks;
            return null;
        }

        /// <summary>
        /// Fills this instance from each PrinterCounter element in the file and returns true. It
        /// returns false if the file does not load, no blocks come back, or a value fails to
        /// convert. Each block overwrites every property, so when there are several blocks the last
        /// one wins.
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
                // Passes only PrinterCounter to LoadXElements, whereas LoadBlocksOnXML also passes
                // PrintersFiles.
                IEnumerable<XElement> xBlocks = LoadXElements(xFile, "PrinterCounter");
                if (xBlocks == null)
                    return false;
                // If the sequence is empty, no property changes and the method still returns true.
                foreach (XElement block in xBlocks)
                {
                    try
                    {
                        // A missing child falls back to empty, 0 or the current time, but a value
                        // that is present and bad throws. For example,
                        // <TotalPagesMono>abc</TotalPagesMono> gives FormatException and
                        // 3000000000 gives OverflowException; both are caught below.
                        SerialNumber = block.Element("SerialNumber") == null ? string.Empty : block.Element("SerialNumber").Value;
                        TotalPagesMono = block.Element("TotalPagesMono") == null ? 0 : Convert.ToInt32(block.Element("TotalPagesMono").Value);
                        TotalPagesColor = block.Element("TotalPagesColor") == null ? 0 : Convert.ToInt32(block.Element("TotalPagesColor").Value);
                        TotalPagesPrintMono = block.Element("TotalPagesPrintMono") == null ? 0 : Convert.ToInt32(block.Element("TotalPagesPrintMono").Value);
                        TotalPagesPrintColor = block.Element("TotalPagesPrintColor") == null ? 0 : Convert.ToInt32(block.Element("TotalPagesPrintColor").Value);
                        TotalPagesCopyMono = block.Element("TotalPagesCopyMono") == null ? 0 : Convert.ToInt32(block.Element("TotalPagesCopyMono").Value);
                        TotalPagesCopyColor = block.Element("TotalPagesCopyColor") == null ? 0 : Convert.ToInt32(block.Element("TotalPagesCopyColor").Value);
                        TotalPagesScanMono = block.Element("TotalPagesScanMono") == null ? 0 : Convert.ToInt32(block.Element("TotalPagesScanMono").Value);
                        TotalPagesScanColor = block.Element("TotalPagesScanColor") == null ? 0 : Convert.ToInt32(block.Element("TotalPagesScanColor").Value);
                        ReadTime = block.Element("ReadTime") == null ? DateTime.Now : EVDEFEN.Commons.Core.Core.Instance.Time.GetTimeFromString(block.Element("ReadTime").Value);
                        TotalPagesMono_A4 = block.Element("TotalPagesMono_A4") == null ? 0 : Convert.ToInt32(block.Element("TotalPagesMono_A4").Value);
                        TotalPagesColor_A4 = block.Element("TotalPagesColor_A4") == null ? 0 : Convert.ToInt32(block.Element("TotalPagesColor_A4").Value);
                        TotalPagesMono_A3 = block.Element("TotalPagesMono_A3") == null ? 0 : Convert.ToInt32(block.Element("TotalPagesMono_A3").Value);
                        TotalPagesColor_A3 = block.Element("TotalPagesColor_A3") == null ? 0 : Convert.ToInt32(block.Element("TotalPagesColor_A3").Value);
                        identificacao = block.Element("identificacao") == null ? string.Empty : block.Element("identificacao").Value;
                        dataBase = block.Element("dataBase") == null ? string.Empty : block.Element("dataBase").Value;
                        clientIp = block.Element("clientIp") == null ? string.Empty : block.Element("clientIp").Value;
                        colectorVersion = block.Element("colectorVersion") == null ? string.Empty : block.Element("colectorVersion").Value;
                    }
                    catch
                    {
                        // Properties already set from the failing block keep their new values;
                        // nothing is rolled back.
                        return false;
                    }
                }
                return true;
            }
            catch
            {
                // Catches failures while loading or enumerating the document, so the caller gets
                // false instead of an exception.
                return false;
            }
        }
        #endregion
    }
}
