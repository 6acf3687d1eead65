using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.Net.Protocols.SnmpEVDEFEN;
using EVDEFEN.Commons.Core.TraceControl;
using EVDEFEN.Commons.SettingsMFPM;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl
{
    /// <summary>
    /// A printer read over SNMP. The virtual Get* methods read the standard Printer-MIB (RFC 3805)
    /// and Host-Resources (RFC 2790) objects; each maker's class overrides what its models answer
    /// elsewhere. GetDevice finds the maker from what the printer answers and fills what the
    /// collect rules ask for. A value of -1 (units, toner levels) means "not read".
    /// </summary>
    public abstract class Device
    {
        /// <summary>What GetDevice reads beyond the model, for the file the caller writes.</summary>
        public class DeviceCollectRules
        {
            /// <summary>Billing: serial number and counters.</summary>
            public bool CollectDeviceToKBF { get; set; }
            /// <summary>Counters: serial number and counters.</summary>
            public bool CollectDeviceToKCF { get; set; }
            /// <summary>Registration: serial number, firmware, MAC, host name, colour and status.</summary>
            public bool CollectDeviceToKMF { get; set; }
            /// <summary>Status: serial number, colour, status and alert level, toner, units and counters.</summary>
            public bool CollectDeviceToKSF { get; set; }
        }

        /// <summary>Language of a printer's web pages.</summary>
        public enum Language
        {
            Unknown,
            EN_EN,
            ES_ES,
            PT_BR
        }

        private const string OidSysDescr = ".1.3.6.1.2.1.1.1.0";
        private const string OidSysObjectId = ".1.3.6.1.2.1.1.2.0";
        private const string OidSysName = ".1.3.6.1.2.1.1.5.0";
        private const string OidIfNumber = ".1.3.6.1.2.1.2.1.0";
        private const string OidIfPhysAddress = ".1.3.6.1.2.1.2.2.1.6.";
        private const string OidHrDeviceDescr = "1.3.6.1.2.1.25.3.2.1.3";
        private const string OidHrDeviceStatus = ".1.3.6.1.2.1.25.3.2.1.5.1";
        private const string OidHrPrinterStatus = ".1.3.6.1.2.1.25.3.5.1.1.1";
        private const string OidPrinterName = ".1.3.6.1.2.1.43.5.1.1.16.1";
        private const string OidPrinterSerial = ".1.3.6.1.2.1.43.5.1.1.17.1";
        private const string OidMarkerLifeCount = ".1.3.6.1.2.1.43.10.2.1.4.1.1";
        private const string OidMarkerColorants = ".1.3.6.1.2.1.43.10.2.1.6.1.1";
        private const string OidSuppliesTable = "1.3.6.1.2.1.43.11.1.1";
        private const string OidColorantValue = ".1.3.6.1.2.1.43.12.1.1.4.1.";
        private const string OidMediaPathType = "1.3.6.1.2.1.43.13.4.1.9";
        private const string OidInterpreterVersion = ".1.3.6.1.2.1.43.15.1.1.6.1.1";
        private const string OidConsoleText = ".1.3.6.1.2.1.43.16.5.1.2.1.1";
        private const string OidAlertSeverity = "1.3.6.1.2.1.43.18.1.1.2";
        private const string OidAlertCode = "1.3.6.1.2.1.43.18.1.1.7";
        private const string OidAlertDescription = "1.3.6.1.2.1.43.18.1.1.8";
        private const int TableRowsLimit = 64;

        /// <summary>Enterprise numbers (sysObjectID 1.3.6.1.4.1.N) of the makers.</summary>
        private static readonly Dictionary<int, Enum_Manufacturers> Enterprises = new Dictionary<int, Enum_Manufacturers>
        {
            { 11, Enum_Manufacturers.HP }, { 253, Enum_Manufacturers.Xerox }, { 1347, Enum_Manufacturers.Kyocera },
            { 1602, Enum_Manufacturers.Canon }, { 2001, Enum_Manufacturers.Okidata }, { 18334, Enum_Manufacturers.Konica },
            { 1248, Enum_Manufacturers.Epson }, { 367, Enum_Manufacturers.Ricoh }, { 641, Enum_Manufacturers.Lexmark },
            { 2435, Enum_Manufacturers.Brother }, { 236, Enum_Manufacturers.Samsung }, { 2385, Enum_Manufacturers.Sharp },
            { 1129, Enum_Manufacturers.Toshiba }, { 10642, Enum_Manufacturers.Zebra }, { 40093, Enum_Manufacturers.Pantum }
        };

        /// <summary>Words a description starts with or holds, per maker, checked in this order.</summary>
        private static readonly KeyValuePair<string, Enum_Manufacturers>[] Names =
        {
            new KeyValuePair<string, Enum_Manufacturers>("infoprint", Enum_Manufacturers.Infoprint),
            new KeyValuePair<string, Enum_Manufacturers>("hewlett-packard", Enum_Manufacturers.HP),
            new KeyValuePair<string, Enum_Manufacturers>("hp ", Enum_Manufacturers.HP),
            new KeyValuePair<string, Enum_Manufacturers>("xerox", Enum_Manufacturers.Xerox),
            new KeyValuePair<string, Enum_Manufacturers>("kyocera", Enum_Manufacturers.Kyocera),
            new KeyValuePair<string, Enum_Manufacturers>("canon", Enum_Manufacturers.Canon),
            new KeyValuePair<string, Enum_Manufacturers>("oki", Enum_Manufacturers.Okidata),
            new KeyValuePair<string, Enum_Manufacturers>("konica", Enum_Manufacturers.Konica),
            new KeyValuePair<string, Enum_Manufacturers>("epson", Enum_Manufacturers.Epson),
            new KeyValuePair<string, Enum_Manufacturers>("panasonic", Enum_Manufacturers.Panasonic),
            new KeyValuePair<string, Enum_Manufacturers>("pantum", Enum_Manufacturers.Pantum),
            new KeyValuePair<string, Enum_Manufacturers>("honeywell", Enum_Manufacturers.Honeywell),
            new KeyValuePair<string, Enum_Manufacturers>("zebra", Enum_Manufacturers.Zebra),
            new KeyValuePair<string, Enum_Manufacturers>("ricoh", Enum_Manufacturers.Ricoh),
            new KeyValuePair<string, Enum_Manufacturers>("lexmark", Enum_Manufacturers.Lexmark),
            new KeyValuePair<string, Enum_Manufacturers>("brother", Enum_Manufacturers.Brother),
            new KeyValuePair<string, Enum_Manufacturers>("samsung", Enum_Manufacturers.Samsung),
            new KeyValuePair<string, Enum_Manufacturers>("sharp", Enum_Manufacturers.Sharp),
            new KeyValuePair<string, Enum_Manufacturers>("toshiba", Enum_Manufacturers.Toshiba)
        };

        #region Fields

        protected string _ipAddress = "";
        protected string _community = "public";
        protected string _serialNumber = "";
        protected string _firmware = "";
        protected string _status = "";
        protected Enum_AlertsLevels _nivel = Enum_AlertsLevels.Unknown;
        protected List<Counter> _countersList = new List<Counter>();
        protected List<Supply> _suppliesList = new List<Supply>();
        protected TonerLevels _tonerLevels = NotRead();
        protected bool _isColor;
        protected bool _isScan;
        protected bool _isFax;
        protected bool _isCopier;
        protected bool _isDuplex;
        protected int _drumUnit = -1;
        protected int _fuserUnit = -1;
        protected int _laserUnit = -1;
        protected Trace _trace;
        private int _mpLife = -1;
        private string _model = "";
        private string _macAddress = "";
        private string _hostName = "";
        private string _feedBack = "";

        #endregion

        #region Properties

        public string IPAddress { get { return _ipAddress; } set { _ipAddress = value; } }
        public string Community { get { return _community; } set { _community = value; } }
        public string Model { get { return _model; } set { _model = value; } }
        public string SerialNumber { get { return _serialNumber; } set { _serialNumber = value; } }
        public string Firmware { get { return _firmware; } set { _firmware = value; } }
        public string MACAddress { get { return _macAddress; } set { _macAddress = value; } }
        public string HostName { get { return _hostName; } set { _hostName = value; } }
        public string Status { get { return _status; } set { _status = value; } }
        public string FeedBack { get { return _feedBack; } set { _feedBack = value; } }
        public Enum_Manufacturers Manufacturer { get; set; }
        public Enum_AlertsLevels Nivel { get { return _nivel; } set { _nivel = value; } }
        public bool IsColor { get { return _isColor; } set { _isColor = value; } }
        public bool IsFax { get { return _isFax; } set { _isFax = value; } }
        public bool IsDuplex { get { return _isDuplex; } set { _isDuplex = value; } }
        public TonerLevels Toner { get { return _tonerLevels; } set { _tonerLevels = value; } }
        public List<Counter> CountersList { get { return _countersList; } set { _countersList = value; } }
        public int DrumUnit { get { return _drumUnit; } set { _drumUnit = value; } }
        public int FuserUnit { get { return _fuserUnit; } set { _fuserUnit = value; } }
        public int LaserUnit { get { return _laserUnit; } set { _laserUnit = value; } }
        /// <summary>Life left of the maintenance kit, in percent.</summary>
        public int MPLife { get { return _mpLife; } set { _mpLife = value; } }

        protected string TraceFolder { get { return Settings_MFPM.Instance.TraceFolder; } }

        /// <summary>The trace GetDevice was given, or one named after the printer.</summary>
        protected Trace Trace
        {
            get
            {
                if (_trace == null)
                    _trace = TraceManager.GetInstance(TraceFolder, "Device - " + Manufacturer + " - " + IPAddress);
                return _trace;
            }
        }

        #endregion

        #region Factory

        public static Device GetDevice(string ip, DeviceCollectRules rules)
        {
            return GetDevice(ip, "public", rules, null);
        }

        public static Device GetDevice(string ip, string community, DeviceCollectRules rules)
        {
            return GetDevice(ip, community, rules, null);
        }

        /// <summary>
        /// Finds the maker of the printer at ip from its sysObjectID enterprise number, or else from
        /// its descriptions, creates that maker's class and fills the model and what rules ask for.
        /// Returns null when nothing answers at ip.
        /// </summary>
        public static Device GetDevice(string ip, string community, DeviceCollectRules rules, Trace trace)
        {
            if (string.IsNullOrEmpty(community)) community = "public";
            if (rules == null) rules = new DeviceCollectRules();
            if (trace == null) trace = TraceManager.GetInstance(Settings_MFPM.Instance.TraceFolder, "Device - " + ip);

            string objectId = Snmp.ReadOID(ip, community, OidSysObjectId) ?? "";
            string description = Snmp.ReadOID(ip, community, OidSysDescr) ?? "";
            Device device;
            if (objectId.Length == 0 && description.Length == 0)
            {
                trace.Write("[GetDevice] " + ip + ": sem resposta SNMP");
                device = FindByWebPages(ip, trace);
                if (device == null) return null;
            }
            else
            {
                Enum_Manufacturers maker = FindManufacturer(objectId, description);
                if (maker == Enum_Manufacturers.Unknown)
                {
                    string names = Snmp.ReadOID(ip, community, "." + OidHrDeviceDescr + ".1") + " " + Snmp.ReadOID(ip, community, OidPrinterName);
                    maker = FindManufacturer("", names);
                }
                trace.Write("[GetDevice] " + ip + ": " + objectId + " | " + description + " -> " + maker);
                device = Create(maker, ip);
                if (device is Generic) device.Manufacturer = maker;
            }

            device.IPAddress = ip;
            device.Community = community;
            device._trace = trace;
            device.Collect(rules);
            return device;
        }

        /// <summary>The maker's class, or the generic reading for a maker that has none.</summary>
        private static Device Create(Enum_Manufacturers maker, string ip)
        {
            switch (maker)
            {
                case Enum_Manufacturers.HP: return new HP();
                case Enum_Manufacturers.Xerox: return new Xerox();
                case Enum_Manufacturers.Kyocera: return new Kyocera();
                case Enum_Manufacturers.Canon: return new Canon(ip);
                case Enum_Manufacturers.Okidata: return new Okidata();
                case Enum_Manufacturers.Panasonic: return new Panasonic();
                case Enum_Manufacturers.Infoprint: return new Infoprint();
                case Enum_Manufacturers.Honeywell: return new Honeywell(ip);
                case Enum_Manufacturers.Pantum: return new Pantum();
                case Enum_Manufacturers.Ricoh: return new Ricoh();
                case Enum_Manufacturers.Lexmark: return new Lexmark();
                case Enum_Manufacturers.Sharp: return new Sharp();
                case Enum_Manufacturers.Toshiba: return new Toshiba();
                case Enum_Manufacturers.Brother: return new Brother();
                case Enum_Manufacturers.Samsung: return new Samsung();
                case Enum_Manufacturers.Konica: return new Konica();
                case Enum_Manufacturers.Epson: return new Epson();
                case Enum_Manufacturers.Zebra: return new OBVINIX.PrintersControl.SNMPControl.Zebra(ip);
                default: return new Generic();
            }
        }

        /// <summary>
        /// A printer without SNMP may still be known by its web pages: the Canon series read over
        /// HTML answer their model page.
        /// </summary>
        private static Device FindByWebPages(string ip, Trace trace)
        {
            try
            {
                Device canon = new Canon(ip, true);
                if (!string.IsNullOrEmpty(canon.Model)) return canon;
            }
            catch (Exception e)
            {
                trace.Write("[GetDevice] " + ip + ": sem página Canon (" + e.Message + ")");
            }
            return null;
        }

        private static Enum_Manufacturers FindManufacturer(string objectId, string description)
        {
            string prefix = "1.3.6.1.4.1.";
            string oid = objectId.TrimStart('.');
            if (oid.StartsWith(prefix))
            {
                string[] parts = oid.Substring(prefix.Length).Split('.');
                int enterprise;
                if (int.TryParse(parts[0], out enterprise) && Enterprises.ContainsKey(enterprise)
                    && description.ToLower().IndexOf("infoprint") == -1)
                    return Enterprises[enterprise];
            }
            string text = (description ?? "").ToLower();
            foreach (KeyValuePair<string, Enum_Manufacturers> name in Names)
            {
                if (text.StartsWith(name.Key) || text.Contains(" " + name.Key))
                    return name.Value;
            }
            return Enum_Manufacturers.Unknown;
        }

        /// <summary>Fills the model and what the rules ask for; a reading that fails is noted and skipped.</summary>
        private void Collect(DeviceCollectRules rules)
        {
            bool any = rules.CollectDeviceToKBF || rules.CollectDeviceToKCF || rules.CollectDeviceToKMF || rules.CollectDeviceToKSF;
            // A printer found by its web pages already has its model.
            if (string.IsNullOrEmpty(Model)) Step("Model", () => Model = GetModel() ?? "");
            if (any) Step("SerialNumber", () => SerialNumber = GetSerialNumber() ?? "");
            if (rules.CollectDeviceToKMF)
            {
                Step("Firmware", () => Firmware = GetFirmwareVersion() ?? "");
                Step("MACAddress", () => MACAddress = (GetIsCollectByHml() ? GetMacAdressByHTML() : ReadMacAddress()) ?? "");
                Step("HostName", () => HostName = Snmp.ReadOID(IPAddress, Community, OidSysName) ?? "");
            }
            if (rules.CollectDeviceToKMF || rules.CollectDeviceToKSF)
            {
                Step("IsColor", () => IsColor = GetIsColor());
                Step("Status", () =>
                {
                    // A class that keeps its own level and text in _nivel/_status (as the generic
                    // reading does) is left as it set them; otherwise they are what it returned.
                    Enum_AlertsLevels nivel = Enum_AlertsLevels.Unknown;
                    string status = "";
                    _status = null;
                    GetStatus(ref nivel, ref status);
                    if (_status == null)
                    {
                        _nivel = nivel;
                        _status = status ?? "";
                    }
                });
                if (_status == null) _status = "";
            }
            if (rules.CollectDeviceToKSF)
            {
                Step("Toner", () => Toner = GetTonerLevels() ?? Toner);
                Step("Units", () => GetGenericUnitsStatus());
            }
            if (rules.CollectDeviceToKSF || rules.CollectDeviceToKBF)
                Step("Counters", () => CountersList = GetCountersList() ?? new List<Counter>());
        }

        private void Step(string name, Action read)
        {
            try
            {
                read();
            }
            catch (Exception e)
            {
                FeedBack += "\r\nThread ID = " + Thread.CurrentThread.ManagedThreadId + ". Erro ao ler " + name + ": " + e.Message;
                Trace.Write("[" + name + "] " + e);
            }
        }

        #endregion

        #region Identification

        /// <summary>hrDeviceDescr of the printer (or prtGeneralPrinterName), without the maker's name in front.</summary>
        public virtual string GetModel()
        {
            string model = Snmp.ReadOID(IPAddress, Community, "." + OidHrDeviceDescr + ".1") ?? "";
            if (model.Trim().Length == 0) model = Snmp.ReadOID(IPAddress, Community, OidPrinterName) ?? "";
            model = model.Replace("\0", "").Trim();
            foreach (KeyValuePair<string, Enum_Manufacturers> name in Names)
            {
                if (name.Value == Manufacturer && model.ToLower().StartsWith(name.Key.Trim() + " "))
                {
                    model = model.Substring(name.Key.Trim().Length).Trim();
                    break;
                }
            }
            Model = model;
            return model;
        }

        /// <summary>prtGeneralSerialNumber.</summary>
        public virtual string GetSerialNumber()
        {
            _serialNumber = ClearSerialNumber(Snmp.ReadOID(IPAddress, Community, OidPrinterSerial));
            return _serialNumber;
        }

        /// <summary>The version of the printer's first interpreter (prtInterpreterVersion).</summary>
        public virtual string GetFirmwareVersion()
        {
            _firmware = (Snmp.ReadOID(IPAddress, Community, OidInterpreterVersion) ?? "").Trim();
            return _firmware;
        }

        /// <summary>The MAC address as the printer's web pages show it; only the makers read that way have one.</summary>
        public virtual string GetMacAdressByHTML()
        {
            return "";
        }

        /// <summary>True for the makers whose printers are read from their web pages.</summary>
        public virtual bool GetIsCollectByHml()
        {
            return false;
        }

        /// <summary>A serial number without NULs, control characters and surrounding blanks.</summary>
        public string ClearSerialNumber(string serial)
        {
            if (serial == null) return "";
            StringBuilder clean = new StringBuilder();
            foreach (char c in serial)
            {
                if (!char.IsControl(c)) clean.Append(c);
            }
            return clean.ToString().Trim();
        }

        /// <summary>The first 6-byte ifPhysAddress, as 00:11:22:33:44:55.</summary>
        private string ReadMacAddress()
        {
            int count;
            if (!int.TryParse(Snmp.ReadOID(IPAddress, Community, OidIfNumber), out count)) count = 1;
            for (int i = 1; i <= Math.Min(count, 16); i++)
            {
                try
                {
                    List<SnmpVariable> answer = SnmpManager.GetResponseArray(new[] { OidIfPhysAddress + i }, IPAddress, Community, 161, 3, 1000);
                    byte[] mac = answer.Count > 0 ? answer[0].ValueByte : null;
                    if (mac != null && mac.Length == 6 && Array.Exists(mac, b => b != 0))
                        return BitConverter.ToString(mac).Replace("-", ":");
                }
                catch (Exception)
                {
                    break;
                }
            }
            return "";
        }

        #endregion

        #region Capabilities

        /// <summary>More than one process colorant on the first marker.</summary>
        public virtual bool GetIsColor()
        {
            int colorants;
            _isColor = int.TryParse(Snmp.ReadOID(IPAddress, Community, OidMarkerColorants), out colorants) && colorants > 1;
            return _isColor;
        }

        public virtual bool GetIsScan()
        {
            _isScan = HasDevice("scan");
            return _isScan;
        }

        public virtual bool GetIsFax()
        {
            _isFax = HasDevice("fax");
            return _isFax;
        }

        public virtual bool GetIsCopier()
        {
            _isCopier = HasDevice("copy", "copier");
            return _isCopier;
        }

        /// <summary>A media path that prints both sides (prtMediaPathType long or short edge duplex).</summary>
        public virtual bool GetIsDuplex()
        {
            _isDuplex = false;
            foreach (KeyValuePair<string, string> path in Walk(OidMediaPathType))
            {
                if (path.Value == "3" || path.Value == "4") _isDuplex = true;
            }
            return _isDuplex;
        }

        /// <summary>True when an hrDeviceDescr holds one of the words.</summary>
        private bool HasDevice(params string[] words)
        {
            foreach (KeyValuePair<string, string> device in Walk(OidHrDeviceDescr))
            {
                foreach (string word in words)
                {
                    if (device.Value.ToLower().IndexOf(word) > -1) return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The rows of a table column (GETNEXT from its OID until the answer leaves it), keyed by
        /// their index (the OID after the column's).
        /// </summary>
        protected List<KeyValuePair<string, string>> Walk(string column)
        {
            List<KeyValuePair<string, string>> rows = new List<KeyValuePair<string, string>>();
            string oid = column.TrimStart('.');
            for (int i = 0; i < TableRowsLimit; i++)
            {
                string previous = oid;
                object value;
                try
                {
                    value = SnmpManager.GetNextResponse(ref oid, IPAddress, Community);
                }
                catch (Exception)
                {
                    break;
                }
                oid = (oid ?? "").TrimStart('.');
                if (!oid.StartsWith(column.TrimStart('.') + ".") || oid == previous) break;
                rows.Add(new KeyValuePair<string, string>(oid.Substring(column.TrimStart('.').Length + 1), value == null ? "" : value.ToString()));
            }
            return rows;
        }

        #endregion

        #region Status

        /// <summary>
        /// The level from hrDeviceStatus, raised by the alert table's critical and warning alerts;
        /// the status text is the alert descriptions, or else the console display, or else
        /// hrPrinterStatus.
        /// </summary>
        public virtual void GetStatus(ref Enum_AlertsLevels nivel, ref string status)
        {
            switch (Snmp.ReadOID(IPAddress, Community, OidHrDeviceStatus))
            {
                case "2": nivel = Enum_AlertsLevels.Normal; break;
                case "3": nivel = Enum_AlertsLevels.Warning; break;
                case "4": nivel = Enum_AlertsLevels.Information; break;
                case "5": nivel = Enum_AlertsLevels.Error; break;
                default: nivel = Enum_AlertsLevels.Unknown; break;
            }
            foreach (KeyValuePair<string, string> severity in Walk(OidAlertSeverity))
            {
                if (severity.Value == "3") nivel = Enum_AlertsLevels.Error;
                else if (severity.Value == "4" && nivel != Enum_AlertsLevels.Error) nivel = Enum_AlertsLevels.Warning;
            }
            List<string> alerts = new List<string>();
            foreach (KeyValuePair<string, string> alert in Walk(OidAlertDescription))
            {
                if (alert.Value.Trim().Length > 0) alerts.Add(alert.Value.Trim());
            }
            status = string.Join("; ", alerts.ToArray());
            if (status.Length == 0) status = (Snmp.ReadOID(IPAddress, Community, OidConsoleText) ?? "").Trim();
            if (status.Length == 0)
            {
                string[] names = { "", "Other", "Unknown", "Idle", "Printing", "Warmup" };
                int printer;
                if (int.TryParse(Snmp.ReadOID(IPAddress, Community, OidHrPrinterStatus), out printer) && printer > 0 && printer < names.Length)
                    status = names[printer];
            }
            _nivel = nivel;
            _status = status;
        }

        /// <summary>The descriptions of the toner-empty alerts (markerTonerEmpty), joined by " & ".</summary>
        public virtual string GetBrothertonerEmpty()
        {
            List<KeyValuePair<string, string>> descriptions = Walk(OidAlertDescription);
            List<string> empty = new List<string>();
            foreach (KeyValuePair<string, string> code in Walk(OidAlertCode))
            {
                if (code.Value != "1101") continue;
                KeyValuePair<string, string> text = descriptions.Find(d => d.Key == code.Key);
                if (text.Value != null) empty.Add(text.Value.Trim());
            }
            return string.Join(" & ", empty.ToArray());
        }

        #endregion

        #region Supplies and toner

        /// <summary>The marker supplies of the printer (prtMarkerSuppliesTable rows 1, 2, … of the first device).</summary>
        public virtual List<Supply> GetSuppliesList()
        {
            _suppliesList = ReadSupplies();
            if (_suppliesList.Count == 0) _suppliesList = GetStatusGeneric();
            return _suppliesList;
        }

        /// <summary>
        /// The marker supplies found by walking the supplies table, whatever their device and row
        /// numbers (for printers whose rows do not start at 1.1).
        /// </summary>
        public List<Supply> GetStatusGeneric()
        {
            List<Supply> supplies = new List<Supply>();
            foreach (KeyValuePair<string, string> row in Walk(OidSuppliesTable + ".6"))
            {
                Supply supply = ReadSupply(row.Key);
                if (supply != null) supplies.Add(supply);
            }
            return supplies;
        }

        /// <summary>Toner levels in percent from GetSuppliesList; -1 for a colour it has not.</summary>
        public virtual TonerLevels GetTonerLevels()
        {
            _tonerLevels = Levels(GetSuppliesList());
            return _tonerLevels;
        }

        /// <summary>Toner levels in percent from the standard supplies table alone.</summary>
        public virtual TonerLevels GetGenericTonerLevels()
        {
            List<Supply> supplies = ReadSupplies();
            if (supplies.Count == 0) supplies = GetStatusGeneric();
            _tonerLevels = Levels(supplies);
            return _tonerLevels;
        }

        private static TonerLevels NotRead()
        {
            return new TonerLevels { LevelTonerBlack = -1, LevelTonerCyan = -1, LevelTonerMagenta = -1, LevelTonerYellow = -1 };
        }

        /// <summary>The percent of the toner (or ink) of each colour; the first supply of a colour counts.</summary>
        private static TonerLevels Levels(List<Supply> supplies)
        {
            TonerLevels levels = NotRead();
            foreach (Supply supply in supplies)
            {
                if (!IsToner(supply)) continue;
                switch (supply.ColorantValue)
                {
                    case Enum_TonerTypes.Black: if (levels.LevelTonerBlack == -1) levels.LevelTonerBlack = supply.Percent; break;
                    case Enum_TonerTypes.Cyan: if (levels.LevelTonerCyan == -1) levels.LevelTonerCyan = supply.Percent; break;
                    case Enum_TonerTypes.Magenta: if (levels.LevelTonerMagenta == -1) levels.LevelTonerMagenta = supply.Percent; break;
                    case Enum_TonerTypes.Yellow: if (levels.LevelTonerYellow == -1) levels.LevelTonerYellow = supply.Percent; break;
                }
            }
            return levels;
        }

        /// <summary>toner(3), ink(5), inkCartridge(6), tonerCartridge(21), or a type not read with "toner" or "ink" in its description.</summary>
        private static bool IsToner(Supply supply)
        {
            if (supply.Type == 3 || supply.Type == 5 || supply.Type == 6 || supply.Type == 21) return true;
            string description = (supply.Description ?? "").ToLower();
            return (supply.Type <= 2) && (description.Contains("toner") || description.Contains("ink"));
        }

        /// <summary>Rows 1.1, 1.2, … of the supplies table, up to the first empty description.</summary>
        private List<Supply> ReadSupplies()
        {
            List<Supply> supplies = new List<Supply>();
            for (int i = 1; i <= TableRowsLimit; i++)
            {
                Supply supply = ReadSupply("1." + i);
                if (supply == null) break;
                supplies.Add(supply);
            }
            return supplies;
        }

        /// <summary>One row of the supplies table, or null when it has no description.</summary>
        private Supply ReadSupply(string row)
        {
            string column = "." + OidSuppliesTable + ".";
            string description = (Snmp.ReadOID(IPAddress, Community, column + "6." + row) ?? "").Replace("\0", "").Trim();
            if (description.Length == 0) return null;
            Supply supply = new Supply();
            supply.Description = description;
            supply.ColorantIndex = ReadInt(column + "3." + row, 0);
            supply.Type = ReadInt(column + "5." + row, 2);
            supply.Unit = ReadInt(column + "7." + row, 0);
            supply.MaxCapacity = ReadInt(column + "8." + row, -2);
            supply.Level = ReadInt(column + "9." + row, -2);
            string colorant = supply.ColorantIndex > 0
                ? Snmp.ReadOID(IPAddress, Community, OidColorantValue + supply.ColorantIndex) ?? ""
                : "";
            supply.ColorantValue = Colour(colorant.Length > 0 ? colorant : description);
            if (supply.MaxCapacity == 0) supply.Percent = -1;
            else supply.CalcStatusSupply();
            supply.DateTimeRead = DateTime.Now;
            return supply;
        }

        private static Enum_TonerTypes Colour(string text)
        {
            string value = text.ToLower();
            if (value.Contains("black") || value.Contains("preto") || value.Contains("negro")) return Enum_TonerTypes.Black;
            if (value.Contains("cyan") || value.Contains("cian")) return Enum_TonerTypes.Cyan;
            if (value.Contains("magenta")) return Enum_TonerTypes.Magenta;
            if (value.Contains("yellow") || value.Contains("amarelo") || value.Contains("amarillo")) return Enum_TonerTypes.Yellow;
            return Enum_TonerTypes.Unknown;
        }

        private int ReadInt(string oid, int notRead)
        {
            int value;
            return int.TryParse(Snmp.ReadOID(IPAddress, Community, oid), out value) ? value : notRead;
        }

        #endregion

        #region Units

        /// <summary>
        /// Drum (opc), fuser, laser and maintenance-kit life in percent, from the supplies table;
        /// a unit the printer does not list stays -1.
        /// </summary>
        public virtual void GetGenericUnitsStatus()
        {
            List<Supply> supplies = ReadSupplies();
            if (supplies.Count == 0) supplies = GetStatusGeneric();
            foreach (Supply supply in supplies)
            {
                string description = supply.Description.ToLower();
                if (supply.Type == Supply.SupplyType.sckPrintCartridge || description.Contains("drum") || description.Contains("cilindro"))
                    _drumUnit = supply.Percent;
                else if (supply.Type == Supply.SupplyType.sckFuser || description.Contains("fuser") || description.Contains("fusor"))
                    _fuserUnit = supply.Percent;
                else if (description.Contains("laser"))
                    _laserUnit = supply.Percent;
                else if (description.Contains("maintenance") || description.Contains("manuten"))
                    _mpLife = supply.Percent;
            }
        }

        public virtual int GetDrumUnit()
        {
            GetGenericUnitsStatus();
            return _drumUnit;
        }

        public virtual int GetFuserUnit()
        {
            GetGenericUnitsStatus();
            return _fuserUnit;
        }

        public virtual int GetLaserUnit()
        {
            GetGenericUnitsStatus();
            return _laserUnit;
        }

        #endregion

        #region Counters

        /// <summary>The lifetime page count of the first marker (prtMarkerLifeCount) as the General counter.</summary>
        public virtual List<Counter> GetCountersList()
        {
            _countersList = new List<Counter>();
            int pages;
            if (int.TryParse(Snmp.ReadOID(IPAddress, Community, OidMarkerLifeCount), out pages))
            {
                Counter general = new Counter(CounterType.General);
                general.Total = pages;
                if (!_isColor) general.Mono = pages;
                _countersList.Add(general);
            }
            return _countersList;
        }

        #endregion

        /// <summary>Writes a debugging line about the printer at ip to the device's trace.</summary>
        public void DebugWriter(string msg, string ip)
        {
            Trace.Write("[" + ip + "] " + msg);
        }

        /// <summary>A printer whose maker has no class of its own: the standard readings alone.</summary>
        private sealed class Generic : Device
        {
        }
    }
}
