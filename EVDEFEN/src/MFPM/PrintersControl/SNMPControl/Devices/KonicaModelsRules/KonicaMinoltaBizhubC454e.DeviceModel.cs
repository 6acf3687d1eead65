namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.KonicaModelsRules
{
    /// <summary>The IKonica readings this model shares with every Konica (KonicaDefault); its counters are its own.</summary>
    public partial class KonicaMinoltaBizhubC454e
    {
        public string GetModel()
        {
            return new KonicaDefault(IPAddress, Community).GetModel();
        }

        public string GetSerialNumber()
        {
            return new KonicaDefault(IPAddress, Community).GetSerialNumber();
        }

        public string GetFirmwareVersion()
        {
            return new KonicaDefault(IPAddress, Community).GetFirmwareVersion();
        }

        public bool GetIsColor()
        {
            return new KonicaDefault(IPAddress, Community).GetIsColor();
        }

        public TonerLevels GetTonerLevel()
        {
            return new KonicaDefault(IPAddress, Community).GetTonerLevel();
        }
    }
}
