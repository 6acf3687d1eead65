/*
 * Adds one program to the authorized applications of the current Windows Firewall profile through
 * the COM firewall API. AuthorizeApplication fills in an authorized-application object, switches
 * the firewall on if needed, then adds the object through a manager from GetFirewallManager. It
 * returns true only when both steps run without an exception.
 */
using Microsoft.Win32;
using NetFwTypeLib;
using System;
using System.Windows.Forms;

namespace EVDEFEN.Site.Class
{
    public class Firewall
    {
        private const string PROGID_AUTHORIZED_APPLICATION = "HNetCfg.FwAuthorizedApplication";
        private const string CLSID_FIREWALL_MANAGER = "{304CE942-6E39-40D8-943A-B913C40C9CD4}";       

        public bool AuthorizeApplication(string title, string applicationPath, NET_FW_SCOPE_ scope,
            NET_FW_IP_VERSION_ ipVersion)
        {
            INetFwAuthorizedApplication auth =
                Activator.CreateInstance(Type.GetTypeFromProgID(PROGID_AUTHORIZED_APPLICATION)) as
                    INetFwAuthorizedApplication;
            auth.Name = title;
            auth.ProcessImageFileName = applicationPath;
            auth.Scope = scope;
            auth.IpVersion = ipVersion;
            auth.Enabled = true;

            // These registry values are only written to the console; nothing later in the method
            // reads them.
            RegistryKey fireWallRegKey =  Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("HNetCfg.FwMgr");
            Console.WriteLine("VERSION: " + fireWallRegKey.GetValue(""));
            RegistryKey CLSIDRegKey = Registry.ClassesRoot.OpenSubKey( fireWallRegKey.GetValue("") +"\\CLSID");
            Console.WriteLine("CLSID: " + CLSIDRegKey.GetValue(""));

            INetFwMgr fwMgr = GetFirewallManager();
            try
            {
                // The firewall is enabled before the add, so a failure here returns false and the
                // application is never added.
                if (!fwMgr.LocalPolicy.CurrentProfile.FirewallEnabled) fwMgr.LocalPolicy.CurrentProfile.FirewallEnabled = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
            
            try
            { 
                // The add goes to the current profile only, not to every profile.
                fwMgr.LocalPolicy.CurrentProfile.AuthorizedApplications.Add(auth);
            }

            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
            return true;
        }

        private INetFwMgr GetFirewallManager()
        {
            // Each call creates a new manager object from the fixed CLSID; no instance is kept.
            return Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid(CLSID_FIREWALL_MANAGER))) as INetFwMgr;
        }
    }
}
