/*
 * Holds the Brother device settings. Each property reads or writes one value through a registry
 * object opened on a fixed key in the constructor. Passwords go through the core cryptography
 * service, so only encrypted text is written for them. Several getters substitute a fallback when
 * nothing is stored: an empty string, the machine's local IP, or a restarted counter. The billing
 * counter getter advances and saves the count on every read. Folder properties build paths under
 * the caller's work folder and create the directories on demand, so reading them touches the file
 * system.
 */
using EVDEFEN.Commons.Core;
using EVDEFEN.Commons.Core.RegistryControl;
using System.IO;

namespace EVDEFEN.Commons.SettingsMFPM.Behavior
{
    public class Settings_Brother
    {
        /// <summary>
        /// Every registry-backed property below reads and writes through this one object.
        /// </summary>
        private Registry _registry;
        /// <summary>
        /// Base folder supplied by the caller; WorkFolder appends a Brother subfolder to it.
        /// </summary>
        private string _workFolder;

        public Settings_Brother(string workFolder)
        {
            _workFolder = workFolder;

            _registry = new Registry(@"SOFTWARE\EVDEFEN\MFPM\Brother");
        }

        #region PrinterUser

        public string PrinterUser
        {
            get
            {
                // A missing value comes back as an empty string, and the check below also turns a
                // null result into an empty string, so callers never receive null.
                var Ret = _registry.ReadRegistryString("PrinterUser", string.Empty);
                if (string.IsNullOrEmpty(Ret))
                {
                    Ret = "";
                }
                return Ret;
            }
            set
            {
                _registry.WriteRegValue("PrinterUser", value);
            }
        }
        #endregion

        #region PrinterPassword

        public string PrinterPassword
        {
            get
            {
                var Ret = _registry.ReadRegistryString("PrinterPassword", string.Empty);
                // The stored text is decrypted before it is returned; the check after it turns a
                // null or empty result into an empty string.
                var Ret2 = Core.Core.Instance.Criptography.Decrypt(Ret, true);
                if (string.IsNullOrEmpty(Ret2))
                {
                    Ret2 = "";
                }
                return Ret2;
            }
            set
            {
                // The value is encrypted before it is saved, so the plain password is never
                // written to the registry.
                var txt = Core.Core.Instance.Criptography.Encrypt(value);

                _registry.WriteRegValue("PrinterPassword", txt);
            }
        }
        #endregion

        #region CurrentBrotherBillingCount

        /// <summary>
        /// Reading this property has a side effect: each get advances the stored count and returns
        /// the new value, so two reads return two different numbers.
        /// </summary>
        public int CurrentBrotherBillingCount
        {
            get
            {
                // -1 marks a missing value, and it is handled like a fresh start.
                var Ret = _registry.ReadRegistryInt("CurrentBrotherBillingCount", -1);
                if (Ret == -1)
                {
                    Ret = 0;
                }
                else
                if (Ret >= 99999)
                {
                    // The count restarts once it reaches 99999, so returned values stay in
                    // 1..99999. A stored 99999 gives 1, and a stored 41 gives 42.
                    Ret = 0;
                }
                Ret += 1;
                // The new count is saved before it is returned. A missing value therefore yields 1
                // here, and the next read yields 2.
                CurrentBrotherBillingCount = Ret;
                return Ret;
            }

            // Protected, so outside callers can only advance the count by reading it.
            protected set
            {
                _registry.WriteRegValue("CurrentBrotherBillingCount", value);
            }
        }

        #endregion

        #region SharedIpAddress

        public string SharedIpAddress
        {
            get
            {
                var Ret = _registry.ReadRegistryString("SharedIpAddress", string.Empty);
                if (string.IsNullOrEmpty(Ret))
                {
                    // Falls back to the local machine address when nothing is stored. The fallback
                    // is not written back, so it is looked up again on every read.
                    Ret = Core.Core.Instance.Network.GetLocalIP();
                }
                return Ret;
            }
            set
            {
                _registry.WriteRegValue("SharedIpAddress", value);
            }
        }
        #endregion

        #region SharedFolder

        public string SharedFolder
        {
            get
            {
                return _registry.ReadRegistryString("SharedFolder", string.Empty);
            }
            set
            {
                _registry.WriteRegValue("SharedFolder", value);
            }
        }
        #endregion

        #region SharedUserName

        public string SharedUserName
        {
            get
            {
                return _registry.ReadRegistryString("SharedUserName", string.Empty);
            }
            set
            {
                _registry.WriteRegValue("SharedUserName", value);
            }
        }
        #endregion

        #region SharedPassword

        public string SharedPassword
        {
            get
            {
                var Ret = _registry.ReadRegistryString("SharedPassword", string.Empty);
                // Unlike PrinterPassword, the decrypted result is returned without turning null
                // into an empty string.
                return Core.Core.Instance.Criptography.Decrypt(Ret, true);
            }
            set
            {
                var txt = Core.Core.Instance.Criptography.Encrypt(value);
                _registry.WriteRegValue("SharedPassword", txt);
            }
        }
        #endregion

        #region FullPathSharedFolder

        public string FullPathSharedFolder
        {
            get
            {
                // Builds a UNC path from the two settings above, reading both each time. Address
                // "host" and folder "Scans" give \\host\Scans, and an empty folder leaves a
                // trailing backslash.
                var Ret = @"\\" + SharedIpAddress + @"\" + SharedFolder;
                return Ret;
            }
        }
        #endregion

        #region LastJobsListFolder

        public string LastJobsListFolder
        {
            get
            {
                // The path is computed and the folder created only on the first read. Later reads
                // return the cached path without checking that the directory still exists.
                if (string.IsNullOrEmpty(_lastJobsListDirectory))
                {
                    // Goes through WorkFolder, so the Brother folder is created first if needed.
                    var lastJobsListDirectory = Path.Combine(WorkFolder, "LastJobsListControl");
                    if (!Directory.Exists(lastJobsListDirectory))
                        Directory.CreateDirectory(lastJobsListDirectory);
                    _lastJobsListDirectory = lastJobsListDirectory;
                }
                return _lastJobsListDirectory;
            }
        }

        #endregion

        #region DefaultDomain

        public string DefaultDomain
        {
            get
            {
                return _registry.ReadRegistryString("DefaultDomain", string.Empty);
            }
            set
            {
                _registry.WriteRegValue("DefaultDomain", value);
            }
        }
        #endregion

        #region BlockWhenNoAccessToLog

        public bool BlockWhenNoAccessToLog
        {
            get
            {
                // Defaults to false when the value has never been written.
                return _registry.ReadRegistryBool("BlockWhenNoAccessToLog", false);
            }
            set
            {
                _registry.WriteRegValue("BlockWhenNoAccessToLog", value);
            }
        }
        #endregion


        #region WorkFolder

        public string WorkFolder
        {
            get
            {
                // The path is recomputed and checked on every read, and CreateDirectory also
                // builds any missing parent folders.
                var Ret = System.IO.Path.Combine(_workFolder, "Brother");
                if (!Directory.Exists(Ret))
                    Directory.CreateDirectory(Ret);

                return Ret;
            }
        }

        #endregion

        /// <summary>
        /// Cache for LastJobsListFolder; it stays null until that property is first read.
        /// </summary>
        private string _lastJobsListDirectory;
    }
}
