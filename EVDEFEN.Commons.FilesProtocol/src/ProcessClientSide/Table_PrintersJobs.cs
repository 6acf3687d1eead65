/*
 * Holds one print job's data: printer, place, user and cost-center ids, counted mono and color
 * pages, copies, paper and job types, and a block of text fields for extended job details. Two
 * kinds of property fill in defaults when read: Sets and IntentionSets never report less than 1,
 * and ReadTime records the current time on its first read. The two GetValidatePages methods
 * normalize the job passed to them in place and return that same object, so a caller can chain the
 * result or ignore it.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using System;

namespace EVDEFEN.Commons.FilesProtocol.ProcessClientSide
{
    public class Table_PrintersJobs
    {

        public int PrinterJobId { get; set; }
        public int PrinterId { get; set; }
        public int PlaceId { get; set; }
        public int UserId { get; set; }
        public int CostCenterId { get; set; }        
        public bool IsSAP { get; set; }
        public Enum_Manufacturers Manufacturer { get; set; }

        #region Core Attributes

        public string User { get; set; }
        public string Title { get; set; }
        public string DomainName { get; set; }
        public int PagesMono { get; set; }
        public int PagesColor { get; set; }

        /// <summary>
        /// Backing field for Sets; it can hold 0 or a negative number until the getter is read.
        /// </summary>
        private int _sets;
        public int Sets
        {
            get
            {
                // Reading lifts any stored value below 1 to 1 and keeps it. For example, after
                // Sets = 0 or Sets = -3, a read returns 1 and the field now holds 1.
                if (_sets < 1)
                {
                    _sets = 1;
                }
                return _sets;
            }
            set
            {
                _sets = value;
            }

        }
        public Enum_PaperSizes Paper { get; set; }
        public Enum_JobTypes Type { get; set; }
        public Enum_BillingJobToshibaType ToshibaType { get; set; }
        public Enum_BillingJobToshibaStatus ToshibaStatus { get; set; }

        private DateTime _readTime;
        public DateTime ReadTime
        {
            get
            {
                // A job never given a time gets the moment of this first read, not the moment it
                // was created. Later reads return that same value until the setter changes it.
                if (_readTime == DateTime.MinValue)
                {
                    _readTime = DateTime.Now;
                }
                return _readTime;
            }
            set
            {
                _readTime = value;
            }
        }

        // Values of the user intentions of printing (selected from the user in a given qtd..).
        public int IntentionPagesMono { get; set; }
        public int IntentionPagesColor { get; set; }
        private int _intentionSets;
        public int IntentionSets
        {
            get
            {
                // Same rule as Sets: a read never returns less than 1, and a lower stored value is
                // replaced by 1.
                if (_intentionSets < 1)
                {
                    _intentionSets = 1;
                }
                return _intentionSets;
            }
            set
            {
                _intentionSets = value;
            }

        } 

        
        #endregion

        #region EPL 2 extended details

        public string prnterName { get; set; }
        public string PagesPrinted { get; set; }
        public string TotalPages { get; set; }
        public string Status { get; set; }
        public string SizeHigh { get; set; }
        public string Size { get; set; }
        public string Priority { get; set; }
        public string PrintProcessor { get; set; }
        public string PaperWidth { get; set; }
        public string PaperSize { get; set; }
        public string PaperLength { get; set; }
        public string Owner { get; set; }
        public string Notify { get; set; }
        public string Name { get; set; }
        public string DriverName { get; set; }       
        public string Document { get; set; }
        public string Description { get; set; }
        public string DataType { get; set; }
        public string Color { get; set; }
        public string Caption { get; set; }
        public string MFPMVersion { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Works on the argument, not on the instance it is called on. It returns that same object
        /// with both set counts raised to at least 1 and leaves the page counts unchanged.
        /// </summary>
        public Table_PrintersJobs GetValidatePages_JobSAP(Table_PrintersJobs printerJob)
        {
            if (printerJob.Sets < 1)
            {
                printerJob.Sets = 1;
            }
            if (printerJob.IntentionSets < 1)
            {
                printerJob.IntentionSets = 1;
            }
            return printerJob;
        }

        public Table_PrintersJobs GetValidatePages_JobNORMAL(Table_PrintersJobs printerJob)
        {
            if (printerJob.Sets < 1)
            {
                printerJob.Sets = 1;
            }
            if (printerJob.IntentionSets < 1)
            {
                printerJob.IntentionSets = 1;
            }
            // A non-SAP job over 1000 mono pages is treated as a bad count, so both the counted
            // and the intended mono pages drop to 1. For example, 1500 becomes 1 while 1000 stays.
            // SAP jobs keep the large count.
            if (printerJob.PagesMono > 1000)
            {
                if (!printerJob.IsSAP)
                {
                    printerJob.PagesMono = 1;
                    printerJob.IntentionPagesMono = 1;
                }
            }
            // Same cap for color pages, checked separately from mono, so a job can have one count
            // reset and the other kept.
            if (printerJob.PagesColor > 1000)
            {
                if (!printerJob.IsSAP)
                {
                    printerJob.PagesColor = 1;
                    printerJob.IntentionPagesColor = 1;
                }
            }
            return printerJob;
        }

        #endregion

    }
}
