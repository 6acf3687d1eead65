using System;
using EVDEFEN.Commons.Core.EnumsControl;

namespace EVDEFEN.MFPM.Service
{
    /// <summary>
    /// One print job row for billing. Sets, IntentionSets and ReadTime fix themselves on read, so
    /// they are never below 1 or left at DateTime.MinValue.
    /// </summary>
    public class Table_PrintersJobs
    {
        public int PrinterJobId { get; set; }
        public int PrinterId { get; set; }
        public int PlaceId { get; set; }
        public int UserId { get; set; }
        public int CostCenterId { get; set; }
        public bool IsSAP { get; set; }
        public Enum_Manufacturers Manufacturer { get; set; }

        public string User { get; set; }
        public string Title { get; set; }
        public string DomainName { get; set; }

        public int PagesMono { get; set; }
        public int PagesColor { get; set; }
        private int _sets;
        public int Sets 
        {
            get
            {
                // A read of zero or a negative value stores and returns 1; a job always counts at
                // least one set.
                if (_sets < 1)
                    _sets = 1;
                return _sets;
            }
            set
            {
                _sets = value;
            }
        }
        public Enum_PaperSizes Paper { get; set; }
        public Enum_JobTypes Type { get; set; }
        private DateTime _readTime;
        public DateTime ReadTime 
        { 
            get 
            {
                // The first read of an unset time stamps the current local time, so ReadTime is
                // when it was first read, not when it was assigned.
                if (_readTime == DateTime.MinValue)
                    _readTime = DateTime.Now;
                return _readTime;
            }
            set
            {
                _readTime = value;
            }
        }

        public int IntentionPagesMono { get; set; }
        public int IntentionPagesColor { get; set; }
        private int _intentionSets;
        public int IntentionSets
        {
            get
            {
                if (_intentionSets < 1)
                    _intentionSets = 1;
                return _intentionSets;
            }
            set
            {
                _intentionSets = value;
            }
        }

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
        public Int16 Duplex { get; set; }
        public Enum_BillingJobToshibaType ToshibaType { get; set; }
        public Enum_BillingJobToshibaStatus ToshibaStatus { get; set; }

        public string MFPMVersion { get; set; }

        /// <summary>
        /// Returns the same object it was given, after the changes.
        /// </summary>
        public Table_PrintersJobs GetValidatePages_JobSAP(Table_PrintersJobs printerJob)
        {
            // Has no effect, since the Sets getter already never returns less than 1.
            if (printerJob.Sets < 1)
            {
                printerJob.Sets = 1;
            }

            if (printerJob.IntentionSets < 1)
                printerJob.IntentionSets = 1;

            return printerJob;
        }

        public Table_PrintersJobs GetValidatePages_JobNORMAL(Table_PrintersJobs printerJob)
        {
            if (printerJob.Sets < 1)
            {
                printerJob.Sets = 1;
            }
            if (printerJob.IntentionSets < 1)
                printerJob.IntentionSets = 1;

            // Non-SAP jobs over 1000 mono pages are billed as 1 page, with the intended count
            // reset too; 1000 is kept as is, 1001 becomes 1. SAP jobs keep their counts.
            if (printerJob.PagesMono > 1000)
            {
                if (!printerJob.IsSAP)
                {
                    printerJob.PagesMono = 1;
                    printerJob.IntentionPagesMono = 1;
                }
            }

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
    }
}
