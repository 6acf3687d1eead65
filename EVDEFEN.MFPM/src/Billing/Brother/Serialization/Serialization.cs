/*
 * Writes a list of strings to an XML file with XmlSerializer and reads it back, and offers a
 * shared instance holding a dictionary of such lists by key. Both file methods swallow every
 * error: a failed write leaves no file or a partial one, and a failed read returns an empty list.
 * The dictionary is only stored and returned here.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace EVDEFEN.MFPM.Billing.Brother.Serialization
{
    public class Serialization
    {
        public static Serialization Instance;

        public Dictionary<string, List<string>> LastsJobsList
        {
            get
            {
                return _lastsJobsList;
            }
            set
            {
                _lastsJobsList = value;
            }
        }        
        /// <summary>
        /// Creates the shared instance on first call; the public field and public constructor also
        /// allow replacement or other instances.
        /// </summary>
        public static Serialization GetInstance()
        {
            if (Instance == null)
            {
                Instance = new Serialization();
            }
            return Instance;
        }
        private System.Collections.Generic.Dictionary<string, List<string>> _lastsJobsList = null;

        public Serialization()
        {
            
        }

        public void Serialize(string fileName, List<string> jobsList)
        {
            try
            {
                // Deleting first matters because OpenOrCreate on an existing longer file would
                // leave its old trailing bytes after the new XML.
                File.Delete(fileName);
            }
            catch 
            {
            }

            try
            {
                using (FileStream fs = new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite))
                {
                    XmlSerializer xs = new XmlSerializer(typeof(List<string>));
                    xs.Serialize(fs, jobsList);
                    fs.Close();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns the same list it puts in jobsList, or an empty list when the file is missing or
        /// unreadable.
        /// </summary>
        public List<string> DeSerialize(string fileName, out List<string> jobsList, out string identification)
        {
            jobsList = null;
            FileInfo info = new FileInfo(fileName);
            try
            {
                using(FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    // DTDs are refused and no resolver is set, so the reader fetches no external
                    // entities.
                    XmlReaderSettings readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                    using (XmlReader reader = XmlReader.Create(fs, readerSettings))
                    {
                        XmlSerializer xs = new XmlSerializer(typeof(List<string>));
                        jobsList = (List<string>)xs.Deserialize(reader);
                    }
                    fs.Close();
                }
            }
            catch
            {
                jobsList = new List<string>();
            }

            // Runs whether or not the read worked; e.g. printer01.xml gives printer01, and every
            // occurrence of the extension text is removed, not just the last.
            identification = info.Name.Replace(info.Extension, "");

            return jobsList;
        }
    }
}
