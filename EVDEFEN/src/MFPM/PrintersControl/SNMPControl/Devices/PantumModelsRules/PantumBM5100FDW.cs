using System.Threading.Tasks;
using EVDEFEN.Commons.Core.EnumsControl;

namespace EVDEFEN.MFPM.PrintersControl.SNMPControl.Devices.PantumModelsRules
{
    /// <summary>
    /// Rules of the Pantum BM5100FDW: counters and supplies as the other Pantum mono models; its
    /// status text is the one its web page shows.
    /// </summary>
    public class PantumBM5100FDW : PantumP2500W
    {
        public PantumBM5100FDW(string ip, string community) : base(ip, community)
        {
        }

        /// <summary>The printer status of its web page (index.html), read in the browser.</summary>
        public Task<string> GetWebStatus(Enum_AlertsLevels nivel, string status)
        {
            return new Pantum { IPAddress = _ip, Community = _community }.GetWebStatus(nivel, status);
        }
    }
}
