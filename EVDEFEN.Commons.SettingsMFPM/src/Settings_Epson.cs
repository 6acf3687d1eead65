using EVDEFEN.Commons.Core;
using EVDEFEN.Commons.Core.RegistryControl;

namespace EVDEFEN.Commons.SettingsMFPM.Behavior
{
    /// <summary>
    /// Web login and billing interval of the Epson job-history collector.
    /// </summary>
    public class Settings_Epson
    {
        private Registry _registry;
        private string _workFolder;

        public Settings_Epson(string workFolder)
        {
            _workFolder = workFolder;

            _registry = new Registry(@"SOFTWARE\EVDEFEN\MFPM\Epson");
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

        #region TimeBillingEspecificEpsonSendDCInfo

        public int TimeBillingEspecificEpsonSendDCInfo
        {
            get
            {
                // -1 marks a missing value; on first read 3 is written back.
                var Ret = _registry.ReadRegistryInt("TimeBillingEspecificEpsonSendDCInfo", -1);
                if (Ret == -1)
                {
                    _registry.WriteRegValue("TimeBillingEspecificEpsonSendDCInfo", 3);
                    Ret = 3;
                }

                return Ret;
            }
            set
            {
                _registry.WriteRegValue("TimeBillingEspecificEpsonSendDCInfo", value);
            }
        }

        #endregion

        #region TimeBillingEspecificEpsonSendDCType

        public string TimeBillingEspecificEpsonSendDCType
        {
            get
            {
                return _registry.ReadRegistryString("TimeBillingEspecificEpsonSendDCType", "Minutos");
            }
            set
            {
                _registry.WriteRegValue("TimeBillingEspecificEpsonSendDCType", value);
            }
        }

        #endregion
    }
}
