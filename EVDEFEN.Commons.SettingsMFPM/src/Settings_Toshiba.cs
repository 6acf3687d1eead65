/*
 * Holds the Toshiba settings: the login and password for CSV collection, with the password stored
 * encrypted through the core cryptography service. Also provides a Toshiba work folder with
 * CountersCache and SAPCache subfolders beneath it. Every folder property rebuilds its path on
 * each read and creates the directory if missing, so reading either cache folder also creates the
 * work folder above it.
 */
using EVDEFEN.Commons.Core;
using EVDEFEN.Commons.Core.RegistryControl;
using System.IO;

namespace EVDEFEN.Commons.SettingsMFPM.Behavior
{
    public class Settings_Toshiba
    {
        private Registry _registry;
        private string _workFolder;

        public Settings_Toshiba(string workFolder)
        {
            _workFolder = workFolder;

            _registry = new Registry(@"SOFTWARE\EVDEFEN\MFPM\Toshiba");
        }

        #region Login

        public string CollectCSVLogin
        {
            get
            {
                // The login is stored as plain text, unlike the password below.
                return _registry.ReadRegistryString("CollectCSVLogin", string.Empty);
            }
            set
            {
                _registry.WriteRegValue("CollectCSVLogin", value);
            }
        }

        #endregion

        #region Password

        public string CollectCSVPassword
        {
            get
            {
                var value = _registry.ReadRegistryString("CollectCSVPassword", string.Empty);
                // Decrypted on each read; a missing value reaches Decrypt as an empty string.
                return Core.Core.Instance.Criptography.Decrypt(value, true);
            }
            set
            {
                var txt = Core.Core.Instance.Criptography.Encrypt(value);
                _registry.WriteRegValue("CollectCSVPassword", txt);
            }
        }

        #endregion

        #region WorkFolder

        public string WorkFolder
        {
            get
            {
                var Ret = Path.Combine(_workFolder, "Toshiba");
                if (!Directory.Exists(Ret))
                    Directory.CreateDirectory(Ret);

                return Ret;
            }
        }

        #endregion

        #region CountersCache

        public string CountersCache
        {
            get
            {
                // Goes through WorkFolder, so the Toshiba folder is created first when absent.
                var value = Path.Combine(WorkFolder, "CountersCache");
                if (!Directory.Exists(value))
                    Directory.CreateDirectory(value);

                return value;
            }
        }

        #endregion

        #region SAPCache

        public string SAPCache
        {
            get
            {
                // Sits beside CountersCache under the same Toshiba folder and follows the same
                // create-on-read rule.
                var value = Path.Combine(WorkFolder, "SAPCache");
                if (!Directory.Exists(value))
                    Directory.CreateDirectory(value);

                return value;
            }
        }

        #endregion
    }
}
