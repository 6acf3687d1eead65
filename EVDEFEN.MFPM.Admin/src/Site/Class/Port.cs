/*
 * Opens one port globally in the current Windows Firewall profile through COM. GloballyOpenPort
 * builds a port object from a ProgID, copies the given name, number, scope, protocol and IP
 * version onto it, and adds it through a manager created from a CLSID.
 */
using NetFwTypeLib;
using System;

namespace EVDEFEN.Site.Class
{
    public class Port
    {
        private const string PROGID_OPEN_PORT = "HNetCfg.FWOpenPort";
        private const string CLSID_FIREWALL_MANAGER = "{304CE942-6E39-40D8-943A-B913C40C9CD4}";

        public bool GloballyOpenPort(string title, int portNo, NET_FW_SCOPE_ scope, NET_FW_IP_PROTOCOL_ protocol,
            NET_FW_IP_VERSION_ ipVersion)
        {
            try
            {
                INetFwOpenPort portClass =
                    Activator.CreateInstance(Type.GetTypeFromProgID(PROGID_OPEN_PORT)) as INetFwOpenPort;
                portClass.Name = title;
                portClass.Port = portNo;
                portClass.Scope = scope;
                portClass.Protocol = protocol;
                portClass.IpVersion = ipVersion;

            // A new manager is created for every call.
            GetFirewallManager().LocalPolicy.CurrentProfile.GloballyOpenPorts.Add(portClass);
                return true;
            }
            catch(Exception ex)
            {
                // Any exception from creating or adding the port ends here, and the caller sees
                // only false, with no message.
                return false;
            }
        }

        private INetFwMgr GetFirewallManager()
        {
            return Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid(CLSID_FIREWALL_MANAGER))) as INetFwMgr;
        }
    }
}
