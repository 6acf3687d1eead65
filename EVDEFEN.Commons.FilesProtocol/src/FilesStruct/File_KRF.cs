using System;
using EVDEFEN.Commons.Core;
using System.Linq;
using EVDEFEN.Commons.Core.EnumsControl;
using System.Xml.Linq;
using System.Text;
using System.Collections.Generic;

namespace EVDEFEN.Commons.FilesProtocol.FilesStruct
{
    /// <summary>
    /// The file is the XML root RemoteStatus with the MFPManager, Configurations, Printers and Time
    /// children. Printers are stored as separated text lines instead of XML elements per field.
    /// </summary>
    [Serializable]
    public class File_KRF : File_Base, ITransportFile
    {
        #region Variables 
        protected List<Printer> _printersList;
        protected Configuration _configurations;
        protected string _version;
        protected DateTime _time;
        #endregion

        #region Properties 
        /// <summary>
        /// Lista de las impresoras descubiertas
        /// </summary>
        public List<Printer> PrintersList { get { return _printersList; } }

        /// <summary>
        /// Configuraciones locales enviadas por el cliente
        /// </summary>
        public Configuration Configurations { get { return _configurations; } }

        /// <summary>
        /// Versión del MFPManager que genero el archivo
        /// </summary>
        public string Version { get { return _version; } }

        /// <summary>
        /// Fecha de lectura de los datos
        /// </summary>
        public DateTime ReadTime
        {
            get { return _time; }
        }
        #endregion

        #region Constructors
        
        /// <summary>
        /// Nuevo archivo de estados/contadores
        /// </summary>
        /// <param name="subClient">Id del subCliente</param>
        /// <param name="userIdentification">Id de usuario</param>
        /// <param name="systemIdentification">Id del sistema</param>
        public File_KRF(string subClient,string userIdentification,string systemIdentification)
        {
            // InitVariables must run before the assignments below, because they write into the
            // Configuration object it creates.
            SetFileType();
            InitVariables();

            _configurations.UserIdentification = userIdentification;
            _configurations.SystemIdentification = systemIdentification;
            _configurations.SubClient = subClient;
        }
        #endregion

        #region Methods 

        /// <summary>
        /// Inicializa todas las variables
        /// </summary>
        public void InitVariables()
        {
            _printersList = new List<Printer>();
            _configurations = new Configuration();
            // A new file starts with the current local time until LoadTempFile replaces it with
            // the stored value.
            _time = DateTime.Now;
        }

        /// <summary>
        /// Asigna el tipo de archivo
        /// </summary>
        public void SetFileType()
        {
            FileType = Enum_FilesTypes.KRF;
            Extension = "krf";
        }

        /// <summary>
        /// Trata cargar el archivo local
        /// </summary>
        /// <param name="filePath">Ubicacion del archivo</param>
        /// <returns></returns>
        public override bool LoadTempFile(string filePath)
        {
            //Solo asigna la variable cuando quiere cargar un archivo desde origen es decir el local
            if (string.IsNullOrEmpty(this.FullFilePath))
                this.FullFilePath = filePath;

            try
            {
                XDocument xmldoc = LoadXDocument(filePath);//Carga el archivo como XMLDocument
                if (xmldoc == null)//Si no se puede cargar retorna false
                    return false;

                // Configuration is loaded first. If it throws, no field of this object has been
                // replaced yet, and the method returns false.
                _configurations = LoadConfiguration(xmldoc);//Carga todas las estructuras de información con el fomato específico
                // A missing Printers element gives an empty list and not a failure.
                _printersList = LoadPrinters(xmldoc);//Carga todas las estructuras de información con el fomato específico
                _version = LoadVersion(xmldoc);//Carga todas las estructuras de información con el fomato específico
                _time = LoadTime(xmldoc);//Carga todas las estructuras de información con el fomato específico

                return true;
            }
            catch
            {
                return false;
            }
        }

        #region Load

        /// <summary>
        /// Carga la ersion del programa cliente
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        private string LoadVersion(XDocument xml)
        {
            string value = "Unknown";
            try
            {
                var mfpmNode = xml.Element("RemoteStatus").Element("MFPManager");
                // A missing Version element gives an empty string. A missing MFPManager element
                // throws, and the catch keeps "Unknown".
                value = mfpmNode.Element("Version") == null ? String.Empty : mfpmNode.Element("Version").Value;
            }
            catch
            { }
            return value;
        }

        /// <summary>
        /// Carga los datos de las impresoras
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        private List<Printer> LoadPrinters(XDocument xml)
        {
            List<Printer> ret = new List<Printer>();
            XElement record = xml.Element("RemoteStatus").Element("Printers");
            if (record != null)
            {
                int structureVersion = GetStructureVersion(record);
                switch (structureVersion)
                {
                    // Every version number, including unknown ones, is parsed with the version 1
                    // layout.
                    default:
                    case 1:
                        LoadPrinters_Version1(record, ref ret);
                        break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Carga los datos de las impresoras con el formato Version1
        /// </summary>
        /// <param name="record"></param>
        /// <param name="ret"></param>
        private void LoadPrinters_Version1(XElement record, ref List<Printer> ret)
        {
            IEnumerable<XElement> prinNodes = from p in record.Elements("Printer") select p;

            foreach (XElement printerNode in prinNodes)
            {
                try
                {
                    // Each line is split on the same separator PrinterLine writes. Index 0 holds
                    // the "V:" version tag, and the data fields are read from indexes 1 to 6.
                    string[] fields = printerNode.Value.Split(Convert.ToChar("║"));

                    //Adicionar se hace después para evitar registros erroneos
                    Printer prin = new Printer();
                    // A line with fewer than seven fields throws IndexOutOfRangeException on one
                    // of these reads. The catch below then drops that printer, and the other
                    // printers still load.
                    prin.Manufacturer = (Enum_Manufacturers)prin.GetIntFiled(fields[1]);
                    prin.IpAddress = prin.GetStrFiled(fields[2]);
                    prin.SerialNumber = prin.GetStrFiled(fields[3]);
                    prin.ModelName = prin.GetStrFiled(fields[4]);
                    prin.QueueName = prin.GetStrFiled(fields[5]);
                    prin.IsColor = prin.GetBoolFiled(fields[6]);

                    // The printer is added only after every field has been read, so a line that
                    // fails partway never leaves a half-filled entry in the list.
                    ret.Add(prin);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Da la versión de la estructura de los datos
        /// </summary>
        /// <param name="record">Record file</param>
        /// <returns>Versión de la estructura</returns>
        private int GetStructureVersion(XElement record)
        {
            try
            {
                // Value joins the text of every Printer child with no separator between them.
                // fields[0] is therefore the "V:" tag of the first printer line, for example "V:1"
                // from "V:1║3║...". With no printers the text is empty, no tag is found, and the
                // result is 1.
                string[] fields = record.Value.Split(Convert.ToChar("║"));
                string verField = fields[0];
                if (verField.Contains("V:"))
                {
                    verField = verField.Replace("V:", "");
                    // Text after "V:" that is not a number throws, and the catch falls back to
                    // version 1.
                    int version = Convert.ToInt32(verField.Trim());
                    return version;
                }
                return 1;
            }
            catch
            {
                return 1;
            }
        }

        /// <summary>
        /// Carga las configuraciones del archivo estado / contador
        /// </summary>
        /// <param name="xml">Documento con los datos de estado/contador</param>
        /// <returns>Configuraciones para el protocolo</returns>
        private Configuration LoadConfiguration(XDocument xml)
        {
            Configuration ret = new Configuration();
            // Unlike the other loaders, this method has no catch. A missing Configurations
            // element, or a boolean or number that cannot be parsed, throws out of here, and
            // LoadTempFile then returns false.
            XElement record = xml.Element("RemoteStatus").Element("Configurations");

            ret.SubClient = record.Element("SubClient") == null ? String.Empty : record.Element("SubClient").Value;
            ret.UserIdentification = record.Element("UserIdentification") == null ? String.Empty : record.Element("UserIdentification").Value;
            ret.SystemIdentification = record.Element("SystemIdentification") == null ? String.Empty : record.Element("SystemIdentification").Value;
            // A missing element gives false. Convert.ToBoolean accepts the "True" and "False" text
            // written by ToString in GetXMLBlock.
            ret.CollectingStatus = record.Element("CollectingStatus") != null && Convert.ToBoolean(record.Element("CollectingStatus").Value);
            ret.CollectingCounters = record.Element("CollectingCounters") != null && Convert.ToBoolean(record.Element("CollectingCounters").Value);
            ret.CollectingBilling = record.Element("CollectingBilling") != null && Convert.ToBoolean(record.Element("CollectingBilling").Value);
            // Enum values are stored as their underlying integer, and a missing element gives 0.
            // This cast reverses the GetHashCode used when saving.
            ret.TimeStatusType = (Enum_ConfigTimeTypes)(record.Element("TimeStatusType") == null ? 0 : Convert.ToInt32(record.Element("TimeStatusType").Value));
            ret.TimeStatus = record.Element("TimeStatus") == null ? 0 : Convert.ToInt32(record.Element("TimeStatus").Value);
            ret.TimeCounters = record.Element("TimeCounters") == null ? 0 : Convert.ToInt32(record.Element("TimeCounters").Value);
            ret.TimeCountersType = (Enum_ConfigTimeTypes)(record.Element("TimeCountersType") == null ? 0 : Convert.ToInt32(record.Element("TimeCountersType").Value));
            ret.TimeSendToServerType = (Enum_ConfigTimeTypes)(record.Element("TimeSendToServerType") == null ? 0 : Convert.ToInt32(record.Element("TimeSendToServerType").Value));
            ret.TimeSendToServer = record.Element("TimeSendToServer") == null ? 0 : Convert.ToInt32(record.Element("TimeSendToServer").Value);
            ret.TimeBillingType = (Enum_ConfigTimeTypes)(record.Element("TimeBillingType") == null ? 0 : Convert.ToInt32(record.Element("TimeBillingType").Value));
            ret.TimeBilling = record.Element("TimeBilling") == null ? 0 : Convert.ToInt32(record.Element("TimeBilling").Value);
            ret.ServerType = (Enum_ServerChannelTypes)(record.Element("ServerType") == null ? 0 : Convert.ToInt32(record.Element("ServerType").Value));
            ret.ProxyType = (Enum_ProxyTypes)(record.Element("ProxyType") == null ? 0 : Convert.ToInt32(record.Element("ProxyType").Value));
            ret.TraceActivated = record.Element("TraceActivated") != null && Convert.ToBoolean(record.Element("TraceActivated").Value);
            ret.TraceDays = record.Element("TraceDays") == null ? 0 : Convert.ToInt32(record.Element("TraceDays").Value);
            ret.ImportPrinterType = (Enum_mportPrinterTypes)(record.Element("ImportPrinterType") == null ? 0 : Convert.ToInt32(record.Element("ImportPrinterType").Value));
            ret.ImportPrintersRange = record.Element("ImportPrintersRange") == null ? String.Empty : record.Element("ImportPrintersRange").Value;

            return ret;
        }

        /// <summary>
        /// Carga la fecha del archivo
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        private DateTime LoadTime(XDocument xml)
        {
            DateTime ret = DateTime.Now;
            try
            {
                var recNodes = xml.Element("RemoteStatus").Element("Time");
                // A missing ReadTime, or any failure while reading or parsing it, leaves the
                // current local time.
                ret = recNodes.Element("ReadTime") == null ? DateTime.Now : Core.Core.Instance.Time.GetTimeFromString(recNodes.Element("ReadTime").Value);
            }
            catch
            { }

            return ret;
        }
        #endregion

        #region Save 
        /// <summary>
        /// Obtiene el bloque completo XML para guardar en el archivo
        /// </summary>
        /// <returns></returns>
        public override XElement GetXMLBlock()
        {
            XElement record = new XElement("RemoteStatus");
            XElement subRecord = new XElement("Configurations",
                                            new XElement("SubClient", Configurations.SubClient),
                                            new XElement("UserIdentification", Configurations.UserIdentification),
                                            new XElement("SystemIdentification", Configurations.SystemIdentification),
                                            new XElement("CollectingStatus", Configurations.CollectingStatus.ToString()),
                                            new XElement("CollectingCounters", Configurations.CollectingCounters.ToString()),
                                            new XElement("CollectingBilling", Configurations.CollectingBilling.ToString()),
                                            new XElement("TimeStatusType", Configurations.TimeStatusType.GetHashCode()),
                                            new XElement("TimeStatus", Configurations.TimeStatus.ToString()),
                                            new XElement("TimeCountersType", Configurations.TimeCountersType.GetHashCode().ToString()),
                                            new XElement("TimeCounters", Configurations.TimeCounters.ToString()),
                                            new XElement("TimeSendToServerType", Configurations.TimeSendToServerType.GetHashCode().ToString()),
                                            new XElement("TimeSendToServer", Configurations.TimeSendToServer.ToString()),
                                            new XElement("TimeBillingType", Configurations.TimeBillingType.GetHashCode().ToString()),
                                            new XElement("TimeBilling", Configurations.TimeBilling.ToString()),
                                            new XElement("ProxyType", Configurations.ProxyType.GetHashCode().ToString()),
                                            new XElement("ServerType", Configurations.ServerType.GetHashCode().ToString()),
                                            new XElement("TraceDays", Configurations.TraceDays.ToString()),
                                            new XElement("TraceActivated", Configurations.TraceActivated.ToString()),
                                            new XElement("ImportPrinterType", Configurations.ImportPrinterType.GetHashCode().ToString()),
                                            new XElement("ImportPrintersRange", Configurations.ImportPrintersRange));

            // Each printer becomes one Printer element holding its separated PrinterLine text,
            // which matches what LoadPrinters_Version1 splits.
            XElement subRecord1 = new XElement("Printers");

            
            foreach (Printer prin in _printersList)
            {
                XElement item1 = new XElement("Printer", prin.PrinterLine);
                subRecord1.Add(item1);
            }
            XElement mfpManNode = new XElement("MFPManager");
            XElement vers = new XElement("Version", MFPVersion);
            mfpManNode.Add(vers);

            XElement sctimeNode = new XElement("Time");
            // The saved ReadTime is the moment this block is built, not the value of the ReadTime
            // property.
            XElement timeRes = new XElement("ReadTime", Core.Core.Instance.Time.GetStringFromTimeToDB(DateTime.Now));
            sctimeNode.Add(timeRes);

            // The loaders find child elements by name, so this order does not affect reading the
            // file back.
            record.Add(mfpManNode);
            record.Add(subRecord);
            record.Add(subRecord1);
            record.Add(sctimeNode);
            return record;
        }

        #endregion
       

        /// <summary>
        /// Retorna los nodos hijos del archivo
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public override IEnumerable<XElement> LoadBlocksOnXML(string filePath)
        {
            // As in LoadTempFile, an existing FullFilePath is not overwritten.
            if (string.IsNullOrEmpty(this.FullFilePath))
                this.FullFilePath = filePath;

            XDocument xmldoc = LoadXDocument(filePath);//Carga el archivo como XMLDocument
            // Both an unreadable file and a file without the requested blocks return null, so
            // callers cannot tell the two apart.
            if (xmldoc == null)
                return null;
            
            var blockN = LoadXElements(xmldoc, "PrintersFiles","RemoteStatus");
            if (blockN != null)
                return blockN;
            return null;
        }
        #endregion

        /// <summary>
        /// Clase que compone los registros de impresoras
        /// </summary>
        [Serializable]
        public class Printer
        {

            protected StringBuilder _logLine;
            protected bool _isAddValue = false;
            protected string _modelName;
            protected string _ipAddress;
            protected string _serialNumber;

            /// <summary>
            /// Separador de campos en la cadena del registro
            /// </summary>
            protected string Separator { get { return "║"; } }

            public Printer()
            { }

            public Enum_Manufacturers Manufacturer { get; set; }

            public string IpAddress {
                get {
                    // An empty or null value is replaced with "Unknown" and stored back. After the
                    // first read, this field is never empty again, and a saved line never has an
                    // empty value here. QueueName has no such default and can be written empty.
                    if (string.IsNullOrEmpty(_ipAddress))
                        _ipAddress = "Unknown";
                    return _ipAddress;
                }
                set {
                    _ipAddress = value;
                }
            }


            public string SerialNumber {
                get {
                    if (string.IsNullOrEmpty(_serialNumber))
                        _serialNumber = "Unknown";
                    return _serialNumber;
                }
                set {
                    _serialNumber = value;

                }
            }

            public string ModelName {
                get {
                    if (string.IsNullOrEmpty(_modelName))
                        _modelName = "Unknown";
                    return _modelName;
                }
                set {
                    _modelName = value;

                }
            }

            public string QueueName { get; set; }

            public bool IsColor { get; set; }

            /// <summary>
            /// Retorna la linea o cadena de caracteres para guardar en el archivo krf
            /// </summary>
            public string PrinterLine
            {
                get
                {
                    // The builder and flag are reset on every read, so repeated reads return the
                    // same line and never a growing one.
                    _isAddValue = false;
                    _logLine = new StringBuilder();
                    // The field order here must match the indexes read in LoadPrinters_Version1.
                    // For example, Manufacturer 3, color, no queue and no other data gives
                    // "V:1║3║Unknown║Unknown║Unknown║║1".
                    AddField("V:1");
                    AddField(Manufacturer.GetHashCode());
                    AddField(IpAddress);
                    AddField(SerialNumber);
                    AddField(ModelName);
                    AddField(QueueName);
                    AddField(IsColor);
                    
                    return _logLine.ToString();
                }
            }
            public void AddField(int value)
            {
                AddField(value.ToString());
            }

            public void AddField(bool value)
            {
                // true is written as "1" and false as "0". GetBoolFiled reads it back through
                // GetIntFiled.
                AddField(Convert.ToInt32(value).ToString());
            }

            protected void AddField(string value)
            {
                if (string.IsNullOrEmpty(value))
                    value = "";

                // _isAddValue makes sure only the very first field goes in without a separator.
                // Checking the length alone is not enough: if the first value were empty, the
                // length would still be 0 and the second field would be appended without its
                // separator.
                if (_logLine.Length == 0 && !_isAddValue)
                {
                    _logLine.Append(value);
                    _isAddValue = true;
                }
                else
                {
                    _logLine.Append(Separator);
                    _logLine.Append(value);
                }
            }

            /// <summary>
            /// Convierte una cadena en un numero entero
            /// </summary>
            /// <param name="value">Cadena que con el numero</param>
            /// <returns>Valor del numero</returns>
            public int GetIntFiled(string value)
            {
                try
                {
                    // A null string converts to 0. Text that is not a number throws and is caught
                    // below, so bad input also gives 0, the first value of the enum cast in the
                    // caller.
                    return Convert.ToInt32(value);
                }
                catch
                {
                    return 0;
                }
            }

            /// <summary>
            /// Obtiene una cadena y elimina el separador si existe
            /// </summary>
            /// <param name="value">Cadena</param>
            /// <returns>Cadena sin separador</returns>
            public string GetStrFiled(string value)
            {
                try
                {
                    // Fields that come from Split can no longer contain the separator. Removing it
                    // here matters when a value is set from other sources. A null value throws on
                    // Replace and gives String.Empty.
                    value = value.Replace(Separator, "");
                    return value;
                }
                catch
                {
                    return String.Empty;
                }
            }

            /// <summary>
            /// Convierte una cadena en un booleano
            /// </summary>
            /// <param name="value">Cadena que contiene el booleano</param>
            /// <returns>Valor booleano (convertido un numero)</returns>
            public bool GetBoolFiled(string value)
            {
                try
                {
                    // Any nonzero number gives true. Text that is not a number becomes 0 in
                    // GetIntFiled and so gives false.
                    return Convert.ToBoolean(GetIntFiled(value));
                }
                catch
                {
                    return false;
                }
            }
        }


        /// <summary>
        /// Contenedor de la estructura de configuraciones para el protocolo
        /// </summary>
        [Serializable]
        public class Configuration
        {
            /// <summary>
            /// Id del cliente para el cual se realiza la consulta
            /// </summary>
            public string SubClient { get; set; }

            /// <summary>
            /// Id del contador que se este siguiendo
            /// </summary>
            public string UserIdentification { get; set; }

            /// <summary>
            /// Identificador explicito del dispositivo o sistema
            /// </summary>
            public string SystemIdentification { get; set; }

            /// <summary>
            /// Indica si se recolectan los estados
            /// </summary>
            public bool CollectingStatus { get; set; }

            /// <summary>
            /// Indica si se recolectan los contadores
            /// </summary>
            public bool CollectingCounters { get; set; }

            /// <summary>
            /// Indica si se recolectan los contadores de facturacion
            /// </summary>
            public bool CollectingBilling { get; set; }

            /// <summary>
            /// Cada cuanto (en tiempo) se deben recolectar los estados
            /// </summary>
            public int TimeStatus { get; set; }

            /// <summary>
            /// Unidad de tiempo de la propiedad TimeStatus
            /// </summary>
            public Enum_ConfigTimeTypes TimeStatusType { get; set; }

            /// <summary>
            /// Cada cuanto (en tiempo) se deben recolectar los contadores
            /// </summary>
            public int TimeCounters { get; set; }

            /// <summary>
            /// Unidad de tiempo de la propiedad TimeCounters
            /// </summary>
            public Enum_ConfigTimeTypes TimeCountersType { get; set; }

            /// <summary>
            /// Cada cuanto (en tiempo) se deben enviar los datos al servidor
            /// </summary>
            public int TimeSendToServer { get; set; }

            /// <summary>
            /// Unidad de tiempo de la propiedad TimeSendToServer
            /// </summary>
            public Enum_ConfigTimeTypes TimeSendToServerType { get; set; }

            /// <summary>
            /// Cada cuanto (en tiempo) se deben recolectar los datos de facturación
            /// </summary>
            public int TimeBilling { get; set; }

            /// <summary>
            /// Unidad de tiempo de la propiedad TimeBilling
            /// </summary>
            public Enum_ConfigTimeTypes TimeBillingType { get; set; }

            /// <summary>
            /// Tipo de servidor por el que llega la informacion
            /// </summary>
            public Enum_ServerChannelTypes ServerType { get; set; }

            /// <summary>
            /// Tipo de cuenta de FTP Proxy
            /// </summary>
            public Enum_ProxyTypes ProxyType { get; set; }

            /// <summary>
            /// Indica si se activo la generación de log para este cliente (para monitoreo de desempeño)
            /// </summary>
            public bool TraceActivated { get; set; }
            /// <summary>
            /// Dias que estará activado el log de este cliente
            /// </summary>
            public int TraceDays { get; set; }

            /// <summary>
            /// Tipo de importación de impresoras seleccionada para este cliente
            /// </summary>
            public Enum_mportPrinterTypes ImportPrinterType { get; set; }

            /// <summary>
            /// Rangos de impresoras. Se usa cuando se escoge la variable ImportPrinterType = Range
            /// </summary>
            public string ImportPrintersRange { get; set; }
        }
    }
}
