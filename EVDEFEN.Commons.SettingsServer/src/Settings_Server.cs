/*
 * Holds the server's configuration. Each value is read from one of three registry keys under
 * SOFTWARE\EVDEFEN, and when a value is absent a built-in default is written back so later reads
 * find it. Folder properties build a tree that starts at the install path, goes through WorkFolder
 * and ends in its subfolders, and they create any missing directory on every access, so reading a
 * path touches the file system. A single shared instance is reached through Instance, and the
 * nested database classes read their SQL values through that same instance's root key. Apart from
 * the lazily built database holder, no getter keeps its result, so each call reads the registry
 * again.
 */
using EVDEFEN.Commons.Core;
using EVDEFEN.Commons.Core.RegistryControl;
using System;
using System.Collections.Generic;
using System.IO;

namespace EVDEFEN.Commons.SettingsServer
{
    /// <summary>
    /// Most getters follow one pattern. They read with a sentinel default, and if the sentinel
    /// comes back they substitute the real default and store it, either through the property's own
    /// setter or by a direct write.
    /// </summary>
    public class Settings_Server
    {
        /// <summary>
        /// Key for SOFTWARE\EVDEFEN\DataCenter. It holds paths, limits, schedule times and socket
        /// settings, and through RegistryRootKey it also holds the SQL values of the nested
        /// database classes.
        /// </summary>
        private Registry _registryRootKey;
        /// <summary>
        /// Key for SOFTWARE\EVDEFEN\Debug, read and written only by IsServerDebug.
        /// </summary>
        private Registry _registryDebugKey;
        /// <summary>
        /// Key for the Mails subkey of DataCenter, used by Mail_Users and Mail_MaxServerFiles.
        /// </summary>
        private Registry _registryMailAlertsKey;
        /// <summary>
        /// Shared instance, created on the first use of Instance.
        /// </summary>
        static Settings_Server _instance;
        /// <summary>
        /// Lock object guarding the one-time creation of _instance.
        /// </summary>
        static readonly object syncRoot = new Object();

        /// <summary>
        /// Uses double-checked locking. The unlocked null test skips the lock once the instance
        /// exists, and the second test inside the lock stops two threads that both saw null from
        /// each building an object. The constructor is public, so code that calls new gets a
        /// separate object with its own key wrappers, not this shared one.
        /// </summary>
        public static  Settings_Server Instance { get { if (_instance == null) { lock (syncRoot) { if (_instance == null) _instance = new Settings_Server(); return _instance; } } else return _instance; } }

        /// <summary>
        /// Only wraps the three key paths and reads nothing, so all registry access happens later
        /// in the property getters.
        /// </summary>
        public Settings_Server()
        {
            _registryRootKey = new Registry(@"SOFTWARE\EVDEFEN\DataCenter");
            _registryDebugKey = new Registry(@"SOFTWARE\EVDEFEN\Debug");
            _registryMailAlertsKey = new Registry(@"SOFTWARE\EVDEFEN\DataCenter\Mails");
        }

        /// <summary>
        /// Exposed so ServerDataBaseValues can read and write its prefixed SQL values under the
        /// same DataCenter key.
        /// </summary>
        public Registry RegistryRootKey { get { return _registryRootKey; } }
        /// <summary>
        /// Root of every folder property below. WorkFolder and all its subfolders call this getter,
        /// so each of them reads PathInstall from the registry again and rechecks the directory.
        /// </summary>
        public string PathInstall {
            get
            {
                // An absent value comes back as the empty-string default, which is the case tested
                // next.
                string NameValueData = _registryRootKey.ReadRegistryString("PathInstall", string.Empty);
                if (string.IsNullOrEmpty(NameValueData))
                {
                    // Falls back to the process's current working directory at the moment of the
                    // first read. It is stored, so later reads return the same path even if the
                    // working directory changes.
                    var path = Environment.CurrentDirectory;
                    _registryRootKey.WriteRegValue("PathInstall", path);
                    NameValueData = path;
                }
                // The directory is created if missing, including when a stored path no longer
                // exists on disk.
                if (!Directory.Exists(NameValueData)) Directory.CreateDirectory(NameValueData);
                return NameValueData;
            }
        }

        /// <summary>
        /// Fixed subfolder named WorkFolder under the install path. It is the parent of the trace,
        /// error, client-less and file-queue folders.
        /// </summary>
        public string WorkFolder
        {
            get
            {
                var path = Path.Combine(PathInstall, "WorkFolder");
                if (!Directory.Exists(path)) Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Pasta onde são armazenados os arquivos .MFPM para serem importados e processados
        /// </summary>
        public string ReceivedMFPMFiles
        {
            // Resolves to WorkFolder\ReceivedMFPMFiles and creates it on first access.
            get
            {
                var path = Path.Combine(WorkFolder, "ReceivedMFPMFiles");
                if (!Directory.Exists(path)) Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Pasta onde são armazenados os arquivos .CSV do Toshiba que são enviados diretor pelo cliente
        /// </summary>
        public string ToshibaCSVsFolder
        {
            // The folder name on disk is StoredToshibaFiles, not the property name.
            get
            {
                var path = Path.Combine(WorkFolder, "StoredToshibaFiles");
                if (!Directory.Exists(path)) Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Resolves to WorkFolder\FilesToProcess and creates it if missing.
        /// </summary>
        public string FilesToProcess
        {
            get
            {
                var path = Path.Combine(WorkFolder, "FilesToProcess");
                if (!Directory.Exists(path)) Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Classe controladora das configurações do servidor
        /// </summary>
        protected ServerDataBaseClass _serverDataBase;
        /// <summary>
        /// Built on first access and reused afterwards. The holder keeps no values of its own and
        /// only routes each read to the registry.
        /// </summary>
        public ServerDataBaseClass ServerDataBase
        {
            get
            {
                if (_serverDataBase == null)
                {
                    _serverDataBase = new ServerDataBaseClass();
                }
                return _serverDataBase;
            }
        }

        /// <summary>
        /// Determina se o sistema deve exibir informações de debug
        /// </summary>
        public bool IsServerDebug
        {
            get
            {
                // The string "none" marks a missing value. If it comes back, false is written so
                // the value exists afterwards, and then the value is read again as a bool.
                string valueString = _registryDebugKey.ReadRegistryString("EnableServerDebug", "none");
                if (valueString == "none")
                {
                    _registryDebugKey.WriteRegValue("EnableServerDebug", false);
                }

                // The result comes from this typed read, with false as its own default.
                bool valueBool = _registryDebugKey.ReadRegistryBool("EnableServerDebug", false);

                return valueBool;
            }
        }


        /// <summary>
        /// Returns WorkFolder\ClientsLess\ followed by the upper-cased prefix, an underscore and
        /// the current local date as day-month-year. For example, prefix "abc" gives a folder named
        /// "ABC_" followed by the day, month and four-digit year joined by dashes, so each day gets
        /// a new folder. A null prefix throws at ToUpper before any folder is touched.
        /// </summary>
        public string GetFolder_ClientLess(string prefix)
        {
            // ToUpper uses the current culture. The ClientsLess level need not exist beforehand,
            // because CreateDirectory makes all missing parent folders.
            string path = Path.Combine(Path.Combine(WorkFolder, "ClientsLess"), prefix.ToUpper() + "_" + DateTime.Now.ToString("dd-MM-yyyy"));
            if(!Directory.Exists(path)) Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Same naming as GetFolder_ClientLess but under WorkFolder\Errors, so one prefix gets one
        /// error folder per day.
        /// </summary>
        public string GetFolder_Errors(string prefix)
        {
            string path = Path.Combine(Path.Combine(WorkFolder, "Errors"), prefix.ToUpper() + "_" + DateTime.Now.ToString("dd-MM-yyyy"));
            if (!Directory.Exists(path)) Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Pasta onde serão armazenados os arquivos de trace
        /// </summary>
        public string TraceFolder
        {
            // Resolves to WorkFolder\Trace and creates it when absent.
            get
            {
                var path = Path.Combine(WorkFolder, "Trace");
                if (!Directory.Exists(path)) Directory.CreateDirectory(path);
                return path;
            }
        }


        /// <summary>
        /// Stored as a string using the Core time helpers in both directions, so the setter's
        /// format and the getter's parse come from the same pair of helpers.
        /// </summary>
        public DateTime LastTonersAverageProcess
        {
            get
            {
                string NameValueData = _registryRootKey.ReadRegistryString("LastTonersAverageProcess", string.Empty);
                if (string.IsNullOrEmpty(NameValueData))
                {
                    // When the value is missing, Time.MinValue is converted to its stored form and
                    // also saved through the setter. The getter then parses that string, so the
                    // first read returns whatever MinValue round-trips to.
                    NameValueData = Core.Core.Instance.Time.GetStringFromTimeToDB(Core.Core.Instance.Time.MinValue);
                    this.LastTonersAverageProcess = Core.Core.Instance.Time.MinValue;
                }


                // Any stored string goes to GetTimeFromString unchanged, and that helper decides
                // what happens with a malformed value.
                return Core.Core.Instance.Time.GetTimeFromString(NameValueData);
            }
            set
            {
                string NameValueData = Core.Core.Instance.Time.GetStringFromTimeToDB(value);
                _registryRootKey.WriteRegValue("LastTonersAverageProcess", NameValueData);
            }
        }




        /// <summary>
        /// Integer limit with -1 as the missing marker, and 10 is written through the setter on the
        /// first read. A stored -1 is treated the same as an absent value and replaced by 10.
        /// </summary>
        public int MaxCurrentClients
        {
            get
            {
                int NameValueData = _registryRootKey.ReadRegistryInt("MaxCurrentClients", -1);
                if (NameValueData == -1)
                {
                    NameValueData = 10;
                    this.MaxCurrentClients = NameValueData;
                }
                return NameValueData;
            }
            set
            {
                _registryRootKey.WriteRegValue("MaxCurrentClients", value);
            }
        }

        /// <summary>
        /// Backed by the registry value named "Trace", not "TraceDays". The default is 5 when the
        /// value is absent or -1.
        /// </summary>
        public int TraceDays
        {
            get
            {
                int NameValueData = _registryRootKey.ReadRegistryInt("Trace", -1);
                if (NameValueData == -1)
                {
                    NameValueData = 5;
                    this.TraceDays = NameValueData;
                }
                return NameValueData;

            }
            set
            {
                _registryRootKey.WriteRegValue("Trace", value);
            }
        }

        /// <summary>
        /// Default 2, with the same -1 sentinel pattern as MaxCurrentClients.
        /// </summary>
        public int MaxCurrentDecompressing
        {
            get
            {
                int NameValueData = _registryRootKey.ReadRegistryInt("MaxCurrentDecompressing", -1);
                if (NameValueData == -1)
                {
                    NameValueData = 2;
                    this.MaxCurrentDecompressing = NameValueData;
                }
                return NameValueData;
            }
            set
            {
                _registryRootKey.WriteRegValue("MaxCurrentDecompressing", value);
            }
        }
        /// <summary>
        /// Default 10 under the MaxCurrentFiles value, with the same -1 sentinel.
        /// </summary>
        public int MaxCurrentFiles
        {
            get
            {
                int NameValueData = _registryRootKey.ReadRegistryInt("MaxCurrentFiles", -1);
                if (NameValueData == -1)
                {
                    NameValueData = 10;
                    this.MaxCurrentFiles = NameValueData;
                }
                return NameValueData;
            }
            set
            {
                _registryRootKey.WriteRegValue("MaxCurrentFiles", value);
            }
        }

        /// <summary>
        /// Schedule time kept as a string in a fixed invariant-culture pattern. The getter and
        /// setter use the identical pattern, which ParseExact needs to read back what the setter
        /// wrote.
        /// </summary>
        public DateTime NextOffLinePrintersCheck
        {
            get
            {
                string NameValueData = _registryRootKey.ReadRegistryString("NextOffLinePrintersCheck", string.Empty);
                if (string.IsNullOrEmpty(NameValueData))
                {
                    // On the first read the current time is formatted here and also stored through
                    // the setter, and then the formatted string is parsed below. The returned
                    // value is therefore the time as the pattern keeps it, not DateTime.Now at
                    // full precision.
                    NameValueData = DateTime.Now.ToString("dd/MM/yyyy HH:mm:sss", System.Globalization.CultureInfo.InvariantCulture);
                    this.NextOffLinePrintersCheck = DateTime.Now;
                }
                // ParseExact throws FormatException if the stored string does not match the
                // pattern exactly, for example after the value is edited by hand in another
                // format.
                DateTime newTime = DateTime.ParseExact(NameValueData, "dd/MM/yyyy HH:mm:sss", System.Globalization.CultureInfo.InvariantCulture);
                return newTime;
            }
            set
            {
                // The invariant culture keeps the stored text independent of the machine's
                // regional settings.
                string newValue = value.ToString("dd/MM/yyyy HH:mm:sss", System.Globalization.CultureInfo.InvariantCulture);
                _registryRootKey.WriteRegValue("NextOffLinePrintersCheck", newValue);
            }
        }



        /// <summary>
        /// Same string round-trip as NextOffLinePrintersCheck, so an absent value makes the first
        /// read return the current time.
        /// </summary>
        public DateTime NextClientsInformationsCheck
        {
            get
            {
                string NameValueData = _registryRootKey.ReadRegistryString("NextClientsInformationsCheck", string.Empty);
                if (string.IsNullOrEmpty(NameValueData))
                {
                    NameValueData = DateTime.Now.ToString("dd/MM/yyyy HH:mm:sss", System.Globalization.CultureInfo.InvariantCulture);
                    this.NextClientsInformationsCheck = DateTime.Now;
                }
                DateTime newTime = DateTime.ParseExact(NameValueData, "dd/MM/yyyy HH:mm:sss", System.Globalization.CultureInfo.InvariantCulture);
                return newTime;
            }
            set
            {
                string newValue = value.ToString("dd/MM/yyyy HH:mm:sss", System.Globalization.CultureInfo.InvariantCulture);
                _registryRootKey.WriteRegValue("NextClientsInformationsCheck", newValue);
            }
        }
        
        /// <summary>
        /// Same round-trip pattern under the NextCalcToners value, so the first read yields the
        /// current time.
        /// </summary>
        public DateTime NextCalcToners
        {
            get
            {
                string NameValueData = _registryRootKey.ReadRegistryString("NextCalcToners", string.Empty);
                if (string.IsNullOrEmpty(NameValueData))
                {
                    NameValueData = DateTime.Now.ToString("dd/MM/yyyy HH:mm:sss", System.Globalization.CultureInfo.InvariantCulture);
                    this.NextCalcToners = DateTime.Now;
                }
                DateTime newTime = DateTime.ParseExact(NameValueData, "dd/MM/yyyy HH:mm:sss", System.Globalization.CultureInfo.InvariantCulture);
                return newTime;
            }
            set
            {
                string newValue = value.ToString("dd/MM/yyyy HH:mm:sss", System.Globalization.CultureInfo.InvariantCulture);
                _registryRootKey.WriteRegValue("NextCalcToners", newValue);
            }
        }
        
        /// <summary>
        /// Same round-trip pattern under the NextImportUsers value.
        /// </summary>
        public DateTime NextImportUsers
        {
            get
            {
                string NameValueData = _registryRootKey.ReadRegistryString("NextImportUsers", string.Empty);
                if (string.IsNullOrEmpty(NameValueData))
                {
                    NameValueData = DateTime.Now.ToString("dd/MM/yyyy HH:mm:sss", System.Globalization.CultureInfo.InvariantCulture);
                    this.NextImportUsers = DateTime.Now;
                }
                DateTime newTime = DateTime.ParseExact(NameValueData, "dd/MM/yyyy HH:mm:sss", System.Globalization.CultureInfo.InvariantCulture);
                return newTime;
            }
            set
            {
                string newValue = value.ToString("dd/MM/yyyy HH:mm:sss", System.Globalization.CultureInfo.InvariantCulture);
                _registryRootKey.WriteRegValue("NextImportUsers", newValue);
            }
        }


        /// <summary>
        /// Same round-trip pattern under the NextDailyActions value.
        /// </summary>
        public DateTime NextDailyActions
        {
            get
            {
                string NameValueData = _registryRootKey.ReadRegistryString("NextDailyActions", string.Empty);
                if (string.IsNullOrEmpty(NameValueData))
                {
                    NameValueData = DateTime.Now.ToString("dd/MM/yyyy HH:mm:sss", System.Globalization.CultureInfo.InvariantCulture);
                    this.NextDailyActions = DateTime.Now;
                }
                DateTime newTime = DateTime.ParseExact(NameValueData, "dd/MM/yyyy HH:mm:sss", System.Globalization.CultureInfo.InvariantCulture);
                return newTime;
            }
            set
            {
                string newValue = value.ToString("dd/MM/yyyy HH:mm:sss", System.Globalization.CultureInfo.InvariantCulture);
                _registryRootKey.WriteRegValue("NextDailyActions", newValue);
            }
        }
        /// <summary>
        /// Same round-trip pattern under the NextCountersAdjustment value.
        /// </summary>
        public DateTime NextCountersAdjustment
        {
            get
            {
                string NameValueData = _registryRootKey.ReadRegistryString("NextCountersAdjustment", string.Empty);
                if (string.IsNullOrEmpty(NameValueData))
                {
                    NameValueData = DateTime.Now.ToString("dd/MM/yyyy HH:mm:sss", System.Globalization.CultureInfo.InvariantCulture);
                    this.NextCountersAdjustment = DateTime.Now;
                }
                DateTime newTime = DateTime.ParseExact(NameValueData, "dd/MM/yyyy HH:mm:sss", System.Globalization.CultureInfo.InvariantCulture);
                return newTime;
            }
            set
            {
                string newValue = value.ToString("dd/MM/yyyy HH:mm:sss", System.Globalization.CultureInfo.InvariantCulture);
                _registryRootKey.WriteRegValue("NextCountersAdjustment", newValue);
            }
        }


        /// <summary>
        /// A separate registry value from MaxCurrentDecompressing, although both default to 2.
        /// </summary>
        public int MaxCurrentDecompressingFiles
        {
            get
            {
                int NameValueData = _registryRootKey.ReadRegistryInt("MaxCurrentDecompressingFiles", -1);
                if (NameValueData == -1)
                {
                    NameValueData = 2;
                    this.MaxCurrentDecompressingFiles = NameValueData;
                }
                return NameValueData;
            }
            set
            {
                _registryRootKey.WriteRegValue("MaxCurrentDecompressingFiles", value);
            }
        }


        /// <summary>
        /// Read-only, so when the value is empty the default Server.Processes is written directly
        /// to the key instead of through a setter.
        /// </summary>
        public string Service_Name_Processes
        {
            get
            {
                var NameValueData = _registryRootKey.ReadRegistryString("Service_Name_Processes", string.Empty);
                if (string.IsNullOrEmpty(NameValueData))
                {
                    var path = @"Server.Processes";
                    _registryRootKey.WriteRegValue("Service_Name_Processes", path);
                    NameValueData = path;
                }
                if (!Directory.Exists(NameValueData)) Directory.CreateDirectory(NameValueData);
                return NameValueData;
            }
        }
        
        /// <summary>
        /// Same read-or-store pattern as Service_Name_Processes, with the default Server.Socket.
        /// </summary>
        public string Service_Name_Socket
        {
            get
            {
                var NameValueData = _registryRootKey.ReadRegistryString("Service_Name_Socket", string.Empty);
                if (string.IsNullOrEmpty(NameValueData))
                {
                    var path = @"Server.Socket";
                    _registryRootKey.WriteRegValue("Service_Name_Socket", path);
                    NameValueData = path;
                }
                if (!Directory.Exists(NameValueData)) Directory.CreateDirectory(NameValueData);
                return NameValueData;
            }
        }


        /// <summary>
        /// Stores and returns localhost when no address is set.
        /// </summary>
        public string Server_Socket_Address
        {
            get
            {
                var NameValueData = _registryRootKey.ReadRegistryString("Server_Socket_Address", string.Empty);
                if (string.IsNullOrEmpty(NameValueData))
                {
                    var path = @"localhost";
                    _registryRootKey.WriteRegValue("Server_Socket_Address", path);
                    NameValueData = path;
                }
                if (!Directory.Exists(NameValueData)) Directory.CreateDirectory(NameValueData);
                return NameValueData;
            }
        }


        /// <summary>
        /// Uses -11111 as the missing marker rather than -1, so a stored -1 is kept as is. The
        /// default port 5656 is written directly because the property has no setter.
        /// </summary>
        public int Server_Socket_Port
        {
            get
            {
                int NameValueData = _registryRootKey.ReadRegistryInt("Server_Socket_Port", -11111);
                if (NameValueData == -11111)
                {
                    NameValueData = 5656;
                    _registryRootKey.WriteRegValue("Server_Socket_Port", NameValueData);
                }
                return NameValueData;
            }
        }

        /// <summary>
        /// Returns the stored HTTP address and writes a built-in default when the value is empty.
        /// </summary>
        public string Server_HTTP_Address
        {
            get
            {
                var NameValueData = _registryRootKey.ReadRegistryString("Server_HTTP_Address", string.Empty);
                if (string.IsNullOrEmpty(NameValueData))
                {
                    var path = @"http://upload.example/upload/upload.aspx";
                    _registryRootKey.WriteRegValue("Server_HTTP_Address", path);
                    NameValueData = path;
                }
                return NameValueData;
            }
        }


        /// <summary>
        /// Same read-or-store pattern, with the default Server.Control.
        /// </summary>
        public string Service_Name_Control
        {
            get
            {
                var NameValueData = _registryRootKey.ReadRegistryString("Service_Name_Control", string.Empty);
                if (string.IsNullOrEmpty(NameValueData))
                {
                    var path = @"Server.Control";
                    _registryRootKey.WriteRegValue("Service_Name_Control", path);
                    NameValueData = path;
                }
                if (!Directory.Exists(NameValueData)) Directory.CreateDirectory(NameValueData);
                return NameValueData;
            }
        }

        /// <summary>
        /// Reads a semicolon-separated list from the Mails key and stores a built-in default
        /// address when the value is empty.
        /// </summary>
        public List<string> Mail_Users
        {
            get
            {
                var NameValueData = _registryMailAlertsKey.ReadRegistryString("Mail_Users", string.Empty);

                if (string.IsNullOrEmpty(NameValueData))
                {
                    NameValueData = @"alerts@mail.example";
                    _registryMailAlertsKey.WriteRegValue("Mail_Users", NameValueData);
                }

                List<string> ListMails = new List<string>();
                if (string.IsNullOrEmpty(NameValueData)) return ListMails;

                try
                {
                    // The whole text is trimmed, split on ';' and each entry trimmed. For example,
                    // " a ; b;" gives "a", "b" and "", because Split keeps empty items, so a
                    // trailing ';' adds one empty entry.
                    string[] mails = NameValueData.Trim().Split(';');
                    foreach (var item in mails)
                    {
                        ListMails.Add(item.Trim());
                    }
                }
                catch { }
                return ListMails;
            }
        }

        /// <summary>
        /// Before reading, this removes any Server_Socket_Port value found under the Mails key.
        /// Errors from that removal are swallowed, so the limit is still returned.
        /// </summary>
        public int Mail_MaxServerFiles
        {
            get
            {
                try
                {
                    int NameValueDataOLD = _registryMailAlertsKey.ReadRegistryInt("Server_Socket_Port", -11111);
                    if (NameValueDataOLD != -11111) _registryMailAlertsKey.DeleteRegValue("Server_Socket_Port");
                }
                catch { }

                // Same -11111 sentinel as the socket port, with 5000 written when the value is
                // absent.
                int NameValueData = _registryMailAlertsKey.ReadRegistryInt("Mail_MaxServerFiles", -11111);
                if (NameValueData == -11111)
                {
                    NameValueData = 5000;
                    _registryMailAlertsKey.WriteRegValue("Mail_MaxServerFiles", NameValueData);
                }
                return NameValueData;
            }
        }

        /// <summary>
        /// Holds one settings reader per database, each created on first access and then reused.
        /// </summary>
        public class ServerDataBaseClass
        {
            /// <summary>
            /// Null until the matching property first runs. Because they are internal, other code
            /// in the assembly can also read or replace them.
            /// </summary>
            internal ServerDataBaseValues _mr3;
            internal ServerDataBaseValues _mfp;
            public ServerDataBaseValues MR3
            {
                get
                {
                    if (_mr3 == null)
                    {
                        // The prefix SQL_MR3 produces the value names SQL_MR3_DataSource,
                        // SQL_MR3_User and SQL_MR3_Password under the DataCenter key.
                        _mr3 = new ServerDataBaseValues("SQL_MR3");
                    }
                    return _mr3;
                }
            }
            public ServerDataBaseValues MFP
            {
                get
                {
                    if (_mfp == null)
                    {
                        // The prefix SQL_MFP produces SQL_MFP_DataSource, SQL_MFP_User and
                        // SQL_MFP_Password.
                        _mfp = new ServerDataBaseValues("SQL_MFP");
                    }
                    return _mfp;
                }
            }
        }

        /// <summary>
        /// Reads one database's connection settings from the DataCenter key, naming each value as
        /// the prefix followed by a fixed suffix.
        /// </summary>
        public class ServerDataBaseValues
        {
            /// <summary>
            /// Prefix given at construction; nothing in this class changes it afterwards.
            /// </summary>
            string _registryNameBase;
            public ServerDataBaseValues(string registryNameBase) { _registryNameBase = registryNameBase; }

            public string SQL_DataSource
            {
                get
                {
                    // Goes through Settings_Server.Instance, so it uses the shared instance's key
                    // even when this object was reached from another Settings_Server created with
                    // new.
                    var NameValueData = Settings_Server.Instance.RegistryRootKey.ReadRegistryString(_registryNameBase + "_DataSource", string.Empty);

                    if (string.IsNullOrEmpty(NameValueData))
                    {
                        NameValueData = @"localhost";
                        // Writes the default through the protected setter, which only this class
                        // and classes derived from it can call.
                        this.SQL_DataSource = NameValueData;
                    }

                    return NameValueData;
                }
                protected set
                {
                    Settings_Server.Instance.RegistryRootKey.WriteRegValue(_registryNameBase + "_DataSource", value);
                }
            }
            /// <summary>
            /// The default user name is sa, with the same read-or-store pattern.
            /// </summary>
            public string SQL_User
            {
                get
                {
                    var NameValueData = Settings_Server.Instance.RegistryRootKey.ReadRegistryString(_registryNameBase + "_User", string.Empty);

                    if (string.IsNullOrEmpty(NameValueData))
                    {
                        NameValueData = @"sa";
                        this.SQL_User = NameValueData;
                    }

                    return NameValueData;
                }
                protected set
                {
                    Settings_Server.Instance.RegistryRootKey.WriteRegValue(_registryNameBase + "_User", value);
                }
            }
            /// <summary>
            /// Stores and returns a built-in default when the value is empty.
            /// </summary>
            public string SQL_Password
            {
                get
                {
                    var NameValueData = Settings_Server.Instance.RegistryRootKey.ReadRegistryString(_registryNameBase + "_Password", string.Empty);

                    if (string.IsNullOrEmpty(NameValueData))
                    {
                        NameValueData = @"<SQL_PASSWORD>";
                        this.SQL_Password = NameValueData;
                    }

                    return NameValueData;
                }
                protected set
                {
                    Settings_Server.Instance.RegistryRootKey.WriteRegValue(_registryNameBase + "_Password", value);
                }
            }
        }
    }
}
