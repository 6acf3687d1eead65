/*
 * Stores the Xerox settings in a dedicated registry key: an interval and its unit text, a login
 * kept as plain text, and a password encrypted through the core cryptography service. The interval
 * getters repair empty or non-positive stored values by writing defaults, but the corrected value
 * only shows up on the following read.
 */
using EVDEFEN.Commons.Core;
using EVDEFEN.Commons.Core.RegistryControl;

namespace EVDEFEN.Commons.SettingsMFPM.Behavior
{
    public class Settings_Xerox
    {
        private Registry _registry;
        private string _workFolder;
        private string _lastJobsListDirectory;

        public Settings_Xerox(string workFolder)
        {
            _workFolder = workFolder;

            _registry = new Registry(@"SOFTWARE\EVDEFEN\MFPM\Xerox");
        }

        #region TypeTime

        public string TypeTime
        {
            get
            {
                // When the stored text is empty, "Minutos" is written back, but this read still
                // returns the empty text; only the next read sees "Minutos".
                var Ret = _registry.ReadRegistryString("TypeTime", "Minutos");
                if (string.IsNullOrEmpty(Ret))
                    _registry.WriteRegValue("TypeTime", "Minutos");
                return Ret;
            }
           
                set
            {
                _registry.WriteRegValue("TypeTime", value);
            }
        }
        #endregion

        #region Time

        public int Time
        {
            get
            {
                // A missing value reads as 3. A stored zero or negative value is replaced by 3 in
                // the registry, yet this call still returns the stored value, for example 0; only
                // the next read returns 3.
                var Ret = _registry.ReadRegistryInt("Time", 3);
                if (Ret <= 0)
                    _registry.WriteRegValue("Time", 3);
                return Ret;
            }

            set
            {
                // No range check on write, so 0 or a negative number can be stored and is only
                // corrected on a later read.
                _registry.WriteRegValue("Time", value);
            }
        }
        #endregion

        #region Login

        public string Login
        {
            get
            {
                return _registry.ReadRegistryString("Login", "");
            }
            set
            {
                _registry.WriteRegValue("Login", value);
            }
        }
        #endregion

        #region Password

        public string Password
        {
            get
            {
                var Ret = _registry.ReadRegistryString("Password", "");
                // Decrypted on each read; a missing value reaches Decrypt as an empty string.
                return Core.Core.Instance.Criptography.Decrypt(Ret, true);
            }
            set
            {
                var txt = Core.Core.Instance.Criptography.Encrypt(value);
                _registry.WriteRegValue("Password", txt);
            }
        }

        #endregion
    }
}
