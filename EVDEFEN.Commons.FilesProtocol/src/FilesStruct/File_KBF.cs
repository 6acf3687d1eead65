using System;
using System.Collections.Generic;
using System.Xml.Linq;
using EVDEFEN.Commons.Core.EnumsControl;

namespace EVDEFEN.Commons.FilesProtocol.FilesStruct
{
    /// <summary>
    /// Billing file: the jobs read from one printer, as a PrinterBilling block holding one Job
    /// element per job.
    /// </summary>
    [Serializable]
    public class File_KBF : File_Base, ITransportFile
    {
        public List<Job> JobsList { get; private set; }

        public File_KBF()
        {
            SetFileType();
            InitVariables();
        }

        public void SetFileType()
        {
            FileType = Enum_FilesTypes.KBF;
            Extension = "kbf";
        }

        public void InitVariables()
        {
            SerialNumber = string.Empty;
            JobsList = new List<Job>();
        }

        public void AddJob(Job job)
        {
            if (string.IsNullOrEmpty(SerialNumber))
                SerialNumber = job.SerialNumber;
            JobsList.Add(job);
        }

        public override XElement GetXMLBlock()
        {
            XElement jobs = new XElement("Jobs");
            foreach (Job job in JobsList)
                jobs.Add(job.GetXMLBlock());
            return new XElement("PrinterBilling", new XElement("SerialNumber", SerialNumber), jobs);
        }

        public override IEnumerable<XElement> LoadBlocksOnXML(string filePath)
        {
            if (string.IsNullOrEmpty(FullFilePath))
                FullFilePath = filePath;
            return LoadXElements(LoadXDocument(filePath), "PrintersFiles", "PrinterBilling");
        }

        public override bool LoadTempFile(string filePath)
        {
            if (string.IsNullOrEmpty(FullFilePath))
                FullFilePath = filePath;
            try
            {
                XDocument xFile = LoadXDocument(filePath);
                IEnumerable<XElement> xBlocks = LoadXElements(xFile, "PrinterBilling") ?? LoadXElements(xFile, "PrintersFiles", "PrinterBilling");
                if (xBlocks == null)
                    return false;
                foreach (XElement block in xBlocks)
                {
                    SerialNumber = (string)block.Element("SerialNumber") ?? string.Empty;
                    XElement jobs = block.Element("Jobs");
                    if (jobs != null)
                        foreach (XElement xJob in jobs.Elements("Job"))
                            JobsList.Add(Job.Load(xJob));
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// One printed, copied, scanned or faxed job.
        /// </summary>
        [Serializable]
        public class Job
        {
            public string SerialNumber { get; set; }
            public Enum_JobTypes Type { get; set; }
            public string User { get; set; }
            public string Title { get; set; }
            public string Domain { get; set; }
            public DateTime Time { get; set; }
            public int PagesMono { get; set; }
            public int PagesColor { get; set; }
            public Enum_PaperSizes Paper { get; set; }
            public Enum_BillingJobToshibaType ToshibaType { get; set; }
            public Enum_BillingJobToshibaStatus ToshibaStatus { get; set; }
            public int Sets { get; set; }
            public int IntentionPagesMono { get; set; }
            public int IntentionPagesColor { get; set; }
            public int IntentionSets { get; set; }
            public bool Duplex { get; set; }
            public bool IsSAP { get; set; }

            public Job(string serialNumber)
            {
                SerialNumber = serialNumber ?? string.Empty;
                User = string.Empty;
                Title = string.Empty;
                Domain = string.Empty;
                Time = DateTime.Now;
                Sets = 1;
            }

            public XElement GetXMLBlock()
            {
                return new XElement("Job",
                    new XElement("SerialNumber", SerialNumber),
                    new XElement("Type", Type.GetHashCode().ToString()),
                    new XElement("User", User),
                    new XElement("Title", Title),
                    new XElement("Domain", Domain),
                    new XElement("Time", Core.Core.Instance.Time.GetStringFromTimeToDB(Time)),
                    new XElement("PagesMono", PagesMono.ToString()),
                    new XElement("PagesColor", PagesColor.ToString()),
                    new XElement("Paper", Paper.GetHashCode().ToString()),
                    new XElement("ToshibaType", ToshibaType.GetHashCode().ToString()),
                    new XElement("ToshibaStatus", ToshibaStatus.GetHashCode().ToString()),
                    new XElement("Sets", Sets.ToString()),
                    new XElement("IntentionPagesMono", IntentionPagesMono.ToString()),
                    new XElement("IntentionPagesColor", IntentionPagesColor.ToString()),
                    new XElement("IntentionSets", IntentionSets.ToString()),
                    new XElement("Duplex", Duplex.ToString()),
                    new XElement("IsSAP", IsSAP.ToString()));
            }

            public static Job Load(XElement block)
            {
                Func<string, int> number = name => block.Element(name) == null ? 0 : Convert.ToInt32(block.Element(name).Value);
                Job job = new Job((string)block.Element("SerialNumber"));
                job.Type = (Enum_JobTypes)number("Type");
                job.User = (string)block.Element("User") ?? string.Empty;
                job.Title = (string)block.Element("Title") ?? string.Empty;
                job.Domain = (string)block.Element("Domain") ?? string.Empty;
                job.Time = block.Element("Time") == null ? DateTime.MinValue : Core.Core.Instance.Time.GetTimeFromString(block.Element("Time").Value);
                job.PagesMono = number("PagesMono");
                job.PagesColor = number("PagesColor");
                job.Paper = (Enum_PaperSizes)number("Paper");
                job.ToshibaType = (Enum_BillingJobToshibaType)number("ToshibaType");
                job.ToshibaStatus = (Enum_BillingJobToshibaStatus)number("ToshibaStatus");
                job.Sets = number("Sets");
                job.IntentionPagesMono = number("IntentionPagesMono");
                job.IntentionPagesColor = number("IntentionPagesColor");
                job.IntentionSets = number("IntentionSets");
                job.Duplex = block.Element("Duplex") != null && Convert.ToBoolean(block.Element("Duplex").Value);
                job.IsSAP = block.Element("IsSAP") != null && Convert.ToBoolean(block.Element("IsSAP").Value);
                return job;
            }
        }
    }
}
