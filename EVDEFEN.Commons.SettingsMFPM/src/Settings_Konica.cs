/*
 * Stores the Konica billing timing in a dedicated registry key as two values: an interval number
 * and its unit text. The interval getter writes its default of 3 back to the registry the first
 * time it finds no value. The unit getter returns "Minutos" without saving it.
 */
using EVDEFEN.Commons.Core;
using EVDEFEN.Commons.Core.RegistryControl;

namespace EVDEFEN.Commons.SettingsMFPM.Behavior
{
    public class Settings_Konica
    {
        private Registry _registry;
        private string _workFolder;

        public Settings_Konica(string workFolder)
        {
            _workFolder = workFolder;

            _registry = new Registry(@"SOFTWARE\EVDEFEN\MFPM\Konica");
        }


        #region Client

        #region TimeBillingEspecificKonicaSendDCInfo

        public int TimeBillingEspecificKonicaSendDCInfo
        {
            get
            {
                // -1 is the marker for a missing value, so a stored -1 is also replaced by 3 and
                // saved.
                var Ret = _registry.ReadRegistryInt("TimeBillingEspecificKonicaSendDCInfo", -1);
                if (Ret == -1)
                {
                    _registry.WriteRegValue("TimeBillingEspecificKonicaSendDCInfo", 3);
                    Ret = 3;
                }

                return Ret;
            }
            set
            {
                _registry.WriteRegValue("TimeBillingEspecificKonicaSendDCInfo", value);
            }
        }

        #endregion

        #region TimeBillingEspecificKonicaSendDCType

        public string TimeBillingEspecificKonicaSendDCType
        {
            get
            {
                // This default is only returned, never saved, so the value stays absent until the
                // setter runs.
                return _registry.ReadRegistryString("TimeBillingEspecificKonicaSendDCType", "Minutos");
            }
            set
            {
                _registry.WriteRegValue("TimeBillingEspecificKonicaSendDCType", value);
            }
        }

        #endregion

        #endregion
    }
}
