namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.HPModelsRules
{
    /// <summary>
    /// Business Inkjet 1200: the printer gives no serial number over the network (the rule is built
    /// without its address), so the serial stays empty and the callers fall back to the MAC.
    /// </summary>
    public class BusinessInkjet1200 : IHPSerialBehavior
    {
        public string GetSerialNumber()
        {
            return "";
        }
    }
}
