/*
 * Plain data holder for one alert. It pairs a detail text, a level, a status message and a string
 * id with whether the alert concerns the general status or a cartridge.
 */
using EVDEFEN.Commons.Core.EnumsControl;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.HPModelsRules
{
    public class StatusToner
    {
        public enum TipoStatus
        {
            Geral,
            Cartucho
        }

        public StatusToner()
        { }

        public TipoStatus Tipo { get; set; }
        public string DetalhesAlerta { get; set; }
        public Enum_AlertsLevels NivelAlerta { get; set; }
        public string MensagemStatus { get; set; }
        public string StringId { get; set; }
    }
}
