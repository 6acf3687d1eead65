/*
 * Holds the data of one print job as a base class, with a subclass per printer manufacturer that
 * stamps its Manufacturer value from its constructor. Each job carries the printed page and set
 * counts, plus "intention" counts with a separate saved copy that RetoreIntentionPages copies
 * back. The getters enforce a few rules. Sets and intention sets never read below 1. Toshiba
 * billing fields read as Not_Applicable for other manufacturers. Job_SAP adds string fields and
 * sets starting counts instead of a manufacturer.
 */
using System;
using EVDEFEN.Commons.Core.EnumsControl;

namespace EVDEFEN.Commons.PrintJob
{
    /// <summary>
    /// Subclasses override SetJobManufacturer and call it from their constructors, so Manufacturer
    /// is already set by the time the constructor returns.
    /// </summary>
    public class Job_Base // Clase para los datos de un trabajo de impresión
    {
        private int _pagesMono;        // Páginas en blanco y negro
        private int _pagesColor;       // Páginas a color
        private int _sets;             // Número de sets

        /// <summary>
        /// Working intention counts, read and written through the Intention* properties.
        /// </summary>
        private int _intentionPagesMono;        // Intención de páginas en blanco y negro
        private int _intentionPagesColor;       // Intención de páginas a color
        private int _intentionSets;             // Intención de número de sets

        /// <summary>
        /// Written only by the SetIntention* methods and read only by RetoreIntentionPages. They
        /// stay 0 until set.
        /// </summary>
        private int _restoreIntentionPagesMono;        // Restaura as Intención de página en blanco y negro
        private int _restoreIntentionPagesColor;       // Restaura as Intención de página en color
        private int _restoreIntentionSets;             // Restaura as Intención del número de sets

        private string _user;   
        private string _title; 
        private string _domain;

        private bool _isSAP = false;

        private Enum_Manufacturers _manufacturer = Enum_Manufacturers.Undefined;

        private Enum_BillingJobToshibaType _toshibaType = Enum_BillingJobToshibaType.Undefined;
        private Enum_BillingJobToshibaStatus _toshibaStatus = Enum_BillingJobToshibaStatus.Undefined;

        // PROPIEDADES DE ACCESO A LOS DATOS
        public bool IsSAP
        {
            get
            {
                return _isSAP;
            }
            set
            {
                _isSAP = value;
            }
        }

        public Enum_Manufacturers Manufacturer
        {
            get
            {
                return _manufacturer;
            }
            set
            {
                _manufacturer = value;
            }
        }

        public Int32 JobId { get; set; }
        public string User
        {
            get
            {
                return _user;
            }
            set
            {
                // Single quotes are stripped on assignment, e.g. "O'Neil" is stored as "ONeil". A
                // null value throws NullReferenceException, because Replace is called on it.
                _user = value.Replace("'", "");
            }
        }
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value.Replace("'", "");
            }
        }
        public string Domain
        {
            get
            {
                return _domain;
            }
            set
            {
                _domain = value.Replace("'", "");
            }
        }
        public Boolean Duplex { get; set; }
        public Int32 DepartmentNumber { get; set; }
        public Enum_PaperSizes Paper { get; set; }
        public Enum_JobTypes Type { get; set; }
        public Enum_BillingJobToshibaType ToshibaType
        {
            get
            {
                // The read overwrites the stored value whenever the manufacturer is not Toshiba. A
                // type assigned to a Ricoh job is lost on its first read and stays Not_Applicable
                // even if Manufacturer later becomes Toshiba.
                if(Manufacturer != Enum_Manufacturers.Toshiba)
                {
                    _toshibaType = Enum_BillingJobToshibaType.Not_Applicable;
                }
                 
                return _toshibaType;

            }

            set
            {
                _toshibaType = value;
            }
        }
        public Enum_BillingJobToshibaStatus ToshibaStatus
        {
            get
            {
                // Same rule as ToshibaType: for any non-Toshiba job, the read replaces the stored
                // status with Not_Applicable.
                if (Manufacturer != Enum_Manufacturers.Toshiba)
                {
                    _toshibaStatus = Enum_BillingJobToshibaStatus.Not_Applicable;
                }

                return _toshibaStatus;

            }

            set
            {
                _toshibaStatus = value;
            }
        }
        public DateTime ReadTime { get; set; }


        public Int32 PagesMono
        {
            get
            {
                return _pagesMono;
            }

            set
            {
                _pagesMono = value;
            }
        }
        public Int32 PagesColor
        {
            get
            {
                return _pagesColor;
            }

            set
            {
                _pagesColor = value;
            }
        }
        public Int32 Sets
        {
            get
            {
                // The read clamps and stores any value below 1, so 0, the field default, or -3 all
                // read back as 1. Values of 1 and above pass through unchanged.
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

        public Int32 IntentionPagesMono
        {
            get
            {
                return _intentionPagesMono;
            }

            set
            {
                _intentionPagesMono = value;
            }
        }
        public Int32 IntentionPagesColor
        {
            get
            {
                return _intentionPagesColor;
            }

            set
            {
                _intentionPagesColor = value;
            }
        }
        public Int32 IntentionSets
        {
            get
            {
                // Same clamp as Sets. An unset or non-positive intention set count reads as 1 and
                // is written back as 1.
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

        /// <summary>
        /// Empty in the base class, so a plain Job_Base or a Job_SAP keeps Manufacturer as
        /// Undefined.
        /// </summary>
        public virtual void SetJobManufacturer()
        { }

        /// <summary>
        /// Stores only the restore copy; IntentionPagesMono is unchanged. With IntentionPagesMono =
        /// 5, calling SetIntentionPagesMono(8) leaves it at 5 until RetoreIntentionPages makes it
        /// 8.
        /// </summary>
        public void SetIntentionPagesMono(int value)
        {
            _restoreIntentionPagesMono = value;
        }

        public void SetIntentionPagesColor(int value)
        {
            _restoreIntentionPagesColor = value;
        }

        public void SetIntentionSets(int value)
        {
            _restoreIntentionSets = value;
        }

        /// <summary>
        /// Copies all three restore fields at once. Any field never saved comes back as 0, which
        /// IntentionSets then reads as 1 through its clamp.
        /// </summary>
        public void RetoreIntentionPages()
        {
            _intentionPagesMono = _restoreIntentionPagesMono;
            _intentionPagesColor = _restoreIntentionPagesColor;
            _intentionSets = _restoreIntentionSets;
        }
    }

    public class Job_Brother : Job_Base
    {
        /// <summary>
        /// Calls the override, so Manufacturer is Brother right after construction.
        /// </summary>
        public Job_Brother(): base ()
        {
            SetJobManufacturer();
        }

        public override void SetJobManufacturer()
        {
            this.Manufacturer = Enum_Manufacturers.Brother;
        }
    }

    public class Job_Ricoh : Job_Base
    {
        public Int32 Ricoh_CreatedPages { get; set; }
        public int Ricoh_TotalPages { get; set; }
        public int Ricoh_SelectedJobID { get; set; }

        /// <summary>
        /// Sets Manufacturer to Ricoh. The Ricoh_* properties carry no logic and start at 0.
        /// </summary>
        public Job_Ricoh() : base()
        {
            SetJobManufacturer();
        }

        public override void SetJobManufacturer()
        {
            this.Manufacturer = Enum_Manufacturers.Ricoh;
        }
    }

    public class Job_Samsung : Job_Base
    {
        public Job_Samsung(): base ()
        {
            SetJobManufacturer();
        }

        public override void SetJobManufacturer()
        {
            this.Manufacturer = Enum_Manufacturers.Samsung;
        }
    }

    public class Job_SAP : Job_Base
    {
        public string Printer_SerialNumber { get; set; }

        public string SAP_User { get; set; }
        public string SAP_Date { get; set; }
        public string SAP_Time { get; set; }
        public string SAP_Sufix { get; set; }
        public string SAP_CostCenter { get; set; }
        public string SAP_Device { get; set; }
        public string SAP_DeviceDescription { get; set; }
        public string SAP_OrderNumber { get; set; }
        public string SAP_OrderPrint { get; set; }

        /// <summary>
        /// No manufacturer is set here, so the Toshiba fields read Not_Applicable. The set counts
        /// are assigned 1, which matches what the clamped getters would report anyway.
        /// </summary>
        public Job_SAP() : base()
        {
            PagesMono = 0;
            PagesColor = 0;
            Sets = 1;
            IntentionPagesMono = 0;
            IntentionPagesColor = 0;
            IntentionSets = 1;
        }

        /// <summary>
        /// Returns currentValue raised to at least min, e.g. GetMin(0, 1) gives 1 and GetMin(3, 1)
        /// gives 3.
        /// </summary>
        private int GetMin(int currentValue, int min)
        {
            if (currentValue < min)
            {
                return min;
            }

            else return currentValue;
        }
    }

    public class Job_Toshiba : Job_Base
    {
        /// <summary>
        /// As a Toshiba job, the ToshibaType and ToshibaStatus getters return the stored values
        /// instead of Not_Applicable.
        /// </summary>
        public Job_Toshiba() : base()
        {
            SetJobManufacturer();
        }

        public override void SetJobManufacturer()
        {
            this.Manufacturer = Enum_Manufacturers.Toshiba;
        }
    }
}
