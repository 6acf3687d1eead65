using EVDEFEN.Commons.Core;
using EVDEFEN.Commons.Core.RegistryControl;

namespace EVDEFEN.Commons.SettingsMFPM.Behavior
{
    /// <summary>
    /// Web login the Canon rules type into the printer's remote UI.
    /// </summary>
    public class Settings_Canon
    {
        private Registry _registry;
        private string _workFolder;

        public Settings_Canon(string workFolder)
        {
            _workFolder = workFolder;

            _registry = new Registry(@"SOFTWARE\EVDEFEN\MFPM\Canon");
        }

        #region Login

        public string Login
        {
            get
            {
                return _registry.ReadRegistryString("Login", string.Empty);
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
                // Decrypted on each read; must have been stored through the setter below.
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
