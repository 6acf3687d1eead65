/*
 * Holds the SAP collection settings in a dedicated registry key: a collection path, a collection
 * interval with a floor of 12, and three on/off switches. Column names live in a nested class that
 * opens its own registry subkey and is created on first access. The interval getter and the
 * column-name getters write their defaults back when they find no stored value, so reading them
 * can change what is stored.
 */
using EVDEFEN.Commons.Core.RegistryControl;

namespace EVDEFEN.Commons.SettingsMFPM.Behavior
{
    public class Settings_SAP
    {
        private Registry _registry;
        private string _workFolder;

        public Settings_SAP(string workFolder)
        {
            _workFolder = workFolder;

            _registry = new Registry(@"SOFTWARE\EVDEFEN\MFPM\SAP");
        }
        /// <summary>
        /// Created on the first read of CollumnNames and then reused for the life of this instance.
        /// </summary>
        private _CollumnNames _collumnNames;

        /// <summary>
        /// Returns the same nested object on every call. That object does not use _registry; it
        /// reads and writes through its own subkey.
        /// </summary>
        public _CollumnNames CollumnNames
        {
            get
            {
                if (_collumnNames == null)
                {
                    _collumnNames = new _CollumnNames();
                }
                return _collumnNames;
            }
        }


        #region CollectPath

        public string CollectPath
        {
            get
            {
                // Returns an empty string when no path has been saved.
                return _registry.ReadRegistryString("CollectPath", string.Empty);
            }
            set
            {
                _registry.WriteRegValue("CollectPath", value);
            }
        }

        #endregion

        #region CollectTime

        public int CollectTime
        {
            get
            {
                // -1 marks a missing value. Both a missing value and any stored value below 12 are
                // raised to 12 and saved, so a stored 0 or 5 reads as 12 and is replaced.
                var Ret = _registry.ReadRegistryInt("CollectTime", -1);
                if (Ret == -1)
                {
                    Ret = 12;
                    // Written back through the setter, which applies the same floor.
                    CollectTime = Ret;
                }

                if (Ret < 12)
                {
                    Ret = 12;
                    CollectTime = Ret;
                }

                return Ret;
            }
            set
            {
                // The setter enforces the minimum as well: assigning 4 stores 12, and assigning 24
                // stores 24.
                var val = value;

                if (val < 12)
                {
                    val = 12;
                }
                _registry.WriteRegValue("CollectTime", val);
            }
        }

        #endregion

        #region EnableBilling

        public bool EnableBilling
        {
            get
            {
                // This switch and the two below default to false when never written.
                return _registry.ReadRegistryBool("EnableBilling", false);
            }
            set
            {
                _registry.WriteRegValue("EnableBilling", value);
            }
        }

        #endregion

        #region IgnoreEmptyUsers

        public bool IgnoreEmptyUsers
        {
            get
            {
                return _registry.ReadRegistryBool("IgnoreEmptyUsers", false);
            }
            set
            {
                _registry.WriteRegValue("IgnoreEmptyUsers", value);
            }
        }

        #endregion

        #region IgnoreSystemUsers

        public bool IgnoreSystemUsers
        {
            get
            {
                return _registry.ReadRegistryBool("IgnoreSystemUsers", false);
            }
            set
            {
                _registry.WriteRegValue("IgnoreSystemUsers", value);
            }
        }

        #endregion

        /// <summary>
        /// Column name settings. Each getter treats the fallback "-1" as missing; in that case it
        /// saves its default through the internal setter and returns that default.
        /// </summary>
        public class _CollumnNames
        {
            private Registry _registryCollums;

            #region User

            public string User
            {
                get
                {
                    // Using "-1" as the fallback lets the getter tell a missing value from an
                    // empty one. An empty stored string is returned unchanged, while a stored
                    // literal "-1" is overwritten with the default.
                    var Ret = _registryCollums.ReadRegistryString("User", "-1");
                    if (Ret == "-1")
                    {
                        Ret = "Usuário";
                        // Saving the default means later reads find a stored value and skip this
                        // branch.
                        User = Ret;
                    }
                    return Ret;
                }
                // The setter is internal, so only code in the same assembly can change a column
                // name; other callers only read the saved or default text.
                internal set
                {
                    _registryCollums.WriteRegValue("User", value);
                }
            }

            #endregion

            #region Sufix

            public string Sufix
            {
                get
                {
                    var Ret = _registryCollums.ReadRegistryString("Sufix", "-1");
                    if (Ret == "-1")
                    {
                        Ret = "Sufixo 2";
                        Sufix = Ret;
                    }
                    return Ret;
                }
                internal set
                {
                    _registryCollums.WriteRegValue("Sufix", value);
                }
            }

            #endregion

            #region CostCenter

            public string CostCenter
            {
                get
                {
                    var Ret = _registryCollums.ReadRegistryString("CostCenter", "-1");
                    if (Ret == "-1")
                    {
                        Ret = "Centro Custo";
                        CostCenter = Ret;
                    }
                    return Ret;
                }
                internal set
                {
                    _registryCollums.WriteRegValue("CostCenter", value);
                }
            }

            #endregion

            #region Date

            public string Date
            {
                get
                {
                    var Ret = _registryCollums.ReadRegistryString("Date", "-1");
                    if (Ret == "-1")
                    {
                        Ret = "Data";
                        Date = Ret;
                    }
                    return Ret;
                }
                internal set
                {
                    _registryCollums.WriteRegValue("Date", value);
                }
            }

            #endregion

            #region Time

            public string Time
            {
                get
                {
                    var Ret = _registryCollums.ReadRegistryString("Time", "-1");
                    if (Ret == "-1")
                    {
                        Ret = "Hora";
                        Time = Ret;
                    }
                    return Ret;
                }
                internal set
                {
                    _registryCollums.WriteRegValue("Time", value);
                }
            }

            #endregion

            #region Pages

            public string Pages
            {
                get
                {
                    var Ret = _registryCollums.ReadRegistryString("Pages", "-1");
                    if (Ret == "-1")
                    {
                        Ret = "Nº Páginas";
                        Pages = Ret;
                    }
                    return Ret;
                }
                internal set
                {
                    _registryCollums.WriteRegValue("Pages", value);
                }
            }

            #endregion

            #region Copies

            public string Copies
            {
                get
                {
                    var Ret = _registryCollums.ReadRegistryString("Copies", "-1");
                    if (Ret == "-1")
                    {
                        Ret = "Nº Cópias";
                        Copies = Ret;
                    }
                    return Ret;
                }
                internal set
                {
                    _registryCollums.WriteRegValue("Copies", value);
                }
            }

            #endregion

            #region Device

            public string Device
            {
                get
                {
                    var Ret = _registryCollums.ReadRegistryString("Device", "-1");
                    if (Ret == "-1")
                    {
                        Ret = "Dispositivo de saída";
                        Device = Ret;
                    }
                    return Ret;
                }
                internal set
                {
                    _registryCollums.WriteRegValue("Device", value);
                }
            }

            #endregion

            #region DeviceDescription

            public string DeviceDescription
            {
                get
                {
                    var Ret = _registryCollums.ReadRegistryString("DeviceDescription", "-1");
                    if (Ret == "-1")
                    {
                        Ret = "Descrição disp Saída";
                        DeviceDescription = Ret;
                    }
                    return Ret;
                }
                internal set
                {
                    _registryCollums.WriteRegValue("DeviceDescription", value);
                }
            }

            #endregion

            #region OrderNumber

            public string OrderNumber
            {
                get
                {
                    var Ret = _registryCollums.ReadRegistryString("OrderNumber", "-1");
                    if (Ret == "-1")
                    {
                        Ret = "Nº Ordem Spool";
                        OrderNumber = Ret;
                    }
                    return Ret;
                }
                internal set
                {
                    _registryCollums.WriteRegValue("OrderNumber", value);
                }
            }

            #endregion

            #region OrderPrint

            public string OrderPrint
            {
                get
                {
                    var Ret = _registryCollums.ReadRegistryString("OrderPrint", "-1");
                    if (Ret == "-1")
                    {
                        Ret = "Nº Ordem de Impressão";
                        OrderPrint = Ret;
                    }
                    return Ret;
                }
                internal set
                {
                    _registryCollums.WriteRegValue("OrderPrint", value);
                }
            }

            #endregion

            /// <summary>
            /// Opens the Collumns subkey under the SAP key; every column property reads and writes
            /// through it.
            /// </summary>
            public _CollumnNames()
            {
                _registryCollums = new Registry(@"SOFTWARE\EVDEFEN\MFPM\SAP\Collumns");
            }
        }
    }
}
