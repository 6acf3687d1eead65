/*
 * Keeps the Ricoh login and password in the registry; both are encrypted through the core
 * cryptography service on write and decrypted on read. Also provides a Ricoh subfolder under the
 * caller's work folder, which is created whenever it is missing.
 */
using EVDEFEN.Commons.Core;
using EVDEFEN.Commons.Core.RegistryControl;
using System.IO;

namespace EVDEFEN.Commons.SettingsMFPM.Behavior
{
    public class Settings_Ricoh
    {
        private Registry _registry;
        private string _workFolder;

        public Settings_Ricoh(string workFolder)
        {
            _workFolder = workFolder;

            _registry = new Registry(@"SOFTWARE\EVDEFEN\MFPM\Ricoh");
        }

        #region WorkFolder

        public string WorkFolder
        {
            get
            {
                // The folder is checked and created on each read, so a folder removed while the
                // program runs is recreated on the next access.
                var Ret = Path.Combine(_workFolder, "Ricoh");

                if (!Directory.Exists(Ret))
                    Directory.CreateDirectory(Ret);

                return Ret;
            }
        }

        #endregion
        #region Login

        /// <summary>
        /// Unlike the Brother, Toshiba and Xerox login settings, this login is stored encrypted,
        /// like the password.
        /// </summary>
        public string Login
        {
            get
            {
                var value = _registry.ReadRegistryString("Login", string.Empty);
                // The decrypted result is returned as is; no empty-string substitution is applied.
                return Core.Core.Instance.Criptography.Decrypt(value, true);
            }
            set
            {
                var txt = Core.Core.Instance.Criptography.Encrypt(value);
                _registry.WriteRegValue("Login", txt);
            }
        }

        #endregion

        #region Password

        public string Password
        {
            get
            {
                var value = _registry.ReadRegistryString("Password", string.Empty);
                return Core.Core.Instance.Criptography.Decrypt(value, true);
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
