/*
 * Persists one last-billed timestamp per printer serial in an XML file through XmlSerializer. Load
 * replaces the in-memory list from the file when the file exists. Save reloads the file, inserts
 * or updates the entry for the given serial, and then writes the whole log back to the same path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace EVDEFEN.MFPM.Billing.Generic
{
    /// <summary>
    /// One entry: the watermark timestamp stored for a printer serial.
    /// </summary>
    public class BillingDataLog
    {
        public string SerialNumber { get; set; }
        public DateTime Date { get; set; }
    }

    public class BillingLog
    {
        ///<summary>
        /// File path for where the XML file is saved
        /// </summary>
        private string XmlPath { get; set; }
        public List<BillingDataLog> BillingDataLogs { get; set; }

        public BillingLog()
        {
            BillingDataLogs = new List<BillingDataLog>();
        }

        /// <summary>
        /// Serializes current BillingLog object into an XML document
        /// </summary>
        /// <returns>string XML value</returns>
        public string ToXML()
        {
            using (var stringwriter = new System.IO.StringWriter())
            {
                var serializer = new XmlSerializer(this.GetType());
                serializer.Serialize(stringwriter, this);
                return stringwriter.ToString();
            }
        }

        private static BillingLog LoadFromXMLString(string xmlText)
        {
            using (var stringReader = new System.IO.StringReader(xmlText))
            {
                var serializer = new XmlSerializer(typeof(BillingLog));
                return serializer.Deserialize(stringReader) as BillingLog;
            }
        }

        /// <summary>
        /// When the file does not exist, the list is left as it is, so a new BillingLog stays
        /// empty.
        /// </summary>
        public void Load(string xmlPath)
        {
            if (File.Exists(xmlPath))
            {
                var xmlDoc = new XmlDocument();
                xmlDoc.Load(xmlPath);
                var log = LoadFromXMLString(xmlDoc.OuterXml);
                BillingDataLogs = log.BillingDataLogs;
            }
        }

        public void Save(BillingDataLog log, string xmlPath)
        {
            // Reloading first keeps the entries for other serials, so one file can hold several
            // printers.
            if (File.Exists(xmlPath))
            {
                Load(xmlPath);
            }
            // Matching by serial keeps at most one entry per serial, which the collectors'
            // SingleOrDefault lookup relies on.
            var getLog = BillingDataLogs.Where(c => c.SerialNumber == log.SerialNumber).FirstOrDefault();
            if (getLog == null)
            {
                BillingDataLogs.Add(log);
            }
            else
            {
                getLog.Date = log.Date;
            }

            // Serializes the full list and overwrites the file each time.
            var xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(ToXML());
            xmlDoc.Save(Path.Combine(xmlPath));
        }
    }
}
