using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.SettingsMFPM;

namespace EVDEFEN.Commons.FilesProtocol.FilesStruct
{
    /// <summary>
    /// Base of every file the collector sends. A file is written as XML with the root
    /// PrintersFiles wrapping the block of its type, named subClient-version-ticks.extension.
    /// </summary>
    [Serializable]
    public abstract class File_Base
    {
        private string _mfpVersion;

        public Enum_FilesTypes FileType { get; set; }
        public string Extension { get; set; }
        public string SerialNumber { get; set; }
        public string FullFilePath { get; set; }
        public string SubClientName { get; set; }

        /// <summary>
        /// Version of the collector that made the file; the installed version unless set.
        /// </summary>
        public string MFPVersion
        {
            get { return _mfpVersion ?? (_mfpVersion = Settings_MFPM.Instance.Version); }
            set { _mfpVersion = value; }
        }

        public virtual XElement GetXMLBlock()
        {
            return null;
        }

        public virtual bool IsEqual(File_Base fileToCheck)
        {
            return false;
        }

        public virtual IEnumerable<XElement> LoadBlocksOnXML(string filePath)
        {
            return null;
        }

        public virtual bool LoadTempFile(string filePath)
        {
            return false;
        }

        /// <summary>
        /// The document at the path, or null when it cannot be read.
        /// </summary>
        protected XDocument LoadXDocument(string filePath)
        {
            try
            {
                return XDocument.Load(filePath);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// The elements found along the path of names, the first name being the root; null (not
        /// an empty list) when nothing matches.
        /// </summary>
        protected IEnumerable<XElement> LoadXElements(XDocument document, params string[] path)
        {
            if (document == null || path == null || path.Length == 0)
                return null;
            IEnumerable<XElement> current = document.Elements(path[0]);
            for (int i = 1; i < path.Length; i++)
                current = current.Elements(path[i]);
            List<XElement> found = current.ToList();
            return found.Count == 0 ? null : found;
        }

        public string WriteFile(string folder, string subClient, int version, Enum_FilesTypes fileType)
        {
            SubClientName = subClient;
            FileType = fileType;
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);
            string path;
            long ticks = DateTime.Now.Ticks;
            do
            {
                path = Path.Combine(folder, subClient + "-" + version.ToString() + "-" + (ticks++).ToString() + "." + Extension);
            }
            while (File.Exists(path));
            using (XmlWriter writer = XmlWriter.Create(path, Settings_MFPM.Instance.XMLSettings))
            {
                new XDocument(new XElement("PrintersFiles", GetXMLBlock())).Save(writer);
            }
            FullFilePath = path;
            return path;
        }

        public string WriteFile(Trace trace, string folder, string subClient, int version, Enum_FilesTypes fileType)
        {
            try
            {
                string path = WriteFile(folder, subClient, version, fileType);
                trace.Write("Arquivo gerado: " + path);
                return path;
            }
            catch (Exception ex)
            {
                trace.Write("Erro ao gerar arquivo " + fileType.ToString() + ": " + ex.ToString());
                return string.Empty;
            }
        }

        /// <summary>
        /// A new, empty file of the type, or null for types that have no file class.
        /// </summary>
        public static File_Base GetProcess(Enum_FilesTypes fileType)
        {
            switch (fileType)
            {
                case Enum_FilesTypes.KSF: return new File_KSF();
                case Enum_FilesTypes.KCF: return new File_KCF();
                case Enum_FilesTypes.KBF: return new File_KBF();
                case Enum_FilesTypes.KMF: return new File_KMF();
                case Enum_FilesTypes.KEF: return new File_KEF();
                case Enum_FilesTypes.KRF: return new File_KRF(string.Empty, string.Empty, string.Empty);
                case Enum_FilesTypes.KTF: return new File_KTF();
                case Enum_FilesTypes.XML: return new File_XML();
                case Enum_FilesTypes.SAP: return new File_SAP();
                default: return null;
            }
        }
    }
}
