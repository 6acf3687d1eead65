/*
 * Provides the Samsung settings: a Samsung subfolder under the caller's work folder and a cached
 * job-list folder inside it. It also holds the address, folder, user name and password used for
 * CSV access, all kept in the registry key opened in the constructor. The password is encrypted on
 * write and decrypted on read. The other CSV strings come back as empty strings rather than null
 * when missing.
 */
using EVDEFEN.Commons.Core;
using EVDEFEN.Commons.Core.RegistryControl;
using System.IO;

namespace EVDEFEN.Commons.SettingsMFPM.Behavior
{
    public class Settings_Samsung
    {
        private Registry _registry;
        private string _workFolder;

        public Settings_Samsung(string workFolder)
        {
            _workFolder = workFolder;

            _registry = new Registry(@"SOFTWARE\EVDEFEN\MFPM\Brother");
        }

        #region WorkFolder

        /// <summary>
        /// Cache for LastJobsListFolder; it stays null until that property is first read.
        /// </summary>
        private string _lastJobsListDirectory;

        public string WorkFolder
        {
            get
            {
                // The path is recomputed, and the folder created if missing, on every read.
                var Ret = System.IO.Path.Combine(_workFolder, "Samsung");
                if (!Directory.Exists(Ret))
                    Directory.CreateDirectory(Ret);

                return Ret;
            }
        }

        #endregion

        #region LastJobsListFolder

        public string LastJobsListFolder
        {
            get
            {
                // The folder is created only on the first read. After that, the cached path is
                // returned without checking the disk.
                if (string.IsNullOrEmpty(_lastJobsListDirectory))
                {
                    var lastJobsListDirectory = Path.Combine(WorkFolder, "LastJobsListControl");
                    if (!Directory.Exists(lastJobsListDirectory))
                        Directory.CreateDirectory(lastJobsListDirectory);
                    _lastJobsListDirectory = lastJobsListDirectory;
                }
                return _lastJobsListDirectory;
            }
        }

        #endregion

        #region CsvIP

        public string CsvIP
        {
            get
            {
                // A missing or null value becomes an empty string, so callers never receive null.
                var Ret = _registry.ReadRegistryString("CsvIP", string.Empty);
                if (string.IsNullOrEmpty(Ret))
                {
                    Ret = "";
                }
                return Ret;
            }
            set
            {
                _registry.WriteRegValue("CsvIP", value);
            }
        }
        #endregion

        #region CsvUrlFolder

        public string CsvUrlFolder
        {
            get
            {
                var Ret = _registry.ReadRegistryString("CsvUrlFolder", string.Empty);
                if (string.IsNullOrEmpty(Ret))
                {
                    Ret = "";
                }
                return Ret;
            }
            set
            {
                _registry.WriteRegValue("CsvUrlFolder", value);
            }
        }
        #endregion

        #region CsvUserName

        public string CsvUserName
        {
            get
            {
                var Ret = _registry.ReadRegistryString("CsvUserName", string.Empty);
                if (string.IsNullOrEmpty(Ret))
                {
                    Ret = "";
                }
                return Ret;
            }
            set
            {
                _registry.WriteRegValue("CsvUserName", value);
            }
        }
        #endregion

        #region CsvPassword

        public string CsvPassword
        {
            get
            {
                // Stored encrypted, like the other makes' passwords; decrypted on each read.
                var Ret = _registry.ReadRegistryString("CsvPassword", string.Empty);
                // An empty or missing stored value reaches Decrypt as an empty string rather than
                // null.
                if (string.IsNullOrEmpty(Ret))
                {
                    Ret = "";
                }
                return Core.Core.Instance.Criptography.Decrypt(Ret, true);
            }
            set
            {
                // The value is encrypted before saving, so the plain password is never written.
                _registry.WriteRegValue("CsvPassword", Core.Core.Instance.Criptography.Encrypt(value));
            }
        }
        #endregion




    }
}
