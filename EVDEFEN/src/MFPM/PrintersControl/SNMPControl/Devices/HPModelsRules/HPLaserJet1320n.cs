/*
 * Supply reader for this model that stores the address, community and status-page URL but returns
 * a new empty list on every call, without any network request.
 */
using EVDEFEN.Commons.Core.EnumsControl;
using System.Collections.Generic;
using System.Net.Sockets;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.HPModelsRules
{
    public class HPLaserJet1320n : IHPSupplyBehavior
    {
        private string _ipAddress;
        private string _urlSupplySettings;
        private string _community;

        public HPLaserJet1320n(string ip, string community)
        {
            _ipAddress = ip;
            _community = community;
            _urlSupplySettings = "http://" + _ipAddress + "/hp/device/info_suppliesStatus.html";
        }
        public List<Supply> GetSuppliesList()
        {

            return new List<Supply>();
  
        }
    }
}
