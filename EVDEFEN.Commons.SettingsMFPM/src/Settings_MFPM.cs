using EVDEFEN.Commons.Core;
using EVDEFEN.Commons.Core.EnumsControl;
using EVDEFEN.Commons.Core.RegistryControl;
using EVDEFEN.Commons.SettingsMFPM.Behavior;
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace EVDEFEN.Commons.SettingsMFPM
{
    /// <summary>
    /// Settings of the collector, kept in HKLM\SOFTWARE\EVDEFEN\MFPM (and the vendor subkeys of
    /// the Behavior classes). Each value is read from the registry on every access; a value read
    /// while missing gets its default written back, and the folders are created when read.
    /// </summary>
    public class Settings_MFPM
    {
        public enum EnumHotFixStatus
        {
            noStarted,
            finished
        }

        private Registry _registryRootKey;
        private Registry _registryDebugKey;
        static Settings_MFPM _instance;
        static readonly object syncRoot = new Object();

        public static Settings_MFPM Instance { get { if (_instance == null) { lock (syncRoot) { if (_instance == null) _instance = new Settings_MFPM(); return _instance; } } else return _instance; } }

        /// <summary>
        /// Other instances may be created beside Instance; they all point at the same keys.
        /// </summary>
        public Settings_MFPM()
        {
            _registryRootKey = new Registry(@"SOFTWARE\EVDEFEN\MFPM");
            _registryDebugKey = new Registry(@"SOFTWARE\EVDEFEN\Debug");
        }

        #region Registry helpers

        private string ReadString(string name, string defaultValue)
        {
            // "-1" marks a missing value; the default is written back so later reads find it.
            var Ret = _registryRootKey.ReadRegistryString(name, "-1");
            if (Ret == "-1")
            {
                _registryRootKey.WriteRegValue(name, defaultValue);
                Ret = defaultValue;
            }
            return Ret;
        }

        private int ReadInt(string name, int defaultValue)
        {
            if (_registryRootKey.ReadRegistryString(name, "none") == "none")
                _registryRootKey.WriteRegValue(name, defaultValue);
            return _registryRootKey.ReadRegistryInt(name, defaultValue);
        }

        private bool ReadBool(string name, bool defaultValue)
        {
            if (_registryRootKey.ReadRegistryString(name, "none") == "none")
                _registryRootKey.WriteRegValue(name, defaultValue);
            return _registryRootKey.ReadRegistryBool(name, defaultValue);
        }

        private string ReadPassword(string name)
        {
            return Core.Core.Instance.Criptography.Decrypt(_registryRootKey.ReadRegistryString(name, string.Empty), true);
        }

        private void WritePassword(string name, string value)
        {
            _registryRootKey.WriteRegValue(name, Core.Core.Instance.Criptography.Encrypt(value));
        }

        private EnumHotFixStatus ReadHotFix(string name)
        {
            EnumHotFixStatus status;
            return Enum.TryParse(ReadString(name, EnumHotFixStatus.noStarted.ToString()), out status) ? status : EnumHotFixStatus.noStarted;
        }

        private static string CreateFolder(string path)
        {
            if (!Directory.Exists(path)) Directory.CreateDirectory(path);
            return path;
        }

        #endregion

        #region Folders

        /// <summary>
        /// Installation folder; when unset, the folder of the running program is stored.
        /// </summary>
        public string PathInstall
        {
            get
            {
                string path = _registryRootKey.ReadRegistryString("PathInstall", string.Empty);
                if (string.IsNullOrEmpty(path))
                {
                    path = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/');
                    _registryRootKey.WriteRegValue("PathInstall", path);
                }
                return CreateFolder(path);
            }
            set { _registryRootKey.WriteRegValue("PathInstall", value); }
        }

        /// <summary>
        /// Folder of the files waiting to be sent. Ends with a separator, because callers append
        /// file names to it directly.
        /// </summary>
        public string WorkFolder
        {
            get { return CreateFolder(Path.Combine(PathInstall, "Temp")) + Path.DirectorySeparatorChar; }
        }

        public string TraceFolder
        {
            get { return CreateFolder(Path.Combine(PathInstall, "Trace")); }
        }

        public string ConfigFolder
        {
            get { return CreateFolder(Path.Combine(PathInstall, "Configs")); }
        }

        #endregion

        #region Client

        public string Version { get { return ReadString("Version", "1.0.0.0"); } set { _registryRootKey.WriteRegValue("Version", value); } }

        /// <summary>
        /// The client key, stored as "Client": it names the files sent to the server.
        /// </summary>
        public string SubClient { get { return ReadString("Client", string.Empty); } set { _registryRootKey.WriteRegValue("Client", value); } }

        public string CollectorSystemIdentification { get { return ReadString("CollectorSystemIdentification", string.Empty); } set { _registryRootKey.WriteRegValue("CollectorSystemIdentification", value); } }

        public string CollectorUserIdentification { get { return ReadString("CollectorUserIdentification", string.Empty); } set { _registryRootKey.WriteRegValue("CollectorUserIdentification", value); } }

        public bool HasChanged { get { return ReadBool("HasChanged", false); } set { _registryRootKey.WriteRegValue("HasChanged", value); } }

        public bool UpdatingPrinters { get { return ReadBool("UpdatingPrinters", false); } set { _registryRootKey.WriteRegValue("UpdatingPrinters", value); } }

        /// <summary>
        /// Days of trace kept; 0 turns the trace off.
        /// </summary>
        public int Trace { get { return _registryRootKey.ReadRegistryInt("Trace", 0); } set { _registryRootKey.WriteRegValue("Trace", value); } }

        public bool IsAgentDebug
        {
            get
            {
                if (_registryDebugKey.ReadRegistryString("EnableAgentDebug", "none") == "none")
                    _registryDebugKey.WriteRegValue("EnableAgentDebug", false);
                return _registryDebugKey.ReadRegistryBool("EnableAgentDebug", false);
            }
        }

        public XmlWriterSettings XMLSettings
        {
            get { return new XmlWriterSettings { Indent = true, Encoding = Encoding.UTF8 }; }
        }

        #endregion

        #region Collect

        public bool ScanByBroadcast { get { return ReadBool("ScanByBroadcast", true); } set { _registryRootKey.WriteRegValue("ScanByBroadcast", value); } }

        /// <summary>
        /// Addresses "a.b.c.d;e.f.g.h": each one stands for its whole x.y.z.1-254 block.
        /// </summary>
        public string IpAddressesRange { get { return ReadString("IpAddressesRange", string.Empty); } set { _registryRootKey.WriteRegValue("IpAddressesRange", value); } }

        public bool CollectOnPrinters { get { return ReadBool("CollectOnPrinters", true); } set { _registryRootKey.WriteRegValue("CollectOnPrinters", value); } }

        public bool CollectCounters { get { return ReadBool("CollectCounters", true); } set { _registryRootKey.WriteRegValue("CollectCounters", value); } }

        public bool CollectBillingInfo { get { return ReadBool("CollectBillingInfo", false); } set { _registryRootKey.WriteRegValue("CollectBillingInfo", value); } }

        /// <summary>Minutes between status collections.</summary>
        public int TimeCollectPrinterInfo { get { return ReadInt("TimeCollectPrinterInfo", 5); } set { _registryRootKey.WriteRegValue("TimeCollectPrinterInfo", value); } }

        /// <summary>Hours between counter collections.</summary>
        public int TimeCollectCounters { get { return ReadInt("TimeCollectCounters", 6); } set { _registryRootKey.WriteRegValue("TimeCollectCounters", value); } }

        public int TimeHoursToSendBillingInfo { get { return ReadInt("TimeHoursToSendBillingInfo", 1); } set { _registryRootKey.WriteRegValue("TimeHoursToSendBillingInfo", value); } }

        public int TimeBillingEspecificHPSendDCInfo { get { return ReadInt("TimeBillingEspecificHPSendDCInfo", 3); } set { _registryRootKey.WriteRegValue("TimeBillingEspecificHPSendDCInfo", value); } }

        public string TimeBillingEspecificHPSendDCType { get { return ReadString("TimeBillingEspecificHPSendDCType", "Minutos"); } set { _registryRootKey.WriteRegValue("TimeBillingEspecificHPSendDCType", value); } }

        public int Pool_MaxStatusProcess { get { return ReadInt("Pool_MaxStatusProcess", 10); } set { _registryRootKey.WriteRegValue("Pool_MaxStatusProcess", value); } }

        public int Pool_MaxCounterProcess { get { return ReadInt("Pool_MaxCounterProcess", 10); } set { _registryRootKey.WriteRegValue("Pool_MaxCounterProcess", value); } }

        public int Pool_MaxBillingProcess { get { return ReadInt("Pool_MaxBillingProcess", 10); } set { _registryRootKey.WriteRegValue("Pool_MaxBillingProcess", value); } }

        public bool Pool_TraceEnabled { get { return ReadBool("Pool_TraceEnabled", false); } set { _registryRootKey.WriteRegValue("Pool_TraceEnabled", value); } }

        #endregion

        #region Server

        public Enum_ServerChannelTypes ServerChannelType
        {
            get
            {
                Enum_ServerChannelTypes type;
                return Enum.TryParse(ReadString("ServerChannelType", Enum_ServerChannelTypes.HTTP.ToString()), true, out type) ? type : Enum_ServerChannelTypes.HTTP;
            }
            set { _registryRootKey.WriteRegValue("ServerChannelType", value.ToString()); }
        }

        /// <summary>"Minutos" or "Horas".</summary>
        public string TimeSendToDCInfoType { get { return ReadString("TimeSendToDCInfoType", "Minutos"); } set { _registryRootKey.WriteRegValue("TimeSendToDCInfoType", value); } }

        public int TimeSendToDCInfo { get { return ReadInt("TimeSendToDCInfo", 60); } set { _registryRootKey.WriteRegValue("TimeSendToDCInfo", value); } }

        public string RemoteHTTPServer { get { return ReadString("RemoteHTTPServer", "www.vendor-updates.example"); } set { _registryRootKey.WriteRegValue("RemoteHTTPServer", value); } }

        public int RemoteHTTPPort { get { return ReadInt("RemoteHTTPPort", 80); } set { _registryRootKey.WriteRegValue("RemoteHTTPPort", value); } }

        public string RemoteSocketServer { get { return ReadString("RemoteSocketServer", "www.vendor-updates.example"); } set { _registryRootKey.WriteRegValue("RemoteSocketServer", value); } }

        public int RemoteSocketPort { get { return ReadInt("RemoteSocketPort", 8050); } set { _registryRootKey.WriteRegValue("RemoteSocketPort", value); } }

        public string WebServer_HTTP_Address { get { return ReadString("WebServer_HTTP_Address", "www.vendor-updates.example"); } set { _registryRootKey.WriteRegValue("WebServer_HTTP_Address", value); } }

        public int WebServer_HTTP_Port { get { return ReadInt("WebServer_HTTP_Port", 80); } set { _registryRootKey.WriteRegValue("WebServer_HTTP_Port", value); } }

        #endregion

        #region Proxy

        public bool UseProxySystem { get { return ReadBool("UseProxySystem", false); } set { _registryRootKey.WriteRegValue("UseProxySystem", value); } }

        public bool UseIEProxySystem { get { return ReadBool("UseIEProxySystem", false); } set { _registryRootKey.WriteRegValue("UseIEProxySystem", value); } }

        public string ProxyAddress { get { return ReadString("ProxyAddress", string.Empty); } set { _registryRootKey.WriteRegValue("ProxyAddress", value); } }

        public int ProxyPort { get { return ReadInt("ProxyPort", 8080); } set { _registryRootKey.WriteRegValue("ProxyPort", value); } }

        public bool ProxyNeedCredentials { get { return ReadBool("ProxyNeedCredentials", false); } set { _registryRootKey.WriteRegValue("ProxyNeedCredentials", value); } }

        public string ProxyLogin { get { return ReadString("ProxyLogin", string.Empty); } set { _registryRootKey.WriteRegValue("ProxyLogin", value); } }

        public string ProxyPassword { get { return ReadPassword("ProxyPassword"); } set { WritePassword("ProxyPassword", value); } }

        #endregion

        #region HotFixes

        public EnumHotFixStatus HotFix_001 { get { return ReadHotFix("HotFix_001"); } set { _registryRootKey.WriteRegValue("HotFix_001", value.ToString()); } }
        public EnumHotFixStatus HotFix_002 { get { return ReadHotFix("HotFix_002"); } set { _registryRootKey.WriteRegValue("HotFix_002", value.ToString()); } }
        public EnumHotFixStatus HotFix_003 { get { return ReadHotFix("HotFix_003"); } set { _registryRootKey.WriteRegValue("HotFix_003", value.ToString()); } }
        public EnumHotFixStatus HotFix_004 { get { return ReadHotFix("HotFix_004"); } set { _registryRootKey.WriteRegValue("HotFix_004", value.ToString()); } }
        public EnumHotFixStatus HotFix_005 { get { return ReadHotFix("HotFix_005"); } set { _registryRootKey.WriteRegValue("HotFix_005", value.ToString()); } }
        public EnumHotFixStatus HotFix_006 { get { return ReadHotFix("HotFix_006"); } set { _registryRootKey.WriteRegValue("HotFix_006", value.ToString()); } }
        public EnumHotFixStatus HotFix_007 { get { return ReadHotFix("HotFix_007"); } set { _registryRootKey.WriteRegValue("HotFix_007", value.ToString()); } }
        public EnumHotFixStatus HotFix_008 { get { return ReadHotFix("HotFix_008"); } set { _registryRootKey.WriteRegValue("HotFix_008", value.ToString()); } }
        public EnumHotFixStatus HotFix_009 { get { return ReadHotFix("HotFix_009"); } set { _registryRootKey.WriteRegValue("HotFix_009", value.ToString()); } }
        public EnumHotFixStatus HotFix_010 { get { return ReadHotFix("HotFix_010"); } set { _registryRootKey.WriteRegValue("HotFix_010", value.ToString()); } }
        public EnumHotFixStatus HotFix_011 { get { return ReadHotFix("HotFix_011"); } set { _registryRootKey.WriteRegValue("HotFix_011", value.ToString()); } }

        #endregion

        #region Behavior

        public Settings_Brother Printer_Brother { get { return new Settings_Brother(WorkFolder); } }
        public Settings_Canon Printer_Canon { get { return new Settings_Canon(WorkFolder); } }
        public Settings_Epson Printer_Epson { get { return new Settings_Epson(WorkFolder); } }
        public Settings_Konica Printer_Konica { get { return new Settings_Konica(WorkFolder); } }
        public Settings_Kyocera Printer_Kyocera { get { return new Settings_Kyocera(WorkFolder); } }
        public Settings_Ricoh Printer_Ricoh { get { return new Settings_Ricoh(WorkFolder); } }
        public Settings_Samsung Printer_Samsung { get { return new Settings_Samsung(WorkFolder); } }
        public Settings_Toshiba Printer_Toshiba { get { return new Settings_Toshiba(WorkFolder); } }
        public Settings_Xerox Printer_Xerox { get { return new Settings_Xerox(WorkFolder); } }
        public Settings_SAP SAP { get { return new Settings_SAP(WorkFolder); } }

        #endregion
    }
}
